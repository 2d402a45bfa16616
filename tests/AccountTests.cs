using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AccountTests : AppTest {
	static void Click(Button b) { b.OnPointerClick(new PointerEventData(null)); }

	static GameServicesLogButton gsButton;

	// The scene's managers, popup templates and the game-services button; registered as scene 0 and loaded as the
	// player loads the first scene.
	static void Objects() {
		TestScene.GameManager();
		TestScene.Popups();
		new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
		gsButton = SceneKit.Make<GameServicesLogButton>("GameServicesButton");
		gsButton.gameObject.AddComponent<Button>().onClick.AddListener(gsButton.OnClick);
	}

	static ConnectManager Scene() {
		EngineHost.RegisterScene(0, "Launcher", () => EngineHost.Build(Objects));
		SceneManager.LoadScene(0);
		EngineHost.Frame();
		EngineHost.Frame();
		return GameManager.instance.connectManager;
	}

	// PopupManager's first background logs Unity's error about destroying a Transform; nothing else may fail.
	static void NoScriptErrors() {
		Assert.Empty(EngineHost.Errors.FindAll(e => !e.StartsWith("Destroying the transform component")));
	}

	static void Login(string device) {
		FGateway.SetDeviceID(device);
		GameManager.instance.StartCoroutineConnect(new Hashtable());
		RunUntil(() => !GameManager.instance.IsConnecting() && !TextManager.IsRetrieving());
		Assert.True(GameManager.instance.IsConnected());
	}

	// J3: a login with an empty nickname asks for one; too short, too long and taken names are refused as the code
	// says, a good one (trimmed) is saved and closes the popup.
	[Fact]
	public void EmptyNicknameAsksForOne() {
		ConnectManager cm = Scene();
		cm.askForPseudo = true;
		server.Store.CreatePlayer("other").Nickname = "Taken";
		bool closed = false;
		Messenger.AddListener(ConnectManager.POPUP_PSEUDO_CLOSED, () => closed = true);
		Login("device-j3");
		PopupAlertInputText popup = Assert.IsType<PopupAlertInputText>(PopupManager.current);
		Assert.False(popup.closeButton.gameObject.activeSelf);
		Assert.False(popup.IsClosableByClient());

		foreach (string bad in new[] { " ab ", "abcdefghijklmnopq" }) {
			popup.SetMessage("", Color.white);
			popup.inputField.text = bad;
			Click(popup.confirmButton);
			Assert.Equal(Color.red, popup.messageText.color);
			Assert.Equal("This nickname is too short or too long (at least 3 characters).", popup.messageText.text);
		}
		popup.SetMessage("", Color.white);
		popup.inputField.text = "taken";
		Click(popup.confirmButton);
		RunUntil(() => popup.messageText.color == Color.red);
		Assert.Equal("This nickname is already taken.", popup.messageText.text);
		PlayerRec me = server.Store.FindPlayer(FGateway.GetDeviceID());
		Assert.Equal("", me.Nickname);

		popup.inputField.text = "  Newbie  ";
		Click(popup.confirmButton);
		RunUntil(() => closed);
		EngineHost.Frame();
		Assert.True(popup == null);
		Assert.Null(PopupManager.current);
		Assert.False(cm.askForPseudo);
		Assert.Equal("Newbie", me.Nickname);
		NoScriptErrors();
	}

	// J4: a refused first sign-in falls back to a plain login; the game-services button then signs in to a service
	// linked to another account: the player accepts it, types CONFIRM, the account is replaced and the scene reloads,
	// where the service, still signed in, signs the new scene in too: "Link a device" opens.
	[Fact]
	public void GameServicesConflictLoadsOtherAccount() {
		ConnectManager cm = Scene();
		PlayerRec other = server.Store.CreatePlayer("other");
		other.Nickname = "Alice";
		other.Rank = 7;
		other.Portals["GooglePlay"] = "gp-alice";
		FGateway.SetDeviceID("device-j4");
		Assert.False(gsButton.gameObject.activeSelf);
		cm.InitGameServices();
		RunUntil(() => cm.IsConnected());
		PlayerRec me = server.Store.FindPlayer(FGateway.GetDeviceID());
		Assert.Equal(me.Id, cm.GetPlayerID());
		Assert.True(gsButton.gameObject.activeSelf);

		SignInStandIn.AllowGameServices("gp-alice");
		Click(gsButton.GetComponent<Button>());
		RunUntil(() => PopupManager.current is PopupConfirm);
		PopupConfirm conflict = (PopupConfirm)PopupManager.current;
		Assert.Contains("Alice", conflict.GetTitle());
		Assert.Contains("7", conflict.GetMessage());
		Assert.Equal(3, PlayerPrefs.GetInt("autoConnectGameServices"));
		Click(conflict.positiveButton);
		EngineHost.Frame();
		PopupConfirmChangeAccount sure = Assert.IsType<PopupConfirmChangeAccount>(PopupManager.current);
		Assert.Equal("Alice", sure.pseudoText.text);
		Assert.Equal("7", sure.rankText.text);
		sure.inputField.text = "confirm";
		Click(sure.confirmButton);
		Assert.Same(sure, PopupManager.current);
		sure.inputField.text = "CONFIRM";
		GameManager old = GameManager.instance;
		// Still signed in, the change sends no second connect check that could answer "conflict" after it.
		int signIns = 0;
		Messenger.AddListener<Hashtable>(MobileGameServices.ON_GAMESERVICES_CONNECT, a => signIns++);
		Click(sure.confirmButton);
		Assert.Equal(0, signIns);
		RunUntil(() => GameManager.instance != old);

		EngineHost.Frame();
		Assert.Equal(1, PlayerPrefs.GetInt("autoConnectGameServices"));
		Assert.Null(server.Store.GetPlayer(me.Id));
		Assert.False(Messenger.eventTable.ContainsKey(MobileGameServices.ON_GAMESERVICES_CONNECT));
		Login(FGateway.GetDeviceID());
		Assert.Equal(other.Id, GameManager.instance.GetPlayerID());
		Assert.Equal(other.Token, FGateway.GetDeviceID());
		GameManager.instance.connectManager.InitGameServices();
		GameManager.instance.connectManager.Associate();
		Assert.IsType<PopupMultiChoices>(PopupManager.current);
		NoScriptErrors();
	}

	// J5: on the old device, signed in to its game service, the player picks "old device", then "another device": the
	// popup shows a code. On the new device, signed in to its own service, the player picks "new device", types the
	// code: a wrong one is refused and offers a retry, the right one names the account, which replaces this one.
	[Fact]
	public void LinkCodeLoadsOldDeviceAccount() {
		ConnectManager cm = Scene();
		PlayerRec old = server.Store.CreatePlayer("old-device");
		old.Nickname = "Bob";
		old.Rank = 12;
		Login("old-device");
		SignInStandIn.AllowGameServices("gc-old");
		cm.InitGameServices();
		RunUntil(() => "gc-old".Equals(old.Portals["GooglePlay"]));
		cm.Associate();
		Choose("This is the old device");
		Choose("Another device");
		RunUntil(() => PopupManager.current is PopupCodeGenerated);
		string code = ((PopupCodeGenerated)PopupManager.current).displayCode.text;

		SignInStandIn.AllowGameServices(null);
		cm = Scene();
		Login("device-j5");
		PlayerRec me = server.Store.FindPlayer(FGateway.GetDeviceID());
		SignInStandIn.AllowGameServices("gc-new");
		cm.InitGameServices();
		RunUntil(() => "gc-new".Equals(me.Portals["GooglePlay"]));

		cm.Associate();
		Choose("This is the new device");
		// Before the keyboard gave a code, an edit leaves the field empty; a digit key types its digit.
		EngineHost.Frame();
		PopupEnterCode entry = Assert.IsType<PopupEnterCode>(PopupManager.current);
		entry.inputField.text = "A";
		entry.ShowKeyboard();
		Event.current = new Event { type = EventType.KeyDown, keyCode = KeyCode.Alpha2 };
		entry.SendMessage("OnGUI");
		Assert.Equal("2", entry.inputField.text);
		EnterCode("ABCDEFGHJKLM");
		RunUntil(() => PopupManager.current is PopupAlertMultiText);
		PopupAlertMultiText wrong = (PopupAlertMultiText)PopupManager.current;
		Assert.Equal("Invalid link code", wrong.GetMessage());
		Click(wrong.backButton);
		EnterCode(code.ToLowerInvariant());
		RunUntil(() => PopupManager.current is PopupConfirmDeleteAccount);
		PopupConfirmDeleteAccount delete = (PopupConfirmDeleteAccount)PopupManager.current;
		Assert.Equal("Bob", delete.pseudoText.text);
		Assert.Equal("12", delete.rankText.text);
		Click(delete.positiveButton);
		RunUntil(() => PopupManager.current is PopupAlertMultiText);
		GameManager gm = GameManager.instance;
		Click(((PopupAlertMultiText)PopupManager.current).confirmButton);
		RunUntil(() => GameManager.instance != gm);

		Assert.Null(server.Store.GetPlayer(me.Id));
		Assert.True(old.Linked);
		Login(FGateway.GetDeviceID());
		Assert.Equal(old.Id, GameManager.instance.GetPlayerID());
		NoScriptErrors();
	}

	// The player taps the choice of the multi-choice popup with this label.
	static void Choose(string label) {
		PopupMultiChoices choices = Assert.IsType<PopupMultiChoices>(PopupManager.current);
		Click(System.Array.Find(choices.panelButton.GetComponentsInChildren<Button>(), b => b.GetComponentInChildren<Text>().text == label));
	}

	// The player opens the keyboard of the code popup, types and closes it, then taps Okay.
	static void EnterCode(string code) {
		EngineHost.Frame();
		PopupEnterCode popup = Assert.IsType<PopupEnterCode>(PopupManager.current);
		popup.ShowKeyboard();
		TouchScreenKeyboard keyboard = (TouchScreenKeyboard)typeof(PopupEnterCode).GetField("keyBoard", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup);
		keyboard.text = code;
		keyboard.done = true;
		EngineHost.Frame();
		Assert.Equal(code.Substring(0, 4) + " " + code.Substring(4, 4) + " " + code.Substring(8), popup.inputField.text);
		Click(popup.confirmButton);
	}

	// J4 branches: a sign-in on a device with no account yet logs in under the account the server gives by token; the
	// button signs out; a conflict the player cancels signs the service out and keeps this account.
	[Fact]
	public void GameServicesTokenLoginAndCancelledConflict() {
		ConnectManager cm = Scene();
		server.Store.CreatePlayer("other").Portals["GooglePlay"] = "gp-alice";
		FGateway.SetDeviceID("device-j4b");
		SignInStandIn.AllowGameServices("gp-new");
		cm.InitGameServices();
		RunUntil(() => cm.IsConnected());
		PlayerRec me = server.Store.FindPlayer("device-j4b");
		Assert.Equal("gp-new", me.Portals["GooglePlay"]);
		Assert.Equal(me.Id, cm.GetPlayerID());
		Assert.Equal(me.Token, FGateway.GetDeviceID());

		Button button = gsButton.GetComponent<Button>();
		Click(button);
		Assert.Null(SignInStandIn.GameServicesAccount);
		SignInStandIn.AllowGameServices("gp-alice");
		Click(button);
		RunUntil(() => PopupManager.current is PopupConfirm);
		Click(((PopupConfirm)PopupManager.current).negativeButton);
		EngineHost.Frame();
		Assert.Null(PopupManager.current);
		Assert.Null(SignInStandIn.GameServicesAccount);
		Assert.Equal(3, PlayerPrefs.GetInt("autoConnectGameServices"));
		Assert.Same(me, server.Store.FindPlayer(FGateway.GetDeviceID()));
		NoScriptErrors();
	}

	// J6: the Facebook button logs in only when the sign-in service lets it, and out; the login button's image follows;
	// InitFacebook ends a session left open; the page link opens in the Facebook app when it is installed.
	[Fact]
	public void FacebookLogInOutAndPageLink() {
		AppScene.Build(server);
		RunUntil(() => App.instance.GetState() == AppState.Loaded);
		FacebookLogButton log = null;
		FacebookLoginButton login = null;
		EngineHost.Build(() => {
			log = SceneKit.Make<FacebookLogButton>("FacebookLogButton");
			log.gameObject.AddComponent<Button>().onClick.AddListener(log.OnClick);
			login = SceneKit.Make<FacebookLoginButton>("FacebookLoginButton");
			login.fbLoginImage = new Sprite();
			login.fbLogoutImage = new Sprite();
		});
		EngineHost.Frame();
		Button button = log.GetComponent<Button>();
		Click(button);
		EngineHost.Frame();
		Assert.Equal("Disconnected", log.connectedText.text);
		Assert.Same(login.fbLoginImage, login.facebookDisplayImage.sprite);

		SignInStandIn.AllowFacebook("fb-1");
		Click(button);
		EngineHost.Frame();
		Assert.True(GameManager.instance.connectManager.facebookManager.IsLoggedIn());
		Assert.Equal("Connected", log.connectedText.text);
		Assert.Same(login.fbLogoutImage, login.facebookDisplayImage.sprite);
		Click(button);
		EngineHost.Frame();
		Assert.Equal("Disconnected", log.connectedText.text);
		Assert.Same(login.fbLoginImage, login.facebookDisplayImage.sprite);
		Click(button);
		GameManager.instance.connectManager.InitFacebook();
		Assert.False(GameManager.instance.connectManager.facebookManager.IsLoggedIn());
		Assert.Equal("Disconnected", log.connectedText.text);

		App.instance.linkURL = "https://www.facebook.com/EredanArena";
		App.instance.customLinkURL = "fb://page/1";
		App.instance.OpenLink();
		EngineHost.InstalledPackages.Add(AppLauncher.fbPackage);
		App.instance.OpenLink();
		Assert.Equal(new[] { "https://www.facebook.com/EredanArena", "fb://page/1" }, EngineHost.OpenedUrls.GetRange(EngineHost.OpenedUrls.Count - 2, 2));
		NoScriptErrors();
	}
}
