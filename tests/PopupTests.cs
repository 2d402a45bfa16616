using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PopupTests : AppTest {
	static void Click(Button b) { b.OnPointerClick(new PointerEventData(null)); }

	// What the scene's back key (its SwipeDetector) asks first.
	static void BackKey() {
		GameManager.instance.Back();
		EngineHost.Frame();
	}

	// A part of a prefab, as its author would have added it.
	static T Part<T>(Component parent, string name) where T : Component {
		GameObject go = EngineHost.Prefab(name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	// J34: one popup shows at a time, later ones wait in order, a forced one shows at once over the current;
	// buttons run their callbacks and close; the back key (GameManager's back functions) closes the top popup,
	// a confirmation with its "No", and does nothing to a blocking one or to the popups hidden behind it; a tap
	// on the background closes only a popup that allows it.
	[Fact]
	public void PopupStackButtonsAndBackKey() {
		TestScene.GameManager();
		PopupManager pm = TestScene.Popups();
		EngineHost.Frame();
		int confirmed = 0, yes = 0, no = 0;
		PopupAlert a = PopupAlert.Show("Alert", "Hello", () => confirmed++);
		EngineHost.Frame();
		PopupConfirm b = PopupConfirm.Show("Sure?", "Really?", "Yes", "No", () => yes++, () => no++);
		EngineHost.Frame();
		Assert.Same(a, PopupManager.current);
		Assert.Same(pm.popupParent, a.transform.parent);
		Assert.Equal("Hello", a.GetMessage());
		Assert.False(b.gameObject.activeSelf);
		Assert.True(pm.GetBackground().gameObject.activeSelf);

		PopupBlockAlert c = PopupBlockAlert.Show("Wait", "Loading", true);
		EngineHost.Frame();
		Assert.Same(c, PopupManager.current);
		Assert.False(a.gameObject.activeSelf);
		BackKey();
		BackKey();
		Assert.Same(c, PopupManager.current);
		Assert.Equal(0, confirmed);

		c.Close();
		EngineHost.Frame();
		Assert.True(c == null);
		Assert.Same(a, PopupManager.current);
		Assert.True(a.gameObject.activeSelf);
		// Shown again, it is drawn above the other popups.
		Assert.Same(a.transform, pm.popupParent.GetChild(pm.popupParent.childCount - 1));
		BackKey();
		Assert.Equal(1, confirmed);
		Assert.Same(b, PopupManager.current);
		Assert.True(b.gameObject.activeSelf);
		PopupBackground background = pm.GetBackground().GetComponent<PopupBackground>();
		background.OnPointerDown(new PointerEventData(null));
		Assert.Same(b, PopupManager.current);
		Click(b.positiveButton);
		EngineHost.Frame();
		Assert.Equal(1, yes);
		Assert.Equal(0, no);
		Assert.Null(PopupManager.current);
		Assert.False(pm.GetBackground().gameObject.activeSelf);
		BackKey();
		Assert.Equal(1, confirmed);
		PopupConfirm e = PopupConfirm.Show("Sure?", "Again?", "Yes", "No", () => yes++, () => no++);
		EngineHost.Frame();
		BackKey();
		Assert.True(e == null);
		Assert.Equal((1, 1), (yes, no));

		PopupAlert d = PopupAlert.Show("Info", "Tap anywhere");
		d.backgroundCanClose = true;
		d.SetCloseCallback(() => no++);
		background.OnPointerDown(new PointerEventData(null));
		EngineHost.Frame();
		Assert.True(d == null);
		Assert.Equal(2, no);
	}

	// J34: the popups built from lists (choices, enum values, paragraphs), the connect popup, the asset-bundle
	// popup (built around the bundle's object), and the social popup with its background catcher.
	[Fact]
	public void ListPopupsAndSocialPopup() {
		TestScene.GameManager();
		PopupManager pm = TestScene.Popups();
		PopupEnum en = BasicPopupTemplateBehaviour.instance.defaultTemplate.defaultEnum;
		en.prefabEnumValue = Part<PopupEnumValue>(en, "Value");
		en.prefabEnumValue.popupEnum = en;
		en.prefabEnumValue.enumValueButtonTitleText = Part<Text>(en.prefabEnumValue, "Title");
		SocialPopup social = null;
		EngineHost.Build(() => social = SceneKit.Make<SocialPopup>("SocialPopup", pm.popupParent));
		EngineHost.Frame();
		List<string> log = new List<string>();

		PopupMultiChoices multi = PopupMultiChoices.Show("Link", "Which device?", "Tap one", new Dictionary<string, UnityAction> {
			{ "Old", () => log.Add("old") }, { "New", () => log.Add("new") } });
		Assert.Equal(2, multi.panelButton.childCount);
		Assert.Equal("New", multi.GetConfirmText(1));
		Assert.False(multi.backButton.gameObject.activeSelf);
		Click(multi.panelButton.GetChild(1).GetComponent<Button>());
		EngineHost.Frame();
		Assert.True(multi == null);
		// Buttons changed on a choices popup made without any.
		PopupMultiChoices none = PopupMultiChoices.Show("Link", null, null, null);
		none.ChangeButtons(null);
		Assert.Equal(1, none.panelButton.childCount);
		none.Close();
		// A code of groups of 4 with its separators (size 14) fills the input and turns its button on.
		PopupAlertInputText code = PopupAlertInputText.Show("Code", "Enter it");
		code.ButtonChangeColorOnInputSize(4, 14);
		code.inputField.text = "ABCD EFGH JKLM";
		Assert.True(code.confirmButton.enabled);
		code.Close();
		EngineHost.Frame();

		PopupEnum popupEnum = PopupEnum.Show("Pick", new object[] { 4, 7 }, null, v => log.Add("enum " + v), () => log.Add("enum closed"));
		EngineHost.Frame();
		PopupEnumValue seven = popupEnum.enumValuesContainer.GetChild(1).GetComponent<PopupEnumValue>();
		Assert.Equal("7", seven.enumValueButtonTitleText.text);
		seven.OnEnumValueClick();
		EngineHost.Frame();
		Assert.True(popupEnum == null);

		PopupAlertMultiText text = PopupAlertMultiText.Show("Help", "Read this", new List<string> { "one", "two", "three" }, null, () => log.Add("preview"), () => log.Add("text closed"));
		EngineHost.Frame();
		Assert.Equal(3, text.panelText.childCount);
		Assert.Equal("three", text.panelText.GetChild(2).GetComponent<Text>().text);
		Assert.False(text.confirmButton.gameObject.activeSelf);
		BackKey();
		Assert.True(text == null);

		PopupConnect connect = PopupConnect.Show("Connect", "Your name", () => log.Add("connect"));
		connect.ActivateGameServicesConnect(() => log.Add("game services"));
		EngineHost.Frame();
		Click(connect.confirmButton);
		Click(connect.buttonConnectGameServices);
		EngineHost.Frame();
		Assert.Same(connect, PopupManager.current);
		connect.Close();
		EngineHost.Frame();

		AssetsBundlesDatas.instance.LoadExternal(new System.Collections.ArrayList { new System.Collections.Hashtable { { "name", "rules" }, { "version", 2 } } });
		PopupAssetsBundles bundle = PopupAssetsBundles.Show("rules");
		Assert.Same(bundle, PopupManager.current);
		RunUntil(() => bundle.content.childCount == 1);
		Assert.Equal("rules(Clone)", bundle.content.GetChild(0).name);
		Assert.Same(bundle.content.GetChild(0), bundle.scroller.GetComponent<ScrollRect>().content);
		Assert.False(bundle.loadAnim.activeSelf);
		Assert.Equal(new Vector2(1400, 732), bundle.popup.sizeDelta);
		bundle.Close();
		EngineHost.Frame();
		Assert.True(PopupManager.current == null);
		Assert.False(pm.GetBackground().gameObject.activeSelf);

		social.AddAction("Show team", () => log.Add("show team"));
		social.ShowPopup(1);
		Assert.True(social.uiPanel.gameObject.activeSelf && social.catcher.gameObject.activeSelf);
		Click(social.buttonContainer.GetChild(0).GetComponent<SocialPopupButton>().button);
		EngineHost.Frame();
		Assert.Equal(0, social.buttonContainer.childCount);
		Assert.False(social.uiPanel.gameObject.activeSelf);
		social.AddAction("Leave", () => log.Add("leave"));
		social.ShowPopup(1);
		social.catcher.OnPointerClick(new PointerEventData(null));
		EngineHost.Frame();
		Assert.Equal(0, social.buttonContainer.childCount);
		Assert.False(social.catcher.gameObject.activeSelf);

		Assert.Equal(new[] { "new", "enum 7", "preview", "connect", "game services", "show team" }, log);
	}

	// J34/J3: the nickname popup after a login without nickname: 3 to 16 letters once trimmed, so a short or
	// blank input is refused in red without a request; a taken name shows the server's "exists" error; a good one
	// is saved and closes the popup.
	[Fact]
	public void NicknameInputChecksLength() {
		EredanGameManager gm = TestScene.GameManager();
		TestScene.Popups();
		gm.connectManager.askForPseudo = true;
		server.Store.CreatePlayer("device-other").Nickname = "Taken";
		bool closed = false;
		Messenger.AddListener(ConnectManager.POPUP_PSEUDO_CLOSED, () => closed = true);
		FGateway.SetDeviceID("device-j3");
		gm.StartCoroutineConnect(new Hashtable());
		RunUntil(() => gm.IsConnected() && !TextManager.IsRetrieving());
		PopupAlertInputText popup = PopupManager.current as PopupAlertInputText;
		Assert.NotNull(popup);
		Assert.False(popup.closeButton.gameObject.activeSelf);
		foreach (string refused in new[] { "ab", "    ", "" }) {
			popup.SetMessage("Enter your pseudo", Color.white);
			popup.inputField.text = refused;
			Click(popup.confirmButton);
			EngineHost.RunFor(0.5f);
			Assert.Equal(Color.red, popup.messageText.color);
			Assert.Same(popup, PopupManager.current);
		}
		popup.inputField.text = "Taken";
		Click(popup.confirmButton);
		RunUntil(() => popup.GetMessage() == "This nickname is already taken.");
		popup.inputField.text = "  Nick  ";
		Click(popup.confirmButton);
		RunUntil(() => closed);
		EngineHost.Frame();
		Assert.True(popup == null);
		Assert.Equal("Nick", server.Store.FindPlayer("device-j3").Nickname);
	}
}
