/*
 * Asset holding popup prefab references; PopupAssetsBundles.Create clones defaultAssetBundle from
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherPopupTemplate : ScriptableObject
{
	public PopupMultiChoices defaultMultiChoices;
	public PopupAssetsBundles defaultAssetBundle; 
}
