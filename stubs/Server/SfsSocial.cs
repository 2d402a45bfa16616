// Stand-in for the game's SmartFox Social extension: team chat, last message seen, clan challenges, team requests
// and fragment requests (request entities), kept in the Store's messages and pushed to the logged-in team members.
// Messages travel as the app's serialized proxies (MessageProxy.cs): {className:P, MessageProxy:{message, signature}, P:{..}}.
using System;
using System.Collections;
using System.Collections.Generic;

namespace StandInServer;

public partial class SfsServer {
	readonly List<Session> clanPvpQueue = new List<Session>();

	// Store kinds of the messages kept here (MessageTeamRequest comes from TeamGateway_sendRequestToTeam,
	// TeamChallengeResult from the game's report of a clan game).
	const string TEAM_TEXT = "TeamText", TEAM_CHALLENGE = "TeamChallenge", TEAM_REQUEST = "MessageTeamRequest", REQUEST_ENTITY = "RequestEntity", TEAM_CHALLENGE_RESULT = "TeamChallengeResult";
	const int HISTORY = 50;

	void Social(Session s, string cmd, SfsObj p) {
		MemberRec me = Store.MemberOf(s.Player.Id);
		switch (cmd) {
		case "RQ_SEND_TEAM_MESSAGE": SendTeamMessage(s, me, (p.Str("text") ?? "").Trim()); break;
		case "RQ_LAST_MESSAGE_SEEN": if (me != null && p.Int("message_id") > me.LastMessageSeen) me.LastMessageSeen = p.Int("message_id"); break;
		case "RQ_CREATE_CHALLENGE": CreateChallenge(s, me, p.Str("text") ?? ""); break;
		case "RQ_CANCEL_CHALLENGE": Send(s, CancelChallenge(s.Player) ? "RP_CANCEL_CHALLENGE_SUCCESS" : "RP_CANCEL_CHALLENGE_FAILED", new SfsObj()); break;
		case "RQ_ACCEPT_CHALLENGE": AcceptChallenge(s, me, p.Int("owner_player_id")); break;
		case "RQ_REQUEST_GAME_CLAN_PVP": RequestClanPvp(s); break;
		case "RQ_ACCEPT_TEAM_REQUEST": AnswerTeamRequest(s, me, p.Int("team_request_id"), true); break;
		case "RQ_REJECT_TEAM_REQUEST": AnswerTeamRequest(s, me, p.Int("team_request_id"), false); break;
		case "RQ_REQUEST_ENTITY_CREATE": CreateRequestEntity(s, me, p.Int("entity_id")); break;
		case "RQ_REQUEST_ENTITY_GIVE": GiveRequestEntity(s, me, p.Long("request_entity_id")); break;
		default: Console.WriteLine("[sfs] unknown command " + cmd); break;
		}
	}

	// A member gets the team's recent messages: chat, open challenges, requests.
	void LoggedIn(Session s) {
		MemberRec me = Store.MemberOf(s.Player.Id);
		if (me == null || s.Zone != Zones[0]) return;
		List<MessageRec> list = Store.Messages.FindAll(m => m.TargetTeamId == me.TeamId && InChat(m));
		if (list.Count > HISTORY) list.RemoveRange(0, list.Count - HISTORY);
		List<object> proxies = new List<object>();
		foreach (MessageRec m in list) proxies.Add(Proxy(m));
		Send(s, "RP_TEAM_MESSAGES", new SfsObj().Put("messages", proxies));
	}

	void SessionEnded(Session s) {
		clanPvpQueue.Remove(s);
		if (SessionsOf(s.Player).Count == 0) CancelChallenge(s.Player);
	}

	// A team message added elsewhere (a team request sent through the gateway, a clan game's result reported by the
	// game) reaches the team's chat at once.
	public void TeamMessageAdded(MessageRec m) {
		lock (Store) PushMessage(m);
	}

	static bool InChat(MessageRec m) {
		return m.Kind == TEAM_TEXT || m.Kind == TEAM_REQUEST && m.State != "canceled" || m.Kind == TEAM_CHALLENGE && m.State == "pending" || m.Kind == REQUEST_ENTITY && m.State != "closed" || m.Kind == TEAM_CHALLENGE_RESULT;
	}

	void PushMessage(MessageRec m) {
		TeamRec t;
		if (Store.Teams.TryGetValue(m.TargetTeamId, out t) && m.Id > t.LastMessageId) t.LastMessageId = m.Id;
		SendToTeam(m.TargetTeamId, "RP_TEAM_MESSAGES", new SfsObj().Put("messages", new List<object> { Proxy(m) }));
	}

	List<Session> SessionsOf(PlayerRec p) {
		return SocialSessions().FindAll(x => x.Player == p);
	}

