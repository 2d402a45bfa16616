/*
 * Leaderboard window, registered as the static instance in Awake. Hiding it clears the top teams
 * cache and hides that panel, so the list is fetched again the next time the panel is shown.
 */
using UnityEngine;


public class TopWindow : SocialWindow {

	public SocialWindowTab teamsTab;
	public SocialWindowTab playersTab;
	
	public TopTeamsPanel topTeamsPanel;
	
	private static TopWindow _instance;
	
	public static TopWindow instance
	{
		get
		{
			return _instance;
		}
	}
	
	void Awake() {
		_instance = this;

		HideAllPanels();
	}

	public override void Show ()
	{
		bool wasVisible = IsVisible ();

		base.Show ();
		
		MessageWindow.instance.Hide ();
	}

	public override void Hide() {
		base.Hide ();

		topTeamsPanel.ResetCache ();
		topTeamsPanel.Hide ();
	}
}
