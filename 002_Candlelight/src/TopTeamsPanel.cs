/*
 * Leaderboard panel that fetches the top teams once per cache cycle, sorts them by score and feeds
 * ranked rows to the scroll list. Update keeps a season countdown that blinks in the alert color
 * once the time left falls below the threshold.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class TopTeamsPanel : SocialWindowPanel {

	public FGScrollList scroller;

	public Text seasonCountdown;

	public Color seasonCountdownBaseColor;
	public Color seasonCountdownAlertColor;
	public int seasonCountdownAlertThreshold = 86400;

	public AnimationCurve seasonCountdownAlphaCurve;

	private bool cached;

	public bool IsCached() {
		return cached;
	}

	public void ResetCache() {
		cached = false;

		Clear();
	}

	private float timer;

	void Update() {
		int remainingTime = SeasonDatas.instance.end - App.GetServerTime();

		seasonCountdown.text = TimeUI.GetCountdownText(remainingTime,true);

		Color c = seasonCountdownBaseColor;
		if(remainingTime < seasonCountdownAlertThreshold) {
			c = seasonCountdownAlertColor;
			timer += Time.deltaTime;
			// Keeps timer between 0 and 1 so the alpha curve repeats every second: 1.3 becomes
			// 0.3.
			while(timer > 1) {
				timer -= 1;
			}

			c.a = seasonCountdownAlphaCurve.Evaluate(timer);
		}

		seasonCountdown.color = c;
	}

	public override void Show ()
	{
		base.Show ();

		UpdateTeamsList ();
	}

	public override void Hide ()
	{
		base.Hide ();

	}

	public void UpdateTeamsList() {
		if(SocialMenu.ENABLE_CACHING && cached) {
			return;
		}

		SocialBehaviour.instance.loadingPopup.SetActive (true);

		// Marked cached before the request returns, so repeated Show calls do not start a second
		// fetch; a failure clears the flag so the next Show tries again.
		cached = true;

		TeamGateway.FindsTopTeams (delegate(bool success, string error, Team[] teams) {
			if(success) {
				Clear();

				if(teams != null) {

					Array.Sort (teams, delegate(Team team1, Team team2) {
						if(team1.GetScore() == team2.GetScore ()) {
							return 0;
						}

						// Sorts by descending score, so with scores 50 and 80 the 80 comes first;
						// equal scores return 0 and keep no fixed order.
						return team1.GetScore() < team2.GetScore () ? 1 : -1;
					});


					ArrayList teamList = new ArrayList ();
					// Ranks start at 1, so rank i holds teams[i-1] from the sorted array.
					for (int i = 1; i <= teams.Length; i++) {
						System.Collections.Hashtable data = new System.Collections.Hashtable ();
						data ["rank"] = i;
						data ["team"] = teams [i-1];
						teamList.Add (data);
					}
					
					scroller.LoadData (teamList);
				}
			}
			else {
				Clear ();
				cached = false;
			}

			SocialBehaviour.instance.loadingPopup.SetActive (false);
		});
	}

	public void Clear() {
		scroller.LoadData (new ArrayList ());
		scroller.listScroller.ClearListIntem ();
	}
}
