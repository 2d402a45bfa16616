// Stand-in for the game's database: players, teams, members, messages, challenges, requests in memory, seeded
// from data.json. Not thread-safe by itself: every caller holds lock(store) (GameServer does for each request).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace StandInServer;

public class PlayerRec {
	public int Id, Rank, Score, LastDonation;
	public string Token, Nickname = "", Lang = "us";
	public List<string> Devices = new List<string>();
	public ArrayList Cards = new ArrayList();      // {id, id_carte, type_cadre}
	public ArrayList Deck = new ArrayList();       // {slot, id}
	public Hashtable Fragments = new Hashtable();  // fragment id (string) -> amount
	public Hashtable Portals = new Hashtable();    // game-services portal -> portal id
	public Hashtable Wallet = new Hashtable();     // cash, coins, xp, xp_max, niveau, pe, pe_max, ligue, points
	public string LinkKey;
	public int LinkKeyEnd, LinkTarget;
	public bool Linked;
}

public class TeamRec {
	public int Id, ScoreRequirement, Score, LastMessageId, Created;
	public string Name, Description = "", Location = "W", Type = "opened";   // type: opened, invitation or closed
}

public class MemberRec {
	public int Id, TeamId, PlayerId, RoleId, Joined, LastMessageSeen;
}

// One message. Kind (the app's Message class): MessageText (a mail to a player), MessageTeamInvitation (to a player,
// State pending/accepted/rejected), MessageTeamRequest (to a team, State), TeamChallengeResult (sent by the game,
// Fields owner_id, owner_score, opponent_id, opponent_score), and whatever the SmartFox part keeps (chat lines,
// challenges, fragment requests) with its own values in Fields. ReadBy: the players who have fetched it in their inbox.
public class MessageRec {
	public int Id, OwnerId, TargetPlayerId, TargetTeamId, Time;
	public string Kind, Text = "", State = "pending";
	public HashSet<int> ReadBy = new HashSet<int>();
	public Hashtable Fields = new Hashtable();
}

public class Store {
	public Hashtable Data;
	public Dictionary<int, PlayerRec> Players = new Dictionary<int, PlayerRec>();
	public Dictionary<int, TeamRec> Teams = new Dictionary<int, TeamRec>();
	public Dictionary<int, MemberRec> Members = new Dictionary<int, MemberRec>();
	public List<MessageRec> Messages = new List<MessageRec>();
	public Dictionary<string, int> Sessions = new Dictionary<string, int>();
	public Hashtable Cards = new Hashtable();      // card id (string) -> full card object
	public Hashtable Texts;                        // lang -> {key: text} for i18n/toXML.php
	public bool MaintenanceGame, MaintenanceSocial;  // the operator's switches, reported with every old-gateway reply
	int nextId = 1;

	public Store(string dataFile) {
		Data = (Hashtable)Json.Parse(File.ReadAllText(dataFile));
		Texts = (Hashtable)Data["texts"];
		Hashtable effects = ById((ArrayList)Data["effects"]);
		Hashtable aggr = (Hashtable)Data["aggregats"];
		foreach (Hashtable src in (ArrayList)Data["cards"]) {
			Hashtable card = (Hashtable)src.Clone();
			int id = (int)card["id"];
			card["id_carte"] = id;
			if (!card.ContainsKey("exclu")) card["exclu"] = "0";
			foreach (string kind in new[] { "sponsors", "classe", "race" }) card[kind] = ById((ArrayList)aggr[kind])[card[kind].ToString()];
			ArrayList caps = new ArrayList();
			foreach (Hashtable c in (ArrayList)card["capacites"]) {
				Hashtable cap = (Hashtable)c.Clone();
				cap["id"] = id * 10 + caps.Count;
				cap["id_carte"] = id;
				cap["script_effet"] = effects[cap["effet"].ToString()];
				caps.Add(cap);
			}
			card["capacites"] = caps;
			Cards[id.ToString()] = card;
		}
		// Accounts the companion game already made (it writes the player's token on the device), their teams and mails.
		Dictionary<string, PlayerRec> byNick = new Dictionary<string, PlayerRec>();
		foreach (Hashtable src in (ArrayList)Data["teams"]) {
			TeamRec t = new TeamRec { Id = NextId(), Name = (string)src["name"], Description = (string)src["description"], Location = (string)src["location"], Created = Now() };
			Teams[t.Id] = t;
		}
		foreach (Hashtable src in (ArrayList)Data["players"]) {
			PlayerRec p = CreatePlayer(null);
			p.Token = (string)src["token"];
			p.Nickname = (string)src["nickname"];
			byNick[p.Nickname] = p;
			foreach (TeamRec t in Teams.Values) if (t.Name == (string)src["team"]) Join(p, t, (int)src["role"]);
		}
		foreach (Hashtable src in (ArrayList)Data["mails"]) {
			PlayerRec from = byNick[(string)src["from"]];
			MemberRec m = MemberOf(from.Id);
			MessageRec mail = AddMessage("MessageText", from.Id, byNick[(string)src["to"]].Id, 0, (string)src["text"]);
			if (m != null) mail.Fields["team_id"] = m.TeamId;
		}
	}

	static Hashtable ById(ArrayList list) {
		Hashtable h = new Hashtable();
		foreach (Hashtable e in list) h[e["id"].ToString()] = e;
		return h;
	}

