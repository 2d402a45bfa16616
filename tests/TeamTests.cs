using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J13-J17, J19: the team panels of the social scene, run as a user would through their own handlers.
public class TeamTests : AppTest {
	TeamWindow tw;
	TopWindow top;
	SocialMenu menu;

	// The app (start/AppScene) starts with the companion game's token of the player (a new one if none) and loads.
	PlayerRec Open(PlayerRec me = null) {
		me = me ?? Player("Me", 0);
		File.WriteAllText(AppScene.TokenFile, me.Token);
		EngineHost.InstalledPackages.Add(AppLauncher.package);
		AppScene.Build(server);
		tw = TeamWindow.instance;
		top = TopWindow.instance;
		menu = SocialMenu.get_Instance();
		RunUntil(() => App.instance.GetState() == AppState.Loaded && menu.GetCurrentPanel() != -1);
		EngineHost.RunFor(1f);   // the clock stands until the opening requests end
		return me;
	}

	static T[] Shown<T>(FGScrollList list) where T : Component {
		return list.listScroller.listItemContainer.GetComponentsInChildren<T>();
	}

	static T Popup<T>() where T : Popup {
		return PopupManager.current as T;
	}

	// An account on the server (the player's own, or another client's).
	PlayerRec Player(string nick, int score) {
		lock (server.Store) {
			PlayerRec p = server.Store.CreatePlayer(null);
			p.Nickname = nick;
			p.Score = score;
			return p;
		}
	}

	// A team on the server: its first player leads it, the others are members.
	TeamRec Team(string name, string type, string location, params PlayerRec[] players) {
		lock (server.Store) {
			StandInServer.Store s = server.Store;
			TeamRec t = new TeamRec { Id = s.NextId(), Name = name, Type = type, Location = location };
			s.Teams[t.Id] = t;
			foreach (PlayerRec p in players) s.Join(p, t, Role(s.MembersOf(t.Id).Count == 0 ? "leader" : "member"));
			return t;
		}
	}

	// The server's season (origin, length) set so that the current one ends in the seconds given.
	void SeasonEndsIn(int seconds) {
		lock (server.Store) {
			Hashtable season = (Hashtable)server.Store.Data["season"];
			season["origin"] = StandInServer.Store.Now() + seconds - (int)season["length"];
		}
	}

	int Role(string slug) {
		return (int)((ArrayList)server.Store.Data["team_roles"]).Cast<Hashtable>().First(r => (string)r["slug"] == slug)["id"];
	}

	string RoleOf(PlayerRec p) {
		lock (server.Store) {
			MemberRec m = server.Store.MemberOf(p.Id);
			return m == null ? null : (string)server.Store.Role(m.RoleId)["slug"];
		}
	}

	TeamBar[] Bars() {
		return Shown<TeamBar>(tw.searchPanel.teamScrollList);
	}

	string[] Teams() {
		return Bars().Select(b => b.teamNameText.text).ToArray();
	}

	string[] Members() {
		return Shown<TeamMemberBar>(tw.infoPanel.fgScrollList).Select(b => b.memberNameText.text).ToArray();
	}

	// Opens a panel of the social menu; the clock stands until its requests are answered.
	void Go(int panel) {
		menu.OpenPanel(panel);
		EngineHost.RunFor(0.1f);
	}

	void Search() {
		tw.searchPanel.StartSearch();
		EngineHost.RunFor(0.1f);
	}

	// Script errors of the team flow (PopupManager's own "Destroy(background.transform)", which Unity also logs,
	// and the fragment list's AsyncImage teardown aside).
	static void NoErrors() {
		string[] errors = EngineHost.Errors.Where(e => !e.StartsWith("Destroying the transform") && !e.Contains("AsyncImage.Free")).ToArray();
		Assert.True(errors.Length == 0, string.Join("\n", errors));
	}

