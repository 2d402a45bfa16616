using System.Collections;
using System.IO;
using System.Linq;
using EnhancedUI;
using StandInServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DeckTests : AppTest {
	PlayerRec player;

	static T Add<T>(string name, Transform parent) where T : Component {
		return CardScene.Add<T>(name, parent);
	}

	// A player with eight cards (seven allowed in a clan deck), logged in by its token; DataLoader fills Datas_Card.
	void LoadData(System.Action<PlayerRec> change = null) {
		lock (server.Store) {
			player = server.Store.CreatePlayer("deck-device");
			foreach (int id in new[] { 103, 202, 302 }) {
				Hashtable card = new Hashtable();
				card["id"] = server.Store.NextId();
				card["id_carte"] = id;
				card["type_cadre"] = 0;
				player.Cards.Add(card);
			}
			if (change != null) change(player);
		}
		EngineHost.Build(() => {
			CardScene.Managers();
			GameObject social = new GameObject("Social");
			social.AddComponent<SocialPlayer>();
			social.AddComponent<SocialBehaviour>().loadingPopup = new GameObject("Loading");
			social.AddComponent<Datas_Aggregats>();
			new GameObject("Navigation").AddComponent<SocialNavigationMenu>();
			new GameObject("Main Camera").AddComponent<Camera>();
			new GameObject("ImageLoader").AddComponent<ImageLoader>();
		});
		FGateway.SetDeviceID(player.Token);
		new DataLoader().Load();
		RunUntil(() => DataLoader.instance.GetState() == DataLoaderState.Loaded);
	}

	// A collection entry: the card image (a button), the add button, the level frame and the border.
	static GameObject Row(GameObject row) {
		row.AddComponent<RectTransform>();
		GameObject art = Add<RawImage>("Image", Add<RectTransform>("ImageMask", row.transform)).gameObject;
		art.AddComponent<AsyncImage>();
		art.AddComponent<Button>();
		Add<Button>("Button", row.transform);
		Add<Text>("Text", Add<Image>("Image", row.transform).transform);
		Add<Image>("Rect", row.transform);
		return row;
	}

	// A card preview: art under its frame, aggregat icons, texts and the skill bars (the first child is the title).
	static CardScript Preview(string name, Transform parent) {
		Image image = Add<Image>(name, parent);
		CardScript card = image.gameObject.AddComponent<CardScript>();
		Add<Image>("Art", Add<RectTransform>("Frame", card.transform));
		card.guild = Add<Image>("Guild", card.transform);
		card.race = Add<Image>("Race", card.transform);
		card._class = Add<Image>("Class", card.transform);
		card.damages = Add<TextUtils>("Damages", card.transform);
		card.name = Add<TextUtils>("Name", card.transform);
		card.level = Add<Text>("Level", card.transform);
		card.skillsList = Add<Image>("Skills", card.transform).transform;
		Add<RectTransform>("Title", card.skillsList);
		for (int i = 0; i < 3; i++) {
			Image skill = Add<Image>("Skill", card.skillsList);
			Add<TextUtils>("Text", skill.transform);
			Add<TextUtils>("Types", skill.transform);
		}
		return card;
	}

	// A hidden template (the first child of the first child), copied into its group.
	static void Template(Transform group) {
		Transform holder = Add<RectTransform>("Template", group);
		Button icon = Add<Button>("Icon", holder);
		icon.gameObject.AddComponent<AsyncImage>();
		Add<Text>("Text", icon.transform);
		Add<RectTransform>("OnActive", icon.transform);
		holder.gameObject.SetActive(false);
	}

	// The deck builder scene: the collection list, the team rows, the card preview and the filter panel.
	static GenerateDeckCardCycle DeckScene() {
		GenerateDeckCardCycle builder = null;
		EngineHost.Build(() => {
			builder = SceneKit.Make<GenerateDeckCardCycle>("DeckBuilder");
			builder.angle = builder.header = builder.footer = new Sprite[4];
			EnhancedScroller scroller = builder.deck.gameObject.AddComponent<EnhancedScroller>();
			builder.deck.gameObject.AddComponent<FGScrollList>().listScroller = scroller;
			scroller.listItemContainer = Add<RectTransform>("Content", Add<RectTransform>("Viewport", builder.deck)).gameObject;
			scroller.listItemPrefab = Row(EngineHost.Prefab("Card"));
			scroller.listItemPrefab.AddComponent<CollectionCardScript>();
			Transform holder = Add<RectTransform>("Template", builder.team);
			Row(new GameObject("Row")).transform.SetParent(holder, false);
			holder.gameObject.SetActive(false);
			Transform panel = Add<RectTransform>("PreviewPanel", builder.transform);
			builder.cardPreview = Preview("Preview", panel).transform;
			panel.gameObject.SetActive(false);
			GenerateFilterCycle filter = SceneKit.Make<GenerateFilterCycle>("Filters");
			foreach (Transform group in new[] { filter.guildGroup, filter.classGroup, filter.raceGroup, filter.sealGroup, filter.levelGroup }) Template(group);
			filter.filterList.gameObject.SetActive(false);
		});
		builder.Generate();
		EngineHost.Frame();
		return builder;
	}

	static void Press(Transform t) {
		t.GetComponent<Button>().onClick.Invoke();
	}

	string ServerDeck() {
		lock (server.Store) return string.Join(" ", player.Deck.Cast<Hashtable>().Select(e => e["id"] + "@" + e["slot"]));
	}

	// The cards whose image can be opened (they pass the filter), in list order.
	static string Passing(Transform items) {
		return string.Join(" ", items.Cast<Transform>().Where(t => t.Find("ImageMask/Image").GetComponent<Button>().interactable).Select(t => t.name).OrderBy(n => n));
	}

	// J23: an add button puts its card in the lowest free slot and ClanGateway_editDeck saves it, up to five cards;
	// a team row's button takes its card out; a save the server refuses reloads the data.
	[Fact]
	public void ClanDeckBuilderSavesTheDeck() {
		LoadData();
		GenerateDeckCardCycle builder = DeckScene();
		Transform items = builder.deck.GetChild(0).GetChild(0);
		Assert.Equal(8, items.childCount);
		Assert.Equal(new[] { "101", "201" }, builder.team.Cast<Transform>().Skip(1).Select(t => t.name));
		Assert.False(items.Find("101/Button").gameObject.activeSelf);

		foreach (string id in new[] { "301", "102", "302" }) Press(items.Find(id + "/Button"));
		RunUntil(() => ServerDeck() == "101@1 201@2 301@3 102@4 302@5");
		EngineHost.RunFor(0.5f);
		Assert.Equal(new[] { "101", "201", "301", "102", "302" }, builder.team.Cast<Transform>().Skip(1).Select(t => t.name));
		Assert.False(items.Find("301/Button").gameObject.activeSelf);
		Press(items.Find("202/Button"));
		EngineHost.RunFor(1);
		Assert.Equal(5, Datas_Card.clan_card[0]["cards"].Count);

		Press(builder.team.Find("201/Button"));
		RunUntil(() => ServerDeck() == "101@1 301@3 102@4 302@5");
		EngineHost.RunFor(0.5f);
		Assert.True(items.Find("201/Button").gameObject.activeSelf);

		lock (server.Store) player.Cards.Remove(player.Cards.Cast<Hashtable>().First(c => (int)c["id_carte"] == 202));
		Press(items.Find("202/Button"));
		RunUntil(() => Datas_Card.player_card["202"] == null);
		Assert.Equal(4, Datas_Card.clan_card[0]["cards"].Count);
		Assert.Equal("101@1 301@3 102@4 302@5", ServerDeck());
	}

	// J23: with an empty slot first in the team and a team card the player no longer holds, an add shows in the team
	// rows and a team row's button takes out its own card; a collection row given another card acts once, for it.
	[Fact]
	public void DeckWithAnEmptySlotAndARecycledRow() {
		LoadData(p => {
			p.Deck.Insert(0, new Hashtable { { "slot", 3 }, { "id", 0 } });
			p.Cards.Remove(p.Cards.Cast<Hashtable>().First(c => (int)c["id_carte"] == 201));
		});
		GenerateDeckCardCycle builder = DeckScene();
		Transform items = builder.deck.GetChild(0).GetChild(0);
		Press(items.Find("301/Button"));
		RunUntil(() => ServerDeck() == "101@1 201@2 0@3 301@4");
		EngineHost.RunFor(0.5f);
		Assert.Equal(new[] { "101", "201", "301" }, builder.team.Cast<Transform>().Skip(1).Select(t => t.name));
		Press(builder.team.Find("201/Button"));
		RunUntil(() => ServerDeck() == "101@1 0@3 301@4");
		EngineHost.RunFor(0.5f);
		Assert.Equal(new[] { "101", "301" }, builder.team.Cast<Transform>().Skip(1).Select(t => t.name));

		Transform row = items.Find("302");
		row.GetComponent<CollectionCardScript>().SetData(new Hashtable { { "datas", Datas_Card.player_card["202"] } });
		StringWriter log = new StringWriter();
		TextWriter console = System.Console.Out;
		System.Console.SetOut(log);
		Press(row.Find("ImageMask/Image"));
		System.Console.SetOut(console);
		Assert.Single(log.ToString().Split('\n'), line => line.Contains("\"id_nom\":1002"));
	}

	// J24: one filter button per guild, class, race and level; a card passes when it matches any selected value,
	// a card outside the allowed list never does, a team card shows no add button; the label counts shown/owned.
	[Fact]
	public void DeckCollectionFilters() {
		LoadData();
		GenerateDeckCardCycle builder = DeckScene();
		Transform items = builder.deck.GetChild(0).GetChild(0);
		GenerateFilterCycle filter = GenerateFilterCycle.instance;
		filter.Toggle();
		EngineHost.Frame();
		Assert.True(filter.filterList.gameObject.activeSelf);
		Assert.Equal(new[] { "1", "2", "3" }, filter.guildGroup.Cast<Transform>().Skip(1).Select(t => t.name));
		Assert.Equal(4, filter.levelGroup.childCount);
		Assert.Equal("101 102 103 201 202 301 302", Passing(items));
		Assert.Equal("7/8 cartes", filter.numOfCard.text);

		Press(filter.guildGroup.Find("2"));
		Assert.Equal("201 202", Passing(items));
		Assert.True(filter.guildGroup.Find("2/OnActive").gameObject.activeSelf);
		Assert.False(items.Find("201/Button").gameObject.activeSelf);
		Assert.Equal(Color.black, items.Find("401/Rect").GetComponent<Image>().color);
		Press(filter.classGroup.Find("13"));
		Assert.Equal("201 202 301 302", Passing(items));
		Press(filter.guildGroup.Find("2"));
		Press(filter.levelGroup.Find("3"));
		Assert.Equal("103 301 302", Passing(items));
		EngineHost.Frame();
		Assert.Equal("5/8 cartes", filter.numOfCard.text);
	}

	// J29: the preview shows a card and its evolutions from the card JSON, with VALUE and dice tags converted (also in
	// a skill text that starts with a space); the images are cached in files with their versions in PlayerPrefs and
	// read from there while the server is away.
	[Fact]
	public void CardPreviewFromJson() {
		LoadData();
		GenerateDeckCardCycle builder = DeckScene();
		GenerateCardPreviewCycle cycle = null;
		EngineHost.Build(() => {
			cycle = Add<GenerateCardPreviewCycle>("Evolutions", builder.transform);
			cycle.cards = new[] { Preview("Card1", cycle.transform), Preview("Card2", cycle.transform), Preview("Card3", cycle.transform) }.Select(c => c.GetComponent<Image>()).ToArray();
			cycle.gameObject.SetActive(false);
		});
		cycle.selectedCardID = Datas_Card.player_card.AsObject.getDico().Keys.ToList().IndexOf("201");
		cycle.gameObject.SetActive(true);
		CardScript[] cards = cycle.cards.Select(c => c.GetComponent<CardScript>()).ToArray();
		Image art = cards[0].transform.GetChild(0).GetChild(0).GetComponent<Image>();
		RunUntil(() => art.sprite != null);

		Assert.Equal(new[] { 201, 202, 203 }, cards.Select(c => c.cardIndex));
		Assert.Equal("Moon Sage", cards[0].name.Text);
		Assert.Equal("<quad class=\"34\"> 2", cards[0].damages.Text);
		Assert.Equal("3", cards[2].level.text);
		Transform skills = cards[2].skillsList;
		Assert.Equal("Heals 16 life", skills.GetChild(3).Find("Text").GetComponent<TextUtils>().Text);
		Assert.Equal("<quad class=\"33\"><quad class=\"33\">", skills.GetChild(3).Find("Types").GetComponent<TextUtils>().Text);
		Assert.Equal("Blocks 2 damage", skills.GetChild(2).Find("Text").GetComponent<TextUtils>().Text);
		Assert.Equal("", skills.GetChild(1).Find("Text").GetComponent<TextUtils>().Text);
		Assert.True(File.Exists(Path.Combine(dataPath, "cards", "201.png")));
		Assert.Equal("1", PlayerPrefs.GetString("cards/201"));
		Datas_Text.textes["5003"] = " Heals [VALUE*2] life";
		builder.onCharacterClick(203);
		Assert.Equal(" Heals 16 life", builder.cardPreview.GetComponent<CardScript>().skillsList.GetChild(3).Find("Text").GetComponent<TextUtils>().Text);

		EngineHost.WebServer = "http://127.0.0.1:9";
		Image shown = builder.cardPreview.GetChild(0).GetChild(0).GetComponent<Image>();
		builder.onCharacterClick(201);
		Assert.True(builder.cardPreview.parent.gameObject.activeSelf);
		RunUntil(() => shown.sprite != null);
	}
}