	void SendToPlayer(PlayerRec p, string cmd, SfsObj o) {
		foreach (Session x in SessionsOf(p)) Send(x, cmd, o);
	}

	int Define(string name) {
		Hashtable d = ((Hashtable)Store.Data["gddefines"])[name] as Hashtable;
		return d == null ? 0 : Convert.ToInt32(d["value"]);
	}

	// Team chat: a member's line is kept and goes to the whole team; a player without a team talks to the other
	// logged-in players without a team, unkept.
	void SendTeamMessage(Session s, MemberRec me, string text) {
		if (text.Length == 0) return;
		if (me != null) {
			PushMessage(Store.AddMessage(TEAM_TEXT, s.Player.Id, 0, me.TeamId, text));
			return;
		}
		SfsObj line = new SfsObj().Put("className", "MessageSimpleTextProxy").Put("MessageProxy", new SfsObj())
			.Put("MessageSimpleTextProxy", new SfsObj().Put("owner", s.Player.Nickname).Put("text", text).Put("time", Store.Now()));
		SendToTeam(0, "RP_TEAM_MESSAGES", new SfsObj().Put("messages", new List<object> { line }));
	}

	MessageRec OpenChallenge(PlayerRec owner) {
		return Store.Messages.Find(m => m.Kind == TEAM_CHALLENGE && m.OwnerId == owner.Id && m.State == "pending");
	}

	// A challenge waits in the team chat for a team mate to accept it.
	void CreateChallenge(Session s, MemberRec me, string text) {
		if (me == null || OpenChallenge(s.Player) != null || clanPvpQueue.Contains(s)) {
			Send(s, "RP_CREATE_CHALLENGE_FAILED", new SfsObj());
			return;
		}
		MessageRec m = Store.AddMessage(TEAM_CHALLENGE, s.Player.Id, 0, me.TeamId, text);
		Send(s, "RP_CREATE_CHALLENGE_SUCCESS", new SfsObj());
		PushMessage(m);
	}

	bool CancelChallenge(PlayerRec owner) {
		MessageRec m = OpenChallenge(owner);
		if (m == null) return false;
		m.State = "canceled";
		SendToTeam(m.TargetTeamId, "RP_CHALLENGE_REMOVE", new SfsObj().Put("owner_player_id", owner.Id));
		return true;
	}

	void AcceptChallenge(Session s, MemberRec me, int ownerId) {
		PlayerRec owner = Store.GetPlayer(ownerId);
		MessageRec m = owner == null ? null : OpenChallenge(owner);
		if (m == null || me == null || me.TeamId != m.TargetTeamId || owner == s.Player || SessionsOf(owner).Count == 0) {
			Send(s, "RP_JOIN_CHALLENGE_FAILED", new SfsObj());
			return;
		}
		m.State = "accepted";
		m.Fields["opponent_id"] = s.Player.Id;
		SendToTeam(m.TargetTeamId, "RP_CHALLENGE_REMOVE", new SfsObj().Put("owner_player_id", owner.Id));
		StartGame(m.Id, new List<Session> { s }, SessionsOf(owner));
	}

	// A clan game against the next player who asks for one.
	void RequestClanPvp(Session s) {
		if (clanPvpQueue.Contains(s)) return;
		Session other = clanPvpQueue.Find(x => x.Player != s.Player);
		if (other == null) {
			clanPvpQueue.Add(s);
			return;
		}
		clanPvpQueue.Remove(other);
		StartGame(Store.NextId(), new List<Session> { other }, new List<Session> { s });
	}

	void StartGame(int challengeId, List<Session> a, List<Session> b) {
		a.AddRange(b);
		foreach (Session x in a) Send(x, "RP_PREPARE_CHALLENGE", new SfsObj());
		foreach (Session x in a) Send(x, "RP_CHALLENGE_READY", new SfsObj().Put("challenge_id", challengeId));
	}