	// J13: an empty name is refused with the code's "not allowed" alert; then name, description, type, minimum
	// score and region make the team, the player leads it and the menus switch to the with-team tabs.
	[Fact]
	public void CreateTeam() {
		PlayerRec me = Open();
		Assert.True(menu.hasNoTeamTabs.activeSelf);
		Assert.Equal(TextManager.Tr("_PT_NO_TEAM_FOUND", "No team found"), Popup<PopupAlert>().GetTitle());
		Popup<PopupAlert>().confirmButton.onClick.Invoke();
		menu.OpenPanel(SocialMenu.CREATE_TEAM);
		CreateTeamPanel panel = tw.createPanel;
		EngineHost.Frame();

		panel.Confirm();
		RunUntil(() => Popup<PopupAlert>() != null);
		Assert.Equal(TextManager.Tr("_POPUP_TEAM_CREATE_FAILED_CONTENT_NAME", "The given name is not allowed"), Popup<PopupAlert>().GetMessage());
		Assert.Empty(server.Store.Teams);
		Popup<PopupAlert>().confirmButton.onClick.Invoke();

		panel.teamNameInput.text = "Night Owls";
		panel.descriptionValueText.text = "We play at night";
		panel.NextTeamType();
		panel.NextCurrencyRequirment();
		panel.NextCurrencyRequirment();
		Shown<CountryBar>(panel.localizationDropdown.scrollList).First(b => b.TextCountryName.text == "France").OnClick();
		panel.Confirm();
		RunUntil(() => tw.infoPanel.GetCurrentTeam() != null);

		TeamRec t = server.Store.Teams.Values.Single();
		Assert.Equal(("Night Owls", "We play at night", "invitation", 200, "FR"), (t.Name, t.Description, t.Type, t.ScoreRequirement, t.Location));
		Assert.Equal("leader", RoleOf(me));
		Assert.Equal(t.Id, SocialPlayer.instance.GetPlayerTeam().GetID());
		Assert.True(menu.hasTeamTabs.activeSelf);
		NoErrors();
	}

	// J14: the leader changes description, type, minimum score and region; once the lead has passed to another
	// member (elsewhere), the reopened team offers no modify button to the player.
	[Fact]
	public void ModifyTeam() {
		PlayerRec me = Player("Me", 10), ann = Player("Ann", 20);
		TeamRec t = Team("Owls", "opened", "W", me, ann);
		Open(me);
		Go(SocialMenu.MY_TEAM);
		Assert.True(tw.infoPanel.modifyButton.gameObject.activeSelf);

		tw.infoPanel.ModifyTeam();
		ModifyTeamPanel panel = tw.modifyPanel;
		EngineHost.Frame();
		Assert.Equal("Owls", panel.teamNameText.text);
		panel.descriptionValueText.text = "Night owls only";
		panel.PreviousTeamType();
		panel.NextCurrencyRequirment();
		Shown<CountryBar>(panel.localizationDropdown.scrollList).First(b => b.TextCountryName.text == "Germany").OnClick();
		panel.Confirm();
		RunUntil(() => tw.infoPanel.teamDescriptionText.text == "Night owls only");
		Assert.Equal(("Night owls only", "closed", 100, "DE"), (t.Description, t.Type, t.ScoreRequirement, t.Location));
		Assert.Equal("Germany", tw.infoPanel.teamLocationText.text);

		lock (server.Store) {
			server.Store.MemberOf(me.Id).RoleId = Role("member");
			server.Store.MemberOf(ann.Id).RoleId = Role("leader");
		}
		menu.OpenPanel(SocialMenu.HOME);
		Go(SocialMenu.MY_TEAM);
		Assert.False(tw.infoPanel.modifyButton.gameObject.activeSelf);
		Assert.Equal(1, SocialPlayer.instance.GetPlayerMember().GetRole().GetPower());
		NoErrors();
	}

