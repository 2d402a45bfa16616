using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The inbox (J20) and the team invitations answered from it (J18), in the app's scene (start/AppScene) with the
// player logged in through the companion game's token; the other players are plain gateway clients.
public class InboxTests : AppTest {
	PlayerRec me;

	PlayerRec Player(string nickname) {
		lock (server.Store) {
			PlayerRec p = server.Store.CreatePlayer("device-" + nickname);
			p.Nickname = nickname;
			return p;
		}
	}

	// One old-gateway call (class, method, args with the token as device_id), as the ULIB client sends it.
	string Gateway(PlayerRec p, string command, params object[] kv) {
		Dictionary<string, object> args = new Dictionary<string, object> { { "device", "android" }, { "device_id", p.Token } };
		for (int i = 0; i < kv.Length; i += 2) args[(string)kv[i]] = kv[i + 1];
		string[] cm = command.Split('_');
		using (HttpClient http = new HttpClient()) {
			FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "class", cm[0] }, { "method", cm[1] }, { "args", JsonSerializer.Serialize(args) } });
			string reply = http.PostAsync(server.BaseUrl + "/gateway/gateway.php", form).Result.Content.ReadAsStringAsync().Result;
			Assert.Contains("\"errors\":[]", reply);
			return reply;
		}
	}

	int MakeTeam(PlayerRec leader, string name, string type = "opened") {
		Gateway(leader, "TeamGateway_createTeam", "team_name", name, "team_type", type, "team_score_requirment", 0, "team_description", "", "team_location", "W");
		return server.Store.MemberOf(leader.Id).TeamId;
	}

	void Invite(PlayerRec leader, PlayerRec target) {
		Gateway(leader, "TeamGateway_sendTeamInvitationToPlayer", "team_id", server.Store.MemberOf(leader.Id).TeamId, "target_player_id", target.Id);
	}

	MessageRec Last(string kind) {
		lock (server.Store) return server.Store.Messages.Last(m => m.Kind == kind);
	}

	InboxPanel LogIn() {
		me = Player("Mia");
		System.IO.File.WriteAllText(EngineHost.PersistentDataPath + "/player_token.txt", me.Token);
		EngineHost.InstalledPackages.Add(AppLauncher.package);
		AppScene.Build(server);
		RunUntil(() => App.instance.GetState() == AppState.Loaded);
		return MessageWindow.instance.inboxPanel;
	}

	// Opens the mailbox window and waits for the inbox to load (the placeholder or rows; the social pull also
	// sets the badge); returns its rows, top first.
	static List<MessageBarItem> Open(InboxPanel inbox) {
		System.Func<List<MessageBarItem>> rows = () => inbox.inboxScrollList.listScroller.listItemContainer.GetComponentsInChildren<MessageBarItem>().ToList();
		inbox.emptyInbox.SetActive(false);
		inbox.inboxScrollList.LoadData(new System.Collections.ArrayList());
		EngineHost.Frame();
		MessageWindow.instance.Show();
		RunUntil(() => inbox.emptyInbox.activeSelf || rows().Count > 0);
		EngineHost.Frame();
		return rows();
	}

	static T Bar<T>(MessageBarItem row) where T : Component {
		return row.transform.childCount == 1 ? row.transform.GetChild(0).GetComponent<T>() : null;
	}

	// No script exception thrown in the inbox or its bars.
	static void NoExceptionInInbox() {
		Assert.DoesNotContain(EngineHost.Errors, e => e.Contains("Exception") && (e.Contains(" at Message") || e.Contains(" at InboxPanel")));
	}

	static int Ago(int days, int hours, int minutes) {
		return StandInServer.Store.Now() - days * 86400 - hours * 3600 - minutes * 60 - 10;
	}

	// J20: an empty inbox shows its placeholder; then mails, invitations, the player's join and fragment requests
	// and a clan game result come newest first, each row with the bar MessageBarItem picks by the proxy's type
	// (join requests and challenge results have none there) and its time-ago text; the badge shows what others
	// sent and the player has not read, and reading the inbox clears it.
	[Fact]
	public void InboxListsMessagesNewestFirstWithBadge() {
		InboxPanel inbox = LogIn();
		Assert.Empty(Open(inbox));
		Assert.True(inbox.emptyInbox.activeSelf);

		PlayerRec lea = Player("Lea"), rex = Player("Rex");
		int wolves = MakeTeam(lea, "Wolves");
		MakeTeam(rex, "Ravens", "invitation");
		Invite(lea, me);
		Last("MessageTeamInvitation").Time = Ago(3, 5, 0);
		Gateway(me, "TeamGateway_sendRequestToTeam", "team_id", server.Store.MemberOf(rex.Id).TeamId, "message", "Let me in");
		lock (server.Store) {
			MessageRec fragments = server.Store.AddMessage("RequestEntity", me.Id, 0, wolves, "");
			fragments.Time = Ago(2, 3, 0);
			fragments.Fields["request_entity_id"] = 900L;
			fragments.Fields["entity_id"] = 1;
			fragments.Fields["amount_expected"] = 10;
			fragments.Fields["amount_received"] = 3;
			fragments.Fields["givers"] = new List<System.Collections.Hashtable> { new System.Collections.Hashtable { { "id", 901L }, { "player_id", lea.Id }, { "amount", 3 } } };
			MessageRec result = server.Store.AddMessage("TeamChallengeResult", 0, 0, wolves, "");
			result.Fields["owner_id"] = me.Id;
			result.Fields["owner_score"] = 3;
			result.Fields["opponent_id"] = lea.Id;
			result.Fields["opponent_score"] = 1;
		}
		Gateway(me, "TeamGateway_joinOpenedTeam", "team_id", wolves);
		Gateway(lea, "MessageGateway_sendMessageTextToTeamMembers", "message", "Training tonight");
		Last("MessageText").Time = Ago(0, 1, 20);

		// The social loop's next pull shows the count on the badge, with its sound.
		SoundManager.instance.Source.oneShots.Clear();
		RunUntil(() => inbox.notifMessage.activeSelf, SocialPlayer.instance.pullInfoDelay + 5);
		Assert.Equal("3", inbox.notifMessage.GetComponentInChildren<Text>().text);
		Assert.Equal(new[] { SoundManager.instance.Sounds[1].clip }, SoundManager.instance.Source.oneShots);

		List<MessageBarItem> rows = Open(inbox);
		Assert.False(inbox.emptyInbox.activeSelf);
		Assert.Equal(5, rows.Count);
		MessageTextBar mail = Bar<MessageTextBar>(rows[0]);
		Assert.Equal(new[] { "Training tonight", "Lea", "Wolves", "1h 20m ago" },
			new[] { mail.messagetext.text, mail.sourcePlayerNameText.text, mail.sourcePlayerTeamNameText.text, mail.timeText.text });
		Assert.Equal(0, rows[1].transform.childCount);
		MessageRequestEntitySummaryBar summary = Bar<MessageRequestEntitySummaryBar>(rows[2]);
		MessageRequestEntityGiverBar giver = summary.giversContainer.GetComponentInChildren<MessageRequestEntityGiverBar>();
		Assert.Equal(new[] { "Mia", "Wolves", "3/10", "Lea", "3", "2d3h ago" },
			new[] { summary.sourcePlayerNameText.text, summary.sourcePlayerTeamNameText.text, summary.progressBarText.text, giver.nicknameText.text, giver.amountText.text, summary.timeText.text });
		Assert.Equal(0, rows[3].transform.childCount);
		MessageTeamInvitationBar invitation = Bar<MessageTeamInvitationBar>(rows[4]);
		Assert.Equal(new[] { "Lea", "Wolves", "Accept the invitation ?", "3d 5h ago" },
			new[] { invitation.sourcePlayerNameText.text, invitation.teamNameText.text, invitation.titleText.text, invitation.timeText.text });

		inbox.notifMessage.SetActive(true);
		RunUntil(() => !inbox.notifMessage.activeSelf, SocialPlayer.instance.pullInfoDelay + 5);
		NoExceptionInInbox();
	}

	// J18: from their bars the player rejects one invitation and accepts another: the bar shows the answer, the
	// server keeps it and the player joins the team; a third one, once in a team, is refused and stays open; on
	// reload the server's states show, and an invitation whose team is gone shows as canceled.
	[Fact]
	public void InvitationsAcceptedAndRejectedFromTheirBars() {
		InboxPanel inbox = LogIn();
		PlayerRec lea = Player("Lea"), rex = Player("Rex"), ola = Player("Ola");
		int wolves = MakeTeam(lea, "Wolves");
		MakeTeam(rex, "Ravens");
		MakeTeam(ola, "Owls");
		Invite(lea, me);
		Invite(rex, me);
		Invite(ola, me);
		List<MessageTeamInvitationBar> bars = Open(inbox).Select(Bar<MessageTeamInvitationBar>).ToList();
		Assert.Equal(new[] { "Owls", "Ravens", "Wolves" }, bars.Select(b => b.teamNameText.text));

		bars[1].OnRejectButtonClick();
		RunUntil(() => bars[1].resultText.text == "Rejected");
		bars[2].OnAcceptButtonClick();
		RunUntil(() => bars[2].resultText.text == "Accepted");
		Assert.False(bars[2].acceptButton.gameObject.activeSelf || bars[2].rejectButton.gameObject.activeSelf);
		Assert.Equal(wolves, server.Store.MemberOf(me.Id).TeamId);
		Assert.Equal("Wolves", SocialPlayer.instance.GetPlayerTeam().GetName());

		bars[0].OnAcceptButtonClick();
		// Queued behind any alert already open (the search panel's): waited for until the reply closes it.
		PopupBlockAlert waiting = PopupManager.instance.popupParent.GetComponentsInChildren<PopupBlockAlert>(true).Single();
		RunUntil(() => waiting == null);
		Assert.Equal("Accept the invitation ?", bars[0].titleText.text);
		Assert.True(bars[0].acceptButton.gameObject.activeSelf && bars[0].acceptButton.interactable);
		Assert.Equal(wolves, server.Store.MemberOf(me.Id).TeamId);
		lock (server.Store) Assert.Equal(new[] { "pending", "rejected", "accepted" }, server.Store.Messages.Where(m => m.Kind == "MessageTeamInvitation").Reverse().Select(m => m.State));

		Gateway(ola, "TeamGateway_leaveTeam", "team_id", server.Store.MemberOf(ola.Id).TeamId);
		EngineHost.Frame();
		bars = Open(inbox).Select(Bar<MessageTeamInvitationBar>).ToList();
		Assert.Equal(new[] { "Canceled", "Rejected", "Accepted" }, bars.Select(b => b.resultText.text));
		NoExceptionInInbox();
	}
}
