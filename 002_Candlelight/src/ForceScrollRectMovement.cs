/*
 * Sets the ScrollRect's movement type to forcedMovement (Elastic by default) each time the user
 * starts a drag, overriding any value set elsewhere.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ForceScrollRectMovement : MonoBehaviour, IBeginDragHandler {
	
	private ScrollRect myScrollRect;
	
	public ScrollRect.MovementType forcedMovement = ScrollRect.MovementType.Elastic;

	private void Start () {
		myScrollRect = GetComponent<ScrollRect> ();
	}
	
	public void OnBeginDrag (PointerEventData data) {
		myScrollRect.movementType = forcedMovement;
	}
}
