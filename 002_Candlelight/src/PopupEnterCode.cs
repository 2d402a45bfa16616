/*
 * Popup for typing a code, either on the touch-screen keyboard or through key events read in
 * OnGUI. Keystrokes build codeDisplay and copy it into the input field. Once
 * DisplayOfCodeInTheInpuflied has hooked the field's change event, each change rewrites the field
 * as space-separated groups. CloseKeyboard takes the touch keyboard's text back into the field,
 * and Update calls it on Escape or when the keyboard reports done. The back button and Show work
 * as in PopupCodeGenerated, preferring the preview callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupEnterCode : PopupAlertInputText 
{
	[SerializeField] public Text messageInfo;
    
    private string textKeyboard = "";
    /// <summary>
    /// Raw code without spaces; the input field shows this text regrouped.
    /// </summary>
    private string codeDisplay = "";
  
    private bool keyboardOpen = false;
    private TouchScreenKeyboard keyBoard = null;
    private Vector2 positionKeyboardShow;
    private Vector2 positionKeyboardHide;
    private bool positionIsFound = false;
    public GameObject keyboardBackground;

	protected UnityAction previewCallback;
	protected UnityAction closeCallback;

	void Start()
	{
		base.Start ();
	}

	public void SetMessageInfo(string messageInfo)
	{
		this.messageInfo.text = messageInfo;
	}

	/// <summary>
	/// Sets the field's character limit to nbLettersMax and installs the formatting listener; each
	/// call adds one more listener.
	/// </summary>
	public void DisplayOfCodeInTheInpuflied(int nbLettersGroup, int nbLettersMax)
	{
		int dissocierCaracters = nbLettersMax / nbLettersGroup;
		int charLimite = dissocierCaracters-1;
		inputField.characterLimit = nbLettersMax; //Dissociation des caracters en groupe de X caractères avec espace 
		inputField.onValueChanged.AddListener((string data) => { FormattingInpuflied(nbLettersGroup); });
	}

	/// <summary>
	/// Keeps the first twelve characters of codeDisplay and puts a space before the fifth and the
	/// ninth, so "ABCDEFGHIJKL" becomes "ABCD EFGH IJKL" and anything from the thirteenth character
	/// on is dropped.
	/// </summary>
	private void FormattingInpuflied(int nbLettersGroup)
    {
        string publicCode = "";
        for (int i = 0; i < codeDisplay.Length; i++)
        {
            if (i < 4 || (i > 4 && i < 8) || (i > 8 && i < 12))
            {
                publicCode += codeDisplay[i];
            }
            else if(i == 4 || i == 8)
            {
                publicCode += " ";
                publicCode += codeDisplay[i];
            }
        }
        inputField.text = publicCode;
    }

    public void ShowKeyboard()
    {
        keyboardOpen = true;
        // Opens a single-line keyboard without autocorrection that starts empty and shows the
        // field's current text as its placeholder.
        keyBoard = TouchScreenKeyboard.Open(textKeyboard, TouchScreenKeyboardType.NamePhonePad, false, false, false , false, inputField.text);
    } 
    
    /// <summary>
    /// Requires keyBoard to be non-null; the touch keyboard's text replaces codeDisplay and the
    /// field.
    /// </summary>
    public void CloseKeyboard()
    {
        keyboardOpen = false;
		codeDisplay = keyBoard.text;
		inputField.text = codeDisplay;
    }

	/// <summary>
	/// Escape or a finished touch keyboard copies the keyboard's text into the field before the
	/// base update runs.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && keyBoard != null)
		{
			CloseKeyboard();
		}
		if (keyBoard != null && keyBoard.done)
		{
			CloseKeyboard();
		}
		base.Update();
	}
    
    /// <summary>
    /// Only while keyboardOpen: key-down events go to the handler, and Escape on any event closes
    /// the keyboard.
    /// </summary>
    void OnGUI()
    {
        if (keyboardOpen)
        {
            Event letter = Event.current;
            if (letter.type == EventType.KeyDown && letter.isKey)
            {
                KeyPressedEventHandler(letter);
            }
            if (letter.keyCode == KeyCode.Escape)
            {
                CloseKeyboard();
            }

        }
    }

    void KeyPressedEventHandler(Event letter)
    {
        // Accepts letters A to Z and the top-row digits; an Alpha key's name loses its prefix, so
        // Alpha7 adds "7".
        if ((letter.keyCode >= KeyCode.A && letter.keyCode <= KeyCode.Z)|| (letter.keyCode >= KeyCode.Alpha0 && letter.keyCode <= KeyCode.Alpha9))
        {
			// Spaces are stripped first because the grouped field contains them, so only code
			// characters count against characterLimit.
			if (WithoutSpace(inputField.text).Length < inputField.characterLimit)
            {
                codeDisplay = codeDisplay + letter.keyCode.ToString().Replace("Alpha", "");
                inputField.text = codeDisplay;
            }
        }
        else if (letter.keyCode == KeyCode.Backspace)
        {
            // Backspace on an empty code does nothing.
            if (codeDisplay.Length > 0)
            {
                codeDisplay = codeDisplay.Substring(0, codeDisplay.Length - 1);
                inputField.text = codeDisplay;
            }
        }
        // An enum's ToString gives digits only for a value with no named member, so this fires
        // only for a key code whose number is 10.
        int intTry;
        if (int.TryParse(letter.keyCode.ToString(), out intTry))
        {
            if (intTry == 10)
            {
                CloseKeyboard();
            }
        }
    }
    
    string WithoutSpace (string withSpace)
    {
        return withSpace.Replace(" ", "");
    }

	/// <summary>
	/// Runs the preview callback if set, otherwise the close callback, then closes.
	/// </summary>
	public override void CloseWithBackButton ()
	{
		if (previewCallback != null)
			previewCallback ();
		else if (closeCallback != null)
			closeCallback ();
		Close (false, false);
	}

	public static PopupEnterCode Create()
	{
		PopupEnterCode popup = Instantiate(ConnectionPopupTemplateBehaviour.instance.defaultTemplate.defaultPopupEnterCode);
		popup.name = "Popup Enter Code";
		return popup;
	}
	
	public static PopupEnterCode Show(string title, string messageText, string confirmTitleButton, string messageInfo, UnityAction confirmCallBack, UnityAction previewCallback, UnityAction closeCallback = null, bool force = false)
	{
		PopupEnterCode popup = Create();
		Show (popup, title, messageText, confirmTitleButton, messageInfo, confirmCallBack ,previewCallback , closeCallback, force);
		return popup;
	}
	
	private static void Show(PopupEnterCode popup, string title, string messageText, string confirmTitleButton, string messageInfo, UnityAction confirmCallBack, UnityAction previewCallback , UnityAction closeCallback = null, bool force = false)
	{
		popup.SetTitle(title);
		popup.SetMessage(messageText);
		popup.SetConfirmText (confirmTitleButton);
		popup.SetMessageInfo (messageInfo);
		popup.SetConfirmCallback (confirmCallBack);
		popup.previewCallback = previewCallback;
		popup.closeCallback = closeCallback;

		// Without a preview callback the back button is hidden.
		if (previewCallback != null)
		{
			popup.SetPreviewButton (previewCallback);
		}else{
			popup.backButton.gameObject.SetActive (false);
		}

		popup.SetCloseCallback (closeCallback);
		popup.SetForced (force);
		popup.Show ();
	}
}
