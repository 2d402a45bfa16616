using System.Collections;
using System.IO;
using System.Linq;
using StandInServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J7-J9, J22, J36: the start scene's launcher, social menu, player header, welcome news and companion game.
public class MenuTests : AppTest {
	const string StoreUrl = "https://play.google.com/store/apps/details?id=air.com.evlanor.eredanbattle";
	SocialMenu menu;
	LaunchMenu launch;

	// Starts the start scene (start/AppScene): with the companion game and the player's token, or anonymous.
	void Open(PlayerRec me) {
		if (me != null) {
			File.WriteAllText(AppScene.TokenFile, me.Token);
			EngineHost.InstalledPackages.Add(AppLauncher.package);
		}
		AppScene.Build(server);
		menu = SocialMenu.get_Instance();
		launch = LaunchMenu.get_Instance();
		RunUntil(() => App.instance.GetState() == AppState.Loaded && menu.GetCurrentPanel() != -1);
		EngineHost.RunFor(1f);
	}

	PlayerRec Player(string nick, int score, bool withTeam) {
		lock (server.Store) {
			StandInServer.Store s = server.Store;
			PlayerRec p = s.CreatePlayer(null);
			p.Nickname = nick;
			p.Score = score;
			if (withTeam) {
				TeamRec t = new TeamRec { Id = s.NextId(), Name = "Owls", Score = 100 };
				s.Teams[t.Id] = t;
				s.Join(p, t, (int)((ArrayList)s.Data["team_roles"]).Cast<Hashtable>().First(r => (string)r["slug"] == "leader")["id"]);
			}
			return p;
		}
	}

	static T Popup<T>() where T : Popup {
		return PopupManager.current as T;
	}

	static void NoErrors() {
		string[] errors = EngineHost.Errors.Where(e => !e.StartsWith("Destroying the transform")).ToArray();
		Assert.True(errors.Length == 0, string.Join("\n", errors));
	}

	// J7 (and the anonymous side of J9, J22, J8): without the companion game the app runs anonymous; a locked panel
	// offers the store, which opens through the device; once installed, the game is launched instead. The forum
	// needs an account.
	[Fact]
	public void AnonymousPlayerIsSentToTheStoreThenLaunchesTheGame() {
		Open(null);
		Assert.False(AppLauncher.IsEredanArenaInstalled());
		Assert.Equal(SocialMenu.HOME, menu.GetCurrentPanel());
		Assert.Equal("TOKEN \"anonymous\" (exists)", Object.FindObjectOfType<TokenText>().GetComponent<Text>().text);
		Assert.Equal("nick:  id: -1", Object.FindObjectOfType<EredanPlayer>().GetComponent<Candlelight.UI.HyperText>().text);

		menu.TryAnonymousOpenPanel(SocialMenu.CHAT_TEAM);
		Assert.Equal(SocialMenu.HOME, menu.GetCurrentPanel());
		Assert.Equal("Unavailable", Popup<PopupConfirm>().GetTitle());
		Popup<PopupConfirm>().negativeButton.onClick.Invoke();
		Assert.Empty(EngineHost.OpenedUrls);
		menu.TryAnonymousOpenPanel(SocialMenu.CHAT_TEAM);
		Popup<PopupConfirm>().positiveButton.onClick.Invoke();
		Assert.Equal(new[] { StoreUrl }, EngineHost.OpenedUrls);
		Assert.Null(PopupManager.current);

		TestStart other = new GameObject("TestStart").AddComponent<TestStart>();
		other.package = "com.example.other";
		other.StartEredanArena();
		EngineHost.InstalledPackages.Add(AppLauncher.package);
		Assert.True(AppLauncher.IsEredanArenaInstalled());
		new GameObject("PlayButton").AddComponent<AppLauncher>().StartEredanArenaOBJ();
		Assert.Equal(new[] { StoreUrl, "https://play.google.com/store/apps/details?id=com.example.other", "android-app://" + AppLauncher.package }, EngineHost.OpenedUrls);

		launch.OpenForum();
		RunUntil(() => Popup<PopupAlert>() != null);
		Assert.Equal("Error get token", Popup<PopupAlert>().GetMessage());
		Assert.Equal(3, EngineHost.OpenedUrls.Count);
		NoErrors();
	}

