using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The team mate's app, as far as the tests need it: the SocialListener calls its own Social connection gets.
public class MateListener : DispatchProxy {
	public readonly List<(string name, object[] args)> Calls = new List<(string, object[])>();

	protected override object Invoke(MethodInfo m, object[] args) {
		lock (Calls) Calls.Add((m.Name, args));
		return null;
	}
}

// The real-time jobs (J10, J11, J12, J18, J21): the app's player Alice leads the team Wolves; Bob, a member, is a
// second Social connection to the same stand-in server.
public class RealtimeTests : AppTest {
	PlayerRec alice, bob;
	TeamRec team;
	Social mate;
	MateListener heard;

	static TeamChatWindow Chat { get { return TeamChatWindow.instance; } }
	static T[] Bars<T>() where T : Component { return Chat.messagesContainer.GetComponentsInChildren<T>(); }
	static string PopupTitle { get { return PopupManager.current == null ? null : PopupManager.current.GetTitle(); } }

	// Alice's app starts with her token and the companion game installed, loads, and joins the social server.
	void Start(Action before = null) {
		lock (server.Store) {
			alice = server.Store.CreatePlayer("alice phone");
			alice.Nickname = "Alice";
			bob = server.Store.CreatePlayer("bob phone");
			bob.Nickname = "Bob";
			team = new TeamRec { Id = server.Store.NextId(), Name = "Wolves", Type = "invitation" };
			server.Store.Teams[team.Id] = team;
			server.Store.Join(alice, team, server.Store.RoleId("leader"));
			server.Store.Join(bob, team, server.Store.RoleId("member"));
			if (before != null) before();
		}
		File.WriteAllText(AppScene.TokenFile, alice.Token);
		EngineHost.InstalledPackages.Add(AppLauncher.package);
		AppScene.Build(server);
		RunUntil(() => SocialBehaviour.instance.IsConnected(), 60);
	}

	// No handler of a social server reply failed.
	static void NoErrors() {
		Assert.DoesNotContain(EngineHost.Errors, e => e.Contains("SfsBase2X"));
	}

	// Bob logs in with his own token.
	void Mate() {
		heard = DispatchProxy.Create<SocialListener, MateListener>() as MateListener;
		mate = new Social("127.0.0.1", server.SfsPort, server.SfsPort, bob.Token);
		mate.AddListener((SocialListener)(object)heard);
		mate.ConnectToSmartfox();
		Heard("OnLoginSuccess");
	}

	// Runs frames (Bob's connection too) until done gives a value.
	T Until<T>(Func<T> done, float seconds = 30f) where T : class {
		T result = null;
		RunUntil(() => { if (mate != null) mate.FixedUpdate(); return (result = done()) != null; }, seconds);
		return result;
	}

	// The arguments of the latest call of that name Bob's listener got after the first skip ones.
	object[] Heard(string name, int skip = 0) {
		return Until(() => { lock (heard.Calls) return heard.Calls.Where(c => c.name == name).Skip(skip).Select(c => c.args).LastOrDefault(); });
	}

	// J10: the token from PlayerGateway_getToken logs Alice into the social zone; a quiet link is kept by the auto-ping
	// answered with pong; a lost server is retried until back; a pause of the app and the social maintenance flag drop
	// the link and restore it.
	[Fact]
	public void SocialConnectionPingsReconnectsAndFollowsMaintenance() {
		Start();
		Assert.Equal(alice.Id, server.Sfs.SocialSessions().Single().Player.Id);
		Social social = SocialBehaviour.instance.GetSocial();
		float login = social.GetLastServerResponseTime();
		EngineHost.RunFor(45f);
		Assert.True(SocialBehaviour.instance.IsConnected());
		Assert.InRange(social.GetLastServerResponseTime(), login + 39f, login + 45f);

		int port = server.SfsPort;
		server.Sfs.Stop();
		RunUntil(() => PopupTitle == "Connection to the social server lost");
		Assert.False(Chat.sendMessageButton.interactable);
		RunUntil(() => !SocialBehaviour.instance.IsConnected());
		EngineHost.RunFor(5f);
		server.Sfs = new SfsServer(server, port);
		server.Sfs.Start();
		RunUntil(() => SocialBehaviour.instance.IsConnected(), 40f);
		Assert.Equal(alice.Id, server.Sfs.SocialSessions().Single().Player.Id);
		Assert.True(Chat.sendMessageButton.interactable);

		// Leaving the app drops the link, coming back restores it.
		EngineHost.Pause(true);
		RunUntil(() => server.Sfs.SocialSessions().Count == 0);
		Assert.False(Chat.inputField.interactable);
		EngineHost.Pause(false);
		RunUntil(() => SocialBehaviour.instance.IsConnected());
		Assert.True(Chat.inputField.interactable);

		// The social maintenance, switched on the server, is heard with the next gateway reply (the social pull).
		lock (server.Store) server.Store.MaintenanceSocial = true;
		RunUntil(() => server.Sfs.SocialSessions().Count == 0, SocialPlayer.instance.pullInfoDelay + 5);
		Assert.False(SocialBehaviour.instance.IsConnected());
		Assert.False(SocialBehaviour.instance.teamButton.interactable);
		lock (server.Store) server.Store.MaintenanceSocial = false;
		RunUntil(() => SocialBehaviour.instance.IsConnected(), SocialPlayer.instance.pullInfoDelay + 5);
		Assert.True(SocialBehaviour.instance.teamButton.interactable);
		NoErrors();

		// Bob's token written on the device while the app is away: coming back reloads the scene as Bob.
		EngineHost.Pause(true);
		File.WriteAllText(AppScene.TokenFile, bob.Token);
		EngineHost.Pause(false);
		RunUntil(() => App.instance.GetState() == AppState.Loaded && GameManager.instance.GetPlayerID() == bob.Id);
	}