	// A manager (power 127 or more) of the requested team lets the player in or not.
	void AnswerTeamRequest(Session s, MemberRec me, int requestId, bool accept) {
		string failed = accept ? "RP_ACCEPT_TEAM_REQUEST_FAILED" : "RP_REJECT_TEAM_REQUEST_FAILED";
		MessageRec m = Store.GetMessage(requestId);
		if (m == null || m.Kind != TEAM_REQUEST || m.State != "pending" || me == null || me.TeamId != m.TargetTeamId || Store.Power(me) < 127) {
			Send(s, failed, new SfsObj());
			return;
		}
		PlayerRec requester = Store.GetPlayer(m.OwnerId);
		TeamRec team;
		Store.Teams.TryGetValue(m.TargetTeamId, out team);
		if (requester == null || Store.MemberOf(requester.Id) != null) {
			m.State = "canceled";
			Send(s, failed, new SfsObj());
			SendToTeam(m.TargetTeamId, "RP_REMOVE_TEAM_REQUEST_MESSAGE", new SfsObj().Put("message_team_request_id", m.Id));
			return;
		}
		if (accept && Store.MembersOf(team.Id).Count >= Define("TEAM_MAX_MEMBERS")) {
			Send(s, failed, new SfsObj());
			return;
		}
		m.State = accept ? "accepted" : "rejected";
		m.Fields["actor_member_name"] = s.Player.Nickname;
		if (accept) Store.Join(requester, team, Store.RoleId("member"));
		Send(s, accept ? "RP_ACCEPT_TEAM_REQUEST_SUCCESS" : "RP_REJECT_TEAM_REQUEST_SUCCESS", new SfsObj());
		SendToTeam(m.TargetTeamId, "RP_UPDATE_TEAM_REQUEST_MESSAGE", new SfsObj().Put("message", Proxy(m)));
	}

	// A member asks the team for fragments of one kind, once per REQUEST_ENTITY_COOLDOWN; the new request replaces
	// the player's previous one in the chat.
	void CreateRequestEntity(Session s, MemberRec me, int entityId) {
		Hashtable fragment = null;
		foreach (Hashtable f in (ArrayList)Store.Data["fragments"]) if (Convert.ToInt32(f["id"]) == entityId) fragment = f;
		int now = Store.Now();
		if (me == null || fragment == null || now < s.Player.LastDonation + Define("REQUEST_ENTITY_COOLDOWN")) {
			Send(s, "RP_REQUEST_ENTITY_CREATE_FAILED", new SfsObj());
			return;
		}
		foreach (MessageRec old in Store.Messages.FindAll(x => x.Kind == REQUEST_ENTITY && x.OwnerId == s.Player.Id && x.State != "closed")) {
			old.State = "closed";
			SendToTeam(old.TargetTeamId, "RP_REMOVE_REQUEST_ENTITY_MESSAGE", new SfsObj().Put("message_request_entity_id", old.Id));
		}
		s.Player.LastDonation = now;
		MessageRec m = Store.AddMessage(REQUEST_ENTITY, s.Player.Id, 0, me.TeamId, "");
		m.Fields["request_entity_id"] = (long)Store.NextId();
		m.Fields["entity_id"] = entityId;
		m.Fields["amount_expected"] = Convert.ToInt32(fragment["needed_fragments"]);
		m.Fields["amount_received"] = 0;
		m.Fields["givers"] = new List<Hashtable>();
		Send(s, "RP_REQUEST_ENTITY_CREATE_SUCCESS", new SfsObj().Put("last_donation", now));
		PushMessage(m);
	}

	// A team mate gives one fragment of his own, at most NB_MAX_DONATION_PER_REQUEST_ENTITY per request.
	void GiveRequestEntity(Session s, MemberRec me, long requestEntityId) {
		MessageRec m = Store.Messages.Find(x => x.Kind == REQUEST_ENTITY && (long)x.Fields["request_entity_id"] == requestEntityId);
		string error = null;
		Hashtable giver = null;
		if (m == null || m.State == "closed") error = "not found";
		else if (me == null || me.TeamId != m.TargetTeamId) error = "not in the team";
		else if (m.OwnerId == s.Player.Id) error = "own request";
		else if ((int)m.Fields["amount_received"] >= (int)m.Fields["amount_expected"]) error = "complete";
		else {
			giver = ((List<Hashtable>)m.Fields["givers"]).Find(g => (int)g["player_id"] == s.Player.Id);
			string key = m.Fields["entity_id"].ToString();
			if (giver != null && (int)giver["amount"] >= Define("NB_MAX_DONATION_PER_REQUEST_ENTITY")) error = "donation cap";
			else if (Convert.ToInt32(s.Player.Fragments[key] ?? 0) <= 0) error = "no fragment";
		}
		if (error != null) {
			Send(s, "RP_REQUEST_ENTITY_GIVE_FAILED", new SfsObj().Put("error", error));
			return;
		}
		string fragmentKey = m.Fields["entity_id"].ToString();
		PlayerRec owner = Store.GetPlayer(m.OwnerId);
		s.Player.Fragments[fragmentKey] = Convert.ToInt32(s.Player.Fragments[fragmentKey]) - 1;
		if (owner != null) owner.Fragments[fragmentKey] = Convert.ToInt32(owner.Fragments[fragmentKey] ?? 0) + 1;
		if (giver == null) {
			giver = new Hashtable { { "id", (long)Store.NextId() }, { "player_id", s.Player.Id }, { "amount", 0 } };
			((List<Hashtable>)m.Fields["givers"]).Add(giver);
		}
		giver["amount"] = (int)giver["amount"] + 1;
		m.Fields["amount_received"] = (int)m.Fields["amount_received"] + 1;
		Send(s, "RP_REQUEST_ENTITY_GIVE_SUCCESS", new SfsObj());
		SfsObj update = RequestEntityObject(m).Put("RequestEntityGiver", GiverObject(m, giver).Get("RequestEntityGiver"));
		update.Data.Remove("className");
		SendToTeam(m.TargetTeamId, "RP_UPDATE_REQUEST_ENTITY_MESSAGE", update);
	}

