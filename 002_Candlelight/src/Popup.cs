/*
 * Base popup holding the title, the close and back buttons, a close callback, and the forced and
 * client-closable flags that PopupManager reads. Show hands the popup to PopupManager, and Close
 * destroys it and removes it from the manager's stack. On activation it broadcasts
 * CloseWithBackButton under ADD_POPUP_BACK_FUNCTION through Messenger, and it broadcasts again
 * when removed from the stack.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class Popup : MonoBehaviour
{
	public Color backgroundColor;
	public bool backgroundCanClose;

	public RectTransform titleBar;
	public Text titleText;

	public Button closeButton;
	public Button backButton;

	UnityAction closeCallback;
	bool forced = false, clientCanClose = true;

	protected virtual void Awake()
	{
		if (null == closeButton || null == closeButton)
			return;

		closeButton.onClick.AddListener(Close);
	}

	protected virtual void Start()
	{
		// Placed last among its siblings so it draws above them.
		this.transform.SetAsLastSibling();
	}

	protected virtual void Update()
	{

	}

	public void ShowTitleBar()
	{
		titleBar.gameObject.SetActive(true);
	}

	public void HideTitleBar()
	{
		titleBar.gameObject.SetActive(false);
	}

	public string GetTitle()
	{
		return titleText.text;
	}

	public void SetPreviewButton(UnityAction previewCallBack)
	{
		backButton.onClick.RemoveAllListeners();

		if(previewCallBack != null)
			backButton.onClick.AddListener(previewCallBack);

		// Added after the preview callback, so that callback runs before the popup closes.
		backButton.onClick.AddListener(Close);
	}

	public bool IsClosableByClient()
	{
		return clientCanClose;
	}

	public void SetClosableByClient(bool clientCanClose)
	{
		this.clientCanClose = clientCanClose;
	}

	public bool IsForced()
	{
		return forced;
	}

	public UnityAction GetCloseCallback()
	{
		return closeCallback;
	}

	public void SetTitle(string title)
	{
		titleText.text = title;
	}

	public void SetCloseCallback(UnityAction closeCallback)
	{
		closeButton.onClick.RemoveAllListeners();

		this.closeCallback = closeCallback;
		if(closeCallback != null)
		{
			closeButton.onClick.AddListener(closeCallback);
		};
		// Close() passes false, so a close-button click runs the callback once through its own
		// listener and not again inside Close.
		closeButton.onClick.AddListener(Close);
	}

	public void SetForced(bool forced)
	{
		this.forced = forced;
	}

	public virtual void Close()
	{
		Close(false);
	}

	public virtual void CloseWithBackButton()
	{
		Close(true, false);
	}

	protected void Show()
	{
		PopupManager.instance.Show(this);
	}

	public void Close(bool callCloseCallback, bool callPopupRemoveFromStackCallback = true)
	{
		if (callCloseCallback && closeCallback != null)
		{
			closeCallback.Invoke();
		}

		// Unity's comparison treats a destroyed popup as null, so a Close after destruction skips
		// both calls; Destroy only takes effect at the end of the frame, so Remove still sees a
		// live object.
		if (this != null)
		{
			Destroy(this.gameObject);
			PopupManager.instance.Remove(this);
		}
	}

	public virtual void PopupHaveBeenActivated()
	{
		Messenger.Broadcast(GameManager.ADD_POPUP_BACK_FUNCTION, new GameManager.BackFunction(CloseWithBackButton));
	}

	public virtual void PopupHaveBeenRemovedFromStack()
	{
		Messenger.Broadcast(GameManager.REMOVE_POPUP_BACK_FUNCTION);
	}
}
