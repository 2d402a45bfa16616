/*
 * Builds a full filter panel with ex, level, guild, race and class toggles, and writes their state
 * into its own GlobalCardFilter. UpdateFilter reads every toggle, updates the filter, and enables
 * the reset button only if some criterion is active. It then notifies the registered listeners.
 * ResetFilter turns every toggle off while updates are blocked, then resets the filter and
 * refreshes the icon panel. Each guild, race or class toggle is a clone of a hidden template, made
 * by DuplicateObject.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class PanelCardFilter : MonoBehaviour {

    public Toggle       showFilterButton;
    public Toggle       exToggle;
    public Toggle       level1Toggle;
    public Toggle       level2Toggle;
    public Toggle       level3Toggle;
    public Toggle       prefabGuildToggleButton;
    public Toggle       prefabRaceToggleButton;
    public Toggle       prefabClassToggleButton;
    public Button       resetFilterButton;

    /// <summary>
    /// The guild and class containers are taken from the template toggles' parents in Awake. Clones
    /// share those parents, so ResetFilter finds them there.
    /// </summary>
    private Transform       guildToggleContainer;
    private Transform       raceToggleContainer;
    private Transform       classToggleContainer;
    public GridLayoutGroup raceGridLayout;

    private bool        lockUpdate = false;

    private Dictionary<GuildData, Toggle>   guildFilterToggles = new Dictionary<GuildData, Toggle>();
    private Dictionary<RaceData, Toggle>    raceFilterToggles = new Dictionary<RaceData, Toggle>();
    private Dictionary<ClassData, Toggle>   classFilterToggles = new Dictionary<ClassData, Toggle>();
    private List<PanelCardFilterListener>   listeners = new List<PanelCardFilterListener>();
    /// <summary>
    /// This panel owns this filter instance and hands it out through GetCardFilter.
    /// </summary>
    private GlobalCardFilter                filter = new GlobalCardFilter();
	
	/// <summary>
	/// The race template is moved under raceGridLayout before any clones exist, so race clones are
	/// created inside that grid.
	/// </summary>
	void Awake ()
    {
        prefabGuildToggleButton.gameObject.SetActive(false);
        prefabRaceToggleButton.gameObject.SetActive(false);
        prefabClassToggleButton.gameObject.SetActive(false);

        guildToggleContainer = prefabGuildToggleButton.transform.parent;

        prefabRaceToggleButton.transform.SetParent(raceGridLayout.transform);

        classToggleContainer = prefabClassToggleButton.transform.parent;
    }

    public GlobalCardFilter GetCardFilter()
    {
        return filter;
    }

    public void AddFilterListener(PanelCardFilterListener listener)
    {
        listeners.Add(listener);
    }

    public void RemoveFilterListener(PanelCardFilterListener listener)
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

    /// <summary>
    /// The reset button starts disabled, and any active criterion below turns it back on.
    /// </summary>
    public void UpdateFilter()
    {
        if (lockUpdate)
            return;
        resetFilterButton.interactable = false;
        filter.setExOnly(exToggle.isOn);
        if (exToggle.isOn)
            resetFilterButton.interactable = true;

        // No level chosen means all levels pass. Example: only level 2 on gives (false, true,
        // false).
        if (!level1Toggle.isOn && !level2Toggle.isOn && !level3Toggle.isOn)
            filter.SetLevelInclusion(true, true, true);
        else
        {
            filter.SetLevelInclusion(level1Toggle.isOn, level2Toggle.isOn, level3Toggle.isOn);
            resetFilterButton.interactable = true;
        }
        bool guildEmpty = true;
        bool raceEmpty = true;
        bool classEmpty = true;

        foreach (var item in guildFilterToggles)
        {
            filter.SetGuildInclusion(item.Key.GetID(), item.Value.isOn);
            if (item.Value.isOn)
            {
                guildEmpty = false;
                resetFilterButton.interactable = true;
            }
        }
        foreach (var item in raceFilterToggles)
        {
            filter.SetRaceInclusion(item.Key.GetID(), item.Value.isOn);
            if (item.Value.isOn)
            {
                raceEmpty = false;
                resetFilterButton.interactable = true;
            }
        }
        foreach (var item in classFilterToggles)
        {
            filter.SetClassInclusion(item.Key.GetID(), item.Value.isOn);
            if (item.Value.isOn)
            {
                classEmpty = false;
                resetFilterButton.interactable = true;
            }
        }
        // A group with no toggle on is reset instead of left with everything excluded, so an empty
        // selection shows all cards.
        if (guildEmpty)
            filter.ResetGuildFilter();
        if (raceEmpty)
            filter.ResetRaceFilter();
        if (classEmpty)
            filter.ResetClassFilter();

        // Listeners run after the filter is fully updated, so they see the final state.
        foreach (var listener in listeners)
        {
            listener.OnFilterUpdated();
        }
    }

    public void AddGuildToFilter(GuildData guildData)
    {
        GameObject duplicate = DuplicateObject(prefabGuildToggleButton.gameObject);
        guildFilterToggles.Add(guildData, duplicate.GetComponent<Toggle>());
        duplicate.GetComponent<GuildFilterButton>().SetGuild(guildData);
    }

    public void AddRaceToFilter(RaceData raceData)
    {
        GameObject duplicate = DuplicateObject(prefabRaceToggleButton.gameObject);
        raceFilterToggles.Add(raceData, duplicate.GetComponent<Toggle>());
        duplicate.GetComponent<RaceFilterButton>().SetRace(raceData);
    }

    public void AddClassToFilter(ClassData classData)
    {
        GameObject duplicate = DuplicateObject(prefabClassToggleButton.gameObject);
        classFilterToggles.Add(classData, duplicate.GetComponent<Toggle>());
        duplicate.GetComponent<ClassFilterButton>().setClass(classData);
    }

    /// <summary>
    /// The clone copies the template's inactive state, so it is activated before being placed
    /// beside the template with the same local position and scale.
    /// </summary>
    GameObject DuplicateObject(GameObject prefabToDuplicate)
    {
        GameObject duplicate = GameObject.Instantiate(prefabToDuplicate);
        duplicate.SetActive(true);
        duplicate.transform.SetParent(prefabToDuplicate.transform.parent);
        duplicate.transform.localPosition = prefabToDuplicate.transform.localPosition;
        duplicate.transform.localScale = prefabToDuplicate.transform.localScale;
        return duplicate;
    }

    /// <summary>
    /// While lockUpdate is set, any UpdateFilter call made as the toggles switch off returns at
    /// once, so the filter is not rebuilt once per toggle.
    /// </summary>
    public void ResetFilter()
    {
        lockUpdate = true;
        exToggle.isOn = false;
        level1Toggle.isOn = false;
        level2Toggle.isOn = false;
        level3Toggle.isOn = false;

        // GetComponentsInChildren without an argument returns only active toggles, so the hidden
        // templates are skipped.
        foreach (var filterButton in guildToggleContainer.GetComponentsInChildren<Toggle>())
        {
            filterButton.isOn = false;
        }
        foreach (var filterButton in raceGridLayout.GetComponentsInChildren<Toggle>())
        {
            filterButton.isOn = false;
        }
        foreach (var filterButton in classToggleContainer.GetComponentsInChildren<Toggle>())
        {
            filterButton.isOn = false;
        }
        lockUpdate = false;
        resetFilterButton.interactable = false;
        // The filter is reset after the toggles are cleared, and the icons are refreshed last so
        // they use the reset filter.
        filter.ResetFilter();
        Pokedex.GetInstance().panelCardIcons.RefreshIcons();
    }
}