	// J15: a team whose minimum score the player lacks refuses the join with an alert; search by name, then with a
	// member minimum; view a team with its members; ask to join an invitation-only team with a text; join an opened
	// team, which becomes the player's team.
	[Fact]
	public void SearchViewAndJoin() {
		Team("Dragons", "opened", "FR", Player("Ann", 500), Player("Bob", 300));
		TeamRec drakes = Team("Drakes", "invitation", "W", Player("Cid", 100));
		Team("Wolves", "opened", "W", Player("Dan", 50)).ScoreRequirement = 1000;
		PlayerRec me = Open();
		Bars()[2].ShowTeam();
		RunUntil(() => tw.infoPanel.teamNameText.text == "Wolves");
		tw.infoPanel.JoinTeam();
		RunUntil(() => Popup<PopupAlert>() != null);
		Assert.Equal(TextManager.Tr("_POPUP_JOINING_TEAM_FAILED_TITLE", "Error"), Popup<PopupAlert>().GetTitle());
		Popup<PopupAlert>().confirmButton.onClick.Invoke();
		Assert.Null(server.Store.MemberOf(me.Id));
		Go(SocialMenu.SEARCH_TEAM);

		tw.searchPanel.teamNameInput.text = "dra";
		Search();
		Assert.Equal(new[] { "Dragons", "Drakes" }, Teams());
		Bars()[1].ShowTeam();
		RunUntil(() => tw.infoPanel.teamNameText.text == "Drakes");
		Assert.Equal(new[] { "Cid" }, Members());
		Assert.True(tw.infoPanel.joinButton.gameObject.activeSelf);
		tw.infoPanel.JoinTeam();
		Popup<PopupAlertInputText>().inputField.text = "Let me in";
		Popup<PopupAlertInputText>().confirmButton.onClick.Invoke();
		RunUntil(() => Popup<PopupAlert>() != null);
		Assert.Equal(TextManager.Tr("_POPUP_TEAM_REQUEST_SENT_TITLE", "Team request sent"), Popup<PopupAlert>().GetTitle());
		Popup<PopupAlert>().confirmButton.onClick.Invoke();
		Assert.Contains(server.Store.Messages, m => m.Kind == "MessageTeamRequest" && m.OwnerId == me.Id && m.TargetTeamId == drakes.Id && m.Text == "Let me in");
		Assert.Null(server.Store.MemberOf(me.Id));

		Go(SocialMenu.SEARCH_TEAM);
		tw.searchPanel.AugmentMemberMin();
		Search();
		Assert.Equal(new[] { "Dragons" }, Teams());
		Bars()[0].ShowTeam();
		RunUntil(() => tw.infoPanel.teamNameText.text == "Dragons");
		Assert.Equal(new[] { "Ann", "Bob" }, Members());
		tw.infoPanel.JoinTeam();
		RunUntil(() => SocialPlayer.instance.GetPlayerTeam() != null);
		EngineHost.Frame();
		Assert.Equal("Dragons", SocialPlayer.instance.GetPlayerTeam().GetName());
		Assert.Equal("member", RoleOf(me));
		Assert.Equal(3, Members().Length);
		Assert.True(tw.infoPanel.leaveButton.gameObject.activeSelf);
		Assert.True(menu.hasTeamTabs.activeSelf);
		NoErrors();
	}

	// J16: my team with its members; a mail to the team reaches every other member; leaving after the
	// confirmation passes the lead on and switches the menus back to the without-team tabs.
	[Fact]
	public void MyTeamMailAndLeave() {
		PlayerRec me = Player("Me", 10), ann = Player("Ann", 30), bob = Player("Bob", 20);
		Team("Owls", "opened", "W", me, ann, bob);
		Open(me);
		Assert.True(menu.hasTeamTabs.activeSelf);
		Go(SocialMenu.MY_TEAM);
		Assert.Equal(new[] { "Ann", "Bob", "Me" }, Members());
		Assert.Equal("60", tw.infoPanel.teamScoreText.text);

		tw.infoPanel.SendMessageToTeam();
		Popup<PopupAlertInputText>().inputField.text = "Meeting tonight";
		Popup<PopupAlertInputText>().confirmButton.onClick.Invoke();
		RunUntil(() => server.Store.Messages.Count(m => m.Kind == "MessageText") == 2);
		Assert.Equal(new[] { ann.Id, bob.Id }, server.Store.Messages.Where(m => m.Text == "Meeting tonight").Select(m => m.TargetPlayerId).OrderBy(i => i));

		tw.infoPanel.LeaveTeam();
		Popup<PopupConfirm>().positiveButton.onClick.Invoke();
		RunUntil(() => SocialPlayer.instance.GetPlayerTeam() == null);
		Assert.Null(RoleOf(me));
		Assert.Equal("leader", RoleOf(ann));
		Assert.True(menu.hasNoTeamTabs.activeSelf);
		Assert.Equal(SocialMenu.JOIN_TEAM, menu.GetCurrentPanel());
		NoErrors();
	}

