using System.IO;
using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;

// J1: the app's start, from App.Start to AppState.Loaded and SocialPlayer's pull loop.
public class StartTests : AppTest {
	static bool Loaded() {
		return App.instance.GetState() == AppState.Loaded;
	}

	[Fact]
	public void AnonymousPlayerStartsToLoaded() {
		AppScene.Build(server);
		RunUntil(Loaded);
		Assert.Equal("anonymous", TokenLoader.token);
		Assert.True(SocialPlayer.instance.IsAnonymous());
		Assert.Equal(SocialPlayerState.Loaded, SocialPlayer.instance.GetState());
		Assert.Equal(-1, GameManager.instance.GetPlayerID());
		Assert.Equal(DataLoaderState.Loaded, DataLoader.instance.GetState());
		Assert.False(SocialBehaviour.instance.loadingPopup.activeSelf);
		RunUntil(() => SocialMenu.get_Instance().GetCurrentPanel() == SocialMenu.HOME);
	}

	// As the README starts it: the companion game installed and the token of the player that data.json seeds.
	[Fact]
	public void PlayerWithTokenAndCompanionGameLoadsAndPullsTheirData() {
		GameServer seeded = new GameServer();
		seeded.Start();
		try {
			PlayerRec me = seeded.Store.Players.Values.First(p => p.Nickname == "Aldric");
			File.WriteAllText(AppScene.TokenFile, me.Token);
			EngineHost.InstalledPackages.Add(AppLauncher.package);
			AppScene.Build(seeded);
			RunUntil(Loaded);
			Assert.Equal(me.Token, TokenLoader.token);
			Assert.False(SocialPlayer.instance.IsAnonymous());
			Assert.Equal(me.Id, GameManager.instance.GetPlayerID());
			Assert.Equal("Aldric", EredanPlayer.nickname);
			Assert.Equal("Dawn Riders", SocialPlayer.instance.GetPlayerTeam().GetName());
			Assert.Equal(1, SocialPlayer.instance.GetMailboxUnreadsCount());
			RunUntil(() => SocialBehaviour.instance.IsConnected());
			// A mail arrives after the load: the next pull of the loop brings its count.
			lock (seeded.Store) seeded.Store.AddMessage("MessageText", seeded.Store.Players.Values.First(p => p.Nickname == "Berin").Id, me.Id, 0, "Welcome!");
			RunUntil(() => SocialPlayer.instance.GetMailboxUnreadsCount() == 2, SocialPlayer.instance.pullInfoDelay + 5);
		} finally {
			seeded.Stop();
		}
	}

	[Fact]
	public void FailedLoginAndDataLoadShowTheRetryPopupAndTryAgain() {
		// The server is out of reach from the login on (sent the frame after App asks for it): it is tried again
		// until the server is back.
		AppScene.Build(server);
		RunUntil(() => GameManager.instance.IsConnecting());
		EngineHost.WebServer = "http://127.0.0.1:1";
		RunUntil(() => PopupManager.current is PopupBlockAlert);
		Assert.StartsWith("Failed to connect GameManager", ((PopupBlockAlert)PopupManager.current).GetMessage());
		EngineHost.WebServer = server.BaseUrl;
		// The next login is on its way when the device loses the network again: the data request that follows fails.
		RunUntil(() => GameManager.instance.connectManager.IsConnecting(), 10);
		EngineHost.WebServer = "http://127.0.0.1:1";
		RunUntil(() => PopupManager.current is PopupBlockAlert && ((PopupBlockAlert)PopupManager.current).GetMessage().StartsWith("Failed to retrieve data"));
		PopupBlockAlert popup = (PopupBlockAlert)PopupManager.current;
		Assert.Equal("Connection failed", popup.GetTitle());
		Assert.StartsWith("Failed to retrieve data", popup.GetMessage());
		Assert.Equal(AppState.Loading, App.instance.GetState());
		EngineHost.WebServer = server.BaseUrl;
		RunUntil(Loaded, 10);
		Assert.True(popup == null);
		Assert.Null(PopupManager.current);
	}
}
