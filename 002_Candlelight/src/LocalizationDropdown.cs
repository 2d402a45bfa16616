/*
 * Fills the Dropdown on the same object with one option per region, showing its name and the icon
 * for its lowercased code.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LocalizationDropdown : MonoBehaviour {

	private Dropdown localizationDropdown;
	private bool isInit = false;

    public void init()
    {
        // Other code can call init before Start; this flag makes sure the options are built only
        // once.
        if (isInit) return;

        isInit = true;
        localizationDropdown = GetComponent<Dropdown>();

        List<Dropdown.OptionData> optionsData = new List<Dropdown.OptionData>();
        List<LocalizationDatas.LocalizationData> regionsData = LocalizationDatas.instance.getAllRegions();

        foreach (LocalizationDatas.LocalizationData data in regionsData)
        {
            Dropdown.OptionData currentData = new Dropdown.OptionData();
            currentData.text = data.name;
            currentData.image = LocalizationDatas.GetIcon(data.code.ToLower());
            optionsData.Add(currentData);
        }

        localizationDropdown.options = optionsData;
    }

	void Start () {
		init ();
	}

}
