/*
 * Top filter bar holding the guild, race and class preview containers that the category panels
 * draw into, plus a "more" toggle whose state shows or hides the card grid. The category click
 * handlers turn that toggle on only when it is off and the category has nothing selected yet.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PanelSelectFilterButton : MonoBehaviour {
	public Toggle showSelectFilterButton;
	public Transform guildSelectedContainer;
	public Transform raceSelectedContainer;
	public Transform classSelectedContainer;
	private bool lockUpdate = false;
	public Transform panelMore;



	private List<PanelSelectFilterButtonListener> listeners = new List<PanelSelectFilterButtonListener>();

	// Use this for initialization
	void Awake () {
	}

	public void AddFilterListener(PanelSelectFilterButtonListener listener) {
		this.listeners.Add(listener);
	}
	
	public void RemoveFilterListener(PanelSelectFilterButtonListener listener){
		this.listeners.Remove(listener);
	}
	
	public void ExpandFilter(){
		this.gameObject.SetActive(true);
	}
	
	public void CollapseFilter(){
		this.gameObject.SetActive(false);
	}

	public void UpdateFilter(bool isOn){
		changeButtonTexture( isOn);
		// Expanded filters hide the card grid, and collapsing shows it again.
		if (isOn) {
			Pokedex.GetInstance().panelCardIcons.HideGrid();
		}else{
			Pokedex.GetInstance().panelCardIcons.ShowGrid();
		}
		
		
		Pokedex.GetInstance().panelCardOtherFilter.UpdateGraphic();
	}

	public void UpdateFilter2(){
		// Listeners are notified only while lockUpdate is false.
		if (this.lockUpdate) {
			return;
		}
		
		foreach (PanelSelectFilterButtonListener listener in this.listeners) {
			listener.OnFilterUpdated();
		}
	}
	public void changeButtonTexture(bool isOn){
		if (isOn) {
			// The label arrow points up while expanded and down while collapsed.
			panelMore.GetComponentInChildren<Text>().text = "^";
		} else {
			panelMore.GetComponentInChildren<Text>().text = "v";
		}

	}

	public void onClickGuild(){
		// Nothing happens if the panel is already open or a guild is already chosen; onClickClass
		// and onClickRace follow the same rule.
		if (panelMore.gameObject.GetComponentInChildren<Toggle>().isOn) {
			return;
		}
		if (Pokedex.GetInstance().panelCardGuildFilter.isSelected()) {
			return;
		}
		 panelMore.gameObject.GetComponentInChildren<Toggle>().isOn = true;
	}

	public void onClickClass(){
		if (panelMore.gameObject.GetComponentInChildren<Toggle>().isOn) {
			return;
		}
		if (Pokedex.GetInstance().panelCardClassFilter.isSelected()) {
			return;
		}
		panelMore.gameObject.GetComponentInChildren<Toggle>().isOn = true;
	}

	public void onClickRace(){
		if (panelMore.gameObject.GetComponentInChildren<Toggle>().isOn) {
			return;
		}
		if (Pokedex.GetInstance().panelCardRaceFilter.isSelected()) {
			return;
		}
		panelMore.gameObject.GetComponentInChildren<Toggle>().isOn = true;
	}
}