	public static int Now() {
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	public int NextId() {
		return nextId++;
	}

	public static string RandomString(int length, string alphabet = "abcdefghijklmnopqrstuvwxyz0123456789") {
		char[] c = new char[length];
		for (int i = 0; i < length; i++) c[i] = alphabet[RandomNumberGenerator.GetInt32(alphabet.Length)];
		return new string(c);
	}

	// A gateway client sends either its device id or, once logged in, its token as "device_id".
	public PlayerRec FindPlayer(string deviceOrToken) {
		if (string.IsNullOrEmpty(deviceOrToken)) return null;
		foreach (PlayerRec p in Players.Values) if (p.Token == deviceOrToken) return p;
		foreach (PlayerRec p in Players.Values) if (p.Devices.Contains(deviceOrToken)) return p;
		return null;
	}

	public PlayerRec PlayerByToken(string token) {
		foreach (PlayerRec p in Players.Values) if (p.Token == token) return p;
		return null;
	}

	public PlayerRec GetPlayer(int id) {
		PlayerRec p;
		return Players.TryGetValue(id, out p) ? p : null;
	}

	public PlayerRec CreatePlayer(string deviceId) {
		Hashtable start = (Hashtable)Data["player_start"];
		PlayerRec p = new PlayerRec { Id = NextId(), Token = RandomString(32), Rank = (int)start["rank"], Score = (int)start["score"], Lang = (string)start["lang"] };
		if (deviceId != null) p.Devices.Add(deviceId);
		foreach (Hashtable c in (ArrayList)start["cards"]) {
			Hashtable card = (Hashtable)c.Clone();
			card["id"] = NextId();
			p.Cards.Add(card);
		}
		foreach (Hashtable d in (ArrayList)start["deck"]) p.Deck.Add(d.Clone());
		p.Fragments = (Hashtable)((Hashtable)start["fragments"]).Clone();
		foreach (string k in new[] { "cash", "coins", "xp", "xp_max", "niveau", "pe", "pe_max", "ligue", "points" }) p.Wallet[k] = start[k];
		Players[p.Id] = p;
		return p;
	}

	// The player's account goes away; its devices now open the other account.
	public void MergeInto(PlayerRec from, PlayerRec into) {
		if (from == into) return;
		into.Devices.AddRange(from.Devices);
		into.Devices.Add(from.Token);
		MemberRec m = MemberOf(from.Id);
		if (m != null) Leave(m);
		Players.Remove(from.Id);
	}

	public bool OwnsCard(PlayerRec p, int cardId) {
		foreach (Hashtable c in p.Cards) if ((int)c["id_carte"] == cardId) return true;
		return false;
	}

	public bool Allowed(int cardId) {
		return ((ArrayList)Data["allowed_cards"]).Contains(cardId);
	}

	public Hashtable Season() {
		Hashtable s = (Hashtable)Data["season"];
		int origin = (int)s["origin"], length = (int)s["length"];
		int start = origin + (Now() - origin) / length * length;
		Hashtable h = new Hashtable();
		h["start"] = start;
		h["end"] = start + length;
		return h;
	}

	public Hashtable UiTexts(string lang) {
		return (Texts[lang ?? "us"] ?? Texts["us"]) as Hashtable;
	}

	public MemberRec MemberOf(int playerId) {
		foreach (MemberRec m in Members.Values) if (m.PlayerId == playerId) return m;
		return null;
	}

	public List<MemberRec> MembersOf(int teamId) {
		List<MemberRec> list = new List<MemberRec>();
		foreach (MemberRec m in Members.Values) if (m.TeamId == teamId) list.Add(m);
		list.Sort((a, b) => a.Id.CompareTo(b.Id));
		return list;
	}

	public MemberRec Join(PlayerRec p, TeamRec t, int roleId) {
		MemberRec m = new MemberRec { Id = NextId(), TeamId = t.Id, PlayerId = p.Id, RoleId = roleId, Joined = Now(), LastMessageSeen = t.LastMessageId };
		Members[m.Id] = m;
		return m;
	}

	// The strongest remaining member, the oldest first, takes the lead if needed; an empty team is deleted.
	public void Leave(MemberRec m) {
		Members.Remove(m.Id);
		List<MemberRec> rest = MembersOf(m.TeamId);
		if (rest.Count == 0) { Teams.Remove(m.TeamId); return; }
		int leader = RoleId("leader");
		if (m.RoleId != leader || rest.Exists(x => x.RoleId == leader)) return;
		MemberRec next = rest[0];
		foreach (MemberRec x in rest) if (Power(x) > Power(next)) next = x;
		next.RoleId = leader;
	}

	public MessageRec AddMessage(string kind, int ownerId, int targetPlayerId, int targetTeamId, string text) {
		MessageRec m = new MessageRec { Id = NextId(), Kind = kind, OwnerId = ownerId, TargetPlayerId = targetPlayerId, TargetTeamId = targetTeamId, Text = text ?? "", Time = Now() };
		Messages.Add(m);
		return m;
	}

	public MessageRec GetMessage(int id) {
		return Messages.Find(m => m.Id == id);
	}

	public Hashtable Role(int id) {
		foreach (Hashtable r in (ArrayList)Data["team_roles"]) if ((int)r["id"] == id) return r;
		return null;
	}

	public int RoleId(string pick) {
		ArrayList roles = (ArrayList)Data["team_roles"];
		Hashtable best = null;
		foreach (Hashtable r in roles) {
			int p = (int)r["power"];
			if (best == null || (pick == "leader" ? p > (int)best["power"] : p < (int)best["power"])) best = r;
		}
		return (int)best["id"];
	}

	public int Power(MemberRec m) {
		Hashtable r = Role(m.RoleId);
		return r == null ? 0 : (int)r["power"];
	}
}
