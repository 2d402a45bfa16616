// Starts the stand-in server and the app's start scene (or, with "loader", the card-game loader's), then runs frames
// in real time, printing the log: for the seconds given, or until stopped.
//   dotnet run --project start -- [loader] [seconds]
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using StandInServer;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		bool loader = args.Length > 0 && args[0] == "loader";
		int next = loader ? 1 : 0;
		double seconds = args.Length > next ? double.Parse(args[next], CultureInfo.InvariantCulture) : double.MaxValue;
		GameServer server = new GameServer();
		server.Start();
		Console.WriteLine("stand-in server on " + server.BaseUrl + ", SmartFox port " + server.SfsPort);
		if (loader) LoaderScene.Build(server); else {
			AppScene.Build(server);
			FGateway.SetResponseCallbackListener("GatewayMessage", ShowPull);
		}
		Stopwatch wall = Stopwatch.StartNew();
		float last = 0f;
		string shown = null;
		while (wall.Elapsed.TotalSeconds < seconds) {
			Thread.Sleep(20);
			float now = (float)wall.Elapsed.TotalSeconds;
			EngineHost.Frame(now - last);
			last = now;
			string state = loader ? LoaderState() : State();
			if (state != shown) Console.WriteLine("[start] " + (shown = state));
		}
		server.Stop();
	}

	// Only SocialPlayer's pull loop asks for the unread count at the start.
	static void ShowPull(object reply) {
		Hashtable data = reply is Hashtable ? ((Hashtable)reply)["data"] as Hashtable : null;
		if (data != null && data.ContainsKey("unreads_count")) Console.WriteLine("[start] social pull: " + data["unreads_count"] + " unread");
	}

	// The loader's progress line, the top bar's player and whether the menu (ScreenList.Menu) shows.
	static string LoaderState() {
		MenuManager menus = UnityEngine.Object.FindObjectOfType<MenuManager>();
		if (LoadingScreen.instance == null || Datas_Player.instance == null || menus == null) return "no scene";
		return "loader: " + LoadingScreen.instance.Debug_Text.text + ", player " + Datas_Player.instance.playerName.text + " level " + Datas_Player.instance.level.text
			+ ", menu " + (menus.menus[(int)ScreenList.Menu].gameObject.activeSelf ? "shown" : "hidden");
	}

	// What the app's own accessors say of the start.
	static string State() {
		if (App.instance == null || SocialPlayer.instance == null || SocialBehaviour.instance == null) return "no scene";
		return "app " + App.instance.GetState() + ", player " + GameManager.instance.GetPlayerID() + " " + SocialPlayer.instance.GetState()
			+ (SocialPlayer.instance.IsAnonymous() ? " (anonymous)" : "") + ", unread " + SocialPlayer.instance.GetMailboxUnreadsCount()
			+ ", social server " + (SocialBehaviour.instance.IsConnected() ? "connected" : "not connected");
	}
}
