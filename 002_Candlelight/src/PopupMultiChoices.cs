/*
 * Builds a popup with a title, two optional message texts and one button per dictionary entry.
 * Each button is cloned from a template and placed under a panel. The static Show methods create
 * the popup, fill it through the setters, add buttons in the dictionary's key order, then call the
 * base Show. The buttons and buttonsCallback lists are indexed by button number, so AddButton must
 * run for an index before its text or callback is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Linq;

public class PopupMultiChoices : Popup
{
	public Text messageText;
	public Text messageChoices;
	private int nbButtons;
	protected UnityAction previewCallback;
	protected UnityAction closeCallback;

	List<Button> buttons = new List<Button>();
	public Transform panelButton;
	public Button buttonToDuplicate;
	List<UnityAction> buttonsCallback = new List<UnityAction>();

    protected override void Awake()
    {
        base.Awake();
    }

	public string GetMessage()
	{
		return messageText.text;
	}
	
	public void SetMessage(string message)
	{
		// A null message hides the text object; any other value, including an empty one, shows it.
		if(message != null)
		{
			messageText.text = message;
			messageText.gameObject.SetActive(true);
		}
		else
		{
			messageText.gameObject.SetActive(false);
		}
	}

	public string GetMessageChoices()
	{
		return messageChoices.text;
	}

	public void SetMessageChoices(string message)
	{
		if(message != null)
		{
			messageChoices.text = message;
			messageChoices.gameObject.SetActive(true);
		}
		else
		{
			messageChoices.gameObject.SetActive(false);
		}
	}

	public string GetConfirmText(int numButton)
	{
		// Reads the first Text found on the button or its children.
		return buttons[numButton].GetComponentInChildren<Text>().text;
	}
	
	public void SetConfirmText(int numButton, string title)
	{
		buttons[numButton].GetComponentInChildren<Text>().text = title;
	}

	public void SetButtonCallback(int numButton, UnityAction confirmCallback)
	{
		// Clearing the listeners also removes the Close listener added by AddButton. Close is
		// therefore added back after the callback, and runs after it on click.
		buttons[numButton].onClick.RemoveAllListeners();
		buttonsCallback[numButton] = confirmCallback;
		if(confirmCallback != null)
		{
			buttons[numButton].onClick.AddListener(confirmCallback);
		}
		buttons[numButton].onClick.AddListener(Close);
	}

	public void AddButton(int numButton){
		Button b = Instantiate (buttonToDuplicate);
		b.gameObject.SetActive (true);
		b.onClick.AddListener (Close);
		// An index at or past the end inserts the clone, and an existing index replaces its
		// button. The callback list always gets a null inserted at that index until
		// SetButtonCallback fills it.
		if (this.buttons.Count <= numButton) {
			this.buttons.Insert (numButton, b);
		} else {
			this.buttons[numButton] = b;
		}
		// SetParent keeps the world transform, so the local scale is reset to 1 to sit correctly
		// in the panel.
		this.buttons [numButton].transform.SetParent (panelButton);
		this.buttons [numButton].transform.localScale = new Vector3 (1, 1, 1);
		this.buttonsCallback.Insert (numButton, null);
	}

	public void ChangeButtons(Dictionary<string, UnityAction> buttonCallBack){		
		Button b = Instantiate (buttonToDuplicate);
		b.gameObject.SetActive (true);
		b.onClick.AddListener (Close);
		// Places one fresh clone at index nbButtons, using the same replace-or-insert and
		// parenting steps as AddButton.
		if (this.buttons.Count > nbButtons) {
			this.buttons[nbButtons] = b;
		} else {
			this.buttons.Insert(nbButtons,b);
		}
		this.buttons [nbButtons].transform.SetParent (panelButton);
		this.buttons [nbButtons].transform.localScale = new Vector3 (1, 1, 1);
		this.buttonsCallback.Insert(nbButtons,null);
	}

	public override void CloseWithBackButton ()
	{
		// The preview callback takes priority; the close callback runs only when there is no
		// preview callback.
		if(previewCallback != null)
		{
			previewCallback();
		}
		else if(closeCallback != null)
		{
			closeCallback();
		}
		Close(false, false);
	}

	public static PopupMultiChoices Create()
	{
		// Clones the default multi-choice prefab held by the shared OtherPopupTemplateBehaviour
		// instance.
		PopupMultiChoices newPopup = Instantiate(OtherPopupTemplateBehaviour.instance.defaultTemplate.defaultMultiChoices);
		newPopup.name = "Popup Multi Choices";
		return newPopup;
	}

	public static PopupMultiChoices Show(string title, string message, string messageChoices, Dictionary<string, UnityAction> buttonCallBack, UnityAction previewButton = null, UnityAction closeCallback = null, bool force = false)
	{
		PopupMultiChoices newPopup = Create();
		Show(newPopup, title, message, messageChoices, buttonCallBack, previewButton, closeCallback, force);
		return newPopup;
	}

	public static PopupMultiChoices Show(string title, string message, string messageChoices, Dictionary<string, UnityAction> buttonCallBack, UnityAction previewButton, UnityAction closeCallback, PopupMultiChoices prefabTemplate, bool force = false)
	{
		// Same as the first Show, but clones the given prefab instead of the default template.
		PopupMultiChoices newPopup = Instantiate(prefabTemplate);
		Show(newPopup, title, message, messageChoices, buttonCallBack, previewButton, closeCallback, force);
		return newPopup;
	}

	private static void Show(PopupMultiChoices popup, string title, string message, string messageChoices, Dictionary<string, UnityAction> buttonCallBack, UnityAction previewButton = null, UnityAction closeCallback = null, bool force = false){
		popup.SetTitle(title);
		popup.SetMessage(message);
		popup.SetMessageChoices(messageChoices);
		popup.SetMessageChoices (messageChoices);
		popup.SetCloseCallback(closeCallback);
		int numButton = 0;
		if (buttonCallBack != null) {
			foreach (var key in buttonCallBack.Keys) {
				popup.AddButton (numButton);
				popup.SetConfirmText (numButton, key);
				popup.SetButtonCallback (numButton, buttonCallBack [key]);
				numButton++;
			}
		}
		popup.SetForced(force);
		
		popup.previewCallback = previewButton;
		popup.closeCallback = closeCallback;
		// Without a preview callback the back button is hidden. The base Show runs only after
		// every field and button has been set.
		if(previewButton != null){
			popup.SetPreviewButton(previewButton);
		}
		else
		{
			popup.backButton.gameObject.SetActive(false);
		}		
		popup.Show();
	} 

}
