/*
 * Row for a team invitation with Accept and Reject buttons. SetMessage adds the team name and
 * draws the state through UpdateUI. Each button opens a blocking popup and calls TeamGateway. On
 * success the invitation's state string is updated locally and UpdateUI runs again, and the popup
 * closes whatever the outcome. UpdateUI maps "accepted", "rejected" and other states to labels and
 * button visibility.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageTeamInvitationBar : MessageBar
{
    public Text teamNameText;
    public Text titleText;
    public Text resultText;
    public Button acceptButton;
    public Button rejectButton;

    public MessageTeamInvitationProxy GetMessageTeamInvitation()
    {
        return GetMessage() as MessageTeamInvitationProxy;
    }

    public override void SetMessage(MessageProxy message)
    {
        base.SetMessage(message);
        // Without a team signature the team name label is left unchanged.
        if (message.GetSignature() is MessageSignaturePlayerWithTeam)
        {
            teamNameText.text = (message.GetSignature() as MessageSignaturePlayerWithTeam).GetTeamName();
        }
        UpdateUI();
    }

    public void OnAcceptButtonClick()
    {
        PopupBlockAlert popup = PopupBlockAlert.Show("Accepting invitation", string.Empty, false);
        TeamGateway.AccepteTeamInvitation(GetMessageTeamInvitation().GetMessageTeamInvitation().GetTeamInvitationID(), (success, errors, team, member) =>
        {
            if (success)
            {
                // Stores the new state locally so UpdateUI can hide the buttons without a reload.
                GetMessageTeamInvitation().GetMessageTeamInvitation().SetState("accepted");
                UpdateUI();
                // Passes the returned team and membership to the player's social state.
                SocialPlayer.instance.RefreshTeam(team, member);
            }
            // Closed on both success and failure, so the popup never blocks the screen after a
            // reply.
            popup.Close();
        });
    }

    public void OnRejectButtonClick()
    {
        PopupBlockAlert popup = PopupBlockAlert.Show("Rejecting invitation", string.Empty, false);
        TeamGateway.RejectTeamInvitation(GetMessageTeamInvitation().GetMessageTeamInvitation().GetTeamInvitationID(), (success, errors) =>
        {
            if (success)
            {
                GetMessageTeamInvitation().GetMessageTeamInvitation().SetState("rejected");
                UpdateUI();
            }

            popup.Close();
        });
    }

    private void UpdateUI()
    {
        MessageTeamInvitationProxy messageTeamInvitationProxy = GetMessageTeamInvitation();
        // Any state other than "accepted" or "rejected" is pending. It is shown as "Canceled" when
        // the invitation itself no longer exists.
        if (messageTeamInvitationProxy.GetMessageTeamInvitation().GetState().Equals("accepted"))
        {
            titleText.text = "Team invitation";
            resultText.text = "Accepted";
            resultText.gameObject.SetActive(true);
            acceptButton.gameObject.SetActive(false);
            rejectButton.gameObject.SetActive(false);
        }
        else if (messageTeamInvitationProxy.GetMessageTeamInvitation().GetState().Equals("rejected"))
        {
            titleText.text = "Team invitation";
            resultText.text = "Rejected";
            resultText.gameObject.SetActive(true);
            acceptButton.gameObject.SetActive(false);
            rejectButton.gameObject.SetActive(false);
        }
        else
        {
            if (messageTeamInvitationProxy.GetTeamInvitation() != null)
            {
                titleText.text = "Accept the invitation ?";
                resultText.gameObject.SetActive(false);
                acceptButton.interactable = true;
                rejectButton.interactable = true;
            }
            else
            {
                ///Team Invitation No more exists
                titleText.text = "Team invitation";
                resultText.text = "Canceled";
                resultText.gameObject.SetActive(true);
                acceptButton.gameObject.SetActive(false);
                rejectButton.gameObject.SetActive(false);
            }
        }
    }
}
