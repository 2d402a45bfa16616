// The team chat. It shows the messages the social server sends as bars, reports the last one seen, and holds the
// chat, challenge and fragment request controls.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Server pushes reach this window as calls to OnReceiveTeamMessages and the remove and update
/// methods, which add, replace or destroy bar objects under messagesContainer, one prefab per
/// message proxy type. Unread tracking pairs lastMessageID, the highest id received, with
/// unreadsCount, the received ids above the id SocialBehaviour reports as seen; while the chat
/// panel is visible those ids are reported and the count is cleared. Update polls SocialBehaviour
/// each frame and refreshes the controls only when its flags change. New messages scroll the view
/// down only when it was already at the bottom.
/// </summary>
public class TeamChatWindow : SocialWindow {

	public RectTransform teamChatPannel;
	public Text teamNameText;
	public InputField inputField;
	public Button sendMessageButton;
	public Button createChallengeButton;
	public Button cancelChallengeButton;
	public Button requestSpellsButton;
	public Button infoTeamButton;
	public GameObject unreadBadge;

	public ScrollRect scrollRect;
	public RectTransform messagesContainer;
	public MessageTextBar messageTextBarPrefab;
	public MessageSimpleTextBar messageSimpleTextBarPrefab;
	public MessageTeamChallengeBar messageTeamChallengeBarPrefab;
	public MessageTeamChallengeResultBar messageTeamChallengeResultBarPrefab;
	public MessageTeamRequestBar messageTeamRequestBarPrefab;
	public MessageRequestEntityBar messageRequestEntityBarPrefab;

	public GameObject fragmentsPanel;
	public RectTransform fragmentsContainer;
	public FragmentItem fragmentItemPrefab;

	/// <summary>
	/// Highest message id received since the last reset; 0 means none, and then nothing is reported
	/// as seen.
	/// </summary>
	private int lastMessageID;
	private int unreadsCount;
	/// <summary>
	/// Flags from the previous frame; both start false, so the first frame that finds the client
	/// connected triggers a refresh.
	/// </summary>
	private bool wasConnected;
	private bool wasWaiting;

	private static TeamChatWindow _instance;

	public static TeamChatWindow instance {
		get { return _instance; }
	}

	void Awake() {
		_instance = this;
	}

	void Update() {
		// The controls follow the connection and the waiting challenge: SocialBehaviour disables them when it
		// drops or a challenge waits, the window enables them again once logged in and no challenge waits.
		bool connected = SocialBehaviour.instance != null && SocialBehaviour.instance.IsConnected();
		bool waiting = SocialBehaviour.instance != null && SocialBehaviour.instance.GetIsWaitingChallenge();
		if (connected != wasConnected || waiting != wasWaiting) {
			wasConnected = connected;
			wasWaiting = waiting;
			if (connected) RefreshTeamChatWindow();
		}
		// Checked every frame, so opening the panel while unreads are pending clears them and
		// reports the last id.
		if (unreadsCount > 0 && IsChatShown()) MarkMessagesSeen();
	}

	public void RefreshTeamChatWindow() {
		Team team = SocialPlayer.instance.GetPlayerTeam();
		teamNameText.text = team != null ? team.GetName() : TextManager.Tr("_NO_TEAM_TXT", "No team");
		bool connected = SocialBehaviour.instance != null && SocialBehaviour.instance.IsConnected();
		bool waiting = SocialBehaviour.instance != null && SocialBehaviour.instance.GetIsWaitingChallenge();
		inputField.interactable = connected;
		sendMessageButton.interactable = connected;
		// Anonymous players can never create a challenge, even while connected.
		createChallengeButton.interactable = connected && !SocialPlayer.instance.IsAnonymous();
		// Exactly one of the create and cancel buttons is shown, chosen by the waiting flag.
		createChallengeButton.gameObject.SetActive(!waiting);
		cancelChallengeButton.gameObject.SetActive(waiting);
		// Asking for fragments also needs a team, so a player without one cannot open that
		// request.
		requestSpellsButton.interactable = connected && team != null && !waiting;
		infoTeamButton.interactable = !waiting;
	}

