/*
 * Region picker built on an FGScrollList. init loads one Hashtable per region with "data" and
 * "dropdown" keys, which CountryBar rows read to call back setSelectedCountry and hideDropdown.
 * This class keeps the selected code, flag and name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LocalizationDropdownEnhanced : MonoBehaviour
{
	public FGScrollList scrollList;
	public Image ImageCountryFlag;
	public Text TextCountryName;
	public Toggle DropdownToggle;

	private bool isInit = false;

	private string selectedCountryCode = string.Empty;

	public void init()
	{
		if (isInit) return;

		isInit = true;

		List<LocalizationDatas.LocalizationData> regionsData = LocalizationDatas.instance.getAllRegions();
		ArrayList items = new ArrayList();
		foreach (LocalizationDatas.LocalizationData data in regionsData)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("data", data);
			hashtable.Add("dropdown", this);
			items.Add(hashtable);
		}

		this.scrollList.LoadData(items);
    }

	void Start()
	{
		// Selects the first region only if nothing was selected before Start, so a choice made
		// earlier by other code is kept.
		if (selectedCountryCode.Length == 0)
		{
			setSelectedCountry (LocalizationDatas.instance.getAllRegions()  [0]);
		}

		init();
	}






	// Méthodes publiques
	public void setSelectedCountry (LocalizationDatas.LocalizationData _data)
	{
		// Null is ignored with a warning, leaving the previous selection in place.
		if (_data == null) {
			Debug.LogWarning ("[LocalizationDropdownEnhanced] setSelectedCountry : null parameter");
			return;
		}

		selectedCountryCode = _data.code;
		ImageCountryFlag.sprite = LocalizationDatas.GetIcon (_data.code);
		TextCountryName.text = _data.name;
	}

	public void hideDropdown () {
		scrollList.gameObject.SetActive (false);
		DropdownToggle.isOn = false;
	}

	public string getSelectedCode () {
		return selectedCountryCode;
	}
}
