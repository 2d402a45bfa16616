/*
 * Two-button confirmation popup. Awake makes both buttons close the popup and marks it as not
 * closable by the client. The callback setters then replace each button's listeners so that its
 * callback runs before Close. ShowPopup either shows the negative button or swaps it for the close
 * button carrying the negative callback, then hides the back button and shows the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupConfirm : Popup
{
	public Text messageText;
	public Text positiveTitleButtonText;
	public Text negativeTitleButtonText;
	public Button positiveButton;
	public Button negativeButton;

	private UnityAction positiveCallback = null;
	private UnityAction negativeCallback = null;

	/// <summary>
	/// These Close listeners last only until SetPositiveCallback or SetNegativeCallback clears that
	/// button's listeners.
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();
		positiveButton.onClick.AddListener (Close);
		negativeButton.onClick.AddListener (Close);
		SetClosableByClient (false);
	}

	public string GetMessage()
	{
		return messageText.text;
	}

	/// <summary>
	/// An empty message hides the text object; a null message throws on Equals.
	/// </summary>
	public void SetMessage(string message)
	{
		messageText.gameObject.SetActive (!message.Equals (string.Empty));
		messageText.text = message;
	}

	public string GetPositiveText()
	{
		return positiveTitleButtonText.text;
	}

	public string GetNegativeText()
	{
		return negativeTitleButtonText.text;
	}

	public void SetPositiveText(string positiveText)
	{
		positiveTitleButtonText.text = positiveText;
	}

	public void SetNegativeText(string negativeText)
	{
		negativeTitleButtonText.text = negativeText;
	}

	/// <summary>
	/// Clears every listener, including the Close added in Awake, then adds the callback followed
	/// by Close, so the callback runs first and the popup still closes.
	/// </summary>
	public void SetPositiveCallback (UnityAction positiveCallback)
	{
		positiveButton.onClick.RemoveAllListeners ();
		this.positiveCallback = positiveCallback;
		if (positiveButton != null)
			positiveButton.onClick.AddListener (positiveCallback);
		positiveButton.onClick.AddListener (Close);
	}

	/// <summary>
	/// Works like the positive setter, except that a null callback is skipped and the button is
	/// left with only Close.
	/// </summary>
	public void SetNegativeCallback (UnityAction negativeCallback)
	{
		negativeButton.onClick.RemoveAllListeners ();
		this.negativeCallback = negativeCallback;
		if (negativeButton != null && negativeCallback != null)
			negativeButton.onClick.AddListener (negativeCallback);
		negativeButton.onClick.AddListener (Close);
	}

	/// <summary>
	/// The back button acts like the negative choice: the negative callback, if any, runs before
	/// the popup closes.
	/// </summary>
	public override void CloseWithBackButton()
	{
		if (negativeCallback != null)
			negativeCallback ();
		Close (false, false);
	}

	public static PopupConfirm Create()
	{
		PopupConfirm popup = Instantiate(BasicPopupTemplateBehaviour.instance.defaultTemplate.defaultPositiveNegative);
		popup.name = "Popup Positive Negative";
		return popup;
	}

	public static PopupConfirm Show(string title, string message, string positiveText, string negativeText, UnityAction positiveCallback, UnityAction negativeCallback, bool showNegativeBtnHasCancelBtn = false, bool force = false, UnityAction closeCallback = null)
	{
		PopupConfirm popup = Create();
		ShowPopup (popup, title, message, positiveText, negativeText, positiveCallback, negativeCallback, showNegativeBtnHasCancelBtn, force, closeCallback);
		return popup;
	}

	public static PopupConfirm Show(PopupConfirm prefabTemplate, string title, string message, string positiveText, string negativeText, UnityAction positiveCallback, UnityAction negativeCallback, bool showNegativeBtnHasCancelBtn, bool force = false, UnityAction closeCallback = null)
	{
		PopupConfirm popup = Instantiate(prefabTemplate);
		ShowPopup (popup, title, message, positiveText, negativeText, positiveCallback, negativeCallback, showNegativeBtnHasCancelBtn, force, closeCallback);
		return popup;
	}

	private static void ShowPopup(PopupConfirm popup, string title, string message, string positiveText, string negativeText, UnityAction positiveCallback, UnityAction negativeCallback, bool showNegativeBtnHasCancelBtn, bool force, UnityAction closeCallback)
	{
		popup.SetTitle (title);
		popup.SetMessage (message);
		popup.SetPositiveText (positiveText);
		popup.SetNegativeText (negativeText);
		popup.SetPositiveCallback (positiveCallback);
		// closeCallback is applied first; in the cancel-button mode below, SetCloseCallback is
		// called again with negativeCallback.
		if (closeCallback != null)
			popup.SetCloseCallback (closeCallback);
		// When true, the close button stands in for the negative button and carries the negative
		// callback; otherwise the negative button is shown and the close button hidden.
		if (showNegativeBtnHasCancelBtn)
		{
			popup.negativeButton.gameObject.SetActive (false);
			popup.closeButton.gameObject.SetActive (true);
			popup.SetCloseCallback (negativeCallback);
		}
		else
		{
			popup.negativeButton.gameObject.SetActive (true);
			popup.closeButton.gameObject.SetActive (false);
			popup.SetNegativeCallback (negativeCallback);
		}
		popup.SetForced (force);
		// The back button is hidden in both modes.
		popup.backButton.gameObject.SetActive (false);
		popup.Show ();
	}
}
