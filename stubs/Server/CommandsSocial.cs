// Stand-in for the game's social server: TeamGateway_* and MessageGateway_* of the old (ULIB) gateway.
// Replies use the GatewayMessage envelope {className:"GatewayMessage", GatewayMessage:{data:{..}, errors:[..]}};
// model objects use the app's serialized form {className:X, X:{fields}} (Team.cs, TeamMember.cs, MessageProxy.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace StandInServer;

public static partial class Commands {
	internal static Hashtable Envelope(Hashtable data, params string[] errors) {
		return H("className", "GatewayMessage", "GatewayMessage", H("data", data ?? new Hashtable(), "errors", new ArrayList(errors)));
	}

	static Hashtable Error(string error) {
		return Envelope(null, error);
	}

	internal static Hashtable Serialized(string className, Hashtable fields) {
		return H("className", className, className, fields);
	}

	internal static Hashtable TeamObject(Store s, TeamRec t) {
		return Serialized("Team", H("id", t.Id, "name", t.Name, "description", t.Description, "location", t.Location, "type", t.Type,
			"minimum_score", t.ScoreRequirement, "score", TeamScore(s, t), "members_count", s.MembersOf(t.Id).Count));
	}

	internal static int TeamScore(Store s, TeamRec t) {
		int score = t.Score;
		foreach (MemberRec m in s.MembersOf(t.Id)) {
			PlayerRec p = s.GetPlayer(m.PlayerId);
			if (p != null) score += p.Score;
		}
		return score;
	}

	internal static Hashtable MemberObject(MemberRec m) {
		return Serialized("TeamMember", H("id", m.Id, "player_id", m.PlayerId, "team_id", m.TeamId, "role_id", m.RoleId, "last_message_id_seen", m.LastMessageSeen));
	}

	internal static Hashtable MemberProxyObject(Store s, MemberRec m) {
		PlayerRec p = s.GetPlayer(m.PlayerId);
		return Serialized("TeamMemberProxy", H("member", MemberObject(m), "nickname", p == null ? "" : p.Nickname, "score", p == null ? 0 : p.Score));
	}

	static ArrayList MemberProxies(Store s, int teamId) {
		ArrayList list = new ArrayList();
		foreach (MemberRec m in s.MembersOf(teamId)) list.Add(MemberProxyObject(s, m));
		return list;
	}

	static TeamRec FindTeam(Store s, int id) {
		TeamRec t;
		return s.Teams.TryGetValue(id, out t) ? t : null;
	}

	static MemberRec FindMember(Store s, int id) {
		MemberRec m;
		return s.Members.TryGetValue(id, out m) ? m : null;
	}

	static string CheckTeamFields(Call c) {
		string type = c.Str("team_type");
		if (type != "opened" && type != "invitation" && type != "closed") return "_TEAM_ERROR_TYPE";
		if (c.Int("team_score_requirment", -1) < 0) return "_TEAM_ERROR_SCORE";
		return null;
	}

	static void ApplyTeamFields(Call c, TeamRec t) {
		t.Description = c.Str("team_description") ?? "";
		t.Type = c.Str("team_type");
		t.ScoreRequirement = c.Int("team_score_requirment");
		t.Location = string.IsNullOrEmpty(c.Str("team_location")) ? "W" : c.Str("team_location");
	}

