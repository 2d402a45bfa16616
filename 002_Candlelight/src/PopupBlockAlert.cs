/*
 * Alert popup with a title and message that ignores the back button. Create clones the block-alert
 * prefab from BasicPopupTemplateBehaviour, and the Show overloads fill title, message and forced
 * flag before showing it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupBlockAlert : Popup
{
	public Text messageText;

	protected override void Awake()
	{
		base.Awake ();
	}

	/// <summary>
	/// Empty override: the back button leaves this alert open.
	/// </summary>
	public override void CloseWithBackButton()
	{}

	public string GetMessage()
	{
		return messageText.text;
	}

	public void SetMessage(string message)
	{
		messageText.text = message;
	}

	public static PopupBlockAlert Create()
	{
		PopupBlockAlert popup = Instantiate(BasicPopupTemplateBehaviour.instance.defaultTemplate.defaultBlockAlert);
		popup.name = "Popup Block Alert";
		return popup;
	}

	public static PopupBlockAlert Show(string title, string message, bool force = false)
	{
		PopupBlockAlert popup = Create();
		Show (popup, title, message, force);
		return popup;
	}

	public static PopupBlockAlert Show(string title, string message, PopupBlockAlert prefabTemplate, bool force = false)
	{
		PopupBlockAlert popup = Instantiate(prefabTemplate);
		Show (popup, title, message, force);
		return popup;
	}

	private static void Show(PopupBlockAlert popup, string title, string message, bool force)
	{
		popup.SetTitle (title);
		popup.SetMessage (message);
		popup.SetForced (force);
		popup.Show ();
	}
}
