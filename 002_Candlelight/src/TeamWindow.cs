/*
 * Team social window, registered as the static instance in Awake. Start listens for player event
 * flags and waits for the social player to load. It then shows the info and search tabs for a
 * player in a team, or the create and search tabs otherwise. ShowWithMyTeam opens the window on
 * the player's own team, and Hide drops the info panel's cache.
 */
using UnityEngine;
using System.Collections;


public class TeamWindow : SocialWindow {

	public SocialWindowTab infoTab;
	public SocialWindowTab searchTab;
	public SocialWindowTab createTab;
	public SocialWindowTab favoritesTab;
	
	public TeamInfoPanel infoPanel;
	public SearchTeamPanel searchPanel;
	public CreateTeamPanel createPanel;
	public ModifyTeamPanel modifyPanel;
	public FavorsPanel favoritesPanel;

	public Sprite defaultTeamIcon;

	private static TeamWindow _instance;

	public static TeamWindow instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake() {
		_instance = this;

		HideAllPanels();
		HideAllTabs ();
	}

	/// <summary>
	/// Passes the social player's flag changes on to the window's private handler.
	/// </summary>
	private class InternalPlayerFlagsListener : ISocialEventFlagChangeListener {

		private TeamWindow window;

		public InternalPlayerFlagsListener(TeamWindow teamWindow) {
			window = teamWindow;
		}
		public void OnEventFlagChange (SocialPlayer.EventFlag flagUp)
		{
			window.OnEventFlagChange(flagUp);
		}
	}

	private InternalPlayerFlagsListener playerFlagEventListener;

	IEnumerator Start() {

		playerFlagEventListener = new InternalPlayerFlagsListener(this);

		SocialPlayer.instance.AddEventFlagChangeListener(playerFlagEventListener);

		// Checks once per frame until loading is done, because the choice of tabs depends on
		// whether the player has a team.
		while (SocialPlayer.instance.GetState () != SocialPlayerState.Loaded)
			yield return 0;

		if (SocialPlayer.instance.GetPlayerTeam() != null) {
			infoTab.Show ();
			searchTab.Show ();
			infoTab.Select();
		} else {
			createTab.Show ();
			searchTab.Show ();
			searchTab.Select();
		}
		
		SocialMenu.get_Instance().DefaultViewTeam();
		
	}
	
	private void OnEventFlagChange(SocialPlayer.EventFlag flagUp) {
		// Only the team event flag causes a reaction; the info panel updates its team event
		// display.
		if(flagUp == SocialPlayer.EventFlag.EventTeam) {
			infoPanel.UpdateEventTeam();
		}
	}

	public void ToggleVisibleWithMyTeam() {

		if (IsVisible()) {
			Hide ();
		} else {
			ShowWithMyTeam ();
		}

	}

	public void ShowWithMyTeam() {


		// Read before base.Show, so a tab is picked only when the window was closed and the user's
		// current tab stays put when it was already open.
		bool wasVisible = IsVisible ();

		MessageWindow.instance.Hide ();

		base.Show ();

		if (!wasVisible) {

			if(SocialPlayer.instance.GetPlayerMember() == null) {
				searchTab.Select ();
			}
			else {
				infoTab.Select ();
			}

		}

		infoPanel.ShowMyTeam ();



	}

	public override void Show() {
		MessageWindow.instance.Hide ();
		base.Show ();
	}

	public override void Hide() {
		base.Hide ();
		// Dropping the cache makes the next opening load the team info again.
		infoPanel.ResetCache ();
	}
}
