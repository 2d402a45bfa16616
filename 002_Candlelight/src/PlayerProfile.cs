/*
 * Shows the player's team score in a UI text and rewrites it only when the value changes. The
 * Start coroutine waits one frame at a time until App reports Loaded, then registers the singleton
 * and enables Update. Before that, Update does nothing and get_Instance returns null.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerProfile : MonoBehaviour {

	public Text playerNicknameMainMenu;
	public Text txtPlayerScore;
	public Image rankPlayerBadge;
	
	public Text txtTeamScore;
	public Image rankTeamBadge;
	
	private bool isStarted = false;
	
	private static PlayerProfile instance;
	
	IEnumerator Start ()
	{		
		while(App.instance.GetState() != AppState.Loaded)
		{
			yield return 0;
		}
		
		instance = this;
		previousTeamScore = -1;
		this.isStarted = true;
	}
	
	void Awake ()
	{
		
	}

	/// <summary>
	/// -1 stands for "nothing shown yet", so the first score read, for example 0, differs from it
	/// and is written.
	/// </summary>
	private int previousTeamScore = -1;//Used to determine whether it is necessary to update

	void Update () 
	{
		if(!this.isStarted)
		{
			return;
		}

		// With no team, the text keeps whatever it last showed.
		if(SocialPlayer.instance.GetPlayerTeam() != null)
		{
			int teamScore = SocialPlayer.instance.GetPlayerTeam().GetScore();
			if(teamScore != previousTeamScore)
			{
				txtTeamScore.text = ""+teamScore;
				previousTeamScore = teamScore;
			}
		}
	}

	public static PlayerProfile get_Instance()
	{
		return instance;
	}
}
