// Stand-in for the game's newer web gateway (gateway.php): action + params (a JSON array), a session cookie.
// Also answers the card count/list GETs (gateway.php?action=Collection_...). Runs under lock(store).
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace StandInServer;

public static class GatewayCommands {
	static Hashtable H(params object[] kv) {
		return Commands.H(kv);
	}

	// params [uuid]: the device's account, created on first sight, becomes the session's player. Only ids of the
	// 8-4-4-4-12 form (as the app's UIDUtils makes them) are taken.
	public static object LoginGateway_autologin(Call c) {
		string uuid = c.Params.Count > 0 ? c.Params[0] as string : null;
		if (uuid == null || !Regex.IsMatch(uuid, "^.{8}-.{4}-.{4}-.{4}-.{12}$")) return H("success", false, "error", "invalid uuid");
		PlayerRec p = c.Store.FindPlayer(uuid) ?? c.Store.CreatePlayer(uuid);
		c.Store.Sessions[c.Session] = p.Id;
		return H("success", true, "player_id", p.Id);
	}

	public static object Load_log_page(Call c) {
		return H("success", c.Player != null, "time", Store.Now());
	}

	public static object Load_get_datas(Call c) {
		PlayerRec p = c.Player;
		if (p == null) return H("success", false, "error", "not logged in");
		Hashtable w = p.Wallet, owned = new Hashtable(), defines = new Hashtable();
		foreach (Hashtable card in p.Cards) owned[card["id_carte"].ToString()] = card;
		foreach (DictionaryEntry e in c.Server.Defines()) defines[e.Key] = ((Hashtable)e.Value)["value"];
		Hashtable player = H("id", p.Id, "pseudo", p.Nickname, "tmpPseudo", "Player" + p.Id, "token", p.Token, "cash", w["cash"], "coins", w["coins"],
			"xpInfos", H("niveau", w["niveau"], "xp", w["xp"], "xp_max", w["xp_max"]), "energyInfos", H("pe", w["pe"], "pe_max", w["pe_max"]));
		return H("success", true, "time", Store.Now(), "player", player, "cartes", c.Store.Cards, "cartes_player", owned,
			"textes", c.Store.Data["textes"], "defines", defines, "ligues", c.Store.Data["ligues"], "ligue_player", League(p));
	}

	// A player not yet placed in a league (ligue 0) has none in its data until the welcome page places it.
	static Hashtable League(PlayerRec p) {
		Hashtable h = H("points", p.Wallet["points"]);
		if ((int)p.Wallet["ligue"] != 0) h["ligue"] = p.Wallet["ligue"];
		return h;
	}

	// Places the player in the highest league whose points_min its points reach.
	public static object Load_on_load_welcome(Call c) {
		if (c.Player == null) return H("success", false, "error", "not logged in");
		Hashtable w = c.Player.Wallet;
		if ((int)w["ligue"] == 0) {
			int best = -1;
			foreach (Hashtable l in ((Hashtable)c.Store.Data["ligues"]).Values)
				if ((int)l["points_min"] <= (int)w["points"] && (int)l["points_min"] > best) { best = (int)l["points_min"]; w["ligue"] = l["id"]; }
		}
		return H("success", true, "ligue_player", League(c.Player));
	}

	public static object Collection_getCountAllCartes(Call c) {
		return c.Store.Cards.Count;
	}

	// The whole catalogue: cards, their texts, and aggregat slug -> id.
	public static object Collection_getAllCartes(Call c) {
		ArrayList cards = new ArrayList(c.Store.Cards.Values);
		cards.Sort(new CardOrder());
		Hashtable aggregats = new Hashtable();
		foreach (ArrayList list in ((Hashtable)c.Store.Data["aggregats"]).Values)
			foreach (Hashtable a in list) aggregats[a["slug"]] = a["id"];
		return H("success", true, "cards_list", cards, "text", c.Store.Data["textes"], "aggregats", aggregats);
	}

	class CardOrder : IComparer {
		public int Compare(object a, object b) {
			return ((int)((Hashtable)a)["id"]).CompareTo((int)((Hashtable)b)["id"]);
		}
	}

	// The shop reads the first value of the reply, so the boosters list is the only key.
	public static object BoutiqueGateway_loadBoosters(Call c) {
		return H("boosters", c.Store.Data["boosters"]);
	}
}
