/*
 * List row for one region in the enhanced localization dropdown. SetData expects the "data" and
 * "dropdown" keys built by LocalizationDropdownEnhanced.init, and a click selects that region and
 * closes the list.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CountryBar : FGListItem {
	public Image ImageCountryFlag;
	public Text TextCountryName;

	private LocalizationDatas.LocalizationData localizationData;
	private LocalizationDropdownEnhanced dropdown;

	public override void SetData (Hashtable objectData)
	{
		base.SetData(objectData);

		localizationData = (LocalizationDatas.LocalizationData) objectData ["data"];
		dropdown = (LocalizationDropdownEnhanced)objectData ["dropdown"];

		ImageCountryFlag.sprite = LocalizationDatas.GetIcon (localizationData.code);
		TextCountryName.text = localizationData.name;
	}

	public override void OnClick ()
	{
		dropdown.setSelectedCountry (localizationData);
		dropdown.hideDropdown ();
	}
}