	// --- The app's serialized forms ---

	string Nickname(int playerId) {
		PlayerRec p = Store.GetPlayer(playerId);
		return p == null ? "" : p.Nickname;
	}

	SfsObj Signature(int playerId, int teamId) {
		TeamRec t;
		SfsObj o = new SfsObj().Put("className", "MessageSignaturePlayer").Put("MessageSignaturePlayer", new SfsObj().Put("player_name", Nickname(playerId)));
		if (!Store.Teams.TryGetValue(teamId, out t)) return o;
		return o.Put("className", "MessageSignaturePlayerWithTeam").Put("MessageSignaturePlayerWithTeam", new SfsObj().Put("team_id", teamId).Put("team_name", t.Name));
	}

	static SfsObj Message(string className, MessageRec m, SfsObj own) {
		SfsObj o = new SfsObj().Put("className", className).Put("Message", new SfsObj().Put("id", m.Id).Put("date", m.Time));
		if (own != null) o.Put(className, own);
		return o;
	}

	SfsObj RequestEntityObject(MessageRec m) {
		return new SfsObj().Put("className", "RequestEntity").Put("RequestEntity", new SfsObj()
			.Put("id", m.Fields["request_entity_id"]).Put("owner_player_id", (long)m.OwnerId).Put("entity_id", m.Fields["entity_id"])
			.Put("amount_received", m.Fields["amount_received"]).Put("amount_expected", m.Fields["amount_expected"]));
	}

	SfsObj GiverObject(MessageRec m, Hashtable g) {
		return new SfsObj().Put("className", "RequestEntityGiver").Put("RequestEntityGiver", new SfsObj()
			.Put("id", g["id"]).Put("request_entity_id", m.Fields["request_entity_id"]).Put("player_id", (long)(int)g["player_id"])
			.Put("player_nickname", Nickname((int)g["player_id"])).Put("amount", g["amount"]));
	}

	SfsObj Proxy(MessageRec m) {
		string proxy;
		SfsObj message, own = new SfsObj();
		switch (m.Kind) {
		case TEAM_TEXT:
			proxy = "MessageTextProxy";
			message = Message("MessageText", m, new SfsObj().Put("text", m.Text));
			break;
		case TEAM_CHALLENGE:
			proxy = "MessageTeamChallengeProxy";
			message = Message("Message", m, null);
			own.Put("owner_player_id", m.OwnerId).Put("owner_player_name", Nickname(m.OwnerId)).Put("text", m.Text).Put("time", m.Time);
			break;
		case TEAM_CHALLENGE_RESULT:
			proxy = "MessageTeamChallengeResultProxy";
			message = Message("Message", m, null);
			own.Put("owner_name", Nickname((int)m.Fields["owner_id"])).Put("owner_score", m.Fields["owner_score"])
				.Put("opponent_name", Nickname((int)m.Fields["opponent_id"])).Put("opponent_score", m.Fields["opponent_score"]);
			break;
		case TEAM_REQUEST:
			proxy = "MessageTeamRequestProxy";
			message = Message("MessageTeamRequest", m, new SfsObj().Put("state", m.State).Put("actor_member_name", m.Fields["actor_member_name"] as string ?? "").Put("text", m.Text));
			own.Put("team_request", m.State != "pending" ? null : new SfsObj().Put("className", "TeamApplication").Put("TeamApplication", new SfsObj().Put("id", m.Id)));
			break;
		case REQUEST_ENTITY:
			proxy = "MessageRequestEntityProxy";
			message = Message("MessageRequestEntity", m, new SfsObj().Put("request_entity_id", m.Fields["request_entity_id"]));
			List<object> givers = new List<object>();
			foreach (Hashtable g in (List<Hashtable>)m.Fields["givers"]) givers.Add(GiverObject(m, g));
			own.Put("request_entity", RequestEntityObject(m)).Put("givers", givers);
			break;
		default:
			throw new ArgumentException("not a chat message: " + m.Kind);
		}
		int team = m.Kind == TEAM_REQUEST ? 0 : m.TargetTeamId;
		return new SfsObj().Put("className", proxy).Put("MessageProxy", new SfsObj().Put("message", message).Put("signature", Signature(m.OwnerId, team))).Put(proxy, own);
	}
}
