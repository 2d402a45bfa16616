// Stand-in for the game's data server: DataLoader_*, TextManager_*, ClanGateway_* and BankGateway_* of the old (ULIB)
// gateway.
using System;
using System.Collections;

namespace StandInServer;

public static partial class Commands {
	// Everything the app loads at start. Fields the app re-parses with JSON.Parse(x.ToString()) go as JSON text.
	public static object DataLoader_getAllData(Call c) {
		Store s = c.Store;
		Hashtable d = H("gddefines", c.Server.Defines(), "time", Store.Now(),
			"cartes", Json.Write(s.Cards), "allowed_cards", Json.Write(s.Data["allowed_cards"]),
			"textes", Json.Write(s.Data["textes"]), "aggregats_all", Json.Write(s.Data["aggregats"]),
			"image_versions", s.Data["image_versions"], "localizations", s.Data["localizations"]);
		ArrayList roles = new ArrayList(), aggregats = new ArrayList(), news = new ArrayList();
		foreach (Hashtable r in (ArrayList)s.Data["team_roles"]) roles.Add(H("properties", r));
		d["team_system_data"] = H("roles", roles);
		foreach (ArrayList kind in ((Hashtable)s.Data["aggregats"]).Values)
			foreach (Hashtable a in kind) aggregats.Add(H("id", a["id"], "slug", a["slug"]));
		d["aggregats"] = aggregats;
		foreach (Hashtable n in (ArrayList)s.Data["news"]) {
			Hashtable item = (Hashtable)n.Clone();
			if (item["click_function"] is Hashtable) item["click_function"] = Json.Write(item["click_function"]);
			news.Add(item);
		}
		d["news"] = news;
		if (c.Player != null) {
			d["player"] = PlayerObject(s, c.Player);
			Hashtable owned = new Hashtable();
			foreach (Hashtable card in c.Player.Cards) owned[card["id_carte"].ToString()] = card;
			d["cartes_player"] = Json.Write(owned);
			d["decks_clan"] = Json.Write(new ArrayList { H("slot", 1, "cards", c.Player.Deck) });
		}
		return H("success", true, "data", d);
	}

	public static object DataLoader_getSeasonDatas(Call c) {
		return H("success", true, "season", c.Store.Season());
	}

	public static object DataLoader_getFragmentDatas(Call c) {
		ArrayList list = new ArrayList();
		foreach (Hashtable f in (ArrayList)c.Store.Data["fragments"]) {
			string id = f["id"].ToString();
			int amount = c.Player != null && c.Player.Fragments[id] != null ? Convert.ToInt32(c.Player.Fragments[id]) : 0;
			list.Add(H("id", f["id"], "total_amount", amount, "needed_fragments", f["needed_fragments"]));
		}
		return H("success", true, "fragments", list, "last_donation", c.Player == null ? 0 : c.Player.LastDonation);
	}

	// The bank's products: the billing store's id, the hard currency it gives and whether it shows a promo.
	public static object BankGateway_getProducts(Call c) {
		return H("success", true, "products", c.Store.Data["bank_products"]);
	}

	// The numbered texts (card names, skills...), one {text_id, text} row each.
	public static object TextManager_loadText(Call c) {
		ArrayList rows = new ArrayList();
		Hashtable textes = (Hashtable)c.Store.Data["textes"];
		foreach (DictionaryEntry e in textes) rows.Add(H("text_id", int.Parse((string)e.Key), "text", e.Value));
		rows.Sort(new RowOrder());
		return rows;
	}

	class RowOrder : IComparer {
		public int Compare(object a, object b) {
			return ((int)((Hashtable)a)["text_id"]).CompareTo((int)((Hashtable)b)["text_id"]);
		}
	}

	// A UI text key the app did not find: kept, with its default value, in every language that lacks it.
	public static object TextManager_addText(Call c) {
		string key = c.Str("key"), value = c.Str("value");
		if (string.IsNullOrEmpty(key) || value == null) return Fail("key and value needed");
		bool added = false;
		foreach (Hashtable texts in c.Store.Texts.Values)
			if (!texts.ContainsKey(key)) { texts[key] = value; added = true; }
		return H("success", true, "added", added);
	}

	// deck {slot, cards:[{slot, id}]}: id 0 empties the slot, another id puts that card in the slot (5 slots).
	public static object ClanGateway_editDeck(Call c) {
		if (c.Player == null) return Fail("no player");
		Hashtable deck = c.Args["deck"] as Hashtable;
		ArrayList cards = deck == null ? null : deck["cards"] as ArrayList;
		if (cards == null) return Fail("no deck");
		ArrayList next = new ArrayList();
		foreach (Hashtable e in c.Player.Deck) next.Add(e.Clone());
		foreach (Hashtable change in cards) {
			int slot = Convert.ToInt32(change["slot"]), id = Convert.ToInt32(change["id"]);
			if (slot < 1 || slot > 5) return Fail("bad slot");
			foreach (Hashtable e in new ArrayList(next)) if (Convert.ToInt32(e["slot"]) == slot) next.Remove(e);
			if (id == 0) continue;
			if (!c.Store.OwnsCard(c.Player, id)) return Fail("card not owned");
			if (!c.Store.Allowed(id)) return Fail("card not allowed");
			foreach (Hashtable e in next) if (Convert.ToInt32(e["id"]) == id) return Fail("card already in deck");
			next.Add(H("slot", slot, "id", id));
		}
		next.Sort(new SlotOrder());
		c.Player.Deck = next;
		return H("success", true, "deck", H("slot", 1, "cards", next));
	}

	class SlotOrder : IComparer {
		public int Compare(object a, object b) {
			return Convert.ToInt32(((Hashtable)a)["slot"]).CompareTo(Convert.ToInt32(((Hashtable)b)["slot"]));
		}
	}
}
