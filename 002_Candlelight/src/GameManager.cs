// The scene's manager. It sets the gateway up from its config, drives the login through ConnectManager (a failed one
// is tried again), then loads the texts in the player's language, follows the maintenance flags of the gateway's
// replies, and keeps the back functions of the open popups (the back key runs the top one).
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	public static string ADD_POPUP_BACK_FUNCTION = "ADD_POPUP_BACK_FUNCTION";
	public static string REMOVE_POPUP_BACK_FUNCTION = "REMOVE_POPUP_BACK_FUNCTION";
	public static string ON_MAINTENANCE_GAME_CHANGE = "ON_MAINTENANCE_GAME_CHANGE";
	public static string ON_MAINTENANCE_SOCIAL_CHANGE = "ON_MAINTENANCE_SOCIAL_CHANGE";
	public static string LOG_IN_CONSOLE_GAME_MANAGER = "LOG_IN_CONSOLE_GAME_MANAGER";

	public delegate void BackFunction();

	public static GameManager instance;

	public ConfigSite config;
	public ConnectManager connectManager;
	public string appVersion;

	private bool connecting;
	private bool connected;
	private bool gameIsLocked;
	private bool socialIsLocked;
	private List<BackFunction> backFunctions = new List<BackFunction>();

	public static GameManager GetInstance() {
		return instance;
	}

	// Like App: with reload allowed each scene's manager replaces the last; without, the first one is kept.
	void Awake() {
		if (instance != null && instance != this && !allowReload()) {
			Destroy(gameObject);
			return;
		}
		if (!allowReload())
			DontDestroyOnLoad(gameObject);
		instance = this;
		FGateway.InitGateway(config.gateway_host, config.gateway_folder, config.gateway_file, config.gateway_app_name);
	}

	void Start() {
		Messenger.AddListener<BackFunction>(ADD_POPUP_BACK_FUNCTION, AddBackFunction);
		Messenger.AddListener(REMOVE_POPUP_BACK_FUNCTION, RemoveBackFunction);
		Messenger.AddListener<string>(LOG_IN_CONSOLE_GAME_MANAGER, LogInConsole);
		// Every gateway reply reports the maintenance flags, so a change is heard while the app runs.
		FGateway.SetResponseCallbackListener("maintenance_game", value => SetMaintenance(bool.Parse(value.ToString()), socialIsLocked));
		FGateway.SetResponseCallbackListener("maintenance_social", value => SetMaintenance(gameIsLocked, bool.Parse(value.ToString())));
	}

	void OnDestroy() {
		Messenger.RemoveListener<BackFunction>(ADD_POPUP_BACK_FUNCTION, AddBackFunction);
		Messenger.RemoveListener(REMOVE_POPUP_BACK_FUNCTION, RemoveBackFunction);
		Messenger.RemoveListener<string>(LOG_IN_CONSOLE_GAME_MANAGER, LogInConsole);
	}

	// The back key (the scene's SwipeDetector): the top popup's back function (each popup's CloseWithBackButton);
	// true while a popup is open. The popup's close broadcasts its removal, which takes the function off the
	// stack; with no popup open, functions left there are dropped and the key goes back a panel.
	public bool Back() {
		if (PopupManager.current == null) {
			backFunctions.Clear();
			return false;
		}
		if (backFunctions.Count > 0)
			backFunctions[backFunctions.Count - 1]();
		return true;
	}

	void AddBackFunction(BackFunction back) {
		if (!backFunctions.Contains(back))
			backFunctions.Add(back);
	}

	void RemoveBackFunction() {
		if (backFunctions.Count > 0)
			backFunctions.RemoveAt(backFunctions.Count - 1);
	}

	void LogInConsole(string message) {
		Debug.Log(message);
	}

	public virtual bool allowReload() {
		return true;
	}

	public virtual string retrieveLang(Hashtable _hashtable) {
		return _hashtable["lang"].ToString();
	}

	public ConfigSite GetCurrentConfig() {
		return config;
	}

	public string GetAppVersion() {
		return appVersion;
	}

	public int GetPlayerID() {
		return connectManager.GetPlayerID();
	}

	public bool GetSocialIsLocked() {
		return socialIsLocked;
	}

	// App's first call, before it loads the player by token: only a manager kept connected from an earlier scene
	// has a session; a new one has none to resume (a login here would skip App's data load). StartCoroutineConnect
	// logs in.
	public void Connect() {
	}

	public void StartCoroutineConnect(Hashtable args) {
		connecting = true;
		StartCoroutine(CoroutineConnect(args));
	}

	public bool IsConnecting() {
		return connecting || connectManager.IsConnecting();
	}

	public bool IsConnected() {
		return connected;
	}

	public void SetConnected(bool value) {
		connected = value;
	}

	IEnumerator CoroutineConnect(Hashtable args) {
		// One frame first, so that a device id the caller sets right after this call goes with the login.
		yield return null;
		// A copy: Connect adds the login's fields to the table it gets, and a retry starts from the caller's.
		connectManager.Connect((Hashtable)args.Clone());
		while (connectManager.IsConnecting())
			yield return null;
		connected = connectManager.IsConnected();
		connecting = false;
		if (connected) {
			OnConnected(connectManager.GetResult());
		} else {
			// Tried again while App's retry popup waits its 5 seconds.
			yield return new WaitForSeconds(3f);
			StartCoroutineConnect(args);
		}
	}

	// The login reply gives the language of the texts (its maintenance flags reach the response listeners).
	void OnConnected(Hashtable result) {
		if (result.ContainsKey("lang"))
			TextManager.LoadText(true, retrieveLang(result), config.url_root, GetPlayerID());
	}

	void SetMaintenance(bool game, bool social) {
		if (game != gameIsLocked) {
			gameIsLocked = game;
			Messenger.Broadcast<bool>(ON_MAINTENANCE_GAME_CHANGE, game);
		}
		if (social != socialIsLocked) {
			socialIsLocked = social;
			Messenger.Broadcast<bool>(ON_MAINTENANCE_SOCIAL_CHANGE, social);
		}
	}
}
