// The app's start scene (App + EredanGameManager and the social launcher): the objects and field values the scene
// file would hold, built with SceneKit. Singletons come first, so that the components made after them find them.
using EnhancedUI;
using StandInServer;
using UnityEngine;
using UnityEngine.UI;

public static class AppScene {
	public const string Name = "Launcher";

	// Where TokenLoader looks for the companion game's token file.
	public static string TokenFile { get { return Application.persistentDataPath + "/player_token.txt"; } }

	/// <summary>
	/// The web server URL is set before the scene is registered and built. Objects is both
	/// registered as scene 0 under Name and run at once by EngineHost.Build, so every SceneKit.Make
	/// inside it runs within that build.
	/// </summary>
	public static void Build(GameServer server) {
		EngineHost.WebServer = server.BaseUrl;
		EngineHost.RegisterScene(0, Name, Objects);
		EngineHost.Build(Objects);
	}

	static void Objects() {
		GameObject managers = new GameObject("GameManager");
		// gm is added with AddComponent rather than SceneKit.Make, so SceneKit.Wire never sees it;
		// only the fields set on the next lines are filled.
		EredanGameManager gm = managers.AddComponent<EredanGameManager>();
		// ConnectManager and FacebookManager sit on the same GameManager object as gm and are
		// linked by hand.
		gm.connectManager = managers.AddComponent<ConnectManager>();
		gm.connectManager.facebookManager = managers.AddComponent<FacebookManager>();
		gm.appVersion = "1.4.0";
		gm.config = new ConfigSite {
			gateway_host = "http://www.eredan-arena.com", gateway_folder = "gateway", gateway_file = "gateway.php",
			gateway_app_name = "EredanSocial", url_root = "http://www.eredan-arena.com/",
			url_root_image = "http://img.eredan-arena.com/images", url_root_forum = "http://forum.eredan-arena.com/"
		};
		GameObject appGo = new GameObject("App");
		TokenLoader tokenLoader = appGo.AddComponent<TokenLoader>();
		tokenLoader.androidPath = TokenFile;
		// AddComponent leaves fields empty, so Wire is called by hand. androidPath is a string,
		// which Wire never fills, so the path set just above stays.
		SceneKit.Wire(tokenLoader);
		appGo.AddComponent<App>().tokenLoader = tokenLoader;
		new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
		// SceneKit.Wire reuses one of these objects for a later component's empty field only when
		// the type is a project type with a static field or property of its own type, found
		// through FindObjectOfType. A field of any other type gets a fresh child instead.
		SceneKit.Make<SocialPlayer>("SocialPlayer");
		SceneKit.Make<ImageManager>("ImageManager");
		SceneKit.Make<Datas_Aggregats>("Datas_Aggregats");
		SoundManager sound = SceneKit.Make<SoundManager>("SoundManager");
		sound.Sounds = new[] { Sound("click"), Sound("notif") };
		// The popup templates are built as top-level objects, before the canvas and the
		// PopupManager under it.
		PopupTemplates();

		// The canvas is made directly rather than through SceneKit, so none of its fields are
		// wired; every window below is made under it.
		Transform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
		SceneKit.Make<PopupManager>("PopupManager", canvas);

		TeamChatWindow chat = SceneKit.Make<TeamChatWindow>("TeamChatWindow", canvas);
		chat.teamChatPannel.gameObject.SetActive(false);
		Label(chat.unreadBadge.transform);
		TeamWindow team = SceneKit.Make<TeamWindow>("TeamWindow", canvas);
		// List destroys the scroll list Wire made, so its return value must be stored back in the
		// field, as every call here does.
		team.searchPanel.teamScrollList = List<TeamBar>(team.searchPanel.teamScrollList);
		// These Text fields only get their starting strings here.
		team.searchPanel.memberMinText.text = "1";
		team.searchPanel.memberMaxText.text = "50";
		team.searchPanel.currencyMinText.text = "0";
		team.searchPanel.onlyMatchTeamsTextYesNoColors = new[] { Color.green, Color.red };
		team.infoPanel.fgScrollList = List<TeamMemberBar>(team.infoPanel.fgScrollList);
		team.createPanel.currencyRequirmentValueText.text = "0";
		// The create and modify panels each get their own country list, each with its own
		// CountryBar prefab.
		team.createPanel.localizationDropdown.scrollList = List<CountryBar>(team.createPanel.localizationDropdown.scrollList);
		team.modifyPanel.localizationDropdown.scrollList = List<CountryBar>(team.modifyPanel.localizationDropdown.scrollList);
		// There are five panels but only four tabs: modifyPanel has no tab of its own.
		Window(team, new[] { team.infoTab, team.searchTab, team.createTab, team.favoritesTab },
			new SocialWindowPanel[] { team.infoPanel, team.searchPanel, team.createPanel, team.modifyPanel, team.favoritesPanel });
		TopWindow top = SceneKit.Make<TopWindow>("TopWindow", canvas);
		top.topTeamsPanel.scroller = List<TopTeamBar>(top.topTeamsPanel.scroller);
		// The colors go onto the row prefab that List made, before any row is made from it.
		top.topTeamsPanel.scroller.listScroller.listItemPrefab.GetComponent<TopTeamBar>().topTeamColors = new[] { Color.red, Color.gray, Color.black, Color.white };
		top.topTeamsPanel.seasonCountdownBaseColor = Color.white;
		top.topTeamsPanel.seasonCountdownAlertColor = Color.red;
		// The top window has two tabs but only the teams panel.
		Window(top, new[] { top.teamsTab, top.playersTab }, new SocialWindowPanel[] { top.topTeamsPanel });
		MessageWindow mail = SceneKit.Make<MessageWindow>("MessageWindow", canvas);
		mail.inboxPanel.inboxScrollList = List<MessageBarItem>(mail.inboxPanel.inboxScrollList);
		Label(mail.inboxPanel.notifMessage.transform);
		// The inbox panel is moved into the window's visible part by hand, since it is not passed
		// to Window.
		mail.inboxPanel.transform.SetParent(mail.socialWindowVisibleUI, false);
		SceneKit.Make<SocialPopup>("SocialPopup", canvas);

		SocialMenu menu = SceneKit.Make<SocialMenu>("SocialMenu", canvas);
		menu.teamChatPanel = chat.teamChatPannel.gameObject;
		LaunchMenu launch = SceneKit.Make<LaunchMenu>("LaunchMenu", canvas);
		// The array holds one Text, made under the launch menu.
		launch.nbTeamMemberConnectedTexts = new[] { SceneKit.Make<Text>("nbTeamMemberConnected", launch.transform) };
		Label(launch.notifMessage.transform);
		// Holder returns the button's own transform, so the Button is added to topTeamButton's
		// object, which now sits under a new holder with an Image.
		Holder(launch.topTeamButton.transform).gameObject.AddComponent<Button>();
		launch.settingsPanel.SetActive(false);
		foreach (GameObject bar in new[] { launch.navigationBarAccount, launch.navigationBarSocial }) {
			bar.SetActive(false);
			// Each navigation bar gets a NotifHolder child with a Notif child under it; the Notif
			// starts hidden, and so does the bar itself.
			Child("Notif", Child("NotifHolder", bar.transform)).gameObject.SetActive(false);
		}
		SocialBehaviour social = SceneKit.Make<SocialBehaviour>("SocialBehaviour", canvas);
		// The object holding the TokenLoader that Wire put in social.tokenLoader is destroyed. The
		// field is then pointed at the same TokenLoader that App holds.
		Object.DestroyImmediate(social.tokenLoader.gameObject);
		social.tokenLoader = tokenLoader;
		mail.inboxPanel.notifMessage.transform.SetParent(social.mailboxButton.transform, false);
		// Two team-chat buttons are made: one in the main menu panel and one in the social
		// navigation bar. Each then gets a holder.
		social.teamChatButtons = new[] { SceneKit.Make<Button>("TeamChatButton", launch.mainMenuPanel.transform), SceneKit.Make<Button>("TeamChatButton", launch.navigationBarSocial.transform) };
		foreach (Button b in social.teamChatButtons) Holder(b.transform);
		SceneKit.Make<SocialNavigationMenu>("SocialNavigationMenu", canvas);
		WelcomeNews news = SceneKit.Make<WelcomeNews>("WelcomeNews", canvas);
		WelcomeDot dot = SceneKit.Prefab<WelcomeDot>("Dot");
		dot.gameObject.AddComponent<Image>();
		// Each sprite covers its whole 1×1 blank texture, with the pivot at the center.
		dot.imageSelected = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.one * 0.5f);
		dot.imageDeselected = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.one * 0.5f);
		// WelcomeNews receives the dot prefab's transform, not a scene object.
		news.prefabDot = dot.transform;
		// The back key closes the top popup, or else goes back through the social menu; the navigation buttons grow
		// with the panel they open.
		new GameObject("SwipeDetector", typeof(SwipeDetector)).GetComponent<SwipeDetector>().EventBackButton.AddListener(() => { if (!gm.Back()) menu.OpenPreviousPanel(); });
		MenuAnimations anim = new GameObject("MenuAnimations", typeof(RectTransform), typeof(MenuAnimations)).GetComponent<MenuAnimations>();
		int[][] panels = { new[] { SocialMenu.HOME }, new[] { SocialMenu.MY_TEAM, SocialMenu.SEARCH_TEAM, SocialMenu.CREATE_TEAM }, new[] { SocialMenu.TOP_TEAMS, SocialMenu.TOP_PLAYERS }, new[] { SocialMenu.CHAT_TEAM } };
		// panels has four groups, so four NavButtons are made under navigationBarSocial, in order.
		// The second, for example, stands for MY_TEAM, SEARCH_TEAM and CREATE_TEAM.
		anim.panelButtons = System.Array.ConvertAll(panels, p => new MenuAnimations.PanelButton { gameobject = SceneKit.Make<LayoutElement>("NavButton", launch.navigationBarSocial.transform).gameObject, panels = p });
		SceneKit.Make<PlayerProfile>("PlayerProfile", canvas);
		// The component types are added in the listed order, so HyperText is already on the object
		// when EredanPlayer is added.
		new GameObject("EredanPlayer", typeof(RectTransform), typeof(Candlelight.UI.HyperText), typeof(EredanPlayer)).transform.SetParent(canvas, false);
		new GameObject("TokenText", typeof(RectTransform), typeof(Text), typeof(TokenText)).transform.SetParent(canvas, false);
	}

	// The scene's popup templates (the popup tests build them alone).
	public static void PopupTemplates() {
		SceneKit.Make<BasicPopupTemplateBehaviour>("PopupTemplates");
		OtherPopupTemplateBehaviour other = SceneKit.Make<OtherPopupTemplateBehaviour>("OtherPopupTemplates");
		// buttonToDuplicate gets a Text child for its label.
		Label(other.defaultTemplate.defaultMultiChoices.buttonToDuplicate.transform);
		// The ScrollRect goes on the scroller's own object.
		other.defaultTemplate.defaultAssetBundle.scroller.gameObject.AddComponent<ScrollRect>();
		SceneKit.Make<ConnectionPopupTemplateBehaviour>("ConnectionPopupTemplates");
	}

	static SoundManager.SoundInfo Sound(string name) {
		// The clip is a new, empty AudioClip; the name is the only data each sound carries.
		return new SoundManager.SoundInfo { name = name, clip = new AudioClip() };
	}

	// In place of the list auto-fill made (its scroller too deep to be filled): a list of rows made from a TItem prefab.
	static FGScrollList List<TItem>(FGScrollList made) where TItem : ListItemBase {
		// The replacement takes the old list's name and parent, so the scene path stays the same.
		GameObject go = new GameObject(made.name, typeof(RectTransform));
		go.transform.SetParent(made.transform.parent, false);
		// The old object is destroyed right away, before the new components are added.
		Object.DestroyImmediate(made.gameObject);
		EnhancedScroller scroller = go.AddComponent<EnhancedScroller>();
		scroller.scrollRect = go.AddComponent<ScrollRect>();
		// Rows go into a "Content" child, which is also the ScrollRect's content.
		scroller.listItemContainer = Child("Content", go.transform).gameObject;
		scroller.scrollRect.content = (RectTransform)scroller.listItemContainer.transform;
		// The prefab is named after the item type, for example "TeamBar" for List<TeamBar>.
		// SceneKit.Prefab wires its fields too.
		scroller.listItemPrefab = SceneKit.Prefab<TItem>(typeof(TItem).Name).gameObject;
		FGScrollList list = go.AddComponent<FGScrollList>();
		list.listScroller = scroller;
		return list;
	}

	// The tabs and panels of a window sit in its visible part and know their window.
	static void Window(SocialWindow window, SocialWindowTab[] tabs, SocialWindowPanel[] panels) {
		// The arrays are replaced outright, so a tab or panel left out is no longer listed by the
		// window.
		window.socialTabs = tabs;
		window.socialPanels = panels;
		foreach (SocialWindowTab tab in tabs) {
			// Each tab gets the same treatment: the object holding what Wire put in tab.window is
			// destroyed, and the field is pointed at the real window.
			Object.DestroyImmediate(tab.window.gameObject);
			tab.window = window;
			// With false as the second argument, SetParent keeps the local position, so each
			// object sits in socialWindowVisibleUI as it sat under its old parent.
			tab.transform.SetParent(window.socialWindowVisibleUI, false);
		}
		foreach (SocialWindowPanel panel in panels) {
			// Panels are handled the same way as tabs, through socialWindow.
			Object.DestroyImmediate(panel.socialWindow.gameObject);
			panel.socialWindow = window;
			panel.transform.SetParent(window.socialWindowVisibleUI, false);
		}
	}

	static Transform Child(string name, Transform parent) {
		// Every child gets a RectTransform, so it can sit in the UI tree.
		Transform t = new GameObject(name, typeof(RectTransform)).transform;
		t.SetParent(parent, false);
		return t;
	}

	// A Text under t (badges and cloned buttons read their label from their children).
	static void Label(Transform t) {
		Child("Text", t).gameObject.AddComponent<Text>();
	}

	// Puts t under a new holder with an Image (shown in place of t while t is hidden); returns t.
	static Transform Holder(Transform t) {
		// The holder takes t's name plus "Holder", so "TeamChatButton" becomes
		// "TeamChatButtonHolder". It takes t's old parent, and then t moves under it.
		Transform holder = Child(t.name + "Holder", t.parent);
		holder.gameObject.AddComponent<Image>();
		t.SetParent(holder, false);
		return t;
	}
}
