/*
 * Input-text alert that also shows a rank, a pseudo and a third message text. Create clones the
 * change-account prefab from ConnectionPopupTemplateBehaviour. Show sets the title, message and
 * confirm label, then the extra texts, the confirm and close callbacks and the forced state, and
 * shows the popup last.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupConfirmChangeAccount : PopupAlertInputText 
{
	[SerializeField] public Text rankText;
	[SerializeField] public Text pseudoText;
	[SerializeField] public Text messageTypeInConfirm;

	public void SetMessageTypeInConfirm(string messageTypeInConfirm)
	{
		this.messageTypeInConfirm.text = messageTypeInConfirm;
	}

	public void SetPseudoText(string pseudoText)
	{
		this.pseudoText.text = pseudoText;
	}

	/// <summary>
	/// The rank arrives as an int and is shown in its default ToString form, so 42 becomes "42".
	/// </summary>
	public void SetRankText(int rank)
	{
		rankText.text = rank.ToString();
	}

	public static PopupConfirmChangeAccount Create()
	{
		PopupConfirmChangeAccount popup = Instantiate(ConnectionPopupTemplateBehaviour.instance.defaultTemplate.defaultPopupConfirmChangeAccount);
		popup.name = "Popup Code Generated";
		return popup;
	}
	
	public static PopupConfirmChangeAccount Show(string title, string messageText, string confirmTitleButton, int rankText, string pseudoText, string messageTypeInConfirm, UnityAction confirmCallBack, UnityAction closeCallback = null, bool force = false)
	{
		PopupConfirmChangeAccount popup = Create();
		Show (popup, title, messageText, confirmTitleButton, rankText, pseudoText, messageTypeInConfirm, confirmCallBack ,closeCallback, force);
		return popup;
	}
	
	/// <summary>
	/// Every text and callback is filled before the final Show, so the popup first appears with its
	/// final content.
	/// </summary>
	private static void Show(PopupConfirmChangeAccount popup, string title, string messageText, string confirmTitleButton, int rankText, string pseudoText, string messageTypeInConfirm, UnityAction confirmCallBack , UnityAction closeCallback = null, bool force = false)
	{
		popup.SetTitle(title);
		popup.SetMessage(messageText);
		popup.SetConfirmText (confirmTitleButton);
		popup.SetRankText(rankText);
		popup.SetPseudoText(pseudoText);
		popup.SetMessageTypeInConfirm(messageTypeInConfirm);
		popup.SetConfirmCallback (confirmCallBack);
		popup.SetCloseCallback(closeCallback);
		popup.SetForced (force);
		popup.Show ();
	}
}
