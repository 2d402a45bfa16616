/*
 * Popup that lists values as buttons and reports the clicked one. SetEnumValues rebuilds the list
 * from a values array and optional titles. Each clicked PopupEnumValue calls OnEnumValueClicked,
 * which passes its data to the EnumCallback and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupEnum : Popup
{
	public PopupEnumValue prefabEnumValue;
	public RectTransform enumValuesContainer;
	
	private EnumCallback enumCallback;
	
	public void SetEnumCallback (EnumCallback enumCallback)
	{
		this.enumCallback = enumCallback;
	}
	
	/// <summary>
	/// The callback runs before Close; with no callback, a click only closes the popup.
	/// </summary>
	public void OnEnumValueClicked (PopupEnumValue enumValue)
	{
		if (enumCallback != null)
			enumCallback (enumValue.GetData ());
		Close ();
	}
	
	/// <summary>
	/// Destroy takes effect at the end of the frame, so childCount and the indices stay stable
	/// during the loop, but the old children still exist until then.
	/// </summary>
	public void ClearEnumValues ()
	{
		for (int i = 0; i < enumValuesContainer.childCount; i++)
		{
			Destroy (enumValuesContainer.GetChild (i).gameObject);
		}
	}
	
	/// <summary>
	/// values must not be null, and a non-null titles array needs at least values.Length entries or
	/// indexing throws; with null titles, every label comes from its value.
	/// </summary>
	public void SetEnumValues (object[] values, string[] titles)
	{
		ClearEnumValues ();
		for (int i = 0; i < values.Length; i++)
		{
			AddEnumValue (values [i], titles != null ? titles [i] : null);
		}
	}
	
	/// <summary>
	/// A null title falls back to value.ToString(), so value must then be non-null.
	/// </summary>
	public void AddEnumValue (object value, string title)
	{
		PopupEnumValue newMenuItem = Instantiate (prefabEnumValue);
		newMenuItem.SetData (value, title != null ? title : value.ToString ());
		newMenuItem.transform.SetParent (enumValuesContainer, false);
	}
	
	public static PopupEnum Create ()
	{
		PopupEnum popup = Instantiate (BasicPopupTemplateBehaviour.instance.defaultTemplate.defaultEnum);
		popup.name = "Popup Enum";
		return popup;
	}
	
	public static PopupEnum Show (string title, object[] enumValues, string[] enumValueTitles, EnumCallback enumCallback, UnityAction closeCallback, bool force = false)
	{
		PopupEnum popup = Create ();
		Show (popup, title, enumValues, enumValueTitles, enumCallback, closeCallback, force);
		return popup;
	}
	
	public static PopupEnum Show (string title, object[] enumValues, string[] enumValueTitles, EnumCallback enumCallback, UnityAction closeCallback, PopupEnum prefabTemplate, bool force = false)
	{
		PopupEnum popup = Instantiate (prefabTemplate);
		Show (popup, title, enumValues, enumValueTitles, enumCallback, closeCallback, force);
		return popup;
	}
	
	private static void Show (PopupEnum popup, string title, object[] enumValues, string[] enumValueTitles, EnumCallback enumCallback, UnityAction closeCallback, bool force)
	{
		popup.SetTitle (title);
		popup.SetEnumCallback (enumCallback);
		popup.SetCloseCallback (closeCallback);
		popup.SetForced (force);
		popup.SetEnumValues (enumValues, enumValueTitles);
		popup.Show ();
	}
	
	/// <summary>
	/// Receives the data object of the clicked entry.
	/// </summary>
	public delegate void EnumCallback (System.Object enumData);
}
