/*
 * Boots the client. Awake registers the App singleton and sets the gateway zone names. The Start
 * coroutine picks a token, falling back to "anonymous", connects the GameManager and, if that did
 * not connect, asks the account gateway to load the player by token. OnTokenCB stores the player's
 * nickname and id and starts Connect, which waits for the connection, runs a DataLoader and marks
 * the app Loaded, retrying until it succeeds. Static helpers keep a server clock offset, which
 * SetTimestamps seeds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class App : MonoBehaviour {

	public TokenLoader tokenLoader;
	public UnityEvent customEvent;

	public string linkURL = string.Empty;
	public string customLinkURL = string.Empty;

	private AppState state;

	/// <summary>
	/// While true, every App that wakes replaces the singleton and none is kept across scene loads;
	/// when false, the first instance survives loads and later copies destroy themselves.
	/// </summary>
	public static bool APP_ALLOW_RELOAD = true;

	//serverTime Related params
	private static int serverTimeAtStart;
	/// <summary>
	/// Both are zero until SetTimestamps runs, so GetServerTime returns plain client time until
	/// then.
	/// </summary>
	private static int clientTimeAtStart;

	public static int GetTimestamp() {
		return (int)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970,1,1))).TotalSeconds;
	}

	public static void SetTimestamps(int _serverTime) {
		serverTimeAtStart = _serverTime;
		clientTimeAtStart = GetTimestamp();
	}

	public static int GetServerTime() {
		// Server time is the server value seen at sync plus the client seconds elapsed since then;
		// e.g. server 1000 at client time 500, read at client time 530, gives 1030.
		return serverTimeAtStart + (GetTimestamp() - clientTimeAtStart);
	}

	private static App _instance;
	public static App instance {
		get { return _instance;}
	}
	public static App GetInstance() { return instance; }

	public void OpenLink(){
		AppLauncher.OpenFacebookLink(linkURL, customLinkURL);
	}

	void Awake () {

		FGateway.USE_PLAYERPREFS = false;
		Social.LOBBY_ZONE = "EredanArena_Lobby";
		Social.SOCIAL_ZONE = "EredanArena_Social";

		if (_instance != null && !APP_ALLOW_RELOAD){
			Destroy (gameObject);
		} else {
			Application.targetFrameRate = 60;
			if (!APP_ALLOW_RELOAD) DontDestroyOnLoad (gameObject); 

			_instance = this;

		}

		customEvent.Invoke();
	}

	public void ShowAnonymousPopup(){
		PopupConfirm.Show(
			TextManager.Tr ("_POPUP_ANON_CANNOT_TITLE", "Unavailable"),
			TextManager.Tr ("_POPUP_ANON_CANNOT_CONTENT", "Add more functionalities like Challenges and Chat by downloading Eredan Arena, would you like to install it ?"),
			TextManager.Tr ("_OUI", "Yes"),
			TextManager.Tr ("_NON", "No"),
			() => {
				AppLauncher.OpenMarket ();
			}, () => {
		},false,false);

	}

	IEnumerator Start(){
		state = AppState.Loading;
		Debug.Log ("realy start app");
		if (GameManager.instance == null) {
			Debug.LogError ("App : No GameManager in the scene !");
		}
			
		// If no token loads, or the companion package is missing, the client carries on as the
		// anonymous user instead of stopping.
		if (!tokenLoader.LoadToken () || !AppLauncher.IsEredanArenaInstalled ()) {
			TokenLoader.tokenExists = true;
			TokenLoader.token = "anonymous";

		}

		FGateway.SetDeviceID (TokenLoader.token);
		if (TokenLoader.tokenExists) {
			Debug.Log ("App : token loaded -> " + TokenLoader.token);

			GameManager.instance.Connect ();
			while (GameManager.instance.IsConnecting ()) {
				yield return 0;
			}

			// The token goes to the account gateway only when the direct connect failed; the reply
			// is handled in OnTokenCB.
			if (!GameManager.instance.IsConnected ()) {
				Hashtable data = new Hashtable ();
				data.Add ("token", TokenLoader.token);
				data.Add ("version", GameManager.instance.GetAppVersion ());
				FGateway.ExecuteWithCallback ("AccountGateway_loadPlayerWithToken", data, OnTokenCB);
			}
			
		} else {
			Debug.Log ("App : no token found");
			PopupBlockAlert.Show (TextManager.Tr ("_POPUP_NO_APP_TITLE", "Application required!"), TextManager.Tr ("_POPUP_NO_APP_CONTENT", "You need to install Eredan Arena,\nSending to the store...\nThen restart the app!"), true);
			launchPlayStore ();
		}

		yield return 0;

	}

	private void launchPlayStore(){
		Debug.Log ("App : token invalid, playstore launch..");

		AppLauncher.OpenMarket ();
	}

	private void OnTokenCB(System.Object data){
		Hashtable response = data as Hashtable;
		// A failure stops here only when its error is not "invalid token"; that error falls
		// through to the success path below.
		if (response ["success"].ToString() == "False" && response["error"].ToString() != "invalid token") {
			PopupBlockAlert.Show (TextManager.Tr ("_POPUP_NEW_APP_TITLE", "New application required!"), TextManager.Tr ("_POPUP_NEW_APP_CONTENT", "You need to install Eredan Arena,\nSending to the store..."), true);
			launchPlayStore ();
			return;
		}

		string token = response ["token"].ToString ();
		EredanPlayer.nickname = response["nickname"].ToString ();
		EredanPlayer.id = int.Parse(response["id"].ToString ());

		Debug.Log (EredanPlayer.nickname + " => " + EredanPlayer.id);
		GameManager.instance.StartCoroutineConnect (new Hashtable ());

		FGateway.SetDeviceID (token);

		StartCoroutine (Connect ());

		Debug.Log ("App : Connect Coroutine started.");
	}

	private IEnumerator Connect(){

		while (GameManager.instance.IsConnecting ()) {
			yield return 0;
		}
		Debug.Log ("App : GameManager connect try.");

		string error = string.Empty;
		if (!GameManager.instance.IsConnected ()) {
			error = "Failed to connect GameManager";
		} else {
			DataLoader loader = new DataLoader ();
			loader.Load ();
			while (loader.GetState () == DataLoaderState.Loading) {
				yield return 0;
			}

			if (loader.GetState () == DataLoaderState.Loaded) {
				state = AppState.Loaded;
				SocialPlayer.instance.ExecutePullInfoLoop ();
			} else {
				error = "Failed to retrieve data";
			}

		}

		// Any failure shows a blocking alert, waits five seconds, closes it and starts a fresh
		// Connect, so retries go on without limit.
		if (state != AppState.Loaded) {
			PopupBlockAlert.Show ("Connection failed", error + "\nretrying in 5 seconds", false);
			yield return new WaitForSeconds (5.0f);
			PopupManager.current.Close();
			StartCoroutine (Connect ());
		}
	}

	public AppState GetState(){return state;}
}

