/*
 * Row for a request to join the player's team. It shows its state as "accepted by" or "rejected
 * by" the member who acted, as pending, or as canceled. While pending, only members whose role
 * power is at least 127 can press the buttons. The buttons forward the request ID to
 * SocialBehaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

public class MessageTeamRequestBar : MessageBar
{
    public HyperText titleText;
    public HyperText messagetext;
    public Button acceptButton;
    public Button rejectButton;

    /// <summary>
    /// Holds the same object as the base class's message, typed as the team-request proxy.
    /// </summary>
    private MessageTeamRequestProxy message;

    public MessageTeamRequestProxy GetMessageTeamRequest()
    {
        return GetMessage() as MessageTeamRequestProxy;
    }

    public void SetMessageTeamRequest(MessageTeamRequestProxy message)
    {
        SetMessage(message);
        this.message = message;
        if (message.GetMessageTeamRequest().GetState().Equals("accepted"))
        {
            titleText.text = string.Format(TextManager.Tr("_FRMT_ACCEPTED_BY", "Accepted by {0}"), message.GetMessageTeamRequest().GetActorMemberName());
            acceptButton.gameObject.SetActive(false);
            rejectButton.gameObject.SetActive(false);
        }
        else if (message.GetMessageTeamRequest().GetState().Equals("rejected"))
        {
            titleText.text = string.Format(TextManager.Tr("_FRMT_REJECTED_BY", "Rejected by {0}"), message.GetMessageTeamRequest().GetActorMemberName());
            acceptButton.gameObject.SetActive(false);
            rejectButton.gameObject.SetActive(false);
        }
        else
        {
            if (message.GetTeamRequest() != null)
            {
                titleText.text = TextManager.Tr("_PT_ACCEPT_REQUEST_QST", "Accept the request ?");
				// Role power 127 or more is needed to accept or reject.
				acceptButton.interactable = SocialPlayer.instance.GetPlayerMember().GetRole().GetPower() >= 127;
				rejectButton.interactable = SocialPlayer.instance.GetPlayerMember().GetRole().GetPower() >= 127;
            }
            else
            {
                // With no team request left, the buttons are hidden. This also keeps the click
                // handlers, which use GetTeamRequest, from being reached.
                titleText.text = TextManager.Tr("_PT_CANCELED", "Canceled");
                acceptButton.gameObject.SetActive(false);
                rejectButton.gameObject.SetActive(false);
            }
        }
        messagetext.text = message.GetMessageTeamRequest().GetMessageText();
    }

    public void OnAcceptButtonClick()
    {
        SocialBehaviour.instance.AcceptTeamRequest(message.GetTeamRequest().GetID());
    }

    public void OnRejectButtonClick()
    {
        SocialBehaviour.instance.RejectTeamRequest(message.GetTeamRequest().GetID());
    }
}
