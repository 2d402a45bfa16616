/*
 * Popup with a text field whose confirm button is enabled and tinted green only while the input
 * matches a target string or has a given length, and is gray and disabled otherwise. The static
 * Show methods set a single-line field, the title, message, callbacks, forced flag and default
 * text before handing the popup to PopupManager. The state checks are hooked up by separately
 * calling one of the ButtonChangeColor methods.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;



public class PopupAlertInputText : Popup
{
    public Text messageText;
    public Text confirmTitleButtonText;
    public Button confirmButton;
    public InputField inputField;
    UnityAction confirmCallback;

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

    public void SetDefaultInput(string message)
    {
        inputField.text = message;
    }

    public void SetMessage(string message, Color color)
    {
        messageText.text = message;
        messageText.color = color;
    }

    public string GetConfirmText()
    {
        return confirmTitleButtonText.text;
    }

    public void SetConfirmText(string title)
    {
        confirmTitleButtonText.text = title;
    }

    public void SetConfirmCallback(UnityAction confirmCallback)
    {
        // Clearing the listeners drops the Close added in Awake; it is added back after the
        // callback.
        confirmButton.onClick.RemoveAllListeners();

        this.confirmCallback = confirmCallback;
        if (confirmCallback != null)
        {
            confirmButton.onClick.AddListener(confirmCallback);
        }
        confirmButton.onClick.AddListener(Close);
    }

    /// <summary>
    /// The limit is the full size, group separators included, so that a whole code can reach it;
    /// each call adds another listener.
    /// </summary>
    public void ButtonChangeColorOnInputSize(int nbLettersGroup, int size)
    {
        inputField.characterLimit = size;
        // Runs once now so the button starts in the right state before any typing.
        ChangeStateButton(size);
        inputField.onValueChanged.AddListener(delegate { ChangeStateButton(size); });
    }

    public void ButtonChangeColorOnInputString(string inputAttempt)
    {
        ChangeStateButton(inputAttempt);
        // The captured target is compared on every edit, case-sensitive and ordinal.
        inputField.onValueChanged.AddListener(delegate { ChangeStateButton(inputAttempt); });
    }

    public void ChangeStateButton(string inputAttempt)
    {
        if (inputField.text.Equals(inputAttempt))
        {
            confirmButton.enabled = true;
            // Only this branch writes backgroundCanClose, so once the input has matched, a
            // background press no longer closes the popup even if the text changes again.
            backgroundCanClose = false;
            ColorBlock cb = confirmButton.colors;
            cb.normalColor = Color.green;
            cb.pressedColor = Color.green;
            cb.highlightedColor = Color.green;
            confirmButton.colors = cb;
        }
        else
        {
            // Disabling the Button component rather than its GameObject keeps it on screen but
            // stops it from taking clicks.
            confirmButton.enabled = false;
            ColorBlock cb = confirmButton.colors;
            cb.normalColor = Color.gray;
            cb.pressedColor = Color.gray;
            cb.highlightedColor = Color.gray;
            confirmButton.colors = cb;
        }
    }

    /// <summary>
    /// With size 9, "ABCD-EFGH" enables the button and "ABCD-EFG" disables it; the characterLimit
    /// set earlier stops input beyond 9 characters.
    /// </summary>
    public void ChangeStateButton(int size)
    {
        // Compares against the full size, group separators included.
        if (inputField.text.Length == size)
        {
            confirmButton.enabled = true;
            backgroundCanClose = false;
            ColorBlock cb = confirmButton.colors;

            cb.normalColor = Color.green;
            cb.pressedColor = Color.green;
            cb.highlightedColor = Color.green;
            confirmButton.colors = cb;
        }
        else
        {
            confirmButton.enabled = false;
            ColorBlock cb = confirmButton.colors;
            cb.normalColor = Color.gray;
            cb.pressedColor = Color.gray;
            cb.highlightedColor = Color.gray;
            confirmButton.colors = cb;
        }
    }

    public static PopupAlertInputText Create()
    {
        PopupAlertInputText popup = Instantiate(BasicPopupTemplateBehaviour.instance.defaultTemplate.defaultAlertInputText);
        popup.name = "Popup Confirm";
        return popup;
    }

    public static PopupAlertInputText Show(string title, string message, UnityAction confirmCallback = null, UnityAction closeCallback = null, bool force = false, string defaulTxt = "")
    {
        PopupAlertInputText popup = Create();
        Show(popup, title, message, confirmCallback, closeCallback, force, defaulTxt);
        return popup;
    }

    public static PopupAlertInputText Show(string title, string message, UnityAction confirmCallback, UnityAction closeCallback, PopupAlertInputText prefabTemplate, bool force = false, string defaulTxt="")
    {
        PopupAlertInputText popup = Instantiate(prefabTemplate);
        Show(popup, title, message, confirmCallback, closeCallback, force, defaulTxt);
        return popup;
    }

    static void Show(PopupAlertInputText popup, string title, string message, UnityAction confirmCallback, UnityAction closeCallback, bool force, string defaulTxt)
    {
        // Single-line mode keeps Enter from adding a line break to the entry.
        popup.inputField.lineType = InputField.LineType.SingleLine;
        popup.SetTitle(title);
        popup.SetMessage(message);
        // The close callback is also what the base CloseWithBackButton runs, since this class does
        // not override it.
        popup.SetCloseCallback(closeCallback);
        popup.SetConfirmCallback(confirmCallback);
        popup.SetForced(force);
        popup.SetDefaultInput(defaulTxt);
        popup.Show();
    }
}
