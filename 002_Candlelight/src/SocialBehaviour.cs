/*
 * Keeps one scene-wide connection to the social SmartFox server and routes its results into the
 * team chat, team and launch menus. Connect sets an intent flag and runs a loop that fetches a
 * token through the gateway when none is held, builds the Social client once, starts a login and
 * waits for the nested listener to report success or failure, retrying every 30 seconds. Server
 * callbacks arrive through InternalSocialListener, which forwards each to a private handler here;
 * most of these close the blocking popup opened by the matching request method. Disconnect, pause
 * and connection loss lock the chat controls and reset the seen-message counter.
 */
using Sfs2X.Core;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SocialBehaviour : MonoBehaviour
{
	/// <summary>
	/// On resume it reloads the stored token, and TokenLoader.token is compared before and after to
	/// detect a change.
	/// </summary>
	public TokenLoader tokenLoader;
	public Button teamButton;
	public Button[] teamChatButtons;
	public Button mailboxButton;
	public GameObject maintenancePanel;
	public GameObject loadingPopup;	
	/// <summary>
	/// Created on the first connection attempt that has a non-empty token and reused afterward; it
	/// is null until then, and the send methods below call it without a null check.
	/// </summary>
	private Social social;
	/// <summary>
	/// The popup shown for the request in flight; response handlers close it, and each new request
	/// overwrites the reference.
	/// </summary>
	private Popup popup;
	/// <summary>
	/// Intent flag, true from Connect until Disconnect: it keeps the retry loop running and decides
	/// whether a lost connection schedules a reconnect.
	/// </summary>
	private bool mustBeConnected = false;
	/// <summary>
	/// Cached ID of the last chat message seen; 0 means not cached, which makes
	/// GetLastMessageIDSeen read it again from the player member.
	/// </summary>
	private int lastMessageIDSeen = 0;

	/// <summary>
	/// Login token for the social server; null means it is fetched before the next attempt.
	/// </summary>
	private string token;
	private SocialBehaviourState currentState = SocialBehaviourState.Disconnected;
	/// <summary>
	/// True while a login is pending; CoroutineTryConnect polls it every frame, and the login
	/// callbacks or CancelTryConnect clear it to end that wait.
	/// </summary>
	private bool TryConnection = false;
	/// <summary>
	/// Handle of the running retry loop, so a new Connect can stop it before starting another;
	/// reset to null when the loop exits.
	/// </summary>
	private Coroutine coroutineConnect = null;
	private bool isWaitingChallenge = false;
	/// <summary>
	/// Set by the first Connect call; on resume it gates the anonymous reconnect and the fragment
	/// data refresh.
	/// </summary>
	private bool connectedOnce=false;
	public bool isPaused = false;
	private static SocialBehaviour _instance;

	void Awake()
	{
		// The static instance points at the most recently awakened component.
		_instance = this;
	}

	// Use this for initialization
	void Start()
	{
		Messenger.AddListener<bool>(GameManager.ON_MAINTENANCE_SOCIAL_CHANGE, OnMaintenanceSocialChanged);
	}

	void OnMaintenanceSocialChanged(bool value)
	{
		// Entering maintenance disconnects and leaving it reconnects; the team, chat and mailbox
		// controls stay disabled for the whole maintenance period.
		if (value)
		{
			Disconnect();
		}
		else
		{
			Connect();
		}

		teamButton.interactable = !value;
		SetTeamChatButtonsInteractable(!value);
		// GetComponentsInChildren includes the mailbox object itself, so its own Button and any
		// nested ones are all toggled.
		foreach (var item in mailboxButton.GetComponentsInChildren<Button>())
		{
			item.interactable = !value;
		}
		LaunchMenu.get_Instance().topTeamButton.GetComponent<Button>().interactable = !value;
	}

	void OnApplicationPause(bool paused)
	{			
		isPaused = paused;
		if (paused == true)
		{
			Disconnect();
			TeamChatWindow.instance.inputField.interactable = false;
			TeamChatWindow.instance.sendMessageButton.interactable = false;
			TeamChatWindow.instance.createChallengeButton.interactable = false;
			TeamChatWindow.instance.requestSpellsButton.interactable = false;
			TeamChatWindow.instance.ResetLastMessageCounter();
			this.ResetLastMessageCounter();
			TeamChatWindow.instance.Clear();
		}
		else if (SocialPlayer.instance != null && SocialPlayer.instance.GetPlayerMember() != null)
		{
			string oldToken = TokenLoader.token;
			tokenLoader.LoadToken();
			if (oldToken != TokenLoader.token)
			{
				Debug.Log("[SocialBehviour] Token changed : Reloading scene");
				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
			}
			Connect();
		}

		if(SocialPlayer.instance!=null)
		if (SocialPlayer.instance.IsAnonymous() && paused == false && connectedOnce==true)
		{
			TeamChatWindow.instance.RefreshTeamChatWindow();
			Connect();
			
		}

		// Every resume refreshes the social menu; fragment data is refreshed only after some
		// Connect call.
		if (paused == false)
		{
			SocialMenu.get_Instance().RefreshPanel();
			if(connectedOnce==true)
			FragmentDatas.UpdateDatas();
		}

		Debug.Log("[SocialBehviour] OnApplicationPause (" + paused + ")");
	}

	public bool IsConnecting()
	{
		// Reports intent rather than state: it stays true through failed retries until Disconnect,
		// even while IsConnected is false.
		return mustBeConnected;
	}

	public Coroutine Connect()
	{
		
		connectedOnce = true;
		mustBeConnected = true;
		if (coroutineConnect != null)
			StopCoroutine(coroutineConnect);
		return coroutineConnect = StartCoroutine(CoroutineConnect());
	}

	IEnumerator CoroutineConnect()
	{
		// Each pass tries to log in unless the game locks social features, then waits 30 seconds
		// if still not connected. Example: a failed login at 0 s is retried at about 30 s, then 60
		// s; while locked, only the waits happen.
		currentState = SocialBehaviourState.Connecting;
		CancelTryConnect();
		CancelRetrieveToken();
		while (!IsConnected() && mustBeConnected)
		{
			if (!GameManager.instance.GetSocialIsLocked())
				yield return TryConnect();
			if (!IsConnected())
				yield return new WaitForSeconds(30);
		}
		// Cleared so a later Connect does not stop a finished coroutine.
		coroutineConnect = null;
	}

	public void Disconnect()
	{
		// Returns at once when already disconnected, so repeated calls from pause, maintenance and
		// OnDestroy do nothing after the first.
		if (currentState == SocialBehaviourState.Disconnected)
			return;
		CancelTryConnect();
		CancelRetrieveToken();
		TeamChatWindow.instance.createChallengeButton.gameObject.SetActive(true);
		TeamChatWindow.instance.cancelChallengeButton.gameObject.SetActive(false);
		mustBeConnected = false;
		TeamChatWindow.instance.inputField.interactable = false;
		TeamChatWindow.instance.sendMessageButton.interactable = false;
		TeamChatWindow.instance.createChallengeButton.interactable = false;
		TeamChatWindow.instance.requestSpellsButton.interactable = false;
		isWaitingChallenge = false;
		LaunchMenu.get_Instance().SetWaitingOpponentUIVisible(false);
		TeamChatWindow.instance.ResetLastMessageCounter();
		this.ResetLastMessageCounter();
		TeamChatWindow.instance.Clear();
		TeamChatWindow.instance.ClearMessages();
		// The server is asked to cancel any open challenge before the SmartFox connection is
		// closed; both steps are skipped if no client was ever created.
		if (social != null)
		{
			social.SendCancelChallenge();
			social.DisconnectSmartfox();
		}
		currentState = SocialBehaviourState.Disconnected;
	}

	public bool IsConnected()
	{
		return currentState.Equals(SocialBehaviourState.Connected);
	}

	Coroutine RetrieveToken()
	{
		return StartCoroutine(CoroutineGetToken());
	}

	void CancelRetrieveToken()
	{
		StopCoroutine("CoroutineGetToken");
	}

	IEnumerator CoroutineGetToken()
	{
		// The token is cleared first, so it stays null when the request fails and the next attempt
		// fetches again. The callback takes the token from a successful reply, falls back to the
		// stored TokenLoader token for anonymous players, or shows an error; finished is set in
		// every case, even for a non-Hashtable reply.
		CancelRetrieveToken();
		token = null;
		bool finished = false;
		FGateway.ExecuteWithCallback("PlayerGateway_getToken", new Hashtable(), delegate(object data)
		{
			if (data.GetType().Equals(typeof(Hashtable)))
			{
				Hashtable response = (Hashtable)data;
				if (bool.Parse(response["success"].ToString()))
				{
					token = response["token"].ToString();
				}
				else if (SocialPlayer.instance.IsAnonymous())
					token = TokenLoader.token;
				else
					PopupAlert.Show(TextManager.Tr("_POPUP_TITLE", "Popup title"), TextManager.Tr("_ERROR_GET_TOKEN", "error get token"));
			}
			finished = true;
		});
		// Polls once per frame until the gateway callback has run.
		while (!finished)
		{
			yield return null;
		}
	}


	Coroutine TryConnect()
	{
		return StartCoroutine(CoroutineTryConnect());
	}

	void CancelTryConnect()
	{
		StopCoroutine("CoroutineTryConnect");
		// Clearing the flag also releases the wait loop in CoroutineTryConnect.
		TryConnection = false;
	}

	IEnumerator CoroutineTryConnect()
	{
		// Only one login may be pending: a second attempt exits at once while TryConnection is
		// true.
		if (TryConnection)
			yield break;

		if (token == null)
		{
			yield return RetrieveToken();
		}

		// A token still null or empty after fetching means no login this round, and the caller's
		// 30-second wait follows.
		if (token != null && token.Length > 0)
		{
			ConfigSite config = GameManager.GetInstance().config;
			// The client and its listener are built once, with the first usable token; later
			// attempts reuse the same client.
			if (social == null)
			{
				social = new Social(GDDefines.GetString("SMARTFOX_SOCIAL_IP"), GDDefines.GetInt("SMARTFOX_SOCIAL_PORT"), GDDefines.GetInt("SMARTFOX_SOCIAL_PORT_WS"), token);
				InternalSocialListener soc = new InternalSocialListener(this);
				social.AddListener(soc);
			}
			TryConnection = true;
			social.ConnectToSmartfox();
			// Waits until OnLoginSuccess, OnLoginFailed or CancelTryConnect clears the flag.
			while (TryConnection)
			{
				yield return null;
			}
		}
	}

	void OnDestroy()
	{
		Disconnect();
	}

	void FixedUpdate()
	{
		// Drives the client once per fixed step after it has been created.
		if (social != null)
		{
			social.FixedUpdate();
		}
	}

	public int GetLastMessageIDSeen()
	{
		// Lazy fill: 0 counts as unknown, so a stored value of 0 is read again from the member on
		// each call.
		if (lastMessageIDSeen == 0 && SocialPlayer.instance.GetPlayerMember() != null)
		{
			lastMessageIDSeen = SocialPlayer.instance.GetPlayerMember().GetLastMessageIDSeen();
		}
		return lastMessageIDSeen;
	}

	public void SendLastMessageIDSeen(int lastMessageID)
	{
		// Unchanged IDs are skipped; while disconnected nothing is sent or cached, so the same ID
		// is tried again on a later call.
		if (GetLastMessageIDSeen() == lastMessageID) return;
		if (IsConnected())
		{
			if (SocialPlayer.instance.GetPlayerMember() != null)
			{
				SocialPlayer.instance.GetPlayerMember().SetLastMessageIDSeen(lastMessageID);
			}
			social.SendLastMessageIDSeen(lastMessageID);
			lastMessageIDSeen = lastMessageID;
		}
	}

	public void ResetLastMessageCounter()
	{
		lastMessageIDSeen = 0;
	}

	public void sendMessageTextToTeam(string message)
	{
		// Empty messages are dropped; the second argument passes whether the player currently has
		// a team.
		if (message.Length == 0)
			return;
		social.SendTeamMessage(message, SocialPlayer.instance.GetPlayerTeam() != null);
	}

	public void sendRequestEntityCreate(int entityID)
	{
		// The blocking popup stays open until a response handler below closes it.
		popup = PopupBlockAlert.Show("Requesting fragments", string.Empty);
		social.SendRequestEntityCreate(entityID);
	}

	public void sendRequestEntityGive(long requestEntityID)
	{
		social.SendRequestEntityGive(requestEntityID);
	}

	public void CreateChallenge(string challengeText)
	{
		// A challenge response handler closes this popup; success switches the chat into the
		// waiting state.
		social.SendCreateChellenge(challengeText);
		popup = PopupBlockAlert.Show("Creating challenge", string.Empty);
		TeamChatWindow.instance.ScrollDown(true);
	}

	public void AcceptTeamRequest(int teamRequestId)
	{
		social.AcceptTeamRequest(teamRequestId);
		popup = PopupBlockAlert.Show("Accepting team request", string.Empty);
	}

	public void RejectTeamRequest(int teamRequestID)
	{
		social.RejectTeamRequest(teamRequestID);
		popup = PopupBlockAlert.Show("Rejecting team request", string.Empty);
	}

	private void OnConnectionLost(BaseEvent evt)
	{
		// Only an unexpected loss, with the intent flag still set, shows the retry notice and
		// schedules a reconnect after a 2-second delay; in every case the chat is locked and the
		// counters reset.
		if (mustBeConnected)
		{
			if (popup != null)
				popup.Close();
			popup = PopupAlert.Show("Connection to the social server lost", "Retrying to connect to the server each 30 seconds");
			StartCoroutine(CoroutineReconnectAfterConnectionLost());
		}
		TeamChatWindow.instance.inputField.interactable = false;
		TeamChatWindow.instance.sendMessageButton.interactable = false;
		TeamChatWindow.instance.createChallengeButton.interactable = false;
		TeamChatWindow.instance.requestSpellsButton.interactable = false;
		this.ResetLastMessageCounter();
		TeamChatWindow.instance.ResetLastMessageCounter();
		TeamChatWindow.instance.Clear();
	}

	private IEnumerator CoroutineReconnectAfterConnectionLost()
	{
		yield return new WaitForUnscaledSeconds(2.0f);
		Connect();
	}

	private void OnCreateChallengeSuccess()
	{
		// Enters the waiting-for-opponent state: team access and spell requests are locked and the
		// create button is swapped for cancel, until the challenge is ready, cancelled or the
		// connection is dropped.
		popup.Close();
		teamButton.interactable = false;
		TeamWindow.instance.Hide();
		MessageWindow.instance.Hide();
		TeamChatWindow.instance.createChallengeButton.gameObject.SetActive(false);
		TeamChatWindow.instance.cancelChallengeButton.gameObject.SetActive(true);
		TeamChatWindow.instance.infoTeamButton.interactable = false;
		TeamChatWindow.instance.requestSpellsButton.interactable = false;
		TeamChatWindow.instance.ScrollDown(true);
		isWaitingChallenge = true;
		LaunchMenu.get_Instance().SetWaitingOpponentUIVisible(true, 1);
	}

	/// <summary>
	/// Restores the idle challenge controls and hides the waiting-opponent UI.
	/// </summary>
	private void OnCreateChallengeFailed()
	{
		popup.Close();
		TeamChatWindow.instance.createChallengeButton.gameObject.SetActive(true);
		TeamChatWindow.instance.cancelChallengeButton.gameObject.SetActive(false);
		TeamChatWindow.instance.infoTeamButton.interactable = true;
		isWaitingChallenge = false;
		LaunchMenu.get_Instance().SetWaitingOpponentUIVisible(false);
	}

	/// <summary>
	/// Replaces any open popup with a blocking notice that OnChallengeReady closes.
	/// </summary>
	public void OnPrepareChallenge()
	{
		if (popup != null)
			popup.Close();
		popup = PopupBlockAlert.Show("Challenge accepted", string.Empty);
	}

	public void  OnChallengeReady(int challengeID)
	{
		// Restores the idle challenge controls, vibrates, leaves the waiting state and launches
		// the arena.
		TeamChatWindow.instance.createChallengeButton.gameObject.SetActive(true);
		TeamChatWindow.instance.cancelChallengeButton.gameObject.SetActive(false);
		TeamChatWindow.instance.cancelChallengeButton.interactable = true;
		if (popup != null)
			popup.Close();

		Debug.Log("SocialBehaviour : OnChallengeReady");
		Handheld.Vibrate();
		isWaitingChallenge = false;
		LaunchMenu.get_Instance().SetWaitingOpponentUIVisible(false);
		teamButton.interactable = true;
		AppLauncher.StartEredanArena();
	}

	public void OnjoinChallengeFailed()
	{
		popup.Close();
	}

	public void AcceptChallenge(int challengeOwnerPlayerID)
	{
		social.SendAcceptChallenge(challengeOwnerPlayerID);
		popup = PopupBlockAlert.Show("Joining challenge", string.Empty);
	}

	public void CancelChallenge()
	{
		// The local waiting state ends at once; a cancel response handler closes the popup.
		popup = PopupBlockAlert.Show("Canceling", string.Empty);
		social.SendCancelChallenge();
		isWaitingChallenge = false;
		LaunchMenu.get_Instance().SetWaitingOpponentUIVisible(false);
	}

	public bool GetIsWaitingChallenge()
	{
		return isWaitingChallenge;
	}

	public Social GetSocial()
	{
		return social;
	}

	void OnReceiveTeamMessages(MessageProxy[] messagesProxy)
	{
		TeamChatWindow.instance.OnReceiveTeamMessages(messagesProxy);
	}

	void OnRemoveChallengeMessage(int ownerPlayerID)
	{
		TeamChatWindow.instance.OnChallengeMessageRemove(ownerPlayerID);
	}

	void OnAcceptTeamRequestSuccess()
	{
		popup.Close();
		PopupAlert.Show("Request accepted", string.Empty);
	}

	void OnAcceptTeamRequestFailed()
	{		
		popup.Close();
		PopupAlert.Show("ERROR", "Accept request failed");
	}

	void OnRejectTeamRequestSuccess()
	{
		popup.Close();
		PopupAlert.Show("Request rejected", string.Empty);
	}

	void OnRejectTeamRequestFailed()
	{
		popup.Close();
		PopupAlert.Show("ERROR", "Reject request failed");
	}

	void OnRemoveTeamRequestMessage(int messageTeamRequestID)
	{
		TeamChatWindow.instance.OnMessageTeamRequestCanceled(messageTeamRequestID);
	}

	void OnUpdateTeamRequestMessage(MessageTeamRequestProxy newMessageTeamRequest)
	{
		TeamChatWindow.instance.OnMessageTeamRequestUpdated(newMessageTeamRequest);
	}

	/// <summary>
	/// The only place the state becomes Connected, which ends the retry loop and releases the wait
	/// in CoroutineTryConnect.
	/// </summary>
	void OnLoginSuccess(string zone, BaseEvent evt)
	{
		if (popup != null)
		{
			popup.Close();
		}
		currentState = SocialBehaviourState.Connected;
		TryConnection = false;
		TeamChatWindow.instance.Clear();

	}

	void OnLoginFailed(string zone, string reason, BaseEvent evt)
	{
		// Only releases the wait; the state stays Connecting, so the retry loop waits 30 seconds
		// and tries again.
		TryConnection = false;
	}

	void OnCancelChallengeSuccess()
	{
		// Goes through the static instance rather than this component.
		instance.teamButton.interactable = true;
		TeamChatWindow.instance.createChallengeButton.gameObject.SetActive(true);
		TeamChatWindow.instance.cancelChallengeButton.gameObject.SetActive(false);
		TeamChatWindow.instance.infoTeamButton.interactable = true;
		popup.Close();
		TeamChatWindow.instance.ScrollDownIfAtDown(true);
	}

	void OnCancelChallengeFailed()
	{
		TeamChatWindow.instance.createChallengeButton.gameObject.SetActive(true);
		TeamChatWindow.instance.cancelChallengeButton.gameObject.SetActive(false);
		popup.Close();
	}

	void OnCreateItemRequestSuccess()
	{
		popup.Close();
		TeamChatWindow.instance.ScrollDown(true);
	}

	void OnCreateItemRequestFailed()
	{
		popup.Close();
	}

	void OnRemoveRequestEntityMessage(int messageRequestEntityID)
	{
		TeamChatWindow.instance.OnRemoveRequestEntityMessage(messageRequestEntityID);
	}

	void OnUpdateRequestEntityMessage(RequestEntity newRequestEntity, RequestEntityGiver giver)
	{
		TeamChatWindow.instance.OnUpdateRequestEntityMessage(newRequestEntity, giver);
	}

	public void SetTeamChatButtonsInteractable(bool isActive)
	{
		foreach (Button button in teamChatButtons)
		{
			button.interactable = isActive;
		}
	}
	
	/// <summary>
	/// The parent Image is enabled only while the button is hidden.
	/// </summary>
	public void SetTeamChatButtonsActive(bool isActive)
	{
		foreach (Button button in teamChatButtons)
		{
			button.gameObject.SetActive(isActive);
			button.transform.parent.GetComponent<Image>().enabled = !isActive;
		}
	}

	public void StartGameClan()
	{
		// Counts cards of the first clan deck whose id appears in allowed_card; the break makes
		// each card count at most once. The request goes out only if the deck has exactly 5 cards
		// and all 5 are allowed: 5 cards with one not allowed give a count of 4 and show the
		// invalid-deck popup.
		int cardfactionCount = 0;
		foreach (SimpleJSON.JSONNode clanCard in Datas_Card.clan_card[0]["cards"].AsArray)
		{
			foreach (SimpleJSON.JSONNode allowedCardId in Datas_Card.allowed_card.AsArray)
			{
				if (clanCard["id"].AsInt == allowedCardId.AsInt)
				{
					cardfactionCount += 1;
					break;
				}
			}
		}
		if (Datas_Card.clan_card[0]["cards"].Count != 5 || cardfactionCount != 5)
		{
			PopupAlert.Show(Translator.tr("_POPUP_JOINING_TEAM_FAILED_TITLE","Error"), Translator.tr("_INVALID_DECK_CLAN", "Your deck is invalid"));
			return;
		}
		social.executeServerCommandToZone("RQ_REQUEST_GAME_CLAN_PVP", null);
	}

	public static SocialBehaviour instance
	{
		get
		{
			return _instance;
		}
	}
	/// <summary>
	/// Connecting is set by the retry loop, Connected only by a login success, and Disconnected by
	/// Disconnect.
	/// </summary>
	public enum SocialBehaviourState
	{
		Disconnected,
		Connecting,
		Connected
	}
	/// <summary>
	/// Adapter handed to the Social client: it forwards each callback to the owning behaviour, sets
	/// the cancel button's interactable flag when a challenge is created or prepared, and refreshes
	/// fragment data when a give succeeds.
	/// </summary>
	private class InternalSocialListener : SocialListener
	{
		SocialBehaviour socialBehaviour;

		public InternalSocialListener(SocialBehaviour socialBehaviour)
		{
			this.socialBehaviour = socialBehaviour;
		}
		public void OnLoginSuccess(string zone, BaseEvent evt)
		{
			socialBehaviour.OnLoginSuccess(zone, evt);
		}

		public void OnLoginFailed(string zone, string error, BaseEvent evt)
		{
			socialBehaviour.OnLoginFailed(zone, error, evt);
		}
		public void OnReceiveTeamMessages(MessageProxy[] messages)
		{
			socialBehaviour.OnReceiveTeamMessages(messages);
		}
		public void OnCreateChallengeSuccess()
		{
			// Cancel becomes usable once the server confirms the challenge.
			TeamChatWindow.instance.cancelChallengeButton.interactable = true;
			socialBehaviour.OnCreateChallengeSuccess();
		}
		public void OnCreateChallengeFailed()
		{
			socialBehaviour.OnCreateChallengeFailed();
		}
		public void OnPrepareChallenge()
		{
			// Cancel is locked once a match is being prepared.
			TeamChatWindow.instance.cancelChallengeButton.interactable = false;
			socialBehaviour.OnPrepareChallenge();
		}
		public void OnChallengeReady(int challengeID)
		{
			socialBehaviour.OnChallengeReady(challengeID);
		}
		public void OnjoinChallengeFailed()
		{
			socialBehaviour.OnjoinChallengeFailed();
		}
		public void OnChallengeRemove(int ownerPlayerId)
		{
			socialBehaviour.OnRemoveChallengeMessage(ownerPlayerId);
		}
		public void onCancelChallengeSuccess()
		{
			socialBehaviour.OnCancelChallengeSuccess();
		}
		public void onCancelChallengeFailed()
		{
			socialBehaviour.OnCancelChallengeFailed();
		}
		public void OnRemoveTeamRequestMessage(int messageTeamRequestID)
		{
			socialBehaviour.OnRemoveTeamRequestMessage(messageTeamRequestID);
		}
		public void OnUpdateTeamRequestMessage(MessageTeamRequestProxy messageTeamRequestProxy)
		{
			socialBehaviour.OnUpdateTeamRequestMessage(messageTeamRequestProxy);
		}
		public void OnAcceptTeamRequestSuccess()
		{
			socialBehaviour.OnAcceptTeamRequestSuccess();
		}
		public void OnAcceptTeamRequestFailed()
		{
			socialBehaviour.OnAcceptTeamRequestFailed();
		}
		public void OnRejectTeamRequestSuccess()
		{
			socialBehaviour.OnRejectTeamRequestSuccess();
		}
		public void OnRejectTeamRequestFailed()
		{
			socialBehaviour.OnRejectTeamRequestFailed();
		}
		public void OnConnectionLost(Sfs2X.Core.BaseEvent evt)
		{
			socialBehaviour.OnConnectionLost(evt);
		}
		public void OnCreateItemRequestSuccess()
		{
			socialBehaviour.OnCreateItemRequestSuccess();
		}
		public void OnCreateItemRequestFailed()
		{
			socialBehaviour.OnCreateItemRequestFailed();
		}
		public void OnRemoveRequestEntityMessage(int messageRequestEntityID)
		{
			socialBehaviour.OnRemoveRequestEntityMessage(messageRequestEntityID);
		}
		public void OnUpdateRequestEntityMessage(RequestEntity newRequestEntity, RequestEntityGiver giver)
		{
			socialBehaviour.OnUpdateRequestEntityMessage(newRequestEntity, giver);
		}
		public void OnRequestEntityGiveSuccess()
		{
			FragmentDatas.UpdateDatas();
		}
	}

}
