/*
 * Alert with a heading message and any number of paragraphs cloned from a template Text into
 * panelText, plus confirm and preview buttons that are shown only when a callback is given for
 * them. The back key runs the preview callback if there is one, otherwise the close callback, and
 * then closes without running it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupAlertMultiText : PopupAlert
{
    int nbText;
    public Transform panelText;
    public Text textToDuplicate;
    protected UnityAction closeCallback;
    protected UnityAction previewCallback;
    List<Text> paragraphs = new List<Text>();

    protected override void Awake()
    {
        base.Awake();
        // Both this and PopupAlert's Awake add Close to the confirm button; the SetConfirmCallback
        // in Show clears them all and adds one back.
        confirmButton.onClick.AddListener(Close);
    }

    public void AddParagraph(int numberParagraph, string textParagraph)
    {
        Text paragraph = Instantiate(textToDuplicate);
        paragraph.gameObject.SetActive(true);
        paragraph.text = textParagraph;
        // An index equal to Count appends and a larger one makes Insert throw. Trace from Show:
        // i=0 gives [p0], then [null, p0]; i=1 finds Count 2 and overwrites slot 1, giving [null,
        // p1], then [null, null, p1].
        if (paragraphs.Count <= numberParagraph)
            paragraphs.Insert(numberParagraph, paragraph);
        else
            paragraphs[numberParagraph] = paragraph;
        paragraphs[numberParagraph].transform.SetParent(panelText);
        // SetParent keeps the world transform, so the local scale is reset to 1 to undo any canvas
        // scaling.
        paragraphs[numberParagraph].transform.localScale = new Vector3(1f, 1f, 1f);
        paragraphs.Insert(numberParagraph, null);
    }

    public override void CloseWithBackButton()
    {
        if (null != previewCallback)
            previewCallback.Invoke();
        else if (null != closeCallback)
            closeCallback.Invoke();

        Close(false, false);
    }

    public static PopupAlertMultiText Create()
    {
        PopupAlertMultiText popup = Instantiate(BasicPopupTemplateBehaviour.instance.defaultTemplate.defaultAlertMultiText);
        popup.name = "Popup PopupAlertMultiText";
        return popup;
    }

    public static PopupAlertMultiText Show(string title, string messageTitle, List<string> messageParagraph, UnityAction confirmCallback = null, UnityAction previewCallBack = null, UnityAction closeCallback = null, bool force = false)
    {
        PopupAlertMultiText popup = Create();
        Show(popup, title, messageTitle, messageParagraph, confirmCallback, previewCallBack, closeCallback, force);
        return popup;
    }

    public static PopupAlertMultiText Show(string title, string messageTitle, List<string> messageParagraph, UnityAction confirmCallback, UnityAction previewCallBack,
        UnityAction closeCallback, PopupAlertMultiText prefabTemplate, bool force = false)
    {
        PopupAlertMultiText popup = Instantiate(prefabTemplate);
        Show(popup, title, messageTitle, messageParagraph, confirmCallback, previewCallBack, closeCallback, force);
        return popup;
    }

    static void Show(PopupAlertMultiText popup, string title, string messageTitle, List<string> messageParagraph, UnityAction confirmCallback,
        UnityAction previewCallBack, UnityAction closeCallback, bool force)
    {
        popup.SetTitle(title);
        popup.SetMessage(messageTitle);
        for (int i = 0; i < messageParagraph.Count; i++)
        {
            popup.AddParagraph(i, messageParagraph[i]);
        }
        // These fields are separate from Popup's private close callback; CloseWithBackButton reads
        // them.
        popup.previewCallback = previewCallBack;
        popup.closeCallback = closeCallback;
        popup.SetCloseCallback(closeCallback);
        popup.SetConfirmCallback(confirmCallback);
        if (confirmCallback != null)
            popup.confirmButton.gameObject.SetActive(true);
        else
            popup.confirmButton.gameObject.SetActive(false);
        // The back button runs the preview callback and then Close, which does not call the close
        // callback.
        popup.SetPreviewButton(previewCallBack);
        if (previewCallBack != null)
            popup.backButton.gameObject.SetActive(true);
        else
            popup.backButton.gameObject.SetActive(false);
        popup.SetForced(force);
        popup.Show();
    }
}
