/*
 * Base component for one inbox row that shows a MessageProxy's sender, team and elapsed time.
 * Subclasses call SetMessage, which fills the sender fields from the signature and then runs
 * Update once, so the time label is right at once. After that, Unity's per-frame Update keeps the
 * "time ago" text current. ShowPopupInteraction builds a social popup for messages signed by a
 * player with a team.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

public abstract class MessageBar : MonoBehaviour
{
	public HyperText sourcePlayerNameText;
	public Text sourcePlayerTeamNameText;
	public Text timeText;
	public Image playerRankImg;

	private MessageProxy message;
	/// <summary>
	/// When greater than zero, this replaces the message's own date as the time source in
	/// UpdateMessageBar; subclasses must set it before calling SetMessage.
	/// </summary>
	protected int messageTime;

	public MessageProxy GetMessage()
	{
		return message;
	}

	public virtual void SetMessage(MessageProxy message)
	{
		this.message = message;

		// The name is cleared first, so a message without a player signature shows no name.
		sourcePlayerNameText.text = string.Empty;
		if (message.GetSignature() is MessageSignaturePlayer)
		{
			MessageSignaturePlayer signature = message.GetSignature() as MessageSignaturePlayer;
			sourcePlayerNameText.text = signature.GetPlayerName();

			if (sourcePlayerTeamNameText != null)
			{
				sourcePlayerTeamNameText.text = string.Empty;
			}

			if (signature is MessageSignaturePlayerWithTeam && sourcePlayerTeamNameText != null)
			{
				MessageSignaturePlayerWithTeam signatureWithTeam = signature as MessageSignaturePlayerWithTeam;
				sourcePlayerTeamNameText.text = signatureWithTeam.GetTeamName();
			}

			if (playerRankImg != null)
			{
				playerRankImg.sprite = null;
			}
		}
		// Fills the time label immediately instead of waiting for the next frame.
		Update();
	}

	public void ShowPopupInteraction()
	{
		MessageSignaturePlayer signaturePlayer = message.GetSignature() as MessageSignaturePlayer;
		if (signaturePlayer != null)
		{
			SocialPopup.instance.SetTitle(signaturePlayer.GetPlayerName());
		}

		// The popup is shown only if an action was added, which happens only for a signature that
		// carries a team.
		bool popupMadeUp = false;

		MessageSignaturePlayerWithTeam signature = message.GetSignature() as MessageSignaturePlayerWithTeam;
		if (signature != null)
		{
			SocialPopup.instance.AddAction("Show Team", () =>
			{
				LaunchMenu.get_Instance().OpenPanel(LaunchMenu.SOCIAL_PANEL);
				SocialMenu.get_Instance().SetCurrentOpenPanel(SocialMenu.VIEW_TEAM_INFO);
				TeamWindow.instance.searchTab.toggle.isOn = false;
				TeamWindow.instance.infoPanel.ShowTeamInfoObjectively(signature.GetTeamID());
				TeamWindow.instance.Show();
			});
			popupMadeUp = true;
		}

		if (popupMadeUp)
		{
			SocialPopup.instance.ShowPopup(1);
		}
	}

	public void UpdateMessageBar()
	{
		if (message == null)
		{
			return;
		}
		string timeAgo = TimeUI.GetTimeAgoText(messageTime > 0 ? messageTime : message.GetMessage().GetDate());
		// The text is assigned only when it changes.
		if (this.timeText.text != timeAgo)
		{
			this.timeText.text = timeAgo;
		}
	}

	private void Update()
	{
		UpdateMessageBar();
	}
}
