/*
 * Full-screen press catcher made by PopupManager: a press lets the manager close the current
 * popup, then broadcasts the event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class PopupBackground : MonoBehaviour, IPointerDownHandler
{
    public static string ON_POPUP_POINTER_DOWN = "ON_POPUP_POINTER_DOWN";

	public void OnPointerDown(PointerEventData eventData)
	{
		PopupManager.OnBackgroundClick();
        Messenger.Broadcast(ON_POPUP_POINTER_DOWN, eventData);
	}
}