	public static object TeamGateway_createTeam(Call c) {
		if (c.Player == null) return Error("_TEAM_ERROR_ANONYMOUS");
		if (c.Store.MemberOf(c.Player.Id) != null) return Error("_TEAM_ERROR_ALREADY_IN_TEAM");
		string name = (c.Str("team_name") ?? "").Trim();
		if (name.Length < 3 || name.Length > 24) return Error("Illegal name: 3 to 24 characters");
		foreach (TeamRec o in c.Store.Teams.Values) if (string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase)) return Error("Illegal name: already taken");
		string bad = CheckTeamFields(c);
		if (bad != null) return Error(bad);
		TeamRec t = new TeamRec { Id = c.Store.NextId(), Name = name, Created = Store.Now() };
		ApplyTeamFields(c, t);
		c.Store.Teams[t.Id] = t;
		MemberRec leader = c.Store.Join(c.Player, t, c.Store.RoleId("leader"));
		return Envelope(H("team", TeamObject(c.Store, t), "leader", MemberProxyObject(c.Store, leader)));
	}

	public static object TeamGateway_modifyTeam(Call c) {
		MemberRec me = c.Player == null ? null : c.Store.MemberOf(c.Player.Id);
		TeamRec t = FindTeam(c.Store, c.Int("team_id"));
		if (t == null) return Error("_TEAM_ERROR_NOT_FOUND");
		if (me == null || me.TeamId != t.Id || c.Store.Power(me) < 127) return Error("_TEAM_ERROR_NO_RIGHT");
		string bad = CheckTeamFields(c);
		if (bad != null) return Error(bad);
		ApplyTeamFields(c, t);
		return Envelope(H("team", TeamObject(c.Store, t)));
	}

	public static object TeamGateway_leaveTeam(Call c) {
		MemberRec me = c.Player == null ? null : c.Store.MemberOf(c.Player.Id);
		if (me == null || me.TeamId != c.Int("team_id")) return Error("_TEAM_ERROR_NOT_MEMBER");
		c.Store.Leave(me);
		return Envelope(null);
	}

	public static object TeamGateway_findTeamWithMembersByTeamID(Call c) {
		TeamRec t = FindTeam(c.Store, c.Int("team_id"));
		if (t == null) return Error("_TEAM_ERROR_NOT_FOUND");
		return Envelope(H("team", TeamObject(c.Store, t), "members", MemberProxies(c.Store, t.Id)));
	}

	public static object TeamGateway_findTeamByTeamID(Call c) {
		TeamRec t = FindTeam(c.Store, c.Int("team_id"));
		if (t == null) return Error("_TEAM_ERROR_NOT_FOUND");
		return Envelope(H("team", TeamObject(c.Store, t)));
	}

	public static object TeamGateway_findTeamsWithMembersByPlayerID(Call c) {
		ArrayList teams = new ArrayList();
		MemberRec m = c.Store.MemberOf(c.Int("player_id", -1));
		TeamRec t = m == null ? null : FindTeam(c.Store, m.TeamId);
		if (t != null) teams.Add(H("team", TeamObject(c.Store, t), "members", MemberProxies(c.Store, t.Id)));
		return Envelope(H("teams", teams));
	}

	public static object TeamGateway_findMembersByPlayerID(Call c) {
		ArrayList members = new ArrayList();
		MemberRec m = c.Store.MemberOf(c.Int("player_id", -1));
		if (m != null) members.Add(MemberProxyObject(c.Store, m));
		return Envelope(H("members", members));
	}

	// The 20 best teams of the season, best first.
	public static object TeamGateway_findsTopTeams(Call c) {
		List<TeamRec> all = new List<TeamRec>(c.Store.Teams.Values);
		all.Sort((a, b) => TeamScore(c.Store, a) != TeamScore(c.Store, b) ? TeamScore(c.Store, b).CompareTo(TeamScore(c.Store, a)) : a.Id.CompareTo(b.Id));
		ArrayList teams = new ArrayList();
		for (int i = 0; i < all.Count && i < 20; i++) teams.Add(TeamObject(c.Store, all[i]));
		return Envelope(H("teams", teams, "season", c.Store.Season()));
	}

	// Name part, origin (a location code or its name; empty or World for any), member range (max 0: any),
	// least team score, and only teams whose score requirement the player meets.
	public static object TeamGateway_searchTeams(Call c) {
		string name = (c.Str("team_name") ?? "").Trim(), origin = (c.Str("team_origin") ?? "").Trim();
		bool anyOrigin = origin.Length == 0 || origin.Equals("W", StringComparison.OrdinalIgnoreCase) || origin.Equals("World", StringComparison.OrdinalIgnoreCase) || origin.Equals("UNDEFINED", StringComparison.OrdinalIgnoreCase);
		int min = c.Int("team_member_min"), max = c.Int("team_member_max"), score = c.Int("team_score_min");
		bool onlyMatch = string.Equals(c.Str("team_only_match"), "true", StringComparison.OrdinalIgnoreCase);
		List<TeamRec> found = new List<TeamRec>();
		foreach (TeamRec t in c.Store.Teams.Values) {
			int count = c.Store.MembersOf(t.Id).Count;
			if (name.Length > 0 && t.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) < 0) continue;
			if (!anyOrigin && !origin.Equals(t.Location, StringComparison.OrdinalIgnoreCase) && !origin.Equals(LocationName(c.Store, t.Location), StringComparison.OrdinalIgnoreCase)) continue;
			if (count < min || (max > 0 && count > max) || TeamScore(c.Store, t) < score) continue;
			if (onlyMatch && (c.Player == null || c.Player.Score < t.ScoreRequirement)) continue;
			found.Add(t);
		}
		found.Sort((a, b) => a.Id.CompareTo(b.Id));
		ArrayList teams = new ArrayList();
		foreach (TeamRec t in found) teams.Add(TeamObject(c.Store, t));
		return Envelope(H("teams", teams));
	}

	static string LocationName(Store s, string code) {
		foreach (Hashtable l in (ArrayList)s.Data["localizations"]) if (code.Equals((string)l["code"], StringComparison.OrdinalIgnoreCase)) return (string)l["name"];
		return null;
	}

	// Why p may not enter t, or null.
	static string JoinRefusal(Store s, PlayerRec p, TeamRec t) {
		if (p == null) return "_TEAM_ERROR_ANONYMOUS";
		if (s.MemberOf(p.Id) != null) return "_TEAM_ERROR_ALREADY_IN_TEAM";
		if (p.Score < t.ScoreRequirement) return "_TEAM_ERROR_SCORE_TOO_LOW";
		object max = ((Hashtable)((Hashtable)s.Data["gddefines"])["TEAM_MAX_MEMBERS"])["value"];
		if (s.MembersOf(t.Id).Count >= (int)max) return "_TEAM_ERROR_FULL";
		return null;
	}

	public static object TeamGateway_joinOpenedTeam(Call c) {
		TeamRec t = FindTeam(c.Store, c.Int("team_id"));
		if (t == null) return Error("_TEAM_ERROR_NOT_FOUND");
		if (t.Type != "opened") return Error("_TEAM_ERROR_NOT_OPENED");
		string refusal = JoinRefusal(c.Store, c.Player, t);
		if (refusal != null) return Error(refusal);
		MemberRec m = c.Store.Join(c.Player, t, c.Store.RoleId("member"));
		return Envelope(H("team", TeamObject(c.Store, t), "member", MemberProxyObject(c.Store, m)));
	}

	// A team of type "invitation" gets a MessageTeamRequest; its managers answer it over SmartFox.
	public static object TeamGateway_sendRequestToTeam(Call c) {
		TeamRec t = FindTeam(c.Store, c.Int("team_id"));
		if (t == null) return Error("_TEAM_ERROR_NOT_FOUND");
		if (t.Type != "invitation") return Error("_TEAM_ERROR_NOT_ON_INVITATION");
		string refusal = JoinRefusal(c.Store, c.Player, t);
		if (refusal != null) return Error(refusal);
		if (c.Store.Messages.Exists(m => m.Kind == "MessageTeamRequest" && m.OwnerId == c.Player.Id && m.TargetTeamId == t.Id && m.State == "pending"))
			return Error("_TEAM_ERROR_REQUEST_PENDING");
		c.Server.Sfs.TeamMessageAdded(c.Store.AddMessage("MessageTeamRequest", c.Player.Id, 0, t.Id, c.Str("message")));
		return Envelope(null);
	}

	public static object TeamGateway_sendTeamInvitationToPlayer(Call c) {
		MemberRec me = c.Player == null ? null : c.Store.MemberOf(c.Player.Id);
		TeamRec t = FindTeam(c.Store, c.Int("team_id"));
		PlayerRec target = c.Store.GetPlayer(c.Int("target_player_id"));
		if (t == null) return Error("_TEAM_ERROR_NOT_FOUND");
		if (me == null || me.TeamId != t.Id || c.Store.Power(me) < 127) return Error("_TEAM_ERROR_NO_RIGHT");
		if (target == null) return Error("_TEAM_ERROR_PLAYER_NOT_FOUND");
		if (c.Store.MemberOf(target.Id) != null) return Error("_TEAM_ERROR_ALREADY_IN_TEAM");
		if (c.Store.Messages.Exists(m => m.Kind == "MessageTeamInvitation" && m.TargetPlayerId == target.Id && m.TargetTeamId == t.Id && m.State == "pending"))
			return Error("_TEAM_ERROR_INVITATION_PENDING");
		c.Store.AddMessage("MessageTeamInvitation", c.Player.Id, target.Id, t.Id, "");
		return Envelope(null);
	}

	static MessageRec PendingInvitation(Call c) {
		MessageRec inv = c.Store.GetMessage(c.Int("invitation_id"));
		if (inv == null || inv.Kind != "MessageTeamInvitation" || c.Player == null || inv.TargetPlayerId != c.Player.Id || inv.State != "pending") return null;
		return inv;
	}

	public static object TeamGateway_acceptTeamInvitation(Call c) {
		MessageRec inv = PendingInvitation(c);
		if (inv == null) return Error("_TEAM_ERROR_INVITATION_NOT_FOUND");
		TeamRec t = FindTeam(c.Store, inv.TargetTeamId);
		if (t == null) return Error("_TEAM_ERROR_NOT_FOUND");
		string refusal = JoinRefusal(c.Store, c.Player, t);
		if (refusal != null) return Error(refusal);
		inv.State = "accepted";
		MemberRec m = c.Store.Join(c.Player, t, c.Store.RoleId("member"));
		return Envelope(H("team", TeamObject(c.Store, t), "member", MemberObject(m)));
	}

	public static object TeamGateway_rejectTeamInvitation(Call c) {
		MessageRec inv = PendingInvitation(c);
		if (inv == null) return Error("_TEAM_ERROR_INVITATION_NOT_FOUND");
		inv.State = "rejected";
		return Envelope(null);
	}

	// Acting member and target member of one team, the actor stronger than the target; else an error.
	static string Check(Call c, out MemberRec me, out MemberRec target) {
		me = c.Player == null ? null : c.Store.MemberOf(c.Player.Id);
		target = FindMember(c.Store, c.Int("member_id"));
		if (target == null) return "_TEAM_ERROR_MEMBER_NOT_FOUND";
		if (me == null || me.TeamId != target.TeamId || me == target || c.Store.Power(me) <= c.Store.Power(target)) return "_TEAM_ERROR_NO_RIGHT";
		return null;
	}

	// The next stronger (up) or weaker role than the given one, or null.
	static Hashtable NextRole(Store s, int roleId, bool up) {
		int power = (int)s.Role(roleId)["power"];
		Hashtable best = null;
		foreach (Hashtable r in (ArrayList)s.Data["team_roles"]) {
			int p = (int)r["power"];
			if (up ? p > power && (best == null || p < (int)best["power"]) : p < power && (best == null || p > (int)best["power"])) best = r;
		}
		return best;
	}

	// A promote may reach the actor's own role; the strongest role then gives its own and steps one role down.
	public static object TeamGateway_promoteMember(Call c) {
		MemberRec me, target;
		string bad = Check(c, out me, out target);
		if (bad != null) return Error(bad);
		Hashtable role = NextRole(c.Store, target.RoleId, true);
		if (role == null) return Error("_TEAM_ERROR_NO_ROLE");
		int power = (int)role["power"];
		if (power > c.Store.Power(me)) return Error("_TEAM_ERROR_NO_RIGHT");
		if (power == c.Store.Power(me) && NextRole(c.Store, me.RoleId, true) == null) me.RoleId = (int)NextRole(c.Store, me.RoleId, false)["id"];
		target.RoleId = (int)role["id"];
		return Envelope(H("member", MemberProxyObject(c.Store, target)));
	}

	public static object TeamGateway_demoteMember(Call c) {
		MemberRec me, target;
		string bad = Check(c, out me, out target);
		if (bad != null) return Error(bad);
		Hashtable role = NextRole(c.Store, target.RoleId, false);
		if (role == null) return Error("_TEAM_ERROR_NO_ROLE");
		target.RoleId = (int)role["id"];
		return Envelope(H("member", MemberProxyObject(c.Store, target)));
	}

	// The expelled player gets the expulse message as a mail.
	public static object TeamGateway_expulseMember(Call c) {
		MemberRec me, target;
		string bad = Check(c, out me, out target);
		if (bad != null) return Error(bad);
		c.Store.Leave(target);
		string text = c.Str("expulse_message");
		if (!string.IsNullOrEmpty(text)) c.Store.AddMessage("MessageText", c.Player.Id, target.PlayerId, 0, text).Fields["team_id"] = me.TeamId;
		return Envelope(null);
	}

	static Hashtable Signature(Store s, int playerId, int teamId) {
		PlayerRec p = s.GetPlayer(playerId);
		TeamRec t = FindTeam(s, teamId);
		Hashtable sig = H("className", "MessageSignaturePlayer", "MessageSignaturePlayer", H("player_name", p == null ? "" : p.Nickname));
		if (t == null) return sig;
		sig["className"] = "MessageSignaturePlayerWithTeam";
		sig["MessageSignaturePlayerWithTeam"] = H("team_id", t.Id, "team_name", t.Name);
		return sig;
	}

	static string Nickname(Store s, object playerId) {
		PlayerRec p = playerId is int ? s.GetPlayer((int)playerId) : null;
		return p == null ? "" : p.Nickname;
	}

	// A message of the inbox as its proxy; an invitation or a join request still open carries its TeamInvitation /
	// TeamApplication (an invitation from a team that is gone has none: it shows as canceled).
	internal static Hashtable MessageProxyObject(Store s, MessageRec m) {
		string kind = m.Kind, proxyName = m.Kind + "Proxy";
		Hashtable fields = null, own = new Hashtable();
		int team = m.Fields["team_id"] is int ? (int)m.Fields["team_id"] : m.TargetTeamId;
		switch (m.Kind) {
		case "MessageText":
			fields = H("text", m.Text);
			break;
		case "MessageTeamInvitation":
			fields = H("team_invitation_id", m.Id, "state", m.State);
			if (m.State == "pending" && FindTeam(s, m.TargetTeamId) != null) own["team_invitation"] = Serialized("TeamInvitation", H("id", m.Id));
			break;
		case "MessageTeamRequest":
			fields = H("state", m.State, "actor_member_name", m.Fields["actor_member_name"] as string ?? "", "text", m.Text);
			if (m.State == "pending") own["team_request"] = Serialized("TeamApplication", H("id", m.Id));
			team = 0;
			break;
		case "RequestEntity":
			kind = "MessageRequestEntity";
			proxyName = "MessageRequestEntityProxy";
			fields = H("request_entity_id", m.Fields["request_entity_id"]);
			own["request_entity"] = Serialized("RequestEntity", H("id", m.Fields["request_entity_id"], "owner_player_id", m.OwnerId, "entity_id", m.Fields["entity_id"],
				"amount_received", m.Fields["amount_received"], "amount_expected", m.Fields["amount_expected"]));
			ArrayList givers = new ArrayList();
			foreach (Hashtable g in (List<Hashtable>)m.Fields["givers"])
				givers.Add(Serialized("RequestEntityGiver", H("id", g["id"], "request_entity_id", m.Fields["request_entity_id"], "player_id", g["player_id"],
					"player_nickname", Nickname(s, g["player_id"]), "amount", g["amount"])));
			own["givers"] = givers;
			break;
		case "TeamChallengeResult":
			kind = "Message";
			proxyName = "MessageTeamChallengeResultProxy";
			own = H("owner_name", Nickname(s, m.Fields["owner_id"]), "owner_score", m.Fields["owner_score"],
				"opponent_name", Nickname(s, m.Fields["opponent_id"]), "opponent_score", m.Fields["opponent_score"]);
			break;
		}
		Hashtable message = H("className", kind, "Message", H("id", m.Id, "date", m.Time));
		if (fields != null) message[kind] = fields;
		Hashtable proxy = H("className", proxyName, "MessageProxy", H("message", message, "signature", Signature(s, m.OwnerId, team)));
		proxy[proxyName] = own;
		return proxy;
	}

	// Mails and invitations to the player, the player's own join and fragment requests, the clan games played.
	static bool InInbox(MessageRec m, PlayerRec p) {
		if (p == null) return false;
		switch (m.Kind) {
		case "MessageText": case "MessageTeamInvitation": return m.TargetPlayerId == p.Id;
		case "MessageTeamRequest": case "RequestEntity": return m.OwnerId == p.Id;
		case "TeamChallengeResult": return p.Id.Equals(m.Fields["owner_id"]) || p.Id.Equals(m.Fields["opponent_id"]);
		default: return false;
		}
	}

	// The player's inbox, newest first; fetching it reads it.
	public static object MessageGateway_getLastMessages(Call c) {
		if (c.Player == null) return Error("_MESSAGE_ERROR_ANONYMOUS");
		List<MessageRec> mine = c.Store.Messages.FindAll(m => InInbox(m, c.Player));
		mine.Sort((a, b) => b.Id.CompareTo(a.Id));
		ArrayList list = new ArrayList();
		foreach (MessageRec m in mine) {
			if (list.Count >= 50) break;
			list.Add(MessageProxyObject(c.Store, m));
			m.ReadBy.Add(c.Player.Id);
		}
		return Envelope(H("messages", list));
	}

	public static object MessageGateway_getUnreadsCount(Call c) {
		return Envelope(H("unreads_count", Unreads(c.Store, c.Player)));
	}

	// What others sent to the player and the player has not fetched yet.
	internal static int Unreads(Store s, PlayerRec p) {
		return s.Messages.FindAll(m => InInbox(m, p) && m.OwnerId != p.Id && !m.ReadBy.Contains(p.Id)).Count;
	}

	// A mail to every other member of the sender's team.
	public static object MessageGateway_sendMessageTextToTeamMembers(Call c) {
		MemberRec me = c.Player == null ? null : c.Store.MemberOf(c.Player.Id);
		if (me == null) return Error("_TEAM_ERROR_NOT_MEMBER");
		if (c.Store.Power(me) < 127) return Error("_TEAM_ERROR_NO_RIGHT");
		string text = (c.Str("message") ?? "").Trim();
		if (text.Length == 0) return Error("_MESSAGE_ERROR_EMPTY");
		foreach (MemberRec m in c.Store.MembersOf(me.TeamId))
			if (m.PlayerId != c.Player.Id) c.Store.AddMessage("MessageText", c.Player.Id, m.PlayerId, 0, text).Fields["team_id"] = me.TeamId;
		return Envelope(null);
	}
}