	// J11: Bob's line appears in Alice's chat, counted unread while she looks at another panel; opening the chat sends
	// the last message seen; Alice's line reaches Bob, and shows in her chat on a half-transparent background.
	[Fact]
	public void TeamChatTravelsBothWaysAndMarksTheLastSeen() {
		Start();
		Mate();
		SocialMenu menu = SocialMenu.get_Instance();
		menu.OpenPanel(SocialMenu.CHAT_TEAM);
		menu.OpenPanel(SocialMenu.HOME);
		mate.SendTeamMessage("Hello Alice", true);
		MessageTextBar bar = Until(() => Bars<MessageTextBar>().SingleOrDefault());
		Assert.Equal(new[] { "Bob", "Wolves", "Hello Alice" }, new[] { bar.sourcePlayerNameText.text, bar.sourcePlayerTeamNameText.text, bar.messagetext.text });
		int id = bar.GetMessage().GetMessage().GetID();
		Assert.True(Chat.unreadBadge.activeSelf);
		Assert.Equal("1", Chat.unreadBadge.GetComponentInChildren<UnityEngine.UI.Text>().text);
		Assert.Equal(0, server.Store.MemberOf(alice.Id).LastMessageSeen);

		menu.OpenPanel(SocialMenu.CHAT_TEAM);
		RunUntil(() => server.Store.MemberOf(alice.Id).LastMessageSeen == id);
		Assert.False(Chat.unreadBadge.activeSelf);
		Assert.Equal(id, SocialBehaviour.instance.GetLastMessageIDSeen());

		Chat.inputField.text = "Hi Bob";
		Chat.OnSendMessageButtonClick();
		MessageProxy[] got = (MessageProxy[])Heard("OnReceiveTeamMessages", 2)[0];
		Assert.Equal("Hi Bob", ((MessageTextProxy)got.Single()).GetMessageText().GetText());
		Assert.Equal("", Chat.inputField.text);
		Until(() => Bars<MessageTextBar>().Length == 2 ? "" : null);
		Assert.Equal(new[] { 1f, 128 / 255f }, Bars<MessageTextBar>().Select(b => b.backgroundImage.color.a).OrderBy(a => -a));
		NoErrors();
	}