	public void OnReceiveTeamMessages(MessageProxy[] messages) {
		// The bottom position is captured before any bar is added.
		bool wasAtBottom = IsAtBottom();
		foreach (MessageProxy message in messages) {
			AddMessageBar(message);
			// A bar is still added for a proxy without a message, but it counts neither as an id
			// nor as unread.
			if (message.GetMessage() == null) continue;
			int id = message.GetMessage().GetID();
			if (id > lastMessageID) lastMessageID = id;
			// Example: seen id 40, arriving ids 41 and 42 give lastMessageID 42 and two more
			// unreads. Ids are not checked for repeats, so a message delivered twice adds two
			// bars.
			if (SocialBehaviour.instance != null && id > SocialBehaviour.instance.GetLastMessageIDSeen()) unreadsCount++;
		}
		// A visible chat reports the messages seen at once; a hidden one only shows the badge.
		if (IsChatShown()) MarkMessagesSeen();
		else UpdateUnreadBadge();
		// The scroll waits one frame so the new bars are laid out first.
		if (wasAtBottom) ScrollDown(true);
	}

	public void OnChallengeMessageRemove(int ownerPlayerID) {
		// Every challenge bar with that owner is destroyed, not just the first one found.
		foreach (MessageTeamChallengeBar bar in messagesContainer.GetComponentsInChildren<MessageTeamChallengeBar>())
			if (bar.GetMessageTeamChallengeProxy().GetOwnerPlayerID() == ownerPlayerID) Destroy(bar.gameObject);
	}

	public void OnMessageTeamRequestCanceled(int messageTeamRequestID) {
		MessageTeamRequestBar bar = FindTeamRequestBar(messageTeamRequestID);
		if (bar != null) Destroy(bar.gameObject);
	}

	public void OnMessageTeamRequestUpdated(MessageTeamRequestProxy message) {
		// An existing bar is updated in place; otherwise the request is added as a new bar at the
		// end.
		MessageTeamRequestBar bar = FindTeamRequestBar(message.GetMessage().GetID());
		if (bar != null) bar.SetMessageTeamRequest(message);
		else AddMessageBar(message);
	}

	/// <summary>
	/// Bars are matched by message id, and every match is destroyed.
	/// </summary>
	public void OnRemoveRequestEntityMessage(int messageRequestEntityID) {
		foreach (MessageRequestEntityBar bar in messagesContainer.GetComponentsInChildren<MessageRequestEntityBar>())
			if (bar.GetMessageRequestEntityProxy().GetMessage().GetID() == messageRequestEntityID) Destroy(bar.gameObject);
	}

	public void OnUpdateRequestEntityMessage(RequestEntity newRequestEntity, RequestEntityGiver giver) {
		foreach (MessageRequestEntityBar bar in messagesContainer.GetComponentsInChildren<MessageRequestEntityBar>()) {
			MessageRequestEntityProxy proxy = bar.GetMessageRequestEntityProxy();
			// Here bars are matched by request entity id, while removal matches by message id.
			if (proxy.GetRequestEntity().GetID() != newRequestEntity.GetID()) continue;
			// The proxy is changed first and the bar then redrawn from it.
			proxy.UpdateRequestEntity(newRequestEntity, giver);
			bar.SetMessageRequestEntity(proxy);
		}
	}

	// Empties the window: messages, typed text, fragment choice and unread count.
	public void Clear() {
		ClearMessages();
		inputField.text = string.Empty;
		if (fragmentsPanel != null) fragmentsPanel.SetActive(false);
		unreadsCount = 0;
		UpdateUnreadBadge();
	}

	public void ClearMessages() {
		// Destroy is deferred to the end of the frame, so the old bars still exist until then.
		foreach (Transform bar in messagesContainer) Destroy(bar.gameObject);
	}

	/// <summary>
	/// Only the counters reset; bars already shown stay in place.
	/// </summary>
	public void ResetLastMessageCounter() {
		lastMessageID = 0;
		unreadsCount = 0;
		UpdateUnreadBadge();
	}

	// nextFrame waits for the layout of bars added this frame before scrolling.
	public void ScrollDown(bool nextFrame) {
		if (nextFrame) StartCoroutine(ScrollDownNextFrame());
		else scrollRect.verticalNormalizedPosition = 0;
	}

	public void ScrollDownIfAtDown(bool nextFrame) {
		if (IsAtBottom()) ScrollDown(nextFrame);
	}

	public void LoadFragments() {
		// Old items go before the rebuild; SetParent with false keeps the prefab's local layout.
		foreach (Transform item in fragmentsContainer) Destroy(item.gameObject);
		foreach (FragmentDatas.FragmentInfo info in FragmentDatas.instance.getFragmentDatas()) {
			FragmentItem item = Instantiate(fragmentItemPrefab);
			item.transform.SetParent(fragmentsContainer, false);
			item.SetItemData(info);
		}
	}

