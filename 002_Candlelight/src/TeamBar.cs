/*
 * Renders one row of the team search list and opens that team when the row is used. FGScrollList
 * hands each row a Hashtable whose "team" entry is a Team, as built by
 * SearchTeamPanel.StartSearch. SetTeam fills the labels. ShowTeam picks a join view or an info
 * view from the search tab's title text, which TeamInfoPanel sets to "Join" or "Search".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TeamBar : FGListItem {

	public Text teamNameText;
	public Text teamTypeText;
	public Text teamMemberCountText;
	public Image symbolImage;
	public Image teamRankImg; //Rank

	private Team team;

	public override void SetData (Hashtable objectData){
		base.SetData (objectData);
		SetTeam(objectData["team"] as Team);
	}

	public Team GetTeam(){
		return team;
	}

	public void SetTeam(Team team){
		this.team = team;
		teamNameText.text = team.GetName ();
		teamTypeText.text = team.GetTeamType();
		// Counts are shown out of 50, the same cap the member filter steppers use.
		teamMemberCountText.text = team.GetMembersCount().ToString() + "/50";

		symbolImage.sprite = LocalizationDatas.GetIcon (team.GetLocation());
	}
		
	public void ShowTeam(){
		// In join mode the info panel is cleared and hidden before the request, so the previous
		// team never shows. On failure it stays hidden, but the loading popup still closes.
		if (TeamWindow.instance.searchTab.titleText.text.Equals("Join")) {
			SocialBehaviour.instance.loadingPopup.SetActive(true);
			TeamWindow.instance.infoPanel.Clear();
			TeamWindow.instance.infoPanel.Hide();
			TeamGateway.FindTeamWithMembersByTeamID(this.team.GetID(), delegate(bool success, string[] errors, Team team, TeamMemberProxy[] members){
				if (success){
					TeamWindow.instance.infoPanel.Show();
					TeamWindow.instance.infoPanel.SetTeam(team, members);
					SocialMenu.get_Instance().SetCurrentOpenPanel(SocialMenu.JOIN_TEAM);
				}

				SocialBehaviour.instance.loadingPopup.SetActive(false);
			});
		} else {
			// Opening the player's own team selects MY_TEAM, and any other team selects
			// VIEW_TEAM_INFO. In both cases the panel loads the team by ID and the search tab's
			// toggle is switched off.
			if (SocialPlayer.instance.GetPlayerTeam() != null && SocialPlayer.instance.GetPlayerTeam().GetID() == this.team.GetID()) {
				SocialMenu.get_Instance().SetCurrentOpenPanel(SocialMenu.MY_TEAM);
			} else {
				SocialMenu.get_Instance().SetCurrentOpenPanel(SocialMenu.VIEW_TEAM_INFO);
			}
			TeamWindow.instance.infoPanel.ShowTeamInfoObjectively(this.team.GetID());
			TeamWindow.instance.searchTab.toggle.isOn = false;
		}
	}
}
