using System.Collections;
using System.Collections.Generic;
using Candlelight.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TextTests : AppTest {
	public TextTests() {
		TextManager.dictionaryUI = new Dictionary<string, string>();
		TextManager.dictionaryDB.Clear();
		TimeUI.init = false;
		EredanPlayer.id = -1;
	}

	static void LoadAggregats() {
		AggregatsData.instance.LoadExternal(new ArrayList { new Hashtable { { "id", 1 }, { "slug", "sun" } }, new Hashtable { { "id", 11 }, { "slug", "warrior" } } });
	}

	// J35: after the login, the texts of the player's language come from the server (UI texts from i18n/toXML.php,
	// game texts from TextManager_loadText); Tr gives a known text with its arguments, or the default for an
	// unknown key, which it sends to the server with TextManager_addText (not when the default is empty).
	[Fact]
	public void LoginLoadsTextsAndTrSendsUnknownKeys() {
		EngineHost.Language = SystemLanguage.French;
		EredanGameManager gm = TestScene.GameManager();
		FGateway.SetDeviceID("device-j35");
		gm.StartCoroutineConnect(new Hashtable());
		RunUntil(() => gm.IsConnected());
		RunUntil(() => !TextManager.IsRetrieving() && TextManager.dictionaryDB.Count > 0);

		Assert.Equal("Oui", TextManager.Tr("_TXT_YES", "Yes"));
		Assert.Equal("Ligue 3", TextManager.Tr("_TITRE_CLASSEMENT_LIGUE", "League {0}", 3));
		Assert.Equal("Sun Knight", TextManager.Tr(1001, "?"));
		Assert.Equal("?", TextManager.Tr(4242, "?"));
		Assert.Equal("Bonus 5", TextManager.Tr("_TXT_NEW_BONUS", "Bonus {0}", 5));
		Assert.Equal("", TextManager.Tr("_TXT_NO_DEFAULT", ""));
		RunUntil(() => server.Store.UiTexts("fr").ContainsKey("_TXT_NEW_BONUS"));
		Assert.Equal("Bonus {0}", server.Store.UiTexts("fr")["_TXT_NEW_BONUS"]);
		Assert.False(server.Store.UiTexts("fr").ContainsKey("_TXT_NO_DEFAULT"));
	}

	// J35: a failed UI text load (the server's error page, not XML) still loads the game texts.
	[Fact]
	public void FailedUiTextsStillLoadGameTexts() {
		lock (server.Store) server.Store.Texts.Clear();
		EredanGameManager gm = TestScene.GameManager();
		FGateway.SetDeviceID("device-j35");
		gm.StartCoroutineConnect(new Hashtable());
		RunUntil(() => !TextManager.IsRetrieving() && TextManager.dictionaryDB.Count > 0);
		Assert.Equal("Sun Knight", TextManager.Tr(1001, "?"));
	}

	// J35: a game text row is read by its keys whatever their order; an empty UI text is an empty text.
	[Fact]
	public void TextRowsByKeyAndEmptyUiText() {
		TextManager.ConnectDB(new ArrayList { new Hashtable(new TextFirst()) { { "text_id", 7 }, { "text", "Seven" } } });
		Assert.Equal("Seven", TextManager.Tr(7, "?"));
		TextManager.XmlToDico("<resources><string key=\"_A\"></string></resources>");
		Assert.Equal("", TextManager.Tr("_A", "a"));
	}

	// Row keys that enumerate the text first.
	class TextFirst : IEqualityComparer {
		public new bool Equals(object a, object b) { return object.Equals(a, b); }
		public int GetHashCode(object o) { return "text".Equals(o) ? 1 : 0; }
	}

	// J35: the language code of the system language (Chinese variants share "cn", Portuguese is "br", others fall
	// back); a logged-in player keeps the server's language, an anonymous one gets the system's.
	[Fact]
	public void LanguageCodeFromSystemLanguage() {
		Assert.Equal("cn", EredanGameManager.GetCodeFromSystemLanguage(SystemLanguage.ChineseTraditional));
		Assert.Equal("br", EredanGameManager.GetCodeFromSystemLanguage(SystemLanguage.Portuguese));
		Assert.Equal("us", EredanGameManager.GetCodeFromSystemLanguage((SystemLanguage)22));
		Assert.Equal("fr", EredanGameManager.GetCodeFromSystemLanguage((SystemLanguage)22, "fr"));
		EredanGameManager gm = TestScene.GameManager();
		EngineHost.Language = SystemLanguage.German;
		Hashtable reply = new Hashtable { { "lang", "it" } };
		Assert.Equal("de", gm.retrieveLang(reply));
		EredanPlayer.id = 7;
		Assert.Equal("it", gm.retrieveLang(reply));
		EredanPlayer.id = -1;
	}

	// J35: a translated label shows its key until the translations arrive, then its text; EredanPseudo and
	// TextUtils turn [keywords] and aggregate slugs into icons, also for text set later; TimeUI's countdowns.
	[Fact]
	public void TranslatedLabelsIconsAndTimes() {
		LoadAggregats();
		EredanGameManager gm = TestScene.GameManager();
		bool done = false;
		Translator.onComplete = () => done = true;
		gm.StartCoroutine(Translator.DownloadXML(gm.config.url_root + "i18n/"));
		TextApplyTranslationKeyOnEnable label = null;
		HyperText pseudo = null;
		TextUtils utils = null;
		EngineHost.Build(() => {
			label = SceneKit.Make<Text>("Label").gameObject.AddComponent<TextApplyTranslationKeyOnEnable>();
			label.key = "_BTN_FILTRE";
			pseudo = SceneKit.Make<HyperText>("Pseudo");
			pseudo.text = "[xp] Bob [sun]";
			pseudo.gameObject.AddComponent<EredanPseudo>();
			utils = SceneKit.Make<TextUtils>("Utils");
		});
		Text text = label.GetComponent<Text>();
		Assert.Equal("_BTN_FILTRE", text.text);
		RunUntil(() => done);
		EngineHost.Frame();
		Assert.Equal("Filters", text.text);

		Assert.Equal("<quad class=\"xp\"> Bob <quad class=\"1\">", pseudo.text);
		pseudo.text = "[warrior] [SV]";
		EngineHost.Frame();
		Assert.Equal("<quad class=\"11\"> <quad class=\"sv_nb\">", pseudo.text);
		utils.Text = "Join [Sun] or [SUN] and [sun]";
		Assert.Equal("Join [Sun] or <quad class=\"1\"> and <quad class=\"1\">", utils.text);

		Assert.Equal("1h 2m", TimeUI.GetCountdownText(3725));
		Assert.Equal("1h 2m 5s", TimeUI.GetCountdownText(3725, true));
		Assert.Equal("45s", TimeUI.GetCountdownText(45));
		Assert.Equal("", TimeUI.GetCountdownText(-5));
		App.SetTimestamps(1000000);
		Assert.Equal("1d 1h ago", TimeUI.GetTimeAgoText(1000000 - 90061));
	}
}