	// A fragment item was picked: ask the team for it, once the request cooldown is over.
	public void SelectFragment(int fragmentID) {
		if (!FragmentDatas.instance.canRequestFragments()) {
			// During the cooldown the popup shows the remaining time and the panel stays open.
			PopupAlert.Show(TextManager.Tr("_POPUP_REQUEST_ENTITY_COOLDOWN_TITLE", "Please wait"), FragmentDatas.instance.getCooldownString());
			return;
		}
		fragmentsPanel.SetActive(false);
		// SocialBehaviour.instance is used without a null check here, unlike in Update.
		SocialBehaviour.instance.sendRequestEntityCreate(fragmentID);
		ScrollDown(true);
	}

	public void OnRequestSpellsButtonClick() {
		fragmentsPanel.SetActive(!fragmentsPanel.activeSelf);
	}

	public void OnSendMessageButtonClick() {
		// The field is cleared before sending, and no check for empty text is made here.
		string text = inputField.text;
		inputField.text = string.Empty;
		SocialBehaviour.instance.sendMessageTextToTeam(text);
		ScrollDown(true);
	}

	/// <summary>
	/// Proxies are tested in this order; one of none of these types adds no bar.
	/// </summary>
	private void AddMessageBar(MessageProxy message) {
		if (message is MessageTextProxy) {
			MessageTextBar bar = Instantiate(messageTextBarPrefab);
			bar.transform.SetParent(messagesContainer, false);
			bar.SetMessageText(message as MessageTextProxy);
		} else if (message is MessageSimpleTextProxy) {
			MessageSimpleTextBar bar = Instantiate(messageSimpleTextBarPrefab);
			bar.transform.SetParent(messagesContainer, false);
			bar.SetMessageSimpleText(message as MessageSimpleTextProxy);
		} else if (message is MessageTeamChallengeProxy) {
			MessageTeamChallengeBar bar = Instantiate(messageTeamChallengeBarPrefab);
			bar.transform.SetParent(messagesContainer, false);
			bar.SetMessageTeamChallenge(message as MessageTeamChallengeProxy);
		} else if (message is MessageTeamChallengeResultProxy) {
			MessageTeamChallengeResultBar bar = Instantiate(messageTeamChallengeResultBarPrefab);
			bar.transform.SetParent(messagesContainer, false);
			bar.SetMessageTeamChallengeResult(message as MessageTeamChallengeResultProxy);
		} else if (message is MessageTeamRequestProxy) {
			MessageTeamRequestBar bar = Instantiate(messageTeamRequestBarPrefab);
			bar.transform.SetParent(messagesContainer, false);
			bar.SetMessageTeamRequest(message as MessageTeamRequestProxy);
		} else if (message is MessageRequestEntityProxy) {
			MessageRequestEntityBar bar = Instantiate(messageRequestEntityBarPrefab);
			bar.transform.SetParent(messagesContainer, false);
			bar.SetMessageRequestEntity(message as MessageRequestEntityProxy);
		}
	}

	/// <summary>
	/// The first bar with that message id is returned, or null when none is found.
	/// </summary>
	private MessageTeamRequestBar FindTeamRequestBar(int messageID) {
		foreach (MessageTeamRequestBar bar in messagesContainer.GetComponentsInChildren<MessageTeamRequestBar>())
			if (bar.GetMessageTeamRequest().GetMessage().GetID() == messageID) return bar;
		return null;
	}

	private bool IsChatShown() {
		// activeInHierarchy makes a hidden parent count as hidden; a missing panel counts as
		// hidden too.
		return teamChatPannel != null && teamChatPannel.gameObject.activeInHierarchy;
	}

	private bool IsAtBottom() {
		// Position 0 is the bottom; the 0.01 margin still counts a view scrolled just short of it.
		return scrollRect.verticalNormalizedPosition <= 0.01f;
	}

	private void MarkMessagesSeen() {
		unreadsCount = 0;
		UpdateUnreadBadge();
		// Nothing is sent until at least one message id has been received.
		if (lastMessageID > 0 && SocialBehaviour.instance != null) SocialBehaviour.instance.SendLastMessageIDSeen(lastMessageID);
	}

	private void UpdateUnreadBadge() {
		if (unreadBadge == null) return;
		unreadBadge.SetActive(unreadsCount > 0);
		// The count text is optional; without one, only the badge visibility changes.
		Text count = unreadBadge.GetComponentInChildren<Text>();
		if (count != null) count.text = unreadsCount.ToString();
	}

	private IEnumerator ScrollDownNextFrame() {
		// Waiting one frame lets the layout include the bars added this frame.
		yield return null;
		scrollRect.verticalNormalizedPosition = 0;
	}
}
