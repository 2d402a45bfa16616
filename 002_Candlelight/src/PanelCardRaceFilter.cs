/*
 * Race filter panel that keeps one cloned toggle per race and writes their on/off states into the
 * shared card filter held by the Pokedex singleton. AddRaceToFilter builds the toggles from a
 * hidden prefab that Awake parks in the grid. UpdateGraphic pushes the toggle states into the
 * filter and sets the race preview image on the select-filter panel. UpdateSize fits the grid's
 * constraint count to the vertical space left in the main panel, resetFromPreview clears every
 * toggle and recomputes, and isSelected reports whether any race is on.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PanelCardRaceFilter : MonoBehaviour{
	public Toggle showRaceFilterButton;
	public Toggle prefabRaceToggleButton;
	public RectTransform mainPanel;
	public RectTransform fixePanel;
	public VerticalLayoutGroup parentBis;
	public RectTransform buttonReset;
	public Transform raceToggleContainer;
	public GridLayoutGroup raceGridLayout;
	private bool lockUpdate = false;
	/// <summary>
	/// Maps each race to its toggle; AddRaceToFilter adds entries, and UpdateGraphic and isSelected
	/// read them.
	/// </summary>
	private Dictionary<RaceData, Toggle> raceFilterToggles = new Dictionary<RaceData, Toggle>();
	private List<PanelCardRaceFilterListener> listeners = new List<PanelCardRaceFilterListener>();

	void Awake(){
		// The prefab stays hidden and serves as the clone source; moving it under the grid makes
		// DuplicateObject place each clone in the grid.
		prefabRaceToggleButton.gameObject.SetActive(false);
		prefabRaceToggleButton.transform.SetParent(raceGridLayout.transform);
	}

	public void AddFilterListener(PanelCardRaceFilterListener listener) {
		this.listeners.Add(listener);
	}
	
	public void RemoveFilterListener(PanelCardRaceFilterListener listener){
		this.listeners.Remove(listener);
	}

	public void ExpandFilter(){
		this.gameObject.SetActive(true);
	}
	
	public void CollapseFilter(){
		this.gameObject.SetActive(false);
	}

	public void UpdateFilter(){
		Pokedex.GetInstance().panelCardOtherFilter.UpdateGraphic();
	}

	public void UpdateGraphic(){
		if (this.lockUpdate) {
			return;
		}
		bool noneselected = true;
		// Every race's inclusion is set from its toggle, so the filter mirrors the whole toggle
		// set. When several toggles are on, the preview ends with the texture of the last one
		// enumerated.
		foreach (KeyValuePair<RaceData, Toggle> item in this.raceFilterToggles) {
			Pokedex.GetInstance().GetCardFilter().SetRaceInclusion(item.Key.GetID(), item.Value.isOn);
			if (item.Value.isOn) {
				noneselected = false;
				Pokedex.GetInstance().panelCardOtherFilter.resetFilterButton.interactable = true;
				
				RawImage rawImage = item.Value.GetComponentInChildren<Toggle>().GetComponentInChildren<RawImage>();
				Pokedex.GetInstance().panelSelectFilterButton.raceSelectedContainer.gameObject.GetComponent<RawImage>().texture = rawImage.texture;
				Color newCol =new Vector4(255,255,255,255);
				Pokedex.GetInstance().panelSelectFilterButton.raceSelectedContainer.gameObject.GetComponent<RawImage>().color =newCol;
			}
		}
		
		// With no race on, the preview is turned black and the race part of the filter is reset.
		if (noneselected) {
			Pokedex.GetInstance().panelSelectFilterButton.raceSelectedContainer.gameObject.GetComponent<RawImage>().color = Color.black;
			
			Pokedex.GetInstance().GetCardFilter().ResetRaceFilter();
			Pokedex.GetInstance().panelCardOtherFilter.UpdateGraphic();
		}
		
		Pokedex.GetInstance().GetCardFilter().countCards();
	}

	public void AddRaceToFilter(RaceData raceData){
		GameObject raceFilterButton = this.DuplicateObject(prefabRaceToggleButton.gameObject);
		// Dictionary.Add throws if the same race is added twice.
		raceFilterToggles.Add(raceData, raceFilterButton.GetComponent<Toggle>());
		raceFilterButton.GetComponent<RaceFilterButton>().SetRace(raceData);
	}

	private GameObject DuplicateObject(GameObject prefabToDuplicate){
		GameObject gObject = Instantiate(prefabToDuplicate);
		gObject.SetActive(true);
		// The clone takes the prefab's parent, local position and scale, so it lands in the grid
		// the same way the prefab does.
		gObject.transform.SetParent(prefabToDuplicate.transform.parent);
		gObject.transform.localPosition = prefabToDuplicate.transform.localPosition;
		gObject.transform.localScale = prefabToDuplicate.transform.localScale;

		return gObject;
	}

	public Transform GetRaceToggleContainer() {
		return this.raceToggleContainer;
	}
	
	//remove image
	public void ResetPreview(){
		Pokedex.GetInstance().panelSelectFilterButton.raceSelectedContainer.gameObject.GetComponent<RawImage>().color = Color.black;
	}
	
	public void UpdateSize(){
		// Example: a main height of 500, fixed panel 100, grid top padding 10, parent padding plus
		// spacing 20 and cell height 80 leave 290 after the first row. Each further row of 80 plus
		// spacing 10 fits while 90 < remaining, giving 4 rows with 20 left. The count stays 0 if
		// not even one row fits.
		int rowCount = 0;
		float parentHeight = mainPanel.rect.height;
		float heightLeft = parentHeight - fixePanel.rect.height;
		heightLeft -= raceGridLayout.padding.top;
		heightLeft -= parentBis.padding.top+parentBis.spacing;
		heightLeft -= raceGridLayout.cellSize.y;
		if (heightLeft>=0){
			rowCount = 1;
			while(raceGridLayout.cellSize.y + raceGridLayout.spacing.y < heightLeft){
				rowCount++;
				heightLeft -= raceGridLayout.cellSize.y + raceGridLayout.spacing.y;
			}
		}
		int countRace = Pokedex.GetInstance().GetCountRace();
		// Caps the count at the number of races.
		if (countRace<rowCount){
			rowCount=countRace;
		}
		
		raceGridLayout.constraintCount= rowCount;
	}
	
	public void resetFromPreview(){
		// Includes inactive toggles, so hidden ones are cleared too.
		Toggle[] toggles = Pokedex.GetInstance().panelCardRaceFilter.raceToggleContainer.gameObject.GetComponentsInChildren<Toggle>(true);
		foreach (Toggle toggle in toggles){
			toggle.isOn = false;
		}
		this.UpdateGraphic();
	}
	/// <summary>
	/// True when any race toggle is on; false when none is on or no race was added.
	/// </summary>
	public bool isSelected(){
		bool isSelected =false;
		foreach (KeyValuePair<RaceData, Toggle> item in this.raceFilterToggles) {
			if (item.Value.isOn) {
				isSelected =true;
			}
		}
		return isSelected;
	}
}
