/*
 * Takes pointer and drag events on the popup's backdrop and does nothing with them; only a
 * completed click acts, clearing and then hiding the shared social popup.
 */
using UnityEngine.EventSystems;

public class PopupPlayerBackgroundCatcher : UIBehaviour, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IDropHandler
{
	public void OnPointerDown(PointerEventData eventData)
	{

	}

	public void OnPointerUp(PointerEventData eventData)
	{

	}

	public void OnBeginDrag(PointerEventData eventData)
	{

	}

	public void OnDrag(PointerEventData eventData)
	{

	}

	public void OnDrop(PointerEventData eventData)
	{

	}

	public void OnPointerClick(PointerEventData eventData)
	{
		SocialPopup.instance.Clear();
		SocialPopup.instance.Hide();
	}
}
