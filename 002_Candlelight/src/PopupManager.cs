/*
 * Keeps a static stack of popups whose first entry is the one on screen, plus one shared
 * background Image behind it. A forced popup goes to the front and hides the current one; any
 * other popup is appended, hidden, while one is shown. Removing a popup makes the first entry
 * current again. Trace: A shown and B queued gives [A, B]; a forced C gives [C, A, B] with A
 * hidden; closing C restores A.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using EnhancedUI;


public class PopupManager : MonoBehaviour
{
	private static PopupManager _instance;
	private static Image popupBackground = null;
	private static Popup _current = null;
	private static List<Popup> popupStack = new List<Popup>();

	public RectTransform popupParent;

	void Awake()
	{
		_instance = this;
	}

	public bool CloseByClient()
	{
		// Returns true whenever a popup is current, even when it refuses to close, so the press
		// counts as handled.
		if (null != current)
		{
			if (current.IsClosableByClient())
				current.Close();
			return true;
		}
		return false;
	}

	public void Show(Popup popup)
	{
		// Attaching first matters: ShowBackground reads the popup's parent as the canvas.
		AttachToCanvas(popup.transform);
		AddPopupToStack(popup);
	}

	public void Remove(Popup popup, bool callPopupRemoveFromStackCallback = true)
	{
		RemovePopupFromStack(popup, callPopupRemoveFromStackCallback);
	}

	public Image GetBackground()
	{
		return popupBackground;
	}

	public static PopupManager instance
	{
		get { return _instance; }
	}

	static void AddPopupToStack(Popup popup)
	{
		if (_current != null)
		{
			if (popup.IsForced())
			{
				_current.gameObject.SetActive(false);
				popupStack.Insert(0,popup);

				_current = popup;
				popup.gameObject.SetActive(true);
				popup.PopupHaveBeenActivated();

				ShowBackground();
			}
			else
			{
				popupStack.Add(popup);
				popup.gameObject.SetActive(false);
			}
		}
		else
		{
			popupStack.Add(popup);
			_current = popup;
			popup.PopupHaveBeenActivated();
			
			ShowBackground();
		}
	}

	public static bool PopupToBeStacked(Popup popup)
	{
		return ((popupStack.Count > 0) && (!popup.IsForced()));
	}

	static void RemovePopupFromStack(Popup popup, bool callPopupRemoveFromStackCallback = true)
	{
		popupStack.Remove(popup);
		if(callPopupRemoveFromStackCallback)
			popup.PopupHaveBeenRemovedFromStack();

		if (popupStack.Count > 0)
		{
			// This runs for any removed popup, queued or current, so the first entry is activated
			// and announced again each time.
			_current = popupStack[0];

			if(_current && _current.gameObject)
			{
				ShowBackground();

				_current.gameObject.SetActive(true);
				_current.PopupHaveBeenActivated();
				_current.transform.SetAsLastSibling();
			}
			else
			{
				// A destroyed entry fails Unity's null check and is removed recursively until a
				// live popup or an empty stack is reached.
				RemovePopupFromStack(_current, true);
			}
		}
		else
		{
			_current = null;
			HideBackground();
		}
	}

	
	public void SetPopupParent(RectTransform _popupParent)
	{
		popupParent = _popupParent;
	}

	public static Popup current
	{
		get
		{
			return _current;
		}
	}

	static void ShowBackground()
	{
		RectTransform canvasRectTransform = _current.transform.parent as RectTransform;

		if (popupBackground == null)
		{
			GameObject background = new GameObject("Popup Background catcher");
			Destroy(background.transform);

			RectTransform backgroundRectTransform = background.AddComponent<RectTransform>();

			backgroundRectTransform.anchorMin = Vector2.zero;
			backgroundRectTransform.anchorMax = Vector2.one;
			backgroundRectTransform.anchoredPosition = Vector2.zero;
			backgroundRectTransform.sizeDelta = canvasRectTransform.sizeDelta;

			popupBackground = background.AddComponent<Image>();
			background.AddComponent<PopupBackground>();

			popupBackground.transform.SetParent(canvasRectTransform, false);
		}
		else
		{
			popupBackground.gameObject.SetActive(true);
		}
		// The colour is taken from each newly current popup, so popups can tint the background
		// differently.
		popupBackground.color = current.backgroundColor;
	}

	public static void OnBackgroundClick()
	{
		// Requires a current popup; closing this way runs its close callback.
		if (current.backgroundCanClose && current.IsClosableByClient())
			current.Close(true, true);
	}

	static void HideBackground()
	{
		if (null != popupBackground)
		{
			popupBackground.gameObject.SetActive(false);
		}
	}


	protected static void AttachToCanvas(Transform transformToAttach)
	{
		RectTransform canvasRectTransform = null;
		// Parent order: the configured popupParent, then the first Canvas found, then a newly
		// generated canvas.
		if (instance.popupParent != null)
		{
			canvasRectTransform = instance.popupParent;
		}
		else
		{
			Canvas mainCanvas = FindObjectOfType<Canvas>();
			if (mainCanvas != null)
			{
				canvasRectTransform = mainCanvas.transform as RectTransform;
			}
		}

		// if no canvas available, generate one
		if (canvasRectTransform == null)
		{
			// generate canvas
			GameObject generatedCanvas = new GameObject("Generated Canvas");
			canvasRectTransform = generatedCanvas.AddComponent<RectTransform>();
			Canvas tmpCanvas = generatedCanvas.AddComponent<Canvas>();
			generatedCanvas.AddComponent<CanvasScaler>();
			generatedCanvas.AddComponent<GraphicRaycaster>();
		}

		// The shared background follows the popup to the same parent and is attached first.
		if (null != popupBackground)
			popupBackground.transform.SetParent(canvasRectTransform, false);

		transformToAttach.SetParent(canvasRectTransform, false);
	}
}
