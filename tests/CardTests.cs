using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The objects of the cards scenes, built as the scenes hold them (shared by CardTests and DeckTests).
static class CardScene {
	// GameManager with its config (AsyncImage runs its loads on it) and the image cache.
	public static void Managers() {
		EredanGameManager gm = SceneKit.Make<EredanGameManager>("GameManager");
		gm.appVersion = "1.0";
		gm.config = new ConfigSite { gateway_host = "gateway.example", gateway_folder = "ulib", gateway_file = "gateway.php", gateway_app_name = "social",
			url_root = "http://www.cardgame.example/", url_root_image = "http://www.cardgame.example/images", url_root_forum = "http://forum.example/" };
		SceneKit.Make<ImageManager>("ImageManager");
	}

	public static T Add<T>(string name, Transform parent) where T : Component {
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	// The Pokedex scene: its panels, the filter toggle templates, the card carousel with five slots.
	public static Pokedex Pokedex() {
		Pokedex dex = null;
		EngineHost.Build(() => {
			Managers();
			dex = SceneKit.Make<Pokedex>("Pokedex");
			((RectTransform)dex.panelCardIcons.activeCardIconsContainer.transform).sizeDelta = new Vector2(250, 150);
			PanelCardGuildFilter guild = dex.panelCardGuildFilter;
			guild.prefabGuildToggleButton = Template<GuildFilterButton>(guild.guildToggleContainer, guild.guildGridLayout, (b, i) => b.guildImage = i);
			PanelCardRaceFilter race = dex.panelCardRaceFilter;
			race.prefabRaceToggleButton = Template<RaceFilterButton>(race.raceToggleContainer, race.raceGridLayout, (b, i) => b.raceImage = i);
			PanelCardClassFilter cls = dex.panelCardClassFilter;
			cls.prefabClassToggleButton = Template<ClassFilterButton>(cls.classToggleContainer, cls.classGridLayout, (b, i) => b.classImage = i);
			PanelSelectFilterButton select = dex.panelSelectFilterButton;
			select.guildSelectedContainer = Add<RawImage>("guildSelected", select.transform).transform;
			select.raceSelectedContainer = Add<RawImage>("raceSelected", select.transform).transform;
			select.classSelectedContainer = Add<RawImage>("classSelected", select.transform).transform;
			PanelCardOtherFilter other = dex.panelCardOtherFilter;
			foreach (Toggle t in new[] { other.exToggle, other.level1Toggle, other.level2Toggle, other.level3Toggle })
				t.onValueChanged.AddListener(on => other.UpdateGraphic());
			PanelCards cards = dex.panelCards;
			cards.cardPrefab = CardPrefab();
			cards.cardTargetSlots = new RectTransform[5];
			for (int i = 0; i < 5; i++) {
				cards.cardTargetSlots[i] = Add<RectTransform>("slot" + i, cards.transform);
				cards.cardTargetSlots[i].localPosition = new Vector3((i - 2) * 200, 0, 0);
			}
		});
		return dex;
	}

	// A toggle template in its container, its grid inside the container too (the reset walks the container).
	static Toggle Template<T>(Transform container, GridLayoutGroup grid, Action<T, AsyncImage> icon) where T : Component {
		grid.transform.SetParent(container, false);
		Toggle t = Add<Toggle>("template", container);
		icon(t.gameObject.AddComponent<T>(), Add<AsyncImage>("icon", t.transform));
		return t;
	}

	static GameObject CardPrefab() {
		Card card = SceneKit.Prefab<Card>("Card");
		card.imageHero.gameObject.AddComponent<AsyncImage>();
		Capacity cap = SceneKit.Prefab<Capacity>("Capacity");
		UnityEngine.Object.DestroyImmediate(cap.capacityTagConverter.capacity.gameObject);
		cap.capacityTagConverter.capacity = cap;
		cap.dicePrefab = SceneKit.Prefab<RawImage>("Dice").gameObject;
		cap.dicesImage = new[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
		card.capacityPrefab = cap.gameObject;
		return card.gameObject;
	}

	// What the scene's filter toggles call; Unity's Instantiate copies such listeners to each toggle made from the template.
	public static void WireToggles(Component grid, Action update) {
		foreach (Toggle t in grid.GetComponentsInChildren<Toggle>()) t.onValueChanged.AddListener(on => update());
	}
}

public class CardTests : AppTest {
	readonly string device;

	// A device's data folder (.../Android/data/<app>/files), so the game's shared folder two levels up stays in the test's folder.
	public CardTests() {
		device = Path.Combine(dataPath, "Android", "data", "app.social", "files");
		Directory.CreateDirectory(device);
		EngineHost.PersistentDataPath = device;
	}

	// The card ids the game wrote to its shared folder as the player's cards.
	void OwnCards(string ids) {
		string shared = FileUtils.GetExternalSharedFolderPath();
		Directory.CreateDirectory(shared);
		File.WriteAllText(Path.Combine(shared, "card_player_list.txt"), ids);
	}

	Pokedex Start() {
		Pokedex dex = CardScene.Pokedex();
		RunUntil(() => dex.GetCardDownloader() == null, 60);
		return dex;
	}

	// A later launch, once the background threads have written the image versions file and left it for a while.
	Pokedex Restart(Pokedex dex) {
		ImageVersionManager file = new ImageVersionManager();
		string path = Path.Combine(device, "versions.bin");
		Assert.True(SpinWait.SpinUntil(() => {
			Thread.Sleep(20);
			file.ReadVersions();
			return DateTime.UtcNow - File.GetLastWriteTimeUtc(path) > TimeSpan.FromSeconds(0.3)
				&& dex.GetCards().Values.All(c => file.GetImageVersion("shibi", c.GetID() + ".png") == c.GetVersion() && file.GetImageVersion("cards_bg", c.GetID() + ".png") == c.GetVersion());
		}, 10000));
		EngineHost.Reset();
		EngineHost.WebServer = server.BaseUrl;
		return Start();
	}

	static int Id(CardIcon icon) {
		return ((CardData)typeof(CardIcon).GetField("cardData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(icon)).GetID();
	}

	static string Page(Pokedex dex) {
		EngineHost.Frame();
		return string.Join(" ", dex.panelCardIcons.activeCardIconsContainer.GetComponentsInChildren<CardIcon>().Select(Id));
	}

	// J25: count and list over HTTP, the list cached with the count as its version; the next start with the same
	// version reads the cache, an older cached version downloads again, a count that is no number (a server error)
	// reads the cache too. Owned cards come from the game's shared folder: an unknown id is passed over, and of two
	// cards of one group the later is kept.
	[Fact]
	public void CollectionLoadsAndCachesTheCardList() {
		OwnCards("102,301");
		Pokedex dex = Start();
		Assert.Equal(4, dex.getNumberCards());
		Assert.Equal(12, dex.GetCards().Count);
		Assert.Equal(new[] { 101, 102, 103 }, dex.getCardGroup(1).Select(c => c.GetID()));
		Assert.Equal("Sun Knight", dex.GetText(1001));
		Assert.Equal(34, dex.GetAggregat("noir"));
		Assert.Equal(new[] { 102, 301 }, dex.GetCardsOwned().Values.Select(c => c.GetID()).OrderBy(i => i));
		string list = Path.Combine(device, Pokedex.CARD_LIST_FILE_NAME), version = Path.Combine(device, Pokedex.CARD_COUNT_FILE_NAME);
		Assert.Equal("12", File.ReadAllText(version).Trim());

		File.WriteAllText(list, File.ReadAllText(list).Replace("Sun Knight", "Cached Knight"));
		dex = Restart(dex);
		Assert.Equal("Cached Knight", dex.GetText(1001));

		File.WriteAllText(version, "11");
		dex = Restart(dex);
		Assert.Equal("Sun Knight", dex.GetText(1001));
		Assert.Equal("12", File.ReadAllText(version).Trim());

		OwnCards("101,999,102,301");
		lock (server.Store) server.Store.Cards = null;
		dex = Restart(dex);
		Assert.Equal(12, dex.GetCards().Count);
		Assert.Equal(new[] { 102, 301 }, dex.GetCardsOwned().Values.Select(c => c.GetID()).OrderBy(i => i));
		Assert.DoesNotContain(EngineHost.Errors, e => e.Contains("Exception"));
	}

	// J26: each level's icon and background are written to files with their versions while the download panel shows
	// one icon a group; the next start fetches only a file that went missing.
	[Fact]
	public void CardImagesDownloadToFiles() {
		Pokedex dex = CardScene.Pokedex();
		Transform landed = dex.downloadingPanel.downloadedContainerPanel;
		RunUntil(() => landed.childCount == 4 && landed.GetComponentsInChildren<CardIconDownload>().All(i => !i.background.activeSelf), 60);
		RunUntil(() => dex.GetCardDownloader() == null);
		Assert.True(dex.downloadingPanel == null);
		string pictures = Path.Combine(device, "pictures");
		foreach (int id in dex.GetCards().Keys)
			foreach (string kind in new[] { "shibi", "cards_bg" })
				Assert.True(File.Exists(Path.Combine(pictures, kind, id + ".png")), kind + "/" + id);
		Assert.Equal(2, ImageManager.instance.GetImageVersion("cards_bg", "103.png"));

		string kept = Path.Combine(pictures, "shibi", "101.png"), lost = Path.Combine(pictures, "cards_bg", "201.png");
		DateTime written = File.GetLastWriteTimeUtc(kept);
		File.Delete(lost);
		Restart(dex);
		Assert.True(File.Exists(lost));
		Assert.Equal(written, File.GetLastWriteTimeUtc(kept));
	}

	// J27: the pages show the owned card of each group, then level 1 of the others, for the cards that pass the
	// race, class, guild, level and EX filters; reset shows them all again.
	[Fact]
	public void BrowseWithFilters() {
		OwnCards("102,301");
		Pokedex dex = Start();
		PanelCardOtherFilter other = dex.panelCardOtherFilter;
		PanelCardRaceFilter race = dex.panelCardRaceFilter;
		PanelCardClassFilter cls = dex.panelCardClassFilter;
		PanelCardGuildFilter guild = dex.panelCardGuildFilter;
		CardScene.WireToggles(race.raceGridLayout, () => { race.UpdateGraphic(); race.UpdateFilter(); });
		CardScene.WireToggles(cls.classGridLayout, () => { cls.UpdateGraphic(); cls.UpdateFilter(); });
		CardScene.WireToggles(guild.guildGridLayout, () => { guild.UpdateGraphic(); guild.UpdateFilter(); });

		Assert.Equal("102 301", Page(dex));
		Assert.Equal("4", dex.textNbCardsExist.text);
		dex.panelCardIcons.NextPage();
		Assert.Equal("201 401", Page(dex));
		Assert.False(dex.panelCardIcons.nextPageButton.interactable);
		Assert.False(dex.panelCardIcons.activeCardIconsContainer.GetComponentsInChildren<CardIcon>()[0].IsClickable());

		Toggle human = race.raceGridLayout.GetComponentsInChildren<RaceFilterButton>().First(b => b.GetRace().GetID() == 21).GetComponent<Toggle>();
		human.isOn = true;
		Assert.Equal("102", Page(dex));
		Assert.Equal("1", dex.textNbCardsExist.text);
		human.isOn = false;
		Toggle mage = cls.classGridLayout.GetComponentsInChildren<ClassFilterButton>().First(b => b.GetClass().GetID() == 12).GetComponent<Toggle>();
		mage.isOn = true;
		Assert.Equal("201", Page(dex));
		mage.isOn = false;
		Toggle moon = guild.guildGridLayout.GetComponentsInChildren<GuildFilterButton>().First(b => b.GetGuild().GetID() == 2).GetComponent<Toggle>();
		moon.isOn = true;
		Assert.Equal("201 401", Page(dex));
		Assert.True(other.resetFilterButton.interactable);

		other.ResetFilter();
		Assert.Equal("102 301", Page(dex));
		other.level2Toggle.isOn = true;
		Assert.Equal("102", Page(dex));
		other.exToggle.isOn = true;
		Assert.Equal("", Page(dex));
		Assert.True(dex.textNotFound.gameObject.activeSelf);
		other.ResetFilter();
		Assert.Equal("102 301", Page(dex));
		Assert.Equal("4", dex.textNbCardsExist.text);
		Assert.False(other.resetFilterButton.interactable);
	}

	// J28: a click on a card icon shows its group's three levels, centred on that card, with its capacities: dice
	// images, VALUE tags computed and dice tags turned into quads; a swipe centres the next level.
	[Fact]
	public void CardDetailShowsLevelsAndCapacities() {
		OwnCards("102,301");
		Pokedex dex = Start();
		dex.panelCardIcons.activeCardIconsContainer.GetComponentsInChildren<CardIcon>()[0].OnClick();
		EngineHost.RunFor(3);
		Card[] cards = dex.panelCards.GetComponentsInChildren<Card>();
		Assert.Equal(new[] { 101, 102, 103 }, cards.Select(c => c.getCardData().GetID()));
		Card shown = cards[1];
		Assert.Equal("Sun Knight", shown.cardNameField.text);
		Assert.Equal("5", shown.strengthField.text);
		Assert.Equal(0f, shown.transform.localPosition.x, 0);

		Capacity[] bars = shown.capacitiesContainer.transform.Cast<Transform>().Select(t => t.GetComponent<Capacity>()).ToArray();
		Assert.Equal(3, bars.Length);
		Assert.True(bars[0].isEmpty());
		Assert.Equal("Blocks 0.5 damage", bars[1].capacityResume.text);
		Assert.Equal("Shield on <quad class=\"32\">", bars[1].capacityInfo.text);
		Assert.Equal("Deals 4 damage", bars[2].capacityResume.text);
		Assert.Equal("Attack on <quad class=\"31\">", bars[2].capacityInfo.text);
		Capacity attack = bars[2];
		Assert.Equal(new[] { attack.dicesImage[0], attack.dicesImage[3] }, attack.dicesContainer.GetComponentsInChildren<RawImage>().Select(r => r.texture));

		PanelCardEventCatcher catcher = CardScene.Add<PanelCardEventCatcher>("catcher", dex.panelCards.transform);
		catcher.panelCard = dex.panelCards;
		catcher.OnBeginDrag(new PointerEventData(null) { delta = new Vector2(-20, 0) });
		catcher.OnDrag(new PointerEventData(null) { delta = new Vector2(-60, 0) });
		EngineHost.Frame();
		catcher.OnEndDrag(new PointerEventData(null) { delta = new Vector2(-20, 0) });
		EngineHost.RunFor(3);
		Assert.Equal(0f, cards[2].transform.localPosition.x, 0);
	}
}
