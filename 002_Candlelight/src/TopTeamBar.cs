/*
 * Leaderboard row for one team, filled from a table with an int "rank" and a Team; a click opens
 * that team's info.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopTeamBar : FGListItem {

	private int ID;
	
	public Text rankText;
	public Text teamNameText;
	public Text memberCountText;
	public Text scoreText;

	public Image teamRankImg;
	public Image teamLocation;
	public Image backgroundImage;

	public Sprite topTeamBackgroundSprite;

	public Color[] topTeamColors;
	
	public override void SetData(System.Collections.Hashtable objectData)
	{
		SetTeam((int) objectData["rank"],(Team) objectData["team"]);
	}

	public void SetTeam(int rank,Team team) {
		ID = team.GetID();
		rankText.text = rank.ToString()+".";
		teamNameText.text = team.GetName();
		// The member count is always shown against a fixed 50.
		memberCountText.text = team.GetMembersCount()+"/50";
		scoreText.text = team.GetScore().ToString();
		teamLocation.sprite = LocalizationDatas.GetIcon(team.GetLocation());

		// Ranks 1 to 3 get the top sprite and colors 0 to 2, and every other rank uses color 3, so
		// topTeamColors needs at least four entries.
		if (rank >= 1 && rank <= 3) {
			backgroundImage.sprite = topTeamBackgroundSprite;
			backgroundImage.color = topTeamColors[rank - 1];
		} else {
			backgroundImage.color = topTeamColors[3];
		}

	}

	public override void OnClick ()
	{
		TeamWindow.instance.Show ();
		TeamWindow.instance.infoPanel.ShowTeamInfoObjectively(ID);
		TopWindow.instance.topTeamsPanel.Hide(); 
	}
}
