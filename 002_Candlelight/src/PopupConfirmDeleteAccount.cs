/*
 * Confirmation popup that adds a rank and pseudo display to PopupConfirm. Create clones the
 * delete-account prefab from ConnectionPopupTemplateBehaviour, and Show fills the inherited texts
 * and both callbacks before showing, so each button runs its callback and then closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupConfirmDeleteAccount : PopupConfirm
{
	[SerializeField] public Text rankText;
	[SerializeField] public Text pseudoText;

	public void SetPseudoText(string pseudoText)
	{
		this.pseudoText.text = pseudoText;
	}
	
	public void SetRankText(int rank)
	{
		// The int rank is shown in its default ToString form.
		rankText.text = rank.ToString();
	}

	public static PopupConfirmDeleteAccount Create()
	{
		PopupConfirmDeleteAccount popup = Instantiate(ConnectionPopupTemplateBehaviour.instance.defaultTemplate.defaultPopupDeleteAccount);
		popup.name = "Popup Delete Account";
		return popup;
	}

	public static PopupConfirmDeleteAccount Show(string title, string message,  int rank, string pseudo , string positiveText, string negativeText, UnityAction positiveCallback, UnityAction negativeCallback, bool force = false)
	{
		PopupConfirmDeleteAccount popup = Create();
		Show (popup, title, message, rank, pseudo, positiveText, negativeText, positiveCallback, negativeCallback, force);
		return popup;
	}
	
	/// <summary>
	/// Unlike PopupConfirm.ShowPopup, this always takes the negative-button path and leaves the
	/// close and back buttons as the prefab has them.
	/// </summary>
	private static void Show(PopupConfirmDeleteAccount popup, string title, string message,int rank , string pseudo, string positiveText, string negativeText, UnityAction positiveCallback, UnityAction negativeCallback, bool force)
	{
		popup.SetTitle(title);
		popup.SetMessage(message);
		popup.SetPositiveText(positiveText);
		popup.SetNegativeText(negativeText);
		popup.SetRankText (rank);
		popup.SetPseudoText (pseudo);
		popup.SetPositiveCallback (positiveCallback);
		popup.SetNegativeCallback (negativeCallback);
		popup.SetForced (force);
		popup.Show ();
	}

}