	// J12: Alice's challenge waits in the chat (not acceptable by herself) until she cancels it; Bob's challenge, accepted
	// from its bar, makes both ready and launches the companion game; a clan game starts only with a clan deck of exactly
	// 5 allowed cards; when Bob accepts Alice's challenge, her controls come back and the launcher's waiting notice goes;
	// the game's reported result shows in the team's chat, live and after a relaunch.
	[Fact]
	public void ClanChallengesAndClanGame() {
		Start(() => alice.Deck = new ArrayList(new[] { 101, 102, 201, 202, 401 }.Select((id, i) => new Hashtable { { "slot", i + 1 }, { "id", id } }).ToArray()));
		Mate();
		SocialBehaviour social = SocialBehaviour.instance;
		social.CreateChallenge("Who dares?");
		MessageTeamChallengeBar mine = Until(() => Bars<MessageTeamChallengeBar>().SingleOrDefault());
		RunUntil(() => social.GetIsWaitingChallenge());
		Assert.Equal(new[] { "Alice", "Who dares?" }, new[] { mine.sourcePlayerNameText.text, mine.messageText.text });
		Assert.False(mine.acceptButton.interactable);
		Assert.True(Chat.cancelChallengeButton.gameObject.activeSelf);
		Assert.False(Chat.createChallengeButton.gameObject.activeSelf);
		Assert.Null(PopupManager.current);
		Assert.IsType<MessageTeamChallengeProxy>(((MessageProxy[])Heard("OnReceiveTeamMessages", 1)[0]).Single());

		social.CancelChallenge();
		Assert.Equal(alice.Id, (int)Heard("OnChallengeRemove")[0]);
		RunUntil(() => Bars<MessageTeamChallengeBar>().Length == 0 && PopupManager.current == null);
		Assert.True(Chat.createChallengeButton.gameObject.activeSelf);
		Assert.True(Chat.requestSpellsButton.interactable);
		Assert.False(social.GetIsWaitingChallenge());

		mate.SendCreateChellenge("Duel me");
		MessageTeamChallengeBar his = Until(() => Bars<MessageTeamChallengeBar>().SingleOrDefault());
		Assert.True(his.acceptButton.interactable);
		his.OnAcceptButtonClick();
		Assert.Equal(server.Store.Messages.Last(m => m.Kind == "TeamChallenge").Id, (int)Heard("OnChallengeReady")[0]);
		RunUntil(() => EngineHost.OpenedUrls.Count == 1);
		Assert.Equal("android-app://" + AppLauncher.package, EngineHost.OpenedUrls[0]);
		Assert.Empty(Bars<MessageTeamChallengeBar>());

		mate.executeServerCommandToZone("RQ_REQUEST_GAME_CLAN_PVP");
		EngineHost.RunFor(1f);
		social.StartGameClan();
		Assert.Equal("Your deck is invalid", ((PopupAlert)PopupManager.current).GetMessage());
		PopupManager.current.Close();
		EngineHost.RunFor(2f);
		Assert.Single(heard.Calls.Where(c => c.name == "OnChallengeReady"));
		Datas_Card.clan_card[0]["cards"][4]["id"] = new JSONData(103);
		social.StartGameClan();
		Heard("OnChallengeReady", 1);
		RunUntil(() => EngineHost.OpenedUrls.Count == 2);

		GameObject notice = LaunchMenu.get_Instance().navigationBarSocial.transform.Find("NotifHolder").GetChild(0).gameObject;
		social.CreateChallenge("Again?");
		RunUntil(() => notice.activeSelf);
		Assert.False(social.teamButton.interactable);
		mate.SendAcceptChallenge(alice.Id);
		RunUntil(() => EngineHost.OpenedUrls.Count == 3);
		Assert.True(social.teamButton.interactable);
		Assert.False(notice.activeSelf);

		MessageRec result;
		lock (server.Store) (result = server.Store.AddMessage("TeamChallengeResult", 0, 0, team.Id, "")).Fields =
			new Hashtable { { "owner_id", alice.Id }, { "owner_score", 3 }, { "opponent_id", bob.Id }, { "opponent_score", 1 } };
		server.Sfs.TeamMessageAdded(result);
		MessageTeamChallengeResultBar bar = Until(() => Bars<MessageTeamChallengeResultBar>().SingleOrDefault());
		Assert.Equal(new[] { "Alice Vs Bob", "Alice won 3 - 1 !" }, new[] { bar.sourcePlayerNameText.text, bar.messageText.text });
		Assert.IsType<MessageTeamChallengeResultProxy>(((MessageProxy[])Heard("OnReceiveTeamMessages", 4)[0]).Single());
		NoErrors();
		EngineHost.Reset();
		EngineHost.InstalledPackages.Add(AppLauncher.package);
		AppScene.Build(server);
		RunUntil(() => SocialBehaviour.instance.IsConnected(), 60);
		Assert.Equal("Alice won 3 - 1 !", Until(() => Bars<MessageTeamChallengeResultBar>().SingleOrDefault()).messageText.text);
		NoErrors();
	}

