using System;
using UnityEngine;

/// <summary>
/// Starts the stand-in server and the app's start scene, then runs frames: for the seconds given, or until stopped.
/// </summary>
public static class Program {
	public static void Main(string[] args) {
		GameServer server = new GameServer();
		server.Start();
		Console.WriteLine("stand-in server on " + server.BaseUrl);
		float seconds = args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : float.MaxValue;
		EngineHost.RunFor(seconds);
		server.Stop();
	}
}
