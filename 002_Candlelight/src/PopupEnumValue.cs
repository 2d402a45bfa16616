/*
 * One list entry for PopupEnum: it holds a value and its label, and on click forwards itself
 * through popupEnum, which must be set for the click to reach a popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupEnumValue : MonoBehaviour
{
	public PopupEnum popupEnum;
	public Text enumValueButtonTitleText;
	
	private object enumData;

	public System.Object GetData ()
	{
		return enumData;
	}
	
	public void SetData (System.Object data, string enumValueButtonTitle)
	{
		enumData = data;
		enumValueButtonTitleText.text = enumValueButtonTitle;
	}

	public void OnEnumValueClick ()
	{
		popupEnum.OnEnumValueClicked (this);
	}
}
