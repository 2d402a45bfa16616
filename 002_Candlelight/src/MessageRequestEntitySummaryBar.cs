/*
 * Summary row for an entity request that lists each giver, the entity icon, sender, team, progress
 * and elapsed time. SetMessageRequestEntity builds everything once and keeps the team ID for the
 * "show team" popup action. The shared static format strings are loaded by the first Start that
 * finds them empty. Update then rebuilds the elapsed-time text each frame from the stored UTC
 * date.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

public class MessageRequestEntitySummaryBar : MonoBehaviour {
	public Text sourcePlayerNameText;
	public Text sourcePlayerTeamNameText;
	public Text timeText;
	public RectTransform giversContainer;
	public Image progressBarImg;
	public Text progressBarText;
	public MessageRequestEntityGiverBar giverBarPrefab;
	public Image playerRankImg;
	public AsyncImage entityIconAsyncImage;

	private DateTime messageDate;
	/// <summary>
	/// Stays 0 unless the signature carries a team, and ShowPopupInteraction opens this team.
	/// </summary>
	private int teamID;

	/// <summary>
	/// These strings are shared by all instances and filled once by Start.
	/// </summary>
	public static string TR_TIME_D = string.Empty;
	public static string TR_TIME_H = string.Empty;
	public static string TR_TIME_M = string.Empty;
	public static string TR_TIME_FRMT = string.Empty;
	
	public void SetMessageRequestEntity(MessageRequestEntityProxy messageRequestEntityProxy) {
		if (messageRequestEntityProxy.GetGivers() != null) {
			// Adds one giver bar per giver, with no clearing, so calling this twice duplicates the
			// list.
			foreach (RequestEntityGiver giver in messageRequestEntityProxy.GetGivers()) {
				MessageRequestEntityGiverBar giverSummary = Instantiate(giverBarPrefab);
				giverSummary.transform.SetParent(giversContainer, false);
				giverSummary.SetRequestEntityGiver(giver);
			}
		}
		FragmentDatas.SetImage(entityIconAsyncImage, messageRequestEntityProxy.GetRequestEntity().GetEntityID());

		MessageSignaturePlayer signature = messageRequestEntityProxy.GetSignature() as MessageSignaturePlayer;
		if (signature != null) {
			sourcePlayerNameText.text = signature.GetPlayerName();

			MessageSignaturePlayerWithTeam signatureTeam = signature as MessageSignaturePlayerWithTeam;
			if (signatureTeam != null) {
				sourcePlayerTeamNameText.text = signatureTeam.GetTeamName();
				teamID = signatureTeam.GetTeamID();
			}
		}

		// The message date is read as seconds since the Unix epoch and compared later against
		// DateTime.UtcNow.
		DateTime datetime = new DateTime (1970, 1, 1, 0, 0, 0, 0);
		messageDate = datetime.AddSeconds(messageRequestEntityProxy.GetMessage().GetDate());

		// Not clamped, so over-fulfilled requests give a fraction above 1, which an Image fill
		// clamps on display.
		progressBarImg.fillAmount = (float)messageRequestEntityProxy.GetRequestEntity().GetAmountReceived()
			/ (float)messageRequestEntityProxy.GetRequestEntity().GetAmountExpected();
		progressBarText.text = messageRequestEntityProxy.GetRequestEntity().GetAmountReceived()
			+ "/" + messageRequestEntityProxy.GetRequestEntity().GetAmountExpected();
	}

	public void ShowPopupInteraction()
	{
		if (sourcePlayerTeamNameText != null)
		{
			SocialPopup.instance.SetTitle(sourcePlayerTeamNameText.text);
		}
		SocialPopup.instance.AddAction(TextManager.Tr("_SOCIAL_ACTION_SHOW_TEAM", "Show team"), () =>
		                                    {
			LaunchMenu.get_Instance().OpenPanel(LaunchMenu.SOCIAL_PANEL);
			SocialMenu.get_Instance().SetCurrentOpenPanel(SocialMenu.VIEW_TEAM_INFO);
			TeamWindow.instance.searchTab.toggle.isOn = false;
			TeamWindow.instance.infoPanel.ShowTeamInfoObjectively(teamID);
			TeamWindow.instance.Show();
		});
		
		SocialPopup.instance.ShowPopup(1);
	}

	private void Update()
	{
		// Seconds are ignored and zero parts are skipped: 1 day 2 h 5 min becomes "1d2h5m ago"
		// with the default strings, and exactly 1 h becomes "1h ago". One minute or less shows
		// nothing.
		TimeSpan timespan = DateTime.UtcNow - messageDate;
		if (timespan.TotalMinutes > 1)
		{
			string timeInFormat = string.Empty;
			if (timespan.Days != 0)
			{
				timeInFormat += timespan.Days + TR_TIME_D;
			}
			if (timespan.Hours != 0)
			{
				timeInFormat += timespan.Hours + TR_TIME_H;
			}
			if (timespan.Minutes != 0)
			{
				timeInFormat += timespan.Minutes + TR_TIME_M;
			}

			timeText.text = string.Format(TR_TIME_FRMT, timeInFormat);
		}
		else
		{
			timeText.text = string.Empty;
		}
	}

	private void Start()
	{
		// An empty format string marks the translations as not loaded yet.
		if (TR_TIME_FRMT.Length <= 0)
		{
			TR_TIME_D = TextManager.Tr("_TIME_D", "d");
			TR_TIME_H = TextManager.Tr("_TIME_H", "h");
			TR_TIME_M = TextManager.Tr("_TIME_M", "m");
			TR_TIME_FRMT = TextManager.Tr("_TIME_FRMT", "{0} ago");
		}
	}
}