	// J17: from a member bar's popup the leader promotes, demotes and expels; handing the lead over (confirmed)
	// makes the player an officer, whose popup then offers nothing on the new leader and promotes a member to officer;
	// the back key then goes back a panel.
	[Fact]
	public void ManageMembers() {
		PlayerRec me = Player("Me", 10), bob = Player("Bob", 20), cid = Player("Cid", 5), dan = Player("Dan", 1);
		Team("Owls", "opened", "W", me, bob, cid, dan);
		lock (server.Store) server.Store.MemberOf(bob.Id).RoleId = Role("officer");
		Input.touchSupported = true;   // the scene's back-key reader stays on
		Open(me);
		Go(SocialMenu.MY_TEAM);
		Func<string, TeamMemberBar> bar = name => Shown<TeamMemberBar>(tw.infoPanel.fgScrollList).Single(b => b.memberNameText.text == name);
		Func<string[]> actions = () => SocialPopup.instance.buttonContainer.GetComponentsInChildren<SocialPopupButton>().Select(b => b.buttonLabel.text).ToArray();
		Action<int> press = i => SocialPopup.instance.buttonContainer.GetComponentsInChildren<SocialPopupButton>()[i].button.onClick.Invoke();

		bar("Cid").ShowPopupInteraction();
		Assert.True(SocialPopup.instance.uiPanel.gameObject.activeSelf);
		Assert.Equal(new[] { "Promote : officer", "Expulse" }, actions());
		press(0);
		RunUntil(() => bar("Cid").memberRoleText.text == "officer");
		Assert.Equal("officer", RoleOf(cid));

		bar("Cid").ShowPopupInteraction();
		Assert.Equal(new[] { "Promote : leader", "Demote : member", "Expulse" }, actions());
		press(1);
		RunUntil(() => bar("Cid").memberRoleText.text == "member");
		Assert.Equal("member", RoleOf(cid));

		bar("Cid").ShowPopupInteraction();
		press(1);
		Popup<PopupAlertInputText>().confirmButton.onClick.Invoke();
		RunUntil(() => Members().Length == 3);
		Assert.Null(RoleOf(cid));
		Assert.Contains(server.Store.Messages, m => m.Kind == "MessageText" && m.TargetPlayerId == cid.Id);

		bar("Bob").ShowPopupInteraction();
		press(0);
		Popup<PopupConfirm>().positiveButton.onClick.Invoke();
		RunUntil(() => SocialPlayer.instance.GetPlayerMember().GetRole().GetSlug() == "officer");
		RunUntil(() => !SocialBehaviour.instance.loadingPopup.activeSelf);
		Assert.Equal(("leader", "officer"), (RoleOf(bob), RoleOf(me)));
		bar("Bob").ShowPopupInteraction();
		Assert.False(SocialPopup.instance.uiPanel.gameObject.activeSelf);
		Assert.Empty(actions());
		bar("Dan").ShowPopupInteraction();
		press(0);
		RunUntil(() => bar("Dan").memberRoleText.text == "officer");
		Assert.Equal(("officer", "officer"), (RoleOf(dan), RoleOf(me)));
		Input.SetKey(KeyCode.Escape, true);   // the back key, no popup open
		EngineHost.Frame();
		Input.SetKey(KeyCode.Escape, false);
		Assert.Equal(SocialMenu.HOME, menu.GetCurrentPanel());
		NoErrors();
	}

