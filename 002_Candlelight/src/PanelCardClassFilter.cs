/*
 * Shows a row of class toggles inside the card filter UI and copies their on/off state into the
 * shared card filter that Pokedex owns. AddClassToFilter clones a hidden template toggle once per
 * class. UpdateGraphic writes each toggle's state into the filter, shows the icon of a selected
 * class in the preview slot, and recounts the cards. UpdateFilter passes control to
 * PanelCardOtherFilter.UpdateGraphic, which notifies the listeners there. UpdateSize fits the
 * grid's constraintCount to the panel height, capped at the number of classes.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class PanelCardClassFilter : MonoBehaviour {

    public Toggle showClassFilterButton;
    public Toggle prefabClassToggleButton;
    public RectTransform mainPanel;
    public RectTransform fixePanel;
    public VerticalLayoutGroup parentBis;
    public RectTransform buttonReset;

    public Transform classToggleContainer;
    public GridLayoutGroup classGridLayout;
    private bool        lockUpdate = false;

    /// <summary>
    /// Maps each added class to its cloned toggle. Dictionary.Add throws on a repeated ClassData
    /// key, so each class can be added only once.
    /// </summary>
    private Dictionary<ClassData, Toggle>   classFilterToggles = new Dictionary<ClassData, Toggle>();
    private List<PanelCardClassFilterListener>  listeners = new List<PanelCardClassFilterListener>();

    void Awake()
    {
        // The template is hidden and moved under the grid. DuplicateObject parents each clone to
        // the template's parent, so every clone lands in the grid.
        prefabClassToggleButton.gameObject.SetActive(false);
        prefabClassToggleButton.transform.SetParent(classGridLayout.transform);
    }

    public void AddFilterListener(PanelCardClassFilterListener listener)
    {
        listeners.Add(listener);
    }

    public void RemoveFilterListener(PanelCardClassFilterListener listener)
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
    /// Control goes to the other-filter panel, which pushes the ex and level state, notifies the
    /// listeners and counts the cards.
    /// </summary>
    public void UpdateFilter()
    {
        Pokedex.GetInstance().panelCardOtherFilter.UpdateGraphic();
    }

    /// <summary>
    /// Every toggle's state is written into the filter, not just the selected ones, so classes that
    /// were switched off are also cleared in the filter.
    /// </summary>
    public void UpdateGraphic()
    {
        if (lockUpdate)
            return;
        bool isEmpty = true;
        foreach( var item in classFilterToggles )
        {
            Pokedex.GetInstance().GetCardFilter().SetClassInclusion(item.Key.GetID(), item.Value.isOn);
            if (item.Value.isOn)
            {
                isEmpty = false;
                Pokedex.GetInstance().panelCardOtherFilter.resetFilterButton.interactable = true;
                RawImage rawImage = item.Value.GetComponentInChildren<Toggle>().GetComponentInChildren<RawImage>();
                // Each selected toggle overwrites the preview texture, so with several selected
                // the preview shows whichever one the dictionary enumerates last.
                Pokedex.GetInstance().panelSelectFilterButton.classSelectedContainer.gameObject.GetComponent<RawImage>().texture = rawImage.texture;
                Color newColor = new Vector4(255, 255, 255, 255);
                Pokedex.GetInstance().panelSelectFilterButton.classSelectedContainer.gameObject.GetComponent<RawImage>().color = newColor;
            }
        }
        // With nothing selected, the preview goes black and the class filter is reset. Only this
        // branch refreshes the other-filter panel directly.
        if (isEmpty)
        {
            Pokedex.GetInstance().panelSelectFilterButton.classSelectedContainer.gameObject.GetComponent<RawImage>().color = Color.black;
            Pokedex.GetInstance().GetCardFilter().ResetClassFilter();
            Pokedex.GetInstance().panelCardOtherFilter.UpdateGraphic();
        }
        Pokedex.GetInstance().GetCardFilter().countCards();
    }

    public void AddClassToFilter(ClassData classData)
    {
        GameObject duplicate = DuplicateObject(prefabClassToggleButton.gameObject);
        classFilterToggles.Add(classData, duplicate.GetComponent<Toggle>());
        duplicate.GetComponent<ClassFilterButton>().setClass(classData);
    }

    GameObject DuplicateObject(GameObject prefabToDuplicate)
    {
        // The clone copies the template's inactive state, so it is switched on first, then given
        // the template's parent, local position and scale.
        GameObject duplicate = GameObject.Instantiate(prefabToDuplicate);
        duplicate.SetActive(true);
        duplicate.transform.SetParent(prefabToDuplicate.transform.parent);
        duplicate.transform.localPosition = prefabToDuplicate.transform.localPosition;
        duplicate.transform.localScale = prefabToDuplicate.transform.localScale;
        return duplicate;
    }

    public Transform GetClassToggleContainer()
    {
        return classToggleContainer;
    }

    public void ResetPreview()
    {
        Pokedex.GetInstance().panelSelectFilterButton.classSelectedContainer.gameObject.GetComponent<RawImage>().color = Color.black;
    }

    public void resetFromPreview()
    {
        // The true argument also gathers inactive toggles, including the hidden template. With
        // every toggle off, UpdateGraphic takes its empty branch.
        Toggle[] toggles = Pokedex.GetInstance().panelCardClassFilter.classToggleContainer.gameObject.GetComponentsInChildren<Toggle>(true);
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
        // Example: panel 500, fixed panel 100, grid top padding 10, parent top padding 10, parent
        // spacing 5, cell height 80 leaves 295 after the first row. With row spacing 20, the loop
        // adds rows at 295 and at 195, then stops at 95, giving 3 rows.
        float heightLeft = height - this.fixePanel.rect.height - this.classGridLayout.padding.top;
        heightLeft = heightLeft - this.parentBis.padding.top - this.parentBis.spacing;
        heightLeft -= this.classGridLayout.cellSize.y;
        // If not even one cell fits, rowCount stays 0.
        if (heightLeft >= 0f)
        {
            rowCount = 1;
            // The test is strict, so leftover height exactly equal to one more row plus spacing
            // does not add a row.
            while (this.classGridLayout.cellSize.y + this.classGridLayout.spacing.y < heightLeft)
            {
                rowCount += 1;
                heightLeft -= this.classGridLayout.cellSize.y + this.classGridLayout.spacing.y;
            }
        }
        int countClass = Pokedex.GetInstance().GetCountClass();
        // No more rows than classes. With zero classes, constraintCount is set to 0.
        if (countClass < rowCount)
        {
            rowCount = countClass;
        }
        this.classGridLayout.constraintCount = rowCount;
    }

    /// <summary>
    /// True when at least one class toggle is on. An empty dictionary gives false.
    /// </summary>
    public bool isSelected()
    {
        bool isSelect = false;
        foreach (var item in classFilterToggles)
        {
            if (item.Value.isOn)
            {
                isSelect = true;
            }
        }
        return isSelect;
    }

}