	// J18: a player's request to join reaches the chat of Alice, the team's leader, at once; she accepts one asker (who
	// becomes a member) and rejects another (who does not); the bars and the team mates follow.
	[Fact]
	public void JoinRequestsAreAcceptedOrRejectedFromTheChat() {
		Start();
		Mate();
		PlayerRec carol, dan;
		lock (server.Store) {
			carol = server.Store.CreatePlayer("carol phone");
			carol.Nickname = "Carol";
			dan = server.Store.CreatePlayer("dan phone");
			dan.Nickname = "Dan";
		}
		foreach (PlayerRec asker in new[] { carol, dan })
			lock (server.Store) Commands.TeamGateway_sendRequestToTeam(new Call { Server = server, Store = server.Store, Player = asker,
				Args = new Hashtable { { "team_id", team.Id }, { "message", "Let me in" } } });
		MessageTeamRequestBar[] bars = Until(() => Bars<MessageTeamRequestBar>().Length == 2 ? Bars<MessageTeamRequestBar>() : null);
		Assert.Equal(new[] { "Carol", "Let me in", "Accept the request ?" }, new[] { bars[0].sourcePlayerNameText.text, bars[0].messagetext.text, bars[0].titleText.text });
		Assert.True(bars[0].acceptButton.interactable && bars[0].rejectButton.interactable);

		bars[0].OnAcceptButtonClick();
		RunUntil(() => PopupTitle == "Request accepted");
		Assert.Equal(team.Id, server.Store.MemberOf(carol.Id).TeamId);
		Assert.Equal("Accepted by Alice", bars[0].titleText.text);
		Assert.False(bars[0].acceptButton.gameObject.activeSelf);
		PopupManager.current.Close();

		bars[1].OnRejectButtonClick();
		RunUntil(() => PopupTitle == "Request rejected");
		Assert.Null(server.Store.MemberOf(dan.Id));
		Assert.Equal("Rejected by Alice", bars[1].titleText.text);
		Assert.Equal("rejected", ((MessageTeamRequestProxy)Heard("OnUpdateTeamRequestMessage", 1)[0]).GetMessageTeamRequest().GetState());

		// An answered request can no longer be answered.
		PopupManager.current.Close();
		SocialBehaviour.instance.AcceptTeamRequest(bars[1].GetMessageTeamRequest().GetMessage().GetID());
		RunUntil(() => PopupManager.current is PopupAlert && ((PopupAlert)PopupManager.current).GetMessage() == "Accept request failed");
		Assert.Null(server.Store.MemberOf(dan.Id));
		NoErrors();
	}

	// J21: Alice asks the team for a fragment from her fragment list and Bob's gift shows on her request; a second ask
	// within REQUEST_ENTITY_COOLDOWN is refused; on Bob's request Alice gives until NB_MAX_DONATION_PER_REQUEST_ENTITY (5).
	[Fact]
	public void FragmentRequestsDonationsCooldownAndCap() {
		Start(() => {
			alice.Fragments = new Hashtable { { "1", 10 }, { "2", 0 } };
			bob.Fragments = new Hashtable { { "1", 0 }, { "2", 10 } };
		});
		Mate();
		Chat.OnRequestSpellsButtonClick();
		FragmentItem item = Chat.fragmentsContainer.GetComponentsInChildren<FragmentItem>().Single(f => f.id == 2);
		Assert.Equal("0/25", item.FragmentProgression.text);
		item.Select();
		MessageRequestEntityBar mine = Until(() => Bars<MessageRequestEntityBar>().SingleOrDefault());
		Assert.Equal("0/25", mine.progressionText.text);
		Assert.False(mine.donateButton.interactable);
		Assert.False(Chat.fragmentsPanel.activeSelf);
		RequestEntity asked = ((MessageRequestEntityProxy)((MessageProxy[])Heard("OnReceiveTeamMessages", 1)[0]).Single()).GetRequestEntity();
		mate.SendRequestEntityGive(asked.GetID());
		RunUntil(() => mine.progressionText.text == "1/25");
		Assert.Equal(1, ((RequestEntity)Heard("OnUpdateRequestEntityMessage")[0]).GetAmountReceived());
		Assert.Equal(new[] { 1, 9 }, new[] { (int)alice.Fragments["2"], (int)bob.Fragments["2"] });

		Chat.OnRequestSpellsButtonClick();
		item.Select();
		Assert.Equal("Please wait", PopupTitle);
		Assert.Matches("^(1h 0|0h 59)min$", ((PopupAlert)PopupManager.current).GetMessage());
		PopupManager.current.Close();

		mate.SendRequestEntityCreate(1);
		MessageRequestEntityBar his = Until(() => Bars<MessageRequestEntityBar>().FirstOrDefault(b => b != mine));
		Assert.True(his.donateButton.interactable);
		for (int i = 1; i <= 5; i++) {
			his.Donate();
			RunUntil(() => his.progressionText.text == i + "/10");
		}
		RunUntil(() => his.amountText.text == "You have: 5");
		his.Donate();
		Assert.Equal("You can't give more seals.", ((PopupAlert)PopupManager.current).GetMessage());
		EngineHost.RunFor(2f);
		Assert.Equal(new[] { 5, 5 }, new[] { (int)alice.Fragments["1"], (int)bob.Fragments["1"] });
		Assert.Equal(5, ((RequestEntityGiver)Heard("OnUpdateRequestEntityMessage")[1]).GetAmount());
		Assert.Equal(2, server.Store.Messages.Count(m => m.Kind == "RequestEntity"));
		NoErrors();
	}
}
