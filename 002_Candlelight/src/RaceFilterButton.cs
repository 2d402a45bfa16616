/*
 * Holds a race for a filter button and shows its aggregats icon, unless the race is null.
 */
using UnityEngine;

public class RaceFilterButton : MonoBehaviour {

	public AsyncImage raceImage;
	private RaceData race;
	
	public RaceData GetRace () {
		return race;
	}
	
	public void SetRace (RaceData race) {
		this.race = race;

		if(race != null)
			raceImage.SetImage ("aggregats", race.GetID () + ".png", 1, "png");
	}
}
