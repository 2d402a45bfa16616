/*
 * Popup that displays a generated code with explanatory texts and can run a countdown. Show fills
 * every text and stores the preview and close callbacks. It shows a preview button only when a
 * preview callback is given, then shows the popup. SetTime is a coroutine the caller starts to
 * tick the time label; the back button and the close button both route through the stored
 * callbacks.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupCodeGenerated : Popup 
{
	[SerializeField] public Text messageLeaveScreen;
	[SerializeField] public Text messageCode;
	[SerializeField] public Text displayCode;
	[SerializeField] public Text messageTime;
	[SerializeField] public Text time;
	[SerializeField] public Text messageWarning;

	private string code;


	protected UnityAction previewCallback;
	protected UnityAction closeCallback;

	public void SetCode(string code)
	{
		this.code = code;
		displayCode.text = code;
		
	}
	public string GetCode()
	{
		return code;
	}
	
	public void SetMessageLeaveScreen(string messageLeaveScreen)
	{
		this.messageLeaveScreen.text = messageLeaveScreen;
	}

	public void SetMessageCode(string messageCode)
	{
		this.messageCode.text = messageCode;
	}

	public void SetMessageTime(string messageTime)
	{
		this.messageTime.text = messageTime;
	}

	/// <summary>
	/// Counts time down by one each second, rewriting the label, then invokes
	/// endTimerActionCallBack; a start of 0 skips the loop and invokes it at once, and the callback
	/// must not be null.
	/// </summary>
	public IEnumerator SetTime(int time, UnityAction endTimerActionCallBack)
	{
		string displaytime = string.Empty;
		while (time != 0) 
		{
			displaytime = string.Empty;
			// Splits seconds into minutes and remainder: 125 gives 2 and 5, so the label shows the
			// minutes part then the seconds part, while 45 gives 0 minutes and only the seconds
			// part appears.
			int minutes = time / 60;
			int seconds = time - minutes * 60;
			if (minutes != 0)
				displaytime = displaytime + minutes + TextManager.Tr ("_ABREVIATION_NB_MINUTES", " m", new object[0]);
			displaytime = displaytime + seconds + TextManager.Tr ("_ABREVIATION_NB_SECONDES", " s", new object[0]);
			// The label is written only while the Text is active and enabled, but the countdown
			// keeps running either way.
			if (this.time.isActiveAndEnabled)
			{
				this.time.text = displaytime;
			}
			time--;
			yield return new WaitForSeconds(1);
		}
		endTimerActionCallBack.Invoke();
		yield return null;
	}
	
	public void SetMessageWarning(string messageWarning)
	{
		this.messageWarning.text = messageWarning;
	}

	/// <summary>
	/// Runs the preview callback if one was given, otherwise the close callback, never both, then
	/// closes.
	/// </summary>
	public override void CloseWithBackButton ()
	{
		if (previewCallback != null)
			previewCallback ();
		else if (closeCallback != null)
			closeCallback ();
		Close (false, false);
	}

	public static PopupCodeGenerated Create()
	{
		PopupCodeGenerated popup = Instantiate(ConnectionPopupTemplateBehaviour.instance.defaultTemplate.defaultPopupCodeGenerated);
		popup.name = "Popup Code Generated";
		return popup;
	}
	
	public static PopupCodeGenerated Show(string title ,string messageLeaveScreen, string messageCode, string displayCode, string messageTime, string time , string messageWarning , UnityAction previewButton = null, UnityAction closeCallback = null, bool force = false)
	{
		PopupCodeGenerated popup = Create();
		Show (popup, title, messageLeaveScreen, messageCode, displayCode, messageTime, time ,messageWarning , previewButton, closeCallback, force);
		return popup;
	}
	
	private static void Show(PopupCodeGenerated popup, string title , string messageLeaveScreen, string messageCode, string displayCode, string messageTime, string time , string messageWarning , UnityAction previewButton = null, UnityAction closeCallback = null, bool force = false)
	{
		popup.SetTitle(title);
		popup.SetMessageLeaveScreen(messageLeaveScreen);
		popup.SetMessageCode(messageCode);
		popup.SetCode(displayCode);
		popup.SetMessageTime(messageTime);
		popup.SetMessageWarning(messageWarning);
		popup.previewCallback = previewButton;
		popup.closeCallback = closeCallback;
		// Without a preview callback the back button is hidden.
		if (previewButton != null)
		{
			popup.SetPreviewButton (previewButton);
		}else{
			popup.backButton.gameObject.SetActive (false);
		}
		popup.SetCloseCallback (closeCallback);
		popup.SetForced (force);
		popup.SetPreviewButton (previewButton);
		popup.Show ();
	}
	
	public void Close()
	{
		// Stops a coroutine running under the name SetTime before closing.
		StopCoroutine ("SetTime");
		Close (false, true);
	}
	/// <summary>
	/// After the base setup, adds this class's Close to the close button so a press goes through
	/// Close above; each call adds another listener.
	/// </summary>
	public void SetCloseCallback(UnityAction closeCallback)
	{
		base.SetCloseCallback (closeCallback);
		closeButton.onClick.AddListener (Close);
	}
}