	// J8: the launcher's unread badge, the social and account panels with the main menu, the waiting-opponent notice
	// while a clan challenge waits, and the forum opened with the player's token.
	[Fact]
	public void LauncherNavigation() {
		PlayerRec me = Player("Aldo", 0, true), friend = Player("Bea", 0, false);
		lock (server.Store) {
			server.Store.AddMessage("MessageText", friend.Id, me.Id, 0, "Hi");
			server.Store.AddMessage("MessageText", friend.Id, me.Id, 0, "Still there?");
		}
		Open(me);
		Assert.True(launch.notifMessage.activeSelf);
		Assert.Equal("2", launch.notifMessage.GetComponentInChildren<Text>().text);

		launch.OpenPanel(LaunchMenu.SOCIAL_PANEL);
		Assert.False(launch.buttonsPanel.activeSelf);
		Assert.True(launch.navigationBarSocial.activeSelf);
		launch.OpenPanelWithArgs(SocialMenu.TOP_TEAMS, 0);
		Assert.Equal(SocialMenu.TOP_TEAMS, menu.GetCurrentPanel());
		Assert.True(TopWindow.instance.IsVisible());

		launch.OpenPanel(LaunchMenu.ACCOUNT_PANEL);
		Assert.Equal(-1, menu.GetCurrentPanel());
		Assert.False(TopWindow.instance.IsVisible());
		Assert.False(launch.navigationBarSocial.activeSelf);
		Assert.True(launch.settingsPanel.activeSelf);
		launch.CloseCurrentPanel();
		Assert.False(launch.settingsPanel.activeSelf);
		Assert.True(launch.buttonsPanel.activeSelf);
		Assert.Equal(-1, launch.currentOpenPanel);

		GameObject[] notices = new[] { launch.navigationBarAccount, launch.navigationBarSocial }.Select(b => b.transform.Find("NotifHolder").GetChild(0).gameObject).ToArray();
		RunUntil(() => SocialBehaviour.instance.IsConnected());
		SocialBehaviour.instance.CreateChallenge("Who dares?");
		RunUntil(() => notices.All(n => n.activeSelf));
		SocialBehaviour.instance.CancelChallenge();
		Assert.True(notices.All(n => !n.activeSelf));
		RunUntil(() => PopupManager.current == null);

		launch.OpenForum();
		Assert.IsType<PopupBlockAlert>(PopupManager.current);
		RunUntil(() => EngineHost.OpenedUrls.Count == 1);
		Assert.Equal("http://forum.eredan-arena.com/?flogin=1&token=" + me.Token, EngineHost.OpenedUrls[0]);
		Assert.Null(PopupManager.current);
		NoErrors();
	}

