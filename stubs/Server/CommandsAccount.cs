// Stand-in for the game's account server: AccountGateway_* and PlayerGateway_* of the old (ULIB) gateway.
// Each public static method is the command of its name; it runs under lock(store).
using System;
using System.Collections;
using System.Collections.Generic;

namespace StandInServer;

public static partial class Commands {
	public const string Anonymous = "anonymous";
	static readonly Dictionary<string, string> LangCodes = new Dictionary<string, string> {
		{ "French", "fr" }, { "German", "de" }, { "Spanish", "es" }, { "Italian", "it" }, { "Portuguese", "br" }, { "Russian", "ru" }, { "Polish", "pl" }
	};

	internal static Hashtable H(params object[] kv) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < kv.Length; i += 2) h[kv[i]] = kv[i + 1];
		return h;
	}

	static Hashtable Fail(string error) {
		return H("success", false, "error", error);
	}

	// A device id "anonymous" (the app without the companion game) has no account: it logs in as player -1.
	public static object AccountGateway_LogIn(Call c) {
		if (string.IsNullOrEmpty(c.DeviceId) || c.DeviceId == "-1") return Fail("no device id");
		if (c.DeviceId == Anonymous) return H("success", true, "pid", -1, "lang", "us");
		PlayerRec p = c.Player;
		if (p == null) {
			p = c.Store.CreatePlayer(c.DeviceId);
			string lang;
			if (c.Str("lang") != null && LangCodes.TryGetValue(c.Str("lang"), out lang)) p.Lang = lang;
			Console.WriteLine("[server] new player " + p.Id + " for device " + c.DeviceId);
		}
		return H("success", true, "pid", p.Id, "token", p.Token, "nickname", p.Nickname, "lang", p.Lang, "rank", p.Rank, "score", p.Score);
	}

	public static object AccountGateway_loadPlayerWithToken(Call c) {
		PlayerRec p = c.Store.PlayerByToken(c.Str("token"));
		if (p == null) return H("success", false, "error", "invalid token", "token", c.Str("token") ?? "", "nickname", "", "id", -1);
		return H("success", true, "token", p.Token, "nickname", p.Nickname, "id", p.Id);
	}

	public static object PlayerGateway_getToken(Call c) {
		if (c.Player == null) return Fail("no player");
		return H("success", true, "token", c.Player.Token);
	}

	public static object PlayerGateway_getObject(Call c) {
		if (c.Player == null) return Fail("no player");
		return H("success", true, "player", PlayerObject(c.Store, c.Player));
	}

	// What SocialPlayer.OnPlayerDataReceived reads (team, member, unreads_count), with the account's own fields.
	internal static Hashtable PlayerObject(Store s, PlayerRec p) {
		MemberRec m = s.MemberOf(p.Id);
		TeamRec t = m == null ? null : FindTeam(s, m.TeamId);
		Hashtable h = H("id", p.Id, "nickname", p.Nickname, "token", p.Token, "score", p.Score, "rank", p.Rank, "lang", p.Lang, "unreads_count", Unreads(s, p));
		if (t != null) h["team"] = TeamObject(s, t);
		if (m != null) h["member"] = MemberObject(m);
		return h;
	}

	public static object PlayerGateway_changePseudo(Call c) {
		if (c.Player == null) return Fail("no player");
		string nick = (c.Str("nickname") ?? "").Trim();
		if (nick.Length < 3 || nick.Length > 16) return Fail("length");
		foreach (PlayerRec o in c.Store.Players.Values)
			if (o != c.Player && string.Equals(o.Nickname, nick, StringComparison.OrdinalIgnoreCase)) return Fail("exists");
		c.Player.Nickname = nick;
		return H("success", true, "nickname", nick);
	}

	static PlayerRec ByPortal(Store s, string portal, string portalId) {
		if (string.IsNullOrEmpty(portal) || string.IsNullOrEmpty(portalId)) return null;
		foreach (PlayerRec p in s.Players.Values) if (portalId.Equals(p.Portals[portal])) return p;
		return null;
	}

	// Signing in to a game service: links it to this account, or reports the other account it is linked to. A device
	// with no account yet gets the service's account (a new one if none), by its token.
	public static object AccountGateway_connectGameServices(Call c) {
		string portal = c.Str("portal"), portalId = c.Str("portal_id");
		if (string.IsNullOrEmpty(portal) || string.IsNullOrEmpty(portalId)) return Fail("no portal");
		PlayerRec owner = ByPortal(c.Store, portal, portalId);
		if (c.Player == null) {
			if (string.IsNullOrEmpty(c.DeviceId) || c.DeviceId == "-1" || c.DeviceId == Anonymous) return Fail("no device id");
			if (owner == null) {
				owner = c.Store.CreatePlayer(c.DeviceId);
				owner.Portals[portal] = portalId;
			}
			return H("success", true, "state", "connected", "token", owner.Token);
		}
		if (owner == null) {
			c.Player.Portals[portal] = portalId;
			return H("success", true, "state", "linked");
		}
		if (owner == c.Player) return H("success", true, "state", "connected");
		return H("success", false, "state", "conflict", "error", "conflictAccount", "rank", owner.Rank, "nickname", owner.Nickname, "comment", "portal linked to player " + owner.Id);
	}

	// The player chose to load the account linked to the game service: this account is dropped for it.
	public static object AccountGateway_changeGameServicesInDb(Call c) {
		if (c.Player == null) return Fail("no player");
		if (c.Int("playerID", -1) != c.Player.Id) return Fail("wrong player");
		PlayerRec owner = ByPortal(c.Store, c.Str("portal"), c.Str("portal_id"));
		if (owner == null) return Fail("no account for this portal");
		c.Store.MergeInto(c.Player, owner);
		return H("success", true, "pid", owner.Id, "token", owner.Token);
	}

	// Old device: makes a one-time code of 12 characters (PopupEnterCode takes 3 groups of 4), valid time_allocated seconds. An account can be linked once.
	public static object AccountGateway_checkAndCreateKey(Call c) {
		if (c.Player == null) return Fail("no player");
		if (c.Player.Linked) return Fail("already linked");
		int time = c.Int("time_allocated", 120);
		c.Player.LinkKey = Store.RandomString(12, "ABCDEFGHJKLMNPQRSTUVWXYZ23456789");
		c.Player.LinkKeyEnd = Store.Now() + time;
		return H("success", true, "key", c.Player.LinkKey, "time", time);
	}

	// New device: checks a code (as shown, in groups of 4) and names the account it would load.
	public static object AccountGateway_checkCodeBeforeLinkedDevice(Call c) {
		if (c.Player == null) return Fail("no player");
		string key = (c.Str("key") ?? "").Replace(" ", "").ToUpperInvariant();
		foreach (PlayerRec o in c.Store.Players.Values) {
			if (o == c.Player || o.LinkKey == null || o.LinkKey != key || o.LinkKeyEnd < Store.Now()) continue;
			c.Player.LinkTarget = o.Id;
			return H("success", true, "newPID", o.Id, "newRank", o.Rank, "newPseudo", o.Nickname);
		}
		return Fail("invalid code");
	}

	public static object AccountGateway_linkedDevice(Call c) {
		if (c.Player == null) return Fail("no player");
		PlayerRec target = c.Store.GetPlayer(c.Int("newPID"));
		if (target == null || c.Player.LinkTarget != target.Id || target.LinkKey == null || target.LinkKeyEnd < Store.Now()) return Fail("invalid link");
		target.LinkKey = null;
		target.Linked = true;
		if (!string.IsNullOrEmpty(c.Str("portal")) && !string.IsNullOrEmpty(c.Str("portal_id"))) target.Portals[c.Str("portal")] = c.Str("portal_id");
		c.Store.MergeInto(c.Player, target);
		return H("success", true, "pid", target.Id, "token", target.Token);
	}
}
