/*
 * Row for a team challenge, showing the challenger, text, elapsed time and an Accept button. The
 * button is disabled for the player's own challenge and after a click, and its label switches to
 * "Waiting..". Update refreshes the time label every frame once a proxy is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageTeamChallengeBar : MonoBehaviour {
	public Text sourcePlayerNameText;
	public Text timeText;
	public Text messageText;
	public Button acceptButton;
	public Text acceptButtonText;
	public Image playerRankImg;

	private MessageTeamChallengeProxy messageTeamChallengeProxy;

	private void UpdateButtonText(bool _interactable)
	{
		acceptButtonText.text = _interactable ? TextManager.Tr("_PT_ACCEPT", "Accept") : TextManager.Tr("_PT_WAITING", "Waiting..");
	}
	
	public void SetMessageTeamChallenge(MessageTeamChallengeProxy messageTeamChallengeProxy) {
		this.messageTeamChallengeProxy = messageTeamChallengeProxy;
		sourcePlayerNameText.text = messageTeamChallengeProxy.GetOwnerPlayerName();
		messageText.text = messageTeamChallengeProxy.GetText();
	
		// A player cannot accept their own challenge.
		acceptButton.interactable = messageTeamChallengeProxy.GetOwnerPlayerID() != GameManager.instance.GetPlayerID();
		UpdateButtonText(acceptButton.interactable);
		
		// Fills the time label immediately.
		Update();
	}

	public void OnAcceptButtonClick() {
		SocialBehaviour.instance.AcceptChallenge(messageTeamChallengeProxy.GetOwnerPlayerID());
		// Disabled straight after sending so the challenge cannot be accepted twice from this row.
		this.acceptButton.interactable = false;
		UpdateButtonText(this.acceptButton.interactable);
	}

	public void ShowPopupInteraction() {
		
	}

	public MessageTeamChallengeProxy GetMessageTeamChallengeProxy(){
		return this.messageTeamChallengeProxy;
	}

	private void Update() {
		if (messageTeamChallengeProxy == null) {
			return;
		}
		string timeAgo = TimeUI.GetTimeAgoText(messageTeamChallengeProxy.GetTime());
		if (timeText.text != timeAgo) {
			timeText.text = timeAgo;
		}
	}
}