	// J9: the social menu's panels, tabs and back stack (the back key through SwipeDetector), down to the quit
	// prompt; a forced reopen; the navigation buttons grow with their panel; swipes past the minimum length.
	[Fact]
	public void SocialAreaNavigation() {
		Input.touchSupported = true;
		try {
			Open(Player("Aldo", 10, true));
			TeamWindow tw = TeamWindow.instance;
			TopWindow top = TopWindow.instance;
			Assert.Equal(SocialMenu.HOME, menu.GetCurrentPanel());
			Assert.True(menu.homeVisibleWindow.activeSelf);
			Assert.True(menu.hasTeamTabs.activeSelf);

			menu.TryAnonymousOpenPanel(SocialMenu.TOP_TEAMS);
			Assert.True(top.topTeamsPanel.gameObject.activeSelf);
			Assert.False(menu.homeVisibleWindow.activeSelf);
			menu.OpenPanel(SocialMenu.MY_TEAM);
			Assert.False(top.topTeamsPanel.gameObject.activeSelf);
			Assert.True(tw.IsVisible());
			Assert.True(tw.infoPanel.gameObject.activeSelf);
			Assert.Equal((true, false), (tw.infoTab.toggle.isOn, tw.searchTab.toggle.isOn));
			tw.searchTab.Select();
			Assert.Equal((false, true), (tw.infoTab.toggle.isOn, tw.searchTab.toggle.isOn));

			EngineHost.RunFor(1.2f);
			MenuAnimations anim = Object.FindObjectOfType<MenuAnimations>();
			Assert.Equal(new[] { 128f, 160f, 128f, 128f }, anim.panelButtons.Select(b => b.layoutElement.preferredWidth));

			System.Action back = () => { Input.SetKey(KeyCode.Escape, true); EngineHost.Frame(); Input.SetKey(KeyCode.Escape, false); EngineHost.Frame(); };
			// One press does one thing: a popup open takes it, then the menu goes back a panel.
			PopupAlert.Show("Info", "Back");
			EngineHost.Frame();
			back();
			Assert.Null(PopupManager.current);
			Assert.Equal(SocialMenu.MY_TEAM, menu.GetCurrentPanel());
			back();
			Assert.Equal(SocialMenu.TOP_TEAMS, menu.GetCurrentPanel());
			Assert.False(tw.infoPanel.gameObject.activeSelf);
			menu.OpenPreviousPanel();
			Assert.Equal(SocialMenu.HOME, menu.GetCurrentPanel());
			Assert.True(menu.homeVisibleWindow.activeSelf);
			menu.OpenPreviousPanel();
			Assert.Equal(-1, menu.GetCurrentPanel());
			Assert.False(menu.homeVisibleWindow.activeSelf);
			// Back from a closed panel whose history is "none" empties the stack.
			menu.OpenPanel(SocialMenu.HOME);
			menu.CloseCurrentPanel();
			menu.OpenPreviousPanel();
			Assert.Equal(-1, menu.GetCurrentPanel());
			Assert.Null(PopupManager.current);
			back();
			Assert.Equal("Quitting", Popup<PopupConfirm>().GetTitle());
			back();
			// The key answers the question "No" and closes it; asked again, "Yes" quits.
			Assert.Null(PopupManager.current);
			Assert.Empty(Object.FindObjectsOfType<PopupConfirm>());
			back();
			Popup<PopupConfirm>().positiveButton.onClick.Invoke();
			Assert.Equal(new[] { "Quit" }, EngineHost.ExternalCalls);

			menu.ForceOpenPanel(SocialMenu.CHAT_TEAM);
			menu.teamChatPanel.SetActive(false);
			menu.OpenPanel(SocialMenu.CHAT_TEAM);
			Assert.False(menu.teamChatPanel.activeSelf);
			menu.ForceOpenPanel(SocialMenu.CHAT_TEAM);
			Assert.True(menu.teamChatPanel.activeSelf);
			tw.SetVisible(false);
			Assert.False(tw.infoTab.toggle.isOn || tw.searchTab.toggle.isOn);

			SwipeDetector swipe = Object.FindObjectOfType<SwipeDetector>();
			int rights = 0, others = 0;
			swipe.EventRight.AddListener(() => rights++);
			swipe.EventLeft.AddListener(() => others++);
			swipe.EventUp.AddListener(() => others++);
			foreach (float dx in new[] { 200f, 60f }) {
				Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(100, 500) } };
				EngineHost.Frame();
				Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = new Vector2(100 + dx, 540) } };
				EngineHost.Frame();
			}
			Assert.Equal((1, 0), (rights, others));
			NoErrors();
		} finally {
			Input.touchSupported = false;
			Input.touches = new Touch[0];
		}
	}

	// J22: the header shows the player's nickname, id and token, and the team score (members' scores and the team's
	// own), updated by the social pull loop.
	[Fact]
	public void PlayerHeader() {
		PlayerRec me = Player("Aldo", 40, true);
		Open(me);
		Assert.Equal("nick: Aldo id: " + me.Id, Object.FindObjectOfType<EredanPlayer>().GetComponent<Candlelight.UI.HyperText>().text);
		Assert.Equal("TOKEN \"" + me.Token + "\" (exists)", Object.FindObjectOfType<TokenText>().GetComponent<Text>().text);
		PlayerProfile profile = PlayerProfile.get_Instance();
		Assert.Equal("140", profile.txtTeamScore.text);
		lock (server.Store) me.Score = 90;
		RunUntil(() => profile.txtTeamScore.text == "190", SocialPlayer.instance.pullInfoDelay + 5);
		NoErrors();
	}

	// J36: only the news active at the server's time is shown (running, or inside its loop window), one dot each,
	// rotating every 10 s; a dot selects its news; a click opens the news' URL or its panel.
	[Fact]
	public void WelcomeNewsCarousel() {
		int now = StandInServer.Store.Now();
		ArrayList news = new ArrayList {
			H("name", "Clan week", "category_color", "FF8800", "start_time", now - 100, "end_time", now + 3700, "show_countdown", 1, "show_countdown_color", 1, "click_function", H("menu", SocialMenu.TOP_TEAMS, "args", 0)),
			H("name", "Soon", "category_color", "FFFFFF", "start_time", now + 1000, "end_time", now + 2000),
			H("name", "New cards", "category_color", "3366FF", "start_time", now - 100, "end_time", now + 100, "url", "http://127.0.0.1/news"),
			H("name", "Over", "category_color", "FFFFFF", "start_time", now - 500, "end_time", now - 1),
			H("name", "Daily", "category_color", "00FF0080", "start_time", now - 10 * 86400 - 50, "duration", 3600, "loop_offset", 86400, "show_countdown", 1, "click_function", H("url", "http://127.0.0.1/daily")),
			H("name", "Weekly", "category_color", "FFFFFF", "start_time", now - 10 * 86400 - 50, "duration", 3600, "loop_offset", 7 * 86400)
		};
		lock (server.Store) server.Store.Data["news"] = news;
		Open(null);
		WelcomeNews w = WelcomeNews.GetInstance();
		WelcomeDot[] dots = w.panelDots.GetComponentsInChildren<WelcomeDot>();
		Assert.Equal(3, dots.Length);
		Assert.True(w.gameObject.activeSelf);
		Assert.Equal("Clan week", w.txtName.text);
		Assert.Equal((Color)new Color32(255, 136, 0, 255), w.txtCategory.color);
		Assert.True(w.timer.gameObject.activeSelf);
		Assert.StartsWith("1h 1m", w.timer.text.text);
		Assert.Same(dots[0].imageSelected, dots[0].GetComponent<Image>().sprite);

		EngineHost.RunFor(10f);
		Assert.Equal("New cards", w.txtName.text);
		Assert.False(w.timer.gameObject.activeSelf);
		Assert.Same(dots[1].imageSelected, dots[1].GetComponent<Image>().sprite);
		Assert.Same(dots[0].imageDeselected, dots[0].GetComponent<Image>().sprite);
		w.OnNewsClick();
		dots[2].OnClick();
		Assert.Equal("Daily", w.txtName.text);
		Assert.Equal((Color)new Color32(0, 255, 0, 128), w.txtCategory.color);
		Assert.StartsWith("58m", w.timer.text.text);
		w.OnNewsClick();
		Assert.Equal(new[] { "http://127.0.0.1/news", "http://127.0.0.1/daily" }, EngineHost.OpenedUrls);

		dots[0].OnClick();
		w.OnNewsClick();
		Assert.Equal(SocialMenu.TOP_TEAMS, menu.GetCurrentPanel());
		NoErrors();
	}

	static Hashtable H(params object[] kv) {
		Hashtable h = new Hashtable();
		for (int i = 0; i < kv.Length; i += 2) h[kv[i]] = kv[i + 1];
		return h;
	}
}
