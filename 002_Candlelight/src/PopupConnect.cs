/*
 * Input-text popup with a confirm button and an optional extra button for a game-services
 * connection. Show sets the texts and callbacks and then shows the popup.
 * ActivateGameServicesConnect reveals the extra button and attaches its action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupConnect : PopupAlertInputText 
{
	private UnityAction confirmCallback = null;
	public Button buttonConnectGameServices;
	public Text textButtonConnectGameServices;

	/// <summary>
	/// This Close listener is dropped when Show calls SetConfirmCallback, which clears the confirm
	/// button's listeners.
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();
		confirmButton.onClick.AddListener (Close);
	}

	public static PopupConnect Create()
	{
		PopupConnect popupConnect = Instantiate(ConnectionPopupTemplateBehaviour.instance.defaultTemplate.defaultPopupConnect);
		popupConnect.name = "Popup PopupPseudoOrConnect";
		return popupConnect;
	}
	
	public static PopupConnect Show(string title, string message, UnityAction confirmCallback = null, UnityAction closeCallback = null, bool force = false)
	{
		PopupConnect popupConnect = Create();
		Show (popupConnect, title, message, confirmCallback ,closeCallback, force);
		return popupConnect;
	}
	
	private static void Show(PopupConnect popup, string title, string message, UnityAction confirmCallback ,UnityAction closeCallback, bool force)
	{
		popup.SetTitle(title);
		popup.SetMessage(message);
		popup.SetCloseCallback(closeCallback);
		popup.SetConfirmCallback (confirmCallback);
		popup.SetForced (force);
		popup.Show ();
	}

	/// <summary>
	/// Each call adds another listener without clearing earlier ones, so calling it twice runs the
	/// action twice per click.
	/// </summary>
	public void ActivateGameServicesConnect(UnityAction connectGameServices)
	{
		buttonConnectGameServices.gameObject.SetActive (true);
		buttonConnectGameServices.onClick.AddListener (connectGameServices);
	}

	public void DesactivateGameServicesConnect()
	{
		buttonConnectGameServices.gameObject.SetActive (false);
	}

	public void SetTextGSButton(string newText)
	{
		textButtonConnectGameServices.text = newText;
	}

	/// <summary>
	/// Clears every listener on the confirm button and adds only the given callback; with null the
	/// button does nothing.
	/// </summary>
	public void SetConfirmCallback (UnityAction confirmCallback)
	{
		confirmButton.onClick.RemoveAllListeners ();
		this.confirmCallback = confirmCallback;
		if (confirmCallback != null)
			confirmButton.onClick.AddListener (confirmCallback);
	}

}
