/*
 * Handles the ex and level toggles and pushes them into the shared card filter that Pokedex owns.
 * It also decides whether the reset button is enabled, looking at the guild, class and race panels
 * too. UpdateGraphic is where the listeners are notified and the cards are recounted, and the
 * other filter panels call it for that. ResetFilter clears the toggles on all panels, refreshes
 * once, blackens the previews and resets the shared filter last.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class PanelCardOtherFilter : MonoBehaviour {

    public Toggle exToggle;
    public Image exToggleIsON;
    public Image exToggleIsOFF;
    public Toggle level1Toggle;
    public Toggle level2Toggle;
    public Toggle level3Toggle;
    public Button resetFilterButton;

    private bool        lockUpdate = false;

    private List<PanelCardOtherFilterListener>   listeners = new List<PanelCardOtherFilterListener>();

    void Awake()
    {
    }

    public void AddFilterListener(PanelCardOtherFilterListener listener)
    {
        listeners.Add(listener);
    }

    public void RemoveFilterListener(PanelCardOtherFilterListener listener)
    {
        listeners.Remove(listener);
    }

    public void ExpandFilter()
    {
        gameObject.SetActive(true);
    }

    public void CollapseFilter()
    {
        gameObject.SetActive(false);
    }

    public void UpdateGraphic()
    {
        if (lockUpdate)
            return;
        // Disabled first, then re-enabled by any active criterion from this panel or the others.
        resetFilterButton.interactable = false;
        Pokedex.GetInstance().GetCardFilter().setExOnly(exToggle.isOn);
        if (exToggle.isOn)
        {
            resetFilterButton.interactable = true;
            exToggleIsON.gameObject.SetActive(true);
            exToggleIsOFF.gameObject.SetActive(false);
        }
        else
        {
            exToggleIsON.gameObject.SetActive(false);
            exToggleIsOFF.gameObject.SetActive(true);
        }

        // With no level chosen, every level is included. Otherwise only the chosen levels pass.
        if (!level1Toggle.isOn && !level2Toggle.isOn && !level3Toggle.isOn)
            Pokedex.GetInstance().GetCardFilter().SetLevelInclusion(true, true, true);
        else
        {
            Pokedex.GetInstance().GetCardFilter().SetLevelInclusion(level1Toggle.isOn, level2Toggle.isOn, level3Toggle.isOn);
            resetFilterButton.interactable = true;
        }

        // The reset button also stays enabled when another panel has a selection, even if this
        // panel has none.
        if(Pokedex.GetInstance().panelCardGuildFilter.isSelected())
            resetFilterButton.interactable = true;
        if (Pokedex.GetInstance().panelCardClassFilter.isSelected())
            resetFilterButton.interactable = true;
        if (Pokedex.GetInstance().panelCardRaceFilter.isSelected())
            resetFilterButton.interactable = true;
        foreach (var listener in listeners)
        {
            listener.OnFilterUpdated();
        }
        Pokedex.GetInstance().GetCardFilter().countCards();
    }

    public void ResetFilter()
    {
        // lockUpdate makes UpdateGraphic return early while the toggles are being switched off.
        lockUpdate = true;
        exToggle.isOn = false;
        level1Toggle.isOn = false;
        level2Toggle.isOn = false;
        level3Toggle.isOn = false;

        // The true argument includes inactive toggles, so toggles on collapsed panels are cleared
        // too.
        foreach (var filterButton in Pokedex.GetInstance().panelCardGuildFilter.guildToggleContainer.GetComponentsInChildren<Toggle>(true))
        {
            filterButton.isOn = false;
        }
        foreach (var filterButton in Pokedex.GetInstance().panelCardRaceFilter.raceToggleContainer.GetComponentsInChildren<Toggle>(true))
        {
            filterButton.isOn = false;
        }
        foreach (var filterButton in Pokedex.GetInstance().panelCardClassFilter.classToggleContainer.GetComponentsInChildren<Toggle>(true))
        {
            filterButton.isOn = false;
        }
        // The lock is lifted before UpdateGraphic so that this single call runs and notifies the
        // listeners.
        lockUpdate = false;
        UpdateGraphic();
        Pokedex.GetInstance().panelCardClassFilter.ResetPreview();
        Pokedex.GetInstance().panelCardGuildFilter.ResetPreview();
        Pokedex.GetInstance().panelCardRaceFilter.ResetPreview();
        resetFilterButton.interactable = false;
        // The shared filter is reset after the refresh and after the reset button is disabled.
        Pokedex.GetInstance().GetCardFilter().ResetFilter();
    }
}