	// A player expelled by the leader's own app: the social loop's next pull finds no team, the team window reloads
	// it and the menus switch back to the without-team tabs.
	[Fact]
	public void ExpelledElsewhere() {
		PlayerRec me = Player("Me", 10), ann = Player("Ann", 30);
		Team("Owls", "opened", "W", ann, me);
		Open(me);
		Assert.True(menu.hasTeamTabs.activeSelf);
		lock (server.Store) server.Store.Leave(server.Store.MemberOf(me.Id));
		RunUntil(() => SocialPlayer.instance.GetPlayerTeam() == null, SocialPlayer.instance.pullInfoDelay + 5);
		Assert.True(menu.hasNoTeamTabs.activeSelf);
		Assert.True(tw.createTab.gameObject.activeSelf);
		Assert.False(tw.infoTab.gameObject.activeSelf);
		NoErrors();
	}

	// J19: the top teams ranked by score (podium colours for the first three), the season countdown and its last-day
	// alert colour, and a bar that opens its team.
	[Fact]
	public void TopTeams() {
		Team("Gamma", "opened", "W", Player("Gus", 100));
		Team("Alpha", "opened", "FR", Player("Ann", 900), Player("Al", 50));
		Team("Delta", "opened", "W", Player("Dan", 10));
		Team("Beta", "opened", "W", Player("Bob", 500));
		SeasonEndsIn(2 * 86400 + 3 * 3600 + 30);
		Open();
		menu.OpenPanel(SocialMenu.TOP_TEAMS);
		FGScrollList list = top.topTeamsPanel.scroller;
		RunUntil(() => Shown<TopTeamBar>(list).Length == 4);
		Assert.Equal(new[] { "1. Alpha 950", "2. Beta 500", "3. Gamma 100", "4. Delta 10" }, Shown<TopTeamBar>(list).Select(b => b.rankText.text + " " + b.teamNameText.text + " " + b.scoreText.text));
		Assert.Equal(new[] { Color.red, Color.white }, new[] { Shown<TopTeamBar>(list)[0].backgroundImage.color, Shown<TopTeamBar>(list)[3].backgroundImage.color });

		// The season's end comes from the server with the data load; its next update finds the last day.
		Assert.StartsWith("2d 3h", top.topTeamsPanel.seasonCountdown.text);
		Assert.Equal(Color.white, top.topTeamsPanel.seasonCountdown.color);
		SeasonEndsIn(30);
		SeasonDatas.instance.Update();
		RunUntil(() => System.Text.RegularExpressions.Regex.IsMatch(top.topTeamsPanel.seasonCountdown.text, "^[0-9]+s$"));
		Color alert = top.topTeamsPanel.seasonCountdown.color;
		Assert.Equal((1f, 0f, 0f), (alert.r, alert.g, alert.b));

		Shown<TopTeamBar>(list)[1].OnClick();
		RunUntil(() => tw.infoPanel.teamNameText.text == "Beta");
		Assert.Equal(new[] { "Bob" }, Members());
		Assert.False(top.topTeamsPanel.gameObject.activeSelf);
		Assert.True(tw.IsVisible());
		NoErrors();
	}

	// A social reply with data and no errors list is no error; one with an error and no data (no server) has no data.
	[Fact]
	public void RepliesWithoutErrorsOrData() {
		GatewayMessage ok = GatewayMessage.UnserializeNewInstance(new Hashtable { { "className", "GatewayMessage" }, { "GatewayMessage", new Hashtable { { "data", new Hashtable { { "added", true } } } } } });
		Assert.False(ok.HaveErrors());
		Assert.Equal("", ok.GetErrorsInString());
		Assert.False(GatewayMessage.GenerateNoServerResponse().HaveData());
	}
}
