using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The card-game loader scene (start/LoaderScene): boot to the menu, the shop, translations.
public class LoaderTests : AppTest {
	public LoaderTests() {
		// Translator's strings live for the whole process, as for one launch of the app.
		typeof(Translator).GetField("finished", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(Translator).GetField("dictionaryUI", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Dictionary<string, string>());
	}

	static Transform Canvas { get { return Datas_Player.instance.transform.parent; } }
	static GameObject Menu { get { return Canvas.Find("Menu").gameObject; } }

	GameObject Boot() {
		LoaderScene.Build(server);
		RunUntil(() => Menu.activeSelf && Datas_Player.instance.ligue.text != "");
		return Menu;
	}

	// J31: first launch (new uuid, session cookie, league placed by the welcome call), then a second launch that
	// reuses the cached uuid and sends the stored cookie on its first request.
	[Fact]
	public void LoaderBootsToMenuWithTopBar() {
		Boot();
		Datas_Player top = Datas_Player.instance;
		PlayerRec p = server.Store.Players.Values.Single();
		Assert.Equal(new[] { "Player" + p.Id, "1", "0/100", "10/10", "100", "5", "League Bronze", "0" },
			new[] { top.playerName.text, top.level.text, top.level_progress.text, top.keys.text, top.crist.text, top.diams.text, top.ligue.text, top.elo.text });
		Assert.False(Canvas.Find("Loading").gameObject.activeSelf);
		Assert.Equal(new[] { 1, 23 }, new[] { Datas_Text.aggregatsList["sun"], Datas_Text.aggregatsList["dwarf"] });
		Assert.Equal("Sun Knight", (string)Datas_Text.textes["1001"]);
		Assert.Equal(PlayerPrefs.GetString("uuidcached"), p.Devices.Single());
		string session = server.Store.Sessions.Keys.Single();
		Assert.Equal(p.Id, server.Store.Sessions[session]);
		Assert.Equal("PHPSESSID=" + session, PlayerPrefs.GetString("HTTP_COOKIES"));

		server.Store.Players[p.Id].Nickname = "Zed";
		EngineHost.Reset();
		Boot();
		Assert.Equal("Zed", Datas_Player.instance.playerName.text);
		Assert.Equal("League Bronze", Datas_Player.instance.ligue.text);
		Assert.Single(server.Store.Players);
		Assert.Equal(session, server.Store.Sessions.Keys.Single());
		Assert.Empty(EngineHost.Errors);
	}

	// A refused autologin (an id the server does not take) stops the start at login: no data, no menu.
	[Fact]
	public void RefusedAutologinStopsAtLogin() {
		PlayerPrefs.SetString("uuidcached", "not-a-device-id");
		LoaderScene.Build(server);
		EngineHost.RunFor(10f);
		Assert.False(Menu.activeSelf);
		Assert.Empty(server.Store.Players);
		Assert.Empty(server.Store.Sessions);
		Assert.Equal("", Datas_Player.instance.playerName.text);
		Assert.Equal("Login In", LoadingScreen.instance.Debug_Text.text);
		Assert.Equal(2f / 6f, LoadingScreen.instance.bar.fillAmount, 3);
		Assert.Empty(EngineHost.Errors);
	}

	// J32: the menu's shop button opens the shop, one row per booster with its image downloaded and cached; reopened
	// with fewer boosters, the old rows go, and a cached image whose file is gone is downloaded again.
	[Fact]
	public void ShopListsBoostersWithImages() {
		Button shopButton = Boot().transform.Find("ShopButton").GetComponent<Button>();
		shopButton.onClick.Invoke();
		Transform rows = Menu.transform.Find("Shop/Scroll/Viewport/Content");
		RunUntil(() => rows.childCount == 2 && PlayerPrefs.HasKey("boosters/1") && PlayerPrefs.HasKey("boosters/2")
			&& rows.GetChild(0).GetChild(0).GetComponent<Image>().sprite.texture.width == 1 && rows.GetChild(1).GetChild(0).GetComponent<Image>().sprite.texture.width == 1);
		for (int i = 0; i < 2; i++) {
			Image icon = rows.GetChild(i).GetChild(0).GetComponent<Image>();
			Assert.True(icon.sprite != null && icon.sprite.texture.height == 1);
			Assert.True(File.Exists(Path.Combine(dataPath, "boosters", (i + 1) + ".png")));
			Assert.Equal("1", PlayerPrefs.GetString("boosters/" + (i + 1)));
		}

		Assert.True(ImageLoader.instance.loadingImage != null && ImageLoader.instance.loadingImage.texture != null);

		Menu.transform.Find("Shop").gameObject.SetActive(false);
		lock (server.Store) ((System.Collections.ArrayList)server.Store.Data["boosters"]).RemoveAt(1);
		string first = Path.Combine(dataPath, "boosters", "1.png");
		File.Delete(first);
		shopButton.onClick.Invoke();
		RunUntil(() => rows.childCount == 1 && File.Exists(first) && rows.GetChild(0).GetChild(0).GetComponent<Image>().sprite.texture.width == 1);
		Assert.Empty(EngineHost.Errors);
	}

	// J35: a key text shown before the strings arrive is translated when toXML.php answers, and one enabled later
	// (the menu's) takes the translation at once.
	[Fact]
	public void TranslationsReachKeyTexts() {
		LoaderScene.Build(server);
		Text cards = Datas_Player.instance.transform.Find("CardsLabel").GetComponent<Text>();
		EngineHost.Frame();
		Assert.Equal("_TITRE_CARTES", cards.text);
		RunUntil(() => cards.text == "cards");
		Assert.False(Menu.activeSelf);
		RunUntil(() => Menu.activeSelf);
		Assert.Equal("Shop", Menu.transform.Find("ShopButton/Label").GetComponent<Text>().text);
	}
}
