/*
 * Collects search filters from the panel's widgets, sends them to TeamGateway.SearchTeams, and
 * fills the team scroll list with the results. The step buttons edit the filter labels as text.
 * StartSearch parses those labels back into integers, so each label must hold a plain integer when
 * a search starts. A loading popup covers the panel from the request until the callback returns,
 * and one flag limits how often the no-result alert appears.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SearchTeamPanel : SocialWindowPanel {
	public FGScrollList teamScrollList;
	public InputField teamNameInput;
	public Text teamOriginText;
	public Text memberMinText;
	public Text memberMaxText;
	public Text currencyMinText;

	public Toggle onlyMatchTeams;
	public Image onlyMatchTeamsBackground;
	public Sprite onlyMatchTeamsBackgroundYES;
	public Sprite onlyMatchTeamsBackgroundNO;
	public Text onlyMatchTeamsText;
	public Color[] onlyMatchTeamsTextYesNoColors;

	public GameObject onlyAvailableTeamBar;

	/// <summary>
	/// Searches once with the labels' starting values. The only-available bar is shown only when
	/// EredanPlayer.id is zero or more.
	/// </summary>
	void Start(){
		StartSearch ();
		onlyAvailableTeamBar.SetActive (EredanPlayer.id >= 0);
	}

	/// <summary>
	/// Restyles the toggle for its state. The colour array needs at least two entries: index 0 is
	/// used for on and index 1 for off.
	/// </summary>
	public void OnOnlyMatchTeamsChange(bool _isOn){
		onlyMatchTeamsBackground.sprite = _isOn? onlyMatchTeamsBackgroundYES : onlyMatchTeamsBackgroundNO;
		onlyMatchTeamsText.text = _isOn? TextManager.Tr("_OUI", "Yes") : TextManager.Tr("_NON", "No");
		onlyMatchTeamsText.color = _isOn? onlyMatchTeamsTextYesNoColors[0] : onlyMatchTeamsTextYesNoColors[1];
	}

	/// <summary>
	/// Starts true so that the first empty or failed search alerts. It then mutes repeats until a
	/// search returns teams. For example, the results empty, empty, three teams, empty alert on the
	/// first and fourth searches only.
	/// </summary>
	private bool successOnLastResearch = true;

	public void ShowNoTeamFound(){
		PopupAlert.Show (TextManager.Tr ("_PT_NO_TEAM_FOUND", "No team found"), TextManager.Tr ("_PT_TRY_ANOTHER_SEARCH_PARAMS", "Try using another parameters to perform the research."));
	}

	public void StartSearch () {
		SocialBehaviour.instance.loadingPopup.SetActive(true);

		string nameQuery = teamNameInput.text;
		string originQuery = teamOriginText.text;
		int memberMin = int.Parse(memberMinText.text);
		int memberMax= int.Parse(memberMaxText.text);
		int currencyMin= int.Parse(currencyMinText.text);
		bool matchOnlyInRange= onlyMatchTeams.isOn;

		// Re-applies the toggle's look, so the label and sprite match the value actually sent.
		OnOnlyMatchTeamsChange (matchOnlyInRange);

		TeamGateway.SearchTeams (nameQuery, originQuery, memberMin, memberMax, currencyMin, matchOnlyInRange, delegate(bool success, string error, Team[] teams) {
			if (success &&  teams != null) {
				
				// Each team goes under the key "team", which TeamBar.SetData reads back.
				ArrayList objectList = new ArrayList ();
				for (int i=0; i< teams.Length; i++) {
					Hashtable hashtable = new Hashtable ();
					hashtable.Add ("team", teams [i]);
					objectList.Add (hashtable);
				}
				teamScrollList.LoadData (objectList);
				// Jumps the list back to the top, since a ScrollRect normalized position of 1 is
				// the top.
				teamScrollList.listScroller.scrollRect.verticalNormalizedPosition = 1;

				if (teams.Length == 0) {
					if (successOnLastResearch){
						ShowNoTeamFound();
						successOnLastResearch = false;
					}
				} else {
					successOnLastResearch = true;
				}
					
			} else {
				// A failure or null result empties the list, so rows from an earlier search do not
				// remain.
				teamScrollList.LoadData (new ArrayList ());

				if (successOnLastResearch){
					ShowNoTeamFound();
					successOnLastResearch = false;
				}
			}

			// Runs on both branches, so the loading popup always closes once the callback fires.
			SocialBehaviour.instance.loadingPopup.SetActive(false);
		});
	}

	/// <summary>
	/// The member steppers keep their label between 1 and 50, moving one step per press.
	/// </summary>
	public void ReduceMemberMin(){
		int value = int.Parse (memberMinText.text);
		value--;
		value = Mathf.Max (value, 1);
		memberMinText.text = value.ToString ();
	}

	public void AugmentMemberMin(){
		int value = int.Parse (memberMinText.text);
		value++;
		value = Mathf.Min (value, 50);
		memberMinText.text = value.ToString ();
	}

	public void ReduceMemberMax(){
		int value = int.Parse (memberMaxText.text);
		value--;
		value = Mathf.Max (value, 1);
		memberMaxText.text = value.ToString ();
	}

	public void AugmentMemberMax(){
		int value = int.Parse (memberMaxText.text);
		value++;
		value = Mathf.Min (value, 50);
		memberMaxText.text = value.ToString ();
	}

	public void ReduceCurrencyMin(){
		int value = int.Parse (currencyMinText.text);
		value -= 500;
		value = Mathf.Max (value, 0);
		currencyMinText.text = value.ToString ();
	}

	/// <summary>
	/// The currency steppers move in steps of 500 within 0 to 50000. For example, 49800 goes to
	/// 50300 and is clamped to 50000.
	/// </summary>
	public void AugmentCurrencyMin(){
		int value = int.Parse (currencyMinText.text);
		value += 500;
		value = Mathf.Min (value, 50000);
		currencyMinText.text = value.ToString ();
	}
}
