/*
 * Runs the game's login to its server gateway and the optional mobile game-services, Facebook and
 * device-linking flows, all in one Unity component. Connect sends AccountGateway_LogIn;
 * OnConnectResult records the player ID and state, then broadcasts success or error through
 * Messenger and may open a nickname popup. A game-services sign-in arrives as a Messenger event,
 * and its portal data is then sent to the server; a conflict reply opens a two-step confirmation
 * that can replace the account and reload scene 0. Device linking chains popups and gateway calls:
 * the old device gets a timed key and the new device submits it. Auto sign-in choices are kept in
 * PlayerPrefs as small integer codes that are read on the next init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ULIB;
using System;
using UnityEngine.UI;

/// <summary>
/// Manager of the connection to the server.
/// </summary>
public class ConnectManager : MonoBehaviour {
	
	// New gateway args
	public static string ARGS_PSEUDO = "nickname";
	/// <summary>
	/// Keys for the argument tables. ARGS_PORTAL and ARGS_PORTAL_ID are read from the game-services
	/// sign-in table and sent back to the gateway when an account is changed or linked.
	/// </summary>
	public static string ARGS_PASSWORD = "password";
	public static string ARGS_DEVICE_ID = "device_id";
	public static string ARGS_DEVICE = "device";
	public static string ARGS_PORTAL_ID = "portal_id";
	public static string ARGS_PORTAL = "portal";

	
	/// <summary>
	/// Messenger event names. The success event carries the player ID as an int, and the error
	/// event carries no data.
	/// </summary>
	public static string ON_SERVER_CONNECT_SUCCESS = "ON_SERVER_CONNECT_SUCCESS";
	public static string ON_SERVER_CONNECT_ERROR = "ON_SERVER_CONNECT_ERROR";
	
	/// <summary>
	/// UI requests for these buttons arrive on the SEND_* events; the component answers by
	/// broadcasting the DISPLAY_* event with the current connection flag.
	/// </summary>
	public static string GAME_SERVICES_LOG = "GAME_SERVICES_LOG";
	public static string DISPLAY_GAME_SERVICES_BUTTON = "DISPLAY_GAME_SERVICES_BUTTON";
	public static string SEND_GAME_SERVICES_BUTTON = "SEND_GAME_SERVICES_BUTTON";
	
	public static string FACEBOOK_LOG = "FACEBOOK_LOG";
	public static string DISPLAY_FACEBOOK_BUTTON = "DISPLAY_FACEBOOK_BUTTON";
	public static string SEND_FACEBOOK_BUTTON = "SEND_FACEBOOK_BUTTON";
	
	public static string LOG_IN_FACEBOOK = "LOG_IN_FACEBOOK";

	/// <summary>
	/// POPUP_PSEUDO_CLOSED is broadcast only after the server accepts a new nickname.
	/// </summary>
	public static string POPUP_PSEUDO_CLOSED = "POPUP_PSEUDO_CLOSED";
	public static string CLOSE_POPUP_PSEUDO = "CLOSE_POPUP_PSEUDO";

	private string code = string.Empty;
	/// <summary>
	/// With sec, this gives the key lifetime in seconds that is sent to the gateway as
	/// time_allocated. For example, min 2 and sec 0 give 2*60+0 = 120.
	/// </summary>
	private int min =2;
	/// <summary>
	/// Mirrors PlayerPrefs "autoConnectGameServices": 1 is always sign in, 2 and 3 keep the service
	/// logged out, and any other value, including 0 for a missing key, counts as a first launch.
	/// </summary>
	private int savedAutoConnectGameServices;
	public int nbAskingForGSConnection;
	private PopupConfirm popupConflictAccount;
	private PopupConfirmChangeAccount popupConfirmChangeGS;
	/// <summary>
	/// rank and pseudo come from a conflictAccount reply and are shown again in the second, typed
	/// confirmation popup.
	/// </summary>
	private int rank;
	private string pseudo;
	
	/// <summary>
	/// Mirrors PlayerPrefs "autoConnectFacebook" and is read in InitFacebook.
	/// </summary>
	private int savedAutoConnectFacebook;
	
	
	/// <summary>
	/// InitGameServices acts only while this is true and clears it, so it runs once until a
	/// successful account change or link sets it back before scene 0 is reloaded.
	/// </summary>
	public bool gameServicesConnection = true;
	[Header("Connection Management")]
	public FacebookManager facebookManager;
	public bool facebookConnection = true;
	
	/// <summary>
	/// Connect sets Connecting, OnConnectResult sets Connected or Disconnected, and ResetState
	/// forces Disconnected.
	/// </summary>
	public enum GatewayManagerState
	{
		Connecting,		// waiting to connect
		Connected,		// connected
		Disconnected,	// connection failed and not an attempt to reconnect
	}
	
	private PopupMultiChoices popupNewOrOldDevice;
	private PopupAlertMultiText popupMultiParagraph;
	private PopupCodeGenerated popupCodeGenerated;
	private PopupEnterCode popupEnterCode;
	private PopupConfirmDeleteAccount popupConfirmDeleteAccount;
	/// <summary>
	/// Account ID returned by a successful code check, kept until ReplaceAccountLinked sends it.
	/// </summary>
	private int newPID;
	
	private bool hasOpennedGameCenter;
	
	private int sec;
	
	/// <summary>
	/// Bounds on the trimmed nickname length, both inclusive. With 3 and 16, "ab" is rejected and
	/// "abc" is accepted.
	/// </summary>
	public int lenghtMinPseudo = 3;
	public int lenghtMaxPseudo = 16;
	
	private GatewayManagerState currentState = GatewayManagerState.Disconnected;
	/// <summary>
	/// Set to Connected by a sign-in event and to Disconnected by a disconnect event. It decides
	/// whether sign-in or logout calls are made and whether Associate opens.
	/// </summary>
	private MobileGameServices.GameServiceConnection currentStateGameServices = MobileGameServices.GameServiceConnection.Disconnected;
	
	/// <summary>
	/// -1 until a login reply carries a pid, and reset to -1 at the start of every Connect.
	/// </summary>
	private int playerID = -1;
	
	/// <summary>
	/// When true, an empty nickname in the login reply opens the nickname popup; any non-empty
	/// nickname clears it.
	/// </summary>
	public bool askForPseudo;
	private PopupAlertInputText popupPseudo;
	
	private bool cancelGameService;
	
	/// <summary>
	/// Stored by OnSignInGameServices for the later change-account and link-device gateway calls.
	/// </summary>
	private string portal;
	private string portalID;
	
	/// <summary>
	/// Holds the last login reply table when it parsed. It is cleared on a failed login, so
	/// GetResult returns null after a failure.
	/// </summary>
	private Hashtable lastResult;
	
	void Start()
	{
		// Messenger AddListener
		Messenger.AddListener(SEND_GAME_SERVICES_BUTTON, SendStateGameServices);
		// These handlers let UI code ask for the button state at any time after Start.
		Messenger.AddListener(SEND_FACEBOOK_BUTTON, SendStateFacebookConnection);
	}
	
	public void SendStateGameServices()
	{
		Messenger.Broadcast<bool>(DISPLAY_GAME_SERVICES_BUTTON, gameServicesConnection);
	}
	
	public void SendStateFacebookConnection()
	{
		Messenger.Broadcast<bool>(DISPLAY_FACEBOOK_BUTTON, facebookConnection);
	}
	
	/// <summary>
	/// A second call while Connecting is ignored unless forced, which the token and cancel paths
	/// use to restart the login. The caller's table is modified in place, and it must not already
	/// hold "version" or "gamesServices", because Hashtable.Add throws on a duplicate key.
	/// </summary>
	public void Connect(Hashtable args = null, bool forced = false)
	{
		// do not overlap
		if(currentState == GatewayManagerState.Connecting && !forced)
		{
			return;
		}
		
		playerID = -1;
		currentState = GatewayManagerState.Connecting;
		
		if(args == null)
		{
			args = new Hashtable ();
		}
		// A caller-supplied language is kept, and only a missing one is filled from the system
		// language.
		if(!args.ContainsKey("lang"))
		{
			args.Add("lang", Application.systemLanguage.ToString());
		}
		args.Add("version", GameManager.instance.GetAppVersion());

		bool gamesServices = false;
		args.Add("gamesServices", gamesServices);

		FGateway.ExecuteWithCallback("AccountGateway_LogIn", args, OnConnectResult);
	}
	
	/// <summary>
	/// Success needs a Hashtable reply whose "success" parses as true. Any other reply, including
	/// null or a non-table, leaves pid null and takes the error branch.
	/// </summary>
	void OnConnectResult(object data)
	{
		string pid = null;
		Hashtable values = null;
		if(data != null && data.GetType().Equals(typeof(Hashtable)))
		{
			// Stored before success is checked, then cleared again in the failure branch.
			this.lastResult = ((Hashtable)data);
			values = ((Hashtable)data);
			bool success = Boolean.Parse(values["success"].ToString());
			
			UnityEngine.Debug.Log("------------------------- OnConnectResult : SUCCES : "+ success +"-------------------------");
			UnityEngine.Debug.Log("-------------------------PID : "+ values["pid"] +"-------------------------");
			
			if(success)
			{
				pid = values["pid"].ToString();

				// get the new token to avoid conflit between platform
				if (values.ContainsKey("token"))
				{
					// The server may issue a replacement device ID with the reply; it is applied
					// before any later gateway call.
					FGateway.SetDeviceID(values["token"].ToString());
				}
			}
		}
		
		if (pid != null)
		{
			playerID = int.Parse(pid);
			currentState = GatewayManagerState.Connected;
			// Listeners get the success event before the nickname check, so they run even if the
			// nickname popup then opens.
			Messenger.Broadcast<int>(ConnectManager.ON_SERVER_CONNECT_SUCCESS, playerID);
			
			// A missing nickname key leaves askForPseudo unchanged, and an all-space nickname
			// counts as empty because of Trim.
			if (values["nickname"] != null)
			{
				if (askForPseudo && values["nickname"].ToString().Trim() == String.Empty)
				{
					if (Application.isMobilePlatform || Application.isConsolePlatform)
					{
						FoundPseudoOfThePlayer();
					}
					else
					{
						FoundPseudoOfThePlayer();
					}
				}
				else
				{
					askForPseudo=false;
				}
			}
			
		}
		else
		{
			lastResult = null;
			currentState = GatewayManagerState.Disconnected;
			Messenger.Broadcast(ConnectManager.ON_SERVER_CONNECT_ERROR);
		}
	}
	
	public void RetriveDeviceGoogleAccounts()
	{
	}
	
	/// <summary>
	/// Each PlayerPrefs case is checked against the current game-services state, so SignIn is only
	/// called while disconnected and Logout only while not disconnected. When forced, the saved
	/// choice is reset to 0 before SignIn(true).
	/// </summary>
	public void InitGameServices(bool forced = false)
	{
		Messenger.Broadcast<bool>(DISPLAY_GAME_SERVICES_BUTTON, gameServicesConnection);

		UnityEngine.Debug.Log("-------------------------InitGameServices forced : "+ forced + " GameServices "+ gameServicesConnection +" -------------------------");
		if(gameServicesConnection)
		{
			// Enable Game Services login, then Login !
			gameServicesConnection = false;
			// Removing any existing handler first keeps a single OnSignInGameServices on the
			// connect event when this runs again after a reload.
			if(Messenger.eventTable.ContainsKey(MobileGameServices.ON_GAMESERVICES_CONNECT))
			{
				Messenger.RemoveListener<Hashtable>(MobileGameServices.ON_GAMESERVICES_CONNECT, OnSignInGameServices);
			}
			Messenger.AddListener<Hashtable>(MobileGameServices.ON_GAMESERVICES_CONNECT, OnSignInGameServices);
			Messenger.AddListener(MobileGameServices.ON_GAMESERVICES_CANCELLED_FIRST_TIME, OnCancelledGameServices);
			Messenger.AddListener(MobileGameServices.ON_GAMESERVICES_DISCONNECT, ConnectServerGameServices);
			
			
			// PlayerPrefs.GetInt returns 0 for a missing key, which lands in the default
			// first-launch case.
			savedAutoConnectGameServices = PlayerPrefs.GetInt("autoConnectGameServices");

			if(forced)
			{
				PlayerPrefs.SetInt("autoConnectGameServices", 0);
				MobileGameServices.SignIn(true);
			}
			else
			{
				switch(savedAutoConnectGameServices)
				{
					// Always connect
					case 1:
						UnityEngine.Debug.Log("-------------------------[Init Game Services] savedAutoConnectGameServices =="+ savedAutoConnectGameServices +"-------------------------");
						if(currentStateGameServices == MobileGameServices.GameServiceConnection.Disconnected)
						{
							MobileGameServices.SignIn(false);
						}
					break;

					// Not connect
					case 2:
						UnityEngine.Debug.Log("-------------------------[Init Game Services] savedAutoConnectGameServices =="+ savedAutoConnectGameServices +"-------------------------");
						if(currentStateGameServices != MobileGameServices.GameServiceConnection.Disconnected)
						{
							MobileGameServices.Logout(false);
						}
					break;

					// Never connect
					case 3:
						UnityEngine.Debug.Log("-------------------------[Init Game Services] savedAutoConnectGameServices =="+ savedAutoConnectGameServices +"-------------------------");
						if(currentStateGameServices != MobileGameServices.GameServiceConnection.Disconnected)
						{
							MobileGameServices.Logout(false);
						}
					break;

					// First launch
					default:
						UnityEngine.Debug.Log("-------------------------[Init Game Services] savedAutoConnectGameServices =="+ savedAutoConnectGameServices +"-------------------------");
						if(currentStateGameServices == MobileGameServices.GameServiceConnection.Disconnected)
						{
							MobileGameServices.SignIn(true);
						}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Opens a popup that the player cannot dismiss: the close button is hidden and the background
	/// and client close are disabled, so it only goes away through StateOfThePseudoChanging on
	/// success.
	/// </summary>
	public void FoundPseudoOfThePlayer(string defaultNickname = "")
	{
		popupPseudo = PopupAlertInputText.Show(
			TextManager.Tr("_TXT_CHOOSE_YOUR_PSEUDO", "Choose pseudo"),
			TextManager.Tr("_TXT_ENTER_YOUR_PSEUDO", "Enter your pseudo"),
			null,
			null,
			false,
			defaultNickname);
		// Listeners are cleared first so that one confirm press sends only one request.
		popupPseudo.confirmButton.onClick.RemoveAllListeners();
		popupPseudo.confirmButton.onClick.AddListener(SendPseudoToDB);
		popupPseudo.closeButton.gameObject.SetActive(false);
		
		popupPseudo.backgroundCanClose = false;
		popupPseudo.SetClosableByClient(false);
	}
	
	private void SendPseudoToDB()
	{
		Hashtable args = new Hashtable();
		
		string pseudoInput = popupPseudo.inputField.text.Trim();
		
		// On a bad length the message is shown and nothing is sent, so the popup stays open for
		// another attempt.
		if(pseudoInput.Length < lenghtMinPseudo || pseudoInput.Length > lenghtMaxPseudo)
		{
			popupPseudo.SetMessage(TextManager.Tr("_INSCR_ER_PSEUDO", string.Empty, lenghtMinPseudo), Color.red);
		}
		else if(pseudoInput != string.Empty)
		{
			args.Add("nickname", pseudoInput);
			FGateway.ExecuteWithCallback("PlayerGateway_changePseudo", args, StateOfThePseudoChanging);
		}
	}
	
	private void StateOfThePseudoChanging(object data)
	{
		// A null reply is no table: the popup stays for another try.
		if(data != null && data.GetType().Equals(typeof(Hashtable)))
		{
			Hashtable values = (Hashtable)data;
			
			object success = values["success"];
			if(!Boolean.Parse(success.ToString()))
			{
				// Only the "exists" error shows a message; any other failure leaves the popup as
				// it was.
				if(values["error"].ToString() == "exists")
				{
					popupPseudo.SetMessage(TextManager.Tr("_TXT_PSEUDO_ALREADY_EXISTS", "This pseudo is already taken."), Color.red);
				}
			}
			else
			{
				popupPseudo.Close();
				askForPseudo = false;
				Messenger.Broadcast(POPUP_PSEUDO_CLOSED);
			}
		}
	}
	
	/// <summary>
	/// Logs each reply field, applies any new token, and then restarts the login with the forced
	/// Connect. A conflictAccount error opens the first confirmation and stores choice 3 before the
	/// player answers; only a later successful change turns it into 1.
	/// </summary>
	private void OnConnectGameServicesResult(object data)
	{
		UnityEngine.Debug.Log(" &&& OnConnectResult GS &&&");
		
		Hashtable values = null;
		object success = null;
		object state = null;
		object error = null;
		object comment = null;
		if(data != null)
		{
			UnityEngine.Debug.Log(" &&& SERVER : Data != null");
			if(data.GetType().Equals(typeof(Hashtable)))
			{
				
				UnityEngine.Debug.Log(" &&& SERVER : Data type = hashtable");
				values = (Hashtable)data;
				if (values["success"] != null)
				{
					UnityEngine.Debug.Log(" -- SUCCESS : "+ values["success"]);
				}
				success = values["success"];
				state = values["state"];
				error = values["error"];
				comment = values["comment"];
				
				// get the new token to avoid conflit between platform
				if (values.ContainsKey("token"))
				{
					UnityEngine.Debug.Log("-- TOKEN received");
					FGateway.SetDeviceID(values["token"].ToString());
					Connect(null, true);
				}
				
				if (state != null)
				{
					UnityEngine.Debug.Log(" &&& SERVER : state "+ state.ToString());
				}
				if (success != null)
				{
					UnityEngine.Debug.Log(" &&& SERVER : success "+ success.ToString());
				}
				if (error != null)
				{
					UnityEngine.Debug.Log(" &&& SERVER : error "+ error.ToString());
				}
				if (comment != null)
				{
					UnityEngine.Debug.Log(" &&& SERVER : comment "+ comment.ToString());
				}
				
				if(error != null && error.ToString().Equals("conflictAccount"))
				{
					UnityEngine.Debug.Log("Would you like charge the other account");
					// A conflict reply must carry "rank" as an int string and "nickname", because
					// both are read without a check.
					rank = int.Parse(values["rank"].ToString());
					pseudo = values["nickname"].ToString();
					
					popupConflictAccount = PopupConfirm.Show(
						TextManager.Tr("_TXT_CONFLICT_ACCOUNT_TITLE", "Load {0} ?", pseudo),
						TextManager.Tr("_TXT_CONFLICT_ACCOUNT_MESSAGE", "Do you want to load the account of {0} with level {1} ? Warning : progress in the current game will be lost.", pseudo, rank),
						TextManager.Tr("_TXT_YES", "Yes"),
						TextManager.Tr("_TXT_CANCEL", "Cancel"),
						YesToChangeAccount,
						NoToChangeAccount,
						false
					);
					popupConflictAccount.backgroundCanClose = false;
					// Persisted at once, so an app closed at this popup keeps game services off at
					// the next init.
					savedAutoConnectGameServices = 3;			// Never connect GS
					PlayerPrefs.SetInt("autoConnectGameServices", savedAutoConnectGameServices);
				}
			}
		}
	}
	
	public Hashtable GetResult()
	{
		return this.lastResult;
	}
	
	public int GetPlayerID ()
	{
		return playerID;
	}
	public ConnectManager.GatewayManagerState GetState()
	{
		return currentState;
	}
	public void ResetState()
	{
		currentState = GatewayManagerState.Disconnected;
	}
	public bool IsConnecting()
	{
		return currentState == GatewayManagerState.Connecting;
	}
	public bool IsConnected()
	{
		return currentState == GatewayManagerState.Connected;
	}
	
	/// <summary>
	/// cancelGameService makes this fire only once per component, however often the cancel event
	/// comes. The first cancel starts a forced login without game services.
	/// </summary>
	private void OnCancelledGameServices()
	{
		if(cancelGameService)
			return;

		FGAnalytics.LogActivity("ConnectManager - OnCancelledGameServices");
		
		cancelGameService = true;
		Hashtable args = new Hashtable();
		
		if(!args.ContainsKey("lang"))
		{
			args.Add("lang", Application.systemLanguage.ToString());
		}
		
		Connect(null, true);
	}
	
	/// <summary>
	/// The sign-in table must hold "portal" and "portal_id", which are kept for the later change
	/// and link calls. The same table is then passed on and gains "lang" and "version" in
	/// ConnectGameServices.
	/// </summary>
	private void OnSignInGameServices(Hashtable args)
	{
		FGAnalytics.LogActivity("ConnectManager - OnSignInGameServices");

		portal = args[ARGS_PORTAL].ToString();
		portalID = args[ARGS_PORTAL_ID].ToString();
		
		UnityEngine.Debug.Log("---------------------OnSignInGameServices ----------------------");
		Messenger.Broadcast<string>(GameManager.LOG_IN_CONSOLE_GAME_MANAGER, "[MobileGameServices] OnSignIn ");
		currentStateGameServices = MobileGameServices.GameServiceConnection.Connected;

		FGAnalytics.LogEvent("GamePortal", "Login", args[ARGS_PORTAL].ToString());
		
		ConnectServerArgsGameServices(args);
		ConnectGameServices(args);
	}
	
	private void ConnectServerGameServices()
	{
		FGAnalytics.LogActivity("ConnectManager - OnDisconnectGameServices");

		currentStateGameServices = MobileGameServices.GameServiceConnection.Disconnected;
		ConnectServerArgsGameServices(null);
	}
	
	/// <summary>
	/// Each call adds another pair of logging listeners to the server success and error events.
	/// </summary>
	private void ConnectServerArgsGameServices(Hashtable args)
	{
		Messenger.Broadcast<string>(GameManager.LOG_IN_CONSOLE_GAME_MANAGER, "[MobileGameServices] ConnectServer "+ (args != null));
		Messenger.AddListener<int>(ConnectManager.ON_SERVER_CONNECT_SUCCESS, ConnectCBGameServices);
		Messenger.AddListener(ConnectManager.ON_SERVER_CONNECT_ERROR, ConnectFailGameServices);
	}
	
	/// <summary>
	/// Sends the portal identity to AccountGateway_connectGameServices. The reply can hold a new
	/// token, a conflict, or only status fields, and it is handled by OnConnectGameServicesResult.
	/// </summary>
	private void ConnectGameServices(Hashtable args)
	{
		UnityEngine.Debug.Log("---ConnectGameServices call---");
		if(!args.ContainsKey("lang"))
		{
			args.Add("lang", Application.systemLanguage.ToString());
		}
		args.Add("version", GameManager.instance.GetAppVersion());
		
		FGateway.ExecuteWithCallback("AccountGateway_connectGameServices", args, OnConnectGameServicesResult);
	}
	
	private void ConnectCBGameServices(int playerID)
	{
		Messenger.Broadcast<string>(GameManager.LOG_IN_CONSOLE_GAME_MANAGER, "[ConnectManager] On Server Connect Success - player ID : "+ playerID);
	}
	
	private void ConnectFailGameServices()
	{
		Messenger.Broadcast<string>(GameManager.LOG_IN_CONSOLE_GAME_MANAGER, "[ConnectManager] On Server Connect FAIL");
	}
	
	private object AddToArgsConnection(object value)
	{
		return value;
	}
	
	
	/// <summary>
	/// Replaces the first confirmation with a second one whose confirm button starts disabled.
	/// ButtonChangeColorOnInputString is given the translated CONFIRM word that the player is asked
	/// to type.
	/// </summary>
	private void YesToChangeAccount()
	{
		popupConflictAccount.Close();

		popupConfirmChangeGS = PopupConfirmChangeAccount.Show(
			TextManager.Tr("_TXT_CONFLICT_ACCOUNT_ARE_YOU_SURE_0", "Are you sure ?"),
			TextManager.Tr("_TXT_CONFLICT_ACCOUNT_ARE_YOU_SURE_1", "Are you absolutely sure that you want to delete the current village and replace it with : "),
			TextManager.Tr("_TXT_OK", "Okay"), 
			rank,
			pseudo,
			TextManager.Tr("_TXT_TYPE_IN", "Please type in \"CONFIRM\" and press the Okay button to complete the action."),
			ClikOnConfirmChange,
			NoToChangeAccount);
		popupConfirmChangeGS.inputField.shouldHideMobileInput = true;
		// Hides the native text field above the touch keyboard on mobile, together with the input
		// field setting above.
		TouchScreenKeyboard.hideInput = true;
		popupConfirmChangeGS.backgroundCanClose = false;
		popupConfirmChangeGS.confirmButton.enabled = false;
		popupConfirmChangeGS.ButtonChangeColorOnInputString(TextManager.Tr("_TXT_CONFIRM_MAJ", "CONFIRM"));
	}
	
	/// <summary>
	/// Used as the cancel action of both confirmation popups. It logs out, stores choice 3 and
	/// closes the first popup.
	/// </summary>
	private void NoToChangeAccount()
	{
		MobileGameServices.Logout(false);
		savedAutoConnectGameServices = 3;			// Never connect GS
		PlayerPrefs.SetInt("autoConnectGameServices", savedAutoConnectGameServices);
		
		popupConflictAccount.Close();
	}
	
	private void ClikOnConfirmChange()
	{
		Hashtable args = new Hashtable();
		
		// As in InitGameServices, only a disconnected service signs in again: a sign-in while connected would
		// send a second connect check beside the change, whose conflict reply could undo it.
		if(currentStateGameServices == MobileGameServices.GameServiceConnection.Disconnected)
			MobileGameServices.SignIn(true);
		
		// The server gets the signed-in portal identity and the current playerID for the account
		// switch.
		args.Add(ARGS_PORTAL_ID, portalID);
		args.Add(ARGS_PORTAL, portal);
		args.Add("playerID", playerID);
		
		FGateway.ExecuteWithCallback("AccountGateway_changeGameServicesInDb", args, OnClikOnConfirmChangeResult);
	}
	
	/// <summary>
	/// Only a reply table is handled. A "success" that parses true stores choice 1, marks the game
	/// disconnected, re-enables InitGameServices and reloads scene 0. A missing or false success
	/// stores 2 and logs out.
	/// </summary>
	void OnClikOnConfirmChangeResult(object data)
	{
		Hashtable values = null;
		if(data != null && data.GetType().Equals(typeof(Hashtable)))
		{
			
			values = (Hashtable)data;
			object success = values["success"];
			if(success != null && Boolean.Parse(success.ToString()))
			{
				savedAutoConnectGameServices = 1;			// Always connect GS
				PlayerPrefs.SetInt("autoConnectGameServices", savedAutoConnectGameServices);
				Messenger.Broadcast("OnClikOnConfirmChangeResult");
				GameManager.instance.SetConnected(false);
				gameServicesConnection = true;
				UnityEngine.SceneManagement.SceneManager.LoadScene(0);
			}
			else
			{
				savedAutoConnectGameServices = 2;			// Never connect GS
				PlayerPrefs.SetInt("autoConnectGameServices", savedAutoConnectGameServices);
				MobileGameServices.Logout(false);	
			}
		}
	}
	
	
	//----------------------------------------------------------------------------------------- LINK FUNCTION FOR SOCIAL SERVICES ---------------------------//
	
	
	public void Associate()
	{
		// The linking menu opens only while game services are connected; otherwise this does
		// nothing.
		if(currentStateGameServices == MobileGameServices.GameServiceConnection.Connected)
		{
			Dictionary<string, UnityEngine.Events.UnityAction> buttons = new Dictionary<string, UnityEngine.Events.UnityAction> ();
			buttons.Add(TextManager.Tr("_TXT_OLD_DEVICE", "This is the old device"), LinkOldDevice);
			buttons.Add(TextManager.Tr("_TXT_NEW_DEVICE", "This is the new device"), LinkNewDevice);
			
			popupNewOrOldDevice = PopupMultiChoices.Show(
				TextManager.Tr("_TXT_LINK_DEVICE", "Link a device"),
				TextManager.Tr("_TXT_LINK_HERE", "If you want play on two devices or would like to transfer your account to a new device, you can do it here"),
				TextManager.Tr("_TXT_START_LINK", "To start, tap one :"),
				buttons
			);
		}
	}
	
	void LinkOldDevice()
	{
		// The old device gets a single choice that requests a link key. Its back action returns to
		// the menu in Associate.
		Dictionary<string, UnityEngine.Events.UnityAction> buttons = new Dictionary<string, UnityEngine.Events.UnityAction> ();
		buttons.Add(TextManager.Tr("_TXT_ANOTHER_DEVICE", "Another device"), LinkToAnotherDevice);
		
		popupNewOrOldDevice = PopupMultiChoices.Show(
			TextManager.Tr("_TXT_LINK_DEVICE", "Link a device"),
			null,
			TextManager.Tr("_TXT_CHOOSE_TYPE_DEVICE", "Choose the type of device you want to link to :"),
			buttons,
			Associate
		);
	}
	
	void LinkNewDevice()
	{
		popupEnterCode = PopupEnterCode.Show(
			TextManager.Tr("_TXT_LINK_DEVICE", "Link a device"),
			TextManager.Tr("_TXT_ENTER_LINK_CODE", "Enter the link code here :"),
			TextManager.Tr("_TXT_OK", "Okay"),
			TextManager.Tr("_TXT_GET_LINK_CODE", "(To get a link code : on the old device, go to the link screen and tap the \"This is the OLD device\" button.)"),
			ConfirmLinkDevice,
			Associate
		);
		popupEnterCode.backgroundCanClose = false;
		popupEnterCode.confirmButton.enabled = false;
		// Both calls get 4 and 14, the code length range the popup accepts before its confirm
		// button is enabled.
		popupEnterCode.ButtonChangeColorOnInputSize(4, 14);
		popupEnterCode.DisplayOfCodeInTheInpuflied(4, 14);
	}
	
	void ConfirmLinkDevice()
	{
		Hashtable args = new Hashtable();
		
		// The same lifetime as LinkToAnotherDevice, for example 120 seconds with min 2 and sec 0,
		// is sent with the typed key.
		int timeLeftAllocated = (min*60)+sec;
		args.Add("time_allocated", timeLeftAllocated);
		args.Add("key", popupEnterCode.inputField.text);
		
		FGateway.ExecuteWithCallback("AccountGateway_checkCodeBeforeLinkedDevice", args, OnCheckCodeLinkDeviceResult);
	}
	
	/// <summary>
	/// A reply without "success" shows nothing. False shows the invalid-code popup. True needs
	/// "newPID", "newRank" and "newPseudo", which are parsed without checks, to build the
	/// delete-and-replace confirmation.
	/// </summary>
	void OnCheckCodeLinkDeviceResult(object data)
	{
		Hashtable values = null;

		if(data != null && data.GetType().Equals(typeof(Hashtable)))
		{
			values = (Hashtable)data;
			object success = values["success"];
			if(success != null)
			{
				if(Boolean.Parse(success.ToString()))
				{
					//Display
					object newRank = values["newRank"];
					object newPseudo = values["newPseudo"];
					
					newPID = int.Parse(values["newPID"].ToString());
					
					popupConfirmDeleteAccount = PopupConfirmDeleteAccount.Show(
						TextManager.Tr("_TXT_LINK_DEVICE", "Link a device"),
						TextManager.Tr("_TXT_CONFLICT_ACCOUNT_ARE_YOU_SURE_1", "Are you absolutely sure you want to delete the current account and replace it with : "),
						int.Parse(newRank.ToString()),
						newPseudo.ToString(),
						TextManager.Tr("_TXT_OK", "Okay"),
						TextManager.Tr("_TXT_CANCEL", "Cancel"),
						ReplaceAccountLinked,
						null,
						false
					);
				}
				else
				{
					InvalidLinkedCode();
				}
			}
		}
	}
	
	/// <summary>
	/// Runs only from the confirmation in OnCheckCodeLinkDeviceResult, after newPID has been set
	/// from the checked code.
	/// </summary>
	void ReplaceAccountLinked()
	{
		Hashtable args = new Hashtable();
		args.Add(ARGS_PORTAL_ID, portalID);
		args.Add(ARGS_PORTAL, portal);
		args.Add("newPID", newPID);
		
		FGateway.ExecuteWithCallback("AccountGateway_linkedDevice", args, OnConfirmLinkDeviceResult);
	}
	
	/// <summary>
	/// Only a success reply shows the result popup, and both its confirm and close actions relaunch
	/// the game. A false or missing success shows nothing.
	/// </summary>
	void OnConfirmLinkDeviceResult(object data)
	{
		Hashtable values = null;

		if(data != null && data.GetType().Equals(typeof(Hashtable)))
		{
			values = (Hashtable)data;
			object success = values["success"];
			if(success != null)
			{
				if(Boolean.Parse(success.ToString()))
				{
					List<string> paragraphs = new List<string> ();

					paragraphs.Add(TextManager.Tr("_TXT_LINK_SUCCESS_NEW", " You have succesfully linked this device to your account." +
									"To start playing, just tap OK and your account will be loaded." +
									"Have fun !"));

					//Display
					popupMultiParagraph = PopupAlertMultiText.Show(
						TextManager.Tr("_TXT_LINK_DEVICE", "Link a device"),
						TextManager.Tr("_TXT_LINK_SUCCESS_0", "Linking succesfull ! "),
						paragraphs,
						RelaunchGameAfterLiked,
						null,
						RelaunchGameAfterLiked
					);

					popupMultiParagraph.SetConfirmText(TextManager.Tr("_TXT_OK", "Okay"));
				}
			}
		}
	}
	
	/// <summary>
	/// Clears the connected flag and re-enables game-services init before scene 0 is reloaded, so
	/// the new account logs in from the start.
	/// </summary>
	void RelaunchGameAfterLiked()
	{
		Messenger.Broadcast ("RelaunchGameAfterLiked");
		GameManager.instance.SetConnected (false);
		gameServicesConnection = true;
		UnityEngine.SceneManagement.SceneManager.LoadScene (0);				
	}

	void InvalidLinkedCode ()
	{					
		List<string> paragraphs = new List<string> ();

		paragraphs.Add(TextManager.Tr("_TXT_CODE_WRONG", "The code you entered is wrong, or it has expired. Carefully make sure you enter the code exactly as it is shown on the other device."));
		paragraphs.Add(TextManager.Tr("_TXT_TRY_AGAIN", "Please tap the back arrow to try again."));
		paragraphs.Add(TextManager.Tr("_TXT_USING_CODE_CONDITION", "Note : A code can be used only once and it will expire in 2 minutes. You can always get a new code by exiting and entering the Link screen again"));
		
		//Display
		popupMultiParagraph = PopupAlertMultiText.Show(
			TextManager.Tr("_TXT_LINK_DEVICE", "Link a device"),
			TextManager.Tr("_TXT_INVALID_LINK_CODE", "Invalid link code"),
			paragraphs,
			null,
			LinkNewDevice
		);
	}
	
	//--------------------------------------------------------------------------------------- LINK SO THIS SAME DEVICE

	void LinkToSameDevice ()
	{
	}
	
	//------------------------------------------------ LINK AN OTHER DEVICE GAME CENTER IS NOT LINK


	void LinkToAnotherDevice ()
	{							
		// Asks the server for a new key. A false success means the account was already linked, and
		// OnCheckAndCreateKeyResult then shows AlreadyLink.
		Hashtable args = new Hashtable();
		
		int timeLeftAllocated = (min*60)+sec;
		args.Add("time_allocated", timeLeftAllocated);
		FGateway.ExecuteWithCallback("AccountGateway_checkAndCreateKey", args, OnCheckAndCreateKeyResult);
	}

	void OnCheckAndCreateKeyResult(object data)
	{
		Hashtable values = null;

		if(data != null && data.GetType().Equals(typeof(Hashtable)))
		{
			values = (Hashtable)data;
			object success = values["success"];
			if(success != null)
			{
				if(Boolean.Parse(success.ToString()))
				{
					object key = values["key"];
					object time = values["time"];

					// The reply must hold "key" and an int "time", which are used as the displayed
					// code and the countdown length.
					DisplayPopupCode(key.ToString(), int.Parse(time.ToString()));
				}
				else
				{
					AlreadyLink();
				}
			}
		}
	}
	
	void DisplayPopupCode(string key, int time)
	{
		//Display
		popupCodeGenerated = PopupCodeGenerated.Show(
			TextManager.Tr("_TXT_LINK_DEVICE", "Link a device"),
			TextManager.Tr("_TXT_CODE_LEAVE_SCREEN", "Now, leave this screen open. On the other device, go to the linking screen and tap the \"This is the NEW device\" button."),
			TextManager.Tr("_TXT_CODE", "Enter this code in your new device : "),
			key,
			TextManager.Tr("_TXT_CODE_VALID", "Code valid : "),
			"- h - s",
			TextManager.Tr("_TXT_CODE_WARNING", "WARNING : Never give out this code to anyone else ! It is for personal use only. Note that the link will be permanent."),
			LinkOldDevice
		);
		
		// The countdown coroutine runs on the code popup's own component, and it calls CodeExpired
		// when the time runs out.
		popupCodeGenerated.StartCoroutine(popupCodeGenerated.SetTime(time, CodeExpired));
	}
	
	/// <summary>
	/// Closes the code popup first and then offers LinkOldDevice as the back action, which leads to
	/// a new key request.
	/// </summary>
	void CodeExpired()
	{
		popupCodeGenerated.Close();

		List<string> paragraphs = new List<string> ();
		
		paragraphs.Add(TextManager.Tr("_TXT_CODE_EXPIRED_1", "The link code has expired. The code must be entered into the new device within 2 min."));
		paragraphs.Add(TextManager.Tr("_TXT_CODE_EXPIRED_2", "You can get a new code easily just by re-entering the link code screen."));
		
		//Display
		popupMultiParagraph = PopupAlertMultiText.Show(
			TextManager.Tr("_TXT_LINK_DEVICE", "Link a device"),
			TextManager.Tr("_TXT_CODE_EXPIRED_0", "Link code expired"),
			paragraphs,
			null,
			LinkOldDevice
		);
	}
	
	void AlreadyLink()
	{
		List<string> paragraphs = new List<string> ();
		
		paragraphs.Add(TextManager.Tr("_TXT_ALREADY_LINKED_1", "The current account has already been linked. The linking can be done only once."));
		
		//Display
		popupMultiParagraph = PopupAlertMultiText.Show(
			TextManager.Tr("_TXT_LINK_DEVICE", "Link a device"),
			TextManager.Tr("_TXT_ALREADY_LINKED_0", "Already linked"),
			paragraphs
		);

		// Only the confirm button is left to dismiss the notice.
		popupMultiParagraph.confirmButton.gameObject.SetActive(true);
		popupMultiParagraph.closeButton.gameObject.SetActive(false);

		popupMultiParagraph.SetConfirmText(TextManager.Tr("_TXT_OK", "Okay"));
	}
	
	//----------------------------------------------------------- ERROR LINK GAME CENTER NOT CONNECTED

	void LinkNotConnectedToGS ()
	{					
		List<string> paragraphs = new List<string> ();
		
		// Works on the popup already stored in popupMultiParagraph and does not create a new one.
		popupMultiParagraph.confirmButton.gameObject.SetActive(true);
		
		popupMultiParagraph.SetConfirmText(TextManager.Tr("_TXT_OK", "Okay"));
	}
	
	void LinkingSuccesfullOldDevice ()
	{					
		List<string> paragraphs = new List<string> ();
		
		paragraphs.Add(TextManager.Tr("_TXT_LINK_SUCCESS_OLD", "You have succesfully linked a new device to your account ! "));
		
		//Display
		popupMultiParagraph = PopupAlertMultiText.Show(
			TextManager.Tr("_TXT_LINK_DEVICE", "Link a device"),
			TextManager.Tr("_TXT_LINK_SUCCESS_0", "Linking succesfull !"),
			paragraphs
		);

		popupMultiParagraph.confirmButton.gameObject.SetActive(true);
		popupMultiParagraph.closeButton.gameObject.SetActive(false);

		popupMultiParagraph.SetConfirmText(TextManager.Tr("_TXT_OK", "Okay"));
	}
	
	/// <summary>
	/// Like the success popup in OnConfirmLinkDeviceResult, both confirm and close relaunch the
	/// game, and the close button is hidden.
	/// </summary>
	void LinkingSuccesfullNewDevice ()
	{					
		List<string> paragraphs = new List<string> ();

		paragraphs.Add(TextManager.Tr("_TXT_LINK_SUCCESS_NEW", "You have succesfully linked this device to your account. To start playing, just tap OK and your account will be loaded. Have fun ! "));
		
		//Display
		popupMultiParagraph = PopupAlertMultiText.Show(
			TextManager.Tr("_TXT_LINK_DEVICE", "Link a device"),
			TextManager.Tr("_TXT_LINK_SUCCESS_0", "Linking succesfull !"),
			paragraphs,
			RelaunchGameAfterLiked,
			null,
			RelaunchGameAfterLiked
		);

		popupMultiParagraph.confirmButton.gameObject.SetActive(true);
		popupMultiParagraph.closeButton.gameObject.SetActive(false);

		popupMultiParagraph.SetConfirmText(TextManager.Tr("_TXT_OK", "Okay"));
	}
	
	/// <summary>
	/// Nothing happens unless facebookConnection is true. Choice 1 keeps the session, choice 2 logs
	/// out remotely when the manager reports no login, and any other value, including 0 for a
	/// missing key, logs out a session that is still active.
	/// </summary>
	public void InitFacebook()
	{
		if(facebookConnection)
		{
			Messenger.Broadcast<string>(GameManager.LOG_IN_CONSOLE_GAME_MANAGER, "[FGFacebook] Init ");
			Messenger.AddListener(FGFacebook.FB_INIT_SUCCESS, InitFbCB);

			FGFacebook.Init ();
			
			savedAutoConnectFacebook = PlayerPrefs.GetInt("autoConnectFacebook");
			switch(savedAutoConnectFacebook)
			{
				case 1:
					// Always stay login with FB
					break;
				case 2:
					if(!facebookManager.IsLoggedIn())
					{
						// Logout FB in remote
						FGFacebook.Logout();
					}
					break;
				default:
					if(facebookManager.IsLoggedIn())
					{
						// Logout FB locale & in remote
						FGFacebook.Logout();
					}
					break;
			}
				
		}
	}
	
	void InitFbCB()
	{
		// The handler removes itself, so it reacts to one init success only.
		Messenger.RemoveListener(FGFacebook.FB_INIT_SUCCESS, InitFbCB);
	}
}
