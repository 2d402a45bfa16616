/*
 * Single-button alert with a title, a message and a confirm button that runs an optional callback
 * and then closes. The static Show methods build one from the default template or from a given
 * prefab.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupAlert : Popup
{
	public Text messageText;
	public Text confirmTitleButtonText;
	public Button confirmButton;

	protected UnityAction confirmCallback;

	protected override void Awake()
	{
		base.Awake();
		confirmButton.onClick.AddListener(Close);
	}

	public string GetMessage()
	{
		return messageText.text;
	}

	public void SetMessage(string message)
	{
		messageText.text = message;
	}

	public string GetConfirmText()
	{
		return confirmTitleButtonText.text;
	}

	public void SetConfirmText(string title)
	{
		confirmTitleButtonText.text = title;
	}

	public virtual void SetConfirmCallback(UnityAction confirmCallback)
	{
		// Clearing the listeners also drops the Close added in Awake, so Close is added again
		// last, after the callback.
		confirmButton.onClick.RemoveAllListeners();

		this.confirmCallback = confirmCallback;
		if(confirmCallback != null)
		{
			confirmButton.onClick.AddListener(confirmCallback);
		}
		confirmButton.onClick.AddListener(Close);
	}

	public override void CloseWithBackButton()
	{
		// The back button counts as confirming: the callback runs, then the popup closes without
		// its close callback.
		if(null != confirmCallback)
			confirmCallback.Invoke();

		Close (false, false);
	}

	public static PopupAlert Create()
	{
		// Requires a BasicPopupTemplateBehaviour in the scene to have woken, since instance is
		// read without a check.
		PopupAlert popup = Instantiate(BasicPopupTemplateBehaviour.instance.defaultTemplate.defaultAlert);
		popup.name = "Popup Confirm";
		return popup;
	}

	public static PopupAlert Show(string title, string message, UnityAction confirmCallback = null, bool force = false)
	{
		PopupAlert popup = Create();
		Show(popup, title, message, confirmCallback, force);
		return popup;
	}

	public static PopupAlert Show(string title, string message, UnityAction confirmCallback, PopupAlert prefabTemplate, bool force = false)
	{
		PopupAlert popup = Instantiate(prefabTemplate);
		Show(popup, title, message, confirmCallback, force);
		return popup;
	}

	static void Show(PopupAlert popup, string title, string message, UnityAction confirmCallback, bool force)
	{
		// Everything is set before popup.Show, since PopupManager may activate the popup and
		// broadcast at once.
		popup.SetTitle(title);
		popup.SetMessage(message);
		popup.SetConfirmCallback(confirmCallback);
		popup.SetForced(force);
		popup.Show();
	}
}
