/*
 * Shows the guild toggles and writes their state into the shared card filter that Pokedex owns. It
 * clones a hidden template toggle once per guild. UpdateGraphic copies the selected guild's icon
 * into the preview slot and recounts the cards. UpdateSize sets the grid's constraintCount from
 * the panel height, capped at the number of guilds. PanelCardOtherFilter.UpdateGraphic is the
 * route through which the listeners are notified.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class PanelCardGuildFilter : MonoBehaviour {

    public Toggle showGuildFilterButton;
    public Toggle prefabGuildToggleButton;
    public RectTransform mainPanel;
    public RectTransform fixePanel;
    public VerticalLayoutGroup parentBis;
    public RectTransform buttonReset;

    public Transform guildToggleContainer;
    public GridLayoutGroup guildGridLayout;
    private bool        lockUpdate = false;

    /// <summary>
    /// Each guild gets one toggle. Adding the same GuildData a second time throws from
    /// Dictionary.Add.
    /// </summary>
    private Dictionary<GuildData, Toggle>   guildFilterToggles = new Dictionary<GuildData, Toggle>();
    private List<PanelCardGuildFilterListener>   listeners = new List<PanelCardGuildFilterListener>();

    void Awake()
    {
        // Moving the hidden template into the grid makes DuplicateObject put each clone there too.
        prefabGuildToggleButton.gameObject.SetActive(false);
        prefabGuildToggleButton.transform.SetParent(guildGridLayout.transform);
    }

    public void AddFilterListener(PanelCardGuildFilterListener listener)
    {
        listeners.Add(listener);
    }

    public void RemoveFilterListener(PanelCardGuildFilterListener listener)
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
    /// Sends control to the other-filter panel, which notifies the listeners and counts the cards.
    /// </summary>
    public void UpdateFilter()
    {
        Pokedex.GetInstance().panelCardOtherFilter.UpdateGraphic();
    }

    /// <summary>
    /// Both on and off states are written, so a toggle switched off also clears its guild in the
    /// filter.
    /// </summary>
    public void UpdateGraphic()
    {
        if (lockUpdate)
            return;
        bool isEmpty = true;
        foreach (var item in guildFilterToggles)
        {
            Pokedex.GetInstance().GetCardFilter().SetGuildInclusion(item.Key.GetID(), item.Value.isOn);
            if (item.Value.isOn)
            {
                isEmpty = false;
                Pokedex.GetInstance().panelCardOtherFilter.resetFilterButton.interactable = true;
                RawImage rawImage = item.Value.GetComponentInChildren<Toggle>().GetComponentInChildren<RawImage>();
                // With several guilds on, the preview ends on the last selected one in the
                // dictionary's enumeration order.
                Pokedex.GetInstance().panelSelectFilterButton.guildSelectedContainer.gameObject.GetComponent<RawImage>().texture = rawImage.texture;
                Color newColor = new Vector4(255, 255, 255, 255);
                Pokedex.GetInstance().panelSelectFilterButton.guildSelectedContainer.gameObject.GetComponent<RawImage>().color = newColor;
            }
        }
        // No guild selected: the preview goes black, the guild filter is reset so all guilds pass,
        // and the other-filter panel is refreshed.
        if (isEmpty)
        {
            Pokedex.GetInstance().panelSelectFilterButton.guildSelectedContainer.gameObject.GetComponent<RawImage>().color = Color.black;
            Pokedex.GetInstance().GetCardFilter().ResetGuildFilter();
            Pokedex.GetInstance().panelCardOtherFilter.UpdateGraphic();
        }
        Pokedex.GetInstance().GetCardFilter().countCards();
    }

    public void AddGuildToFilter(GuildData guildData)
    {
        GameObject duplicate = DuplicateObject(prefabGuildToggleButton.gameObject);
        guildFilterToggles.Add(guildData, duplicate.GetComponent<Toggle>());
        duplicate.GetComponent<GuildFilterButton>().SetGuild(guildData);
    }

    GameObject DuplicateObject(GameObject prefabToDuplicate)
    {
        // The clone is activated because the template it copies is inactive.
        GameObject duplicate = GameObject.Instantiate(prefabToDuplicate);
        duplicate.SetActive(true);
        duplicate.transform.SetParent(prefabToDuplicate.transform.parent);
        duplicate.transform.localPosition = prefabToDuplicate.transform.localPosition;
        duplicate.transform.localScale = prefabToDuplicate.transform.localScale;
        return duplicate;
    }

    public Transform GetGuildToggleContainer()
    {
        return guildToggleContainer;
    }

    public void ResetPreview()
    {
        Pokedex.GetInstance().panelSelectFilterButton.guildSelectedContainer.gameObject.GetComponent<RawImage>().color = Color.black;
    }

    public void resetFromPreview()
    {
        // Inactive toggles are included, so hidden ones are cleared too. UpdateGraphic then finds
        // none on and runs its empty branch.
        Toggle[] toggles = Pokedex.GetInstance().panelCardGuildFilter.guildToggleContainer.gameObject.GetComponentsInChildren<Toggle>(true);
        foreach (Toggle toggle in toggles)
        {
            toggle.isOn = false;
        }
        UpdateGraphic();
    }

    public void UpdateSize()
    {
        int rowCount = 0;
        float height = this.mainPanel.rect.height;
        // Example: panel 400, fixed panel 120, grid top padding 0, parent padding 0, parent
        // spacing 0, cell height 100 leaves 180 after one row. With row spacing 10, 110 < 180 adds
        // a second row and leaves 70, so the result is 2.
        float heightLeft = height - this.fixePanel.rect.height - this.guildGridLayout.padding.top;
        heightLeft = heightLeft - this.parentBis.padding.top - this.parentBis.spacing;
        heightLeft -= this.guildGridLayout.cellSize.y;
        if (heightLeft >= 0f)
        {
            rowCount = 1;
            while (this.guildGridLayout.cellSize.y + this.guildGridLayout.spacing.y < heightLeft)
            {
                rowCount += 1;
                heightLeft -= this.guildGridLayout.cellSize.y + this.guildGridLayout.spacing.y;
            }
        }
        // The row count never exceeds the number of guilds.
        int countGuild = Pokedex.GetInstance().GetCountGuild();
        if (countGuild < rowCount)
        {
            rowCount = countGuild;
        }
        this.guildGridLayout.constraintCount = rowCount;
    }

    /// <summary>
    /// True if any guild toggle is on, and false when there are none.
    /// </summary>
    public bool isSelected()
    {
        bool isSelect = false;
        foreach (var item in guildFilterToggles)
        {
            if (item.Value.isOn)
            {
                isSelect = true;
            }
        }
        return isSelect;
    }

}
