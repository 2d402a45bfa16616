/*
 * Routes pointer events. When a drag starts on a DragAndDropElement, it tracks that drag per
 * pointer id and tells listeners on itself, the element and the receivers under the pointer about
 * begin, move, drop or cancel. Otherwise it forwards begin-drag, drag, end-drag, pointer-down and
 * pointer-up to the first other object beneath the pointer that handles them. Elements and
 * receivers are found by a physics raycast first, then by the EventSystem UI raycast. State lives
 * in dictionaries keyed by pointer id, filled at begin drag or pointer down and cleared at end
 * drag or pointer up.
 */
namespace inferno {
	using UnityEngine;
	using UnityEngine.EventSystems;
	using System;
	using System.Collections.Generic;

	[RequireComponent(typeof(RectTransform))]
	public class DragAndDropManager : DragAndDropListenable
		, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {

		/// <summary>
		/// When null, rays come from RectTransformUtility.ScreenPointToRay with no camera.
		/// </summary>
		public Camera camera;
		public bool allowMultiple = true;
		/// <summary>
		/// When false, receiver searches stop at the first object that has a receiver component,
		/// and the UI element search looks only at the topmost result.
		/// </summary>
		public bool castThroughLayers = true;

		/// <summary>
		/// The object that received a forwarded OnBeginDrag, per pointer, so that OnEndDrag reaches
		/// the same object.
		/// </summary>
		Dictionary<int, GameObject> redirectBeginDrags = new Dictionary<int, GameObject>();
		Dictionary<int, DragAndDropElement> elementsInDrag = new Dictionary<int, DragAndDropElement>();
		/// <summary>
		/// The receivers currently under each dragged element; OnDrag edits this list in place to
		/// track enters and exits.
		/// </summary>
		Dictionary<DragAndDropElement, List<DragAndDropReceiver>> elementsInDragOver = new Dictionary<DragAndDropElement, List<DragAndDropReceiver>>();

		/// <summary>
		/// The object that received a forwarded OnPointerDown, per pointer, for the matching up and
		/// click.
		/// </summary>
		Dictionary<int, GameObject> redirectPointerDowns = new Dictionary<int, GameObject>();

		public DragBehaviour dragBehaviour;
		public float pushTimeBeforeDrag = 0;

		/// <summary>
		/// Left empty; clicks for forwarded presses are sent from OnPointerUp instead.
		/// </summary>
		public void OnPointerClick (PointerEventData eventData)
		{}

		public void OnPointerDown (PointerEventData eventData)
		{
			GameObject target = ReDispatchEvent<IPointerDownHandler> ("OnPointerDown", eventData);
			if(target != null) {
				redirectPointerDowns [eventData.pointerId] = target;
			}
		}

		public void OnPointerUp (PointerEventData eventData)
		{
			if (redirectPointerDowns.ContainsKey (eventData.pointerId)) {
				redirectPointerDowns [eventData.pointerId].SendMessage ("OnPointerUp", eventData, SendMessageOptions.DontRequireReceiver);
				// Like ReDispatchEvent, this skips this object, but it sends nothing.
				GameObject targetUp = GetFuturDispatchTarget<IPointerUpHandler> ("OnPointerUp", eventData);
				// The click is sent only when the release is over the same object that took the
				// press.
				if (targetUp == redirectPointerDowns [eventData.pointerId]) {
					redirectPointerDowns [eventData.pointerId].SendMessage ("OnPointerClick", eventData, SendMessageOptions.DontRequireReceiver);
				}
				// Removed so that the next press on this pointer starts fresh.
				redirectPointerDowns.Remove (eventData.pointerId);
				return;
			}
		}

		public void OnBeginDrag(PointerEventData eventData) 
		{
			DragAndDropElement element = GetElements (eventData);
			if (element != null) {
				this.elementsInDrag [eventData.pointerId] = element;
				List<DragAndDropReceiver> receiversOverEnter = new List<DragAndDropReceiver> ();
				this.elementsInDragOver [element] = receiversOverEnter;
				// mustReceive is false, so every receiver under the pointer counts as entered,
				// whether or not it accepts the element.
				List<DragAndDropReceiver> receivers = GetReceivers (element, eventData, false, false);
				foreach(DragAndDropReceiver receiver in receivers) {
					receiversOverEnter.Add (receiver);
				}
				DispatchBeginDrag (element, receivers, eventData);

				return;
			} else {
				// No draggable element is here, so the begin drag goes to the next handler below,
				// and that target is remembered for OnEndDrag.
				GameObject target = ReDispatchEvent<IBeginDragHandler> ("OnBeginDrag", eventData);
				if(target != null) {
					redirectBeginDrags [eventData.pointerId] = target;
				}
			}
		}

		/// <summary>
		/// Same search as ReDispatchEvent, but it sends nothing. It also needs more than one
		/// raycast result, since one of them may be this object.
		/// </summary>
		private GameObject GetFuturDispatchTarget<T>(string eventName, PointerEventData eventData) 
		{

			List<RaycastResult> results = new List<RaycastResult>();
			// Begin drag fires only after the pointer has moved, so a fresh event at pressPosition
			// aims the raycast at what was pressed.
			if (eventName.Equals ("OnBeginDrag")) {
				PointerEventData data = new PointerEventData (EventSystem.current);
				data.position = eventData.pressPosition;
				EventSystem.current.RaycastAll( data, results );
			} else {
				EventSystem.current.RaycastAll( eventData, results );
			}

			//	send event to next
			if (results.Count > 1) {
				foreach (RaycastResult result in results) {
					if (result.gameObject == this.gameObject) { //	skip self
						continue;
					}
					T handler = result.gameObject.GetComponent<T> ();
					if (handler != null) {
						return result.gameObject;
					}
				}
			}
			return null;
		}

		private GameObject ReDispatchEvent<T>(string eventName, PointerEventData eventData) 
		{
			
			List<RaycastResult> results = new List<RaycastResult>();
			if (eventName.Equals ("OnBeginDrag")) {
				PointerEventData data = new PointerEventData (EventSystem.current);
				data.position = eventData.pressPosition;
				EventSystem.current.RaycastAll( data, results );
			} else {
				EventSystem.current.RaycastAll( eventData, results );
			}

			//	send event to next
			if (results.Count > 0) {
				// Results come in EventSystem order, topmost first. The first non-self object with
				// a T component gets the event through SendMessage, which calls the named method
				// on all of that object's components.
				foreach (RaycastResult result in results) {
					if (result.gameObject == this.gameObject) { //	skip self
						continue;
					}
					T handler = result.gameObject.GetComponent<T> ();
					if (handler != null) {
						result.gameObject.SendMessage (eventName, eventData, SendMessageOptions.DontRequireReceiver);
						return result.gameObject;
					}
				}
			}
			return null;
		}

		public void OnDrag(PointerEventData eventData) 
		{
			if (this.elementsInDrag.ContainsKey (eventData.pointerId)) {
				DragAndDropElement element = elementsInDrag [eventData.pointerId];
				List<DragAndDropReceiver> receivers = GetReceivers (element, eventData, false, false);
				List<DragAndDropReceiver> receiversOver = this.elementsInDragOver [element];
				List<DragAndDropReceiver> receiversOverEnter = new List<DragAndDropReceiver> ();
				// Splits receivers into entered, still over and exited. Example: over {A, B} and
				// now under {B, C} means A exits, B stays selected, C enters, and the stored list
				// becomes {B, C}.
				List<DragAndDropReceiver> receiversSelected = new List<DragAndDropReceiver> ();
				List<DragAndDropReceiver> receiversOverExit = new List<DragAndDropReceiver> ();

				// Iterates over a copy because receiversOver is changed inside the loop.
				foreach (DragAndDropReceiver receiver  in new List<DragAndDropReceiver>(receiversOver)) {
					if (receivers.Contains (receiver) == false) {
						receiversOver.Remove (receiver);
						receiversOverExit.Add (receiver);
					}
				}
				foreach (DragAndDropReceiver receiver in receivers) {
					if (receiversOver.Contains (receiver)) {
						receiversSelected.Add (receiver);
					} else {
						receiversOver.Add (receiver);
						receiversOverEnter.Add (receiver);
					}
				}
				DispatchDrag (element, receiversOverEnter, receiversSelected, receiversOverExit, eventData);
			} else {
				// With no tracked element, the move goes to whatever handler is under the pointer
				// now, which can differ from the begin-drag target.
				this.ReDispatchEvent<IDragHandler> ("OnDrag", eventData);
			}
		}
			
		public void OnEndDrag(PointerEventData eventData) {
			if (this.elementsInDrag.ContainsKey (eventData.pointerId)) {
				DragAndDropElement element = elementsInDrag [eventData.pointerId];
				List<DragAndDropReceiver> receivers = GetReceivers (element, eventData, false, false);
				// onlyFirst and mustReceive give at most one receiver: the nearest one that
				// accepts the element.
				List<DragAndDropReceiver> receiversDrop = GetReceivers (element, eventData, true, true);

				if (receiversDrop.Count > 0) {
					// The drop target is taken out of the list so it is told only once, as
					// dropReceiver.
					receivers.Remove (receiversDrop [0]);
					DispatchDrop (element, receiversDrop[0], receivers, eventData);
				} else {
					DispatchCancel (element, receivers, eventData);
				}

				// Both entries are removed, so the next drag on this pointer starts with no
				// over-list.
				this.elementsInDragOver.Remove (this.elementsInDrag [eventData.pointerId]);
				this.elementsInDrag.Remove (eventData.pointerId);
				return;
			} else if (redirectBeginDrags.ContainsKey(eventData.pointerId)) {
				redirectBeginDrags [eventData.pointerId].SendMessage ("OnEndDrag", eventData, SendMessageOptions.DontRequireReceiver);
				redirectBeginDrags.Remove (eventData.pointerId);
			}
		}

		/// <summary>
		/// Collects receivers under the pointer: physics hits nearest first, then UI raycast
		/// results topmost first, so 3D receivers come before UI ones. With mustReceive set,
		/// receivers that refuse the element are skipped. With onlyFirst set, it returns on the
		/// first accepted receiver.
		/// </summary>
		List<DragAndDropReceiver> GetReceivers(DragAndDropElement element, PointerEventData eventData, bool onlyFirst, bool mustReceive) 
		{

			List<DragAndDropReceiver> receivers = new List<DragAndDropReceiver>();
			Ray ray;
			if (camera != null) {
				ray = camera.ScreenPointToRay(eventData.position);
			} else {
				ray = RectTransformUtility.ScreenPointToRay(null, eventData.position);
			}

			RaycastHit[] hits= Physics.RaycastAll(ray);
			Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
			if (hits.Length > 0) {
				foreach (RaycastHit hit in hits) {
					DragAndDropReceiver receiver = hit.collider.gameObject.GetComponent<DragAndDropReceiver> ();
					if (receiver == null) {
						continue;
					}
					if (mustReceive == false || receiver.CanReceiveElement (this, element)) {
						receivers.Add (receiver);
						if (onlyFirst || castThroughLayers == false) {
							return receivers;
						}
					} else {
						// Without castThroughLayers, a refusing receiver still ends the search,
						// which hides any receiver behind it.
						if (castThroughLayers == false) {
							return receivers;
						}
					}
				}
			}

			//	try casting through canvas
			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll( eventData, results );
			if (results.Count > 0) {
				foreach (RaycastResult result in results) {
					DragAndDropReceiver receiver = result.gameObject.GetComponent<DragAndDropReceiver> ();
					if (receiver == null) {
						continue;
					}
					if (mustReceive == false || receiver.CanReceiveElement (this, element)) {
						receivers.Add (receiver);
						if (onlyFirst || castThroughLayers == false) {
							return receivers;
						}
					} else {
						if (castThroughLayers == false) {
							return receivers;
						}
					}
				}
			}
			return receivers;
		}

		/// <summary>
		/// Returns the draggable element under the pointer, or null.
		/// </summary>
		DragAndDropElement GetElements(PointerEventData eventData) 
		{
			
			Ray ray;
			if (camera != null) {
				ray = camera.ScreenPointToRay(eventData.position);
			} else {
				ray = RectTransformUtility.ScreenPointToRay(null, eventData.position);
			}

			RaycastHit[] hits= Physics.RaycastAll(ray);
			Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
			if (hits.Length > 0) {
				foreach (RaycastHit hit in hits) {
					DragAndDropElement element = hit.collider.gameObject.GetComponent<DragAndDropElement> ();
					if (element == null) {
						continue;
					}
					// Among physics hits, elements that refuse CanDrag are skipped, whatever
					// castThroughLayers is.
					if (element.CanDrag (this)) {
						return element;
					}
				}
			}

			//	try casting through canvas
			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll( eventData, results );
			if (results.Count > 0) {
				DragAndDropElement topElement = results [0].gameObject.GetComponent<DragAndDropElement> ();
				// In the UI, a topmost element that refuses CanDrag yields null, even with
				// castThroughLayers. Deeper results are checked only when the top object has no
				// element.
				if ((topElement != null) && topElement.CanDrag (this)) {
					return topElement;
				}
				if ((topElement == null) && castThroughLayers) {
					for (int i = 1; i < results.Count; ++i) {
						DragAndDropElement elt = results [i].gameObject.GetComponent<DragAndDropElement> ();
						if ((elt != null) && elt.CanDrag (this)) {
							return elt;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Notifies in a fixed order: this manager's listeners, then the element's, then each
		/// entered receiver's. An exception from any listener propagates and ends the dispatch.
		/// Each call gets a new array from ToArray.
		/// </summary>
		private void DispatchBeginDrag(DragAndDropElement element, List<DragAndDropReceiver> receiversOverEnter, PointerEventData eventData) 
		{

			// SendMessage with its default option reports an error when no component on the
			// element has _OnBeginDrag.
			element.SendMessage ("_OnBeginDrag");
			foreach (IDragAndDropBeginDragListener listener in this.GetDragAndDropBeginListeners()) {
				try {
					listener.OnBeginDrag (this, element, receiversOverEnter.ToArray (), eventData);
				} catch (Exception e) {
					throw e;
				}
			}
			foreach (IDragAndDropBeginDragListener listener in element.GetDragAndDropBeginListeners()) {
				try {
					listener.OnBeginDrag (this, element, receiversOverEnter.ToArray (), eventData);
				} catch (Exception e) {
					throw e;
				}
			}
			foreach (DragAndDropReceiver receiver in receiversOverEnter) {
				foreach (IDragAndDropBeginDragListener listener in receiver.GetDragAndDropBeginListeners()) {
					try {
						listener.OnBeginDrag (this, element, receiversOverEnter.ToArray (), eventData);
					} catch (Exception e) {
						throw e;
					}
				}
			}
		}

		/// <summary>
		/// Uses the same order as DispatchBeginDrag. Every receiver in any of the three lists is
		/// notified once, with the entered list first.
		/// </summary>
		private void DispatchDrag(DragAndDropElement element, List<DragAndDropReceiver> receiversOverEnter, List<DragAndDropReceiver> receiversOver, List<DragAndDropReceiver> receiversOverExit, PointerEventData eventData) 
		{

			foreach (IDragAndDropDragListener listener in this.GetDragAndDropDragListeners()) {
				try {
					listener.OnDrag (this, element, receiversOverEnter.ToArray (), receiversOver.ToArray (), receiversOverExit.ToArray (), eventData);
				} catch (Exception e) {
					throw e;
				}
			}
			foreach (IDragAndDropDragListener listener in element.GetDragAndDropDragListeners()) {
				try {
					listener.OnDrag (this, element, receiversOverEnter.ToArray (), receiversOver.ToArray (), receiversOverExit.ToArray (), eventData);
				} catch (Exception e) {
					throw e;
				}
			}
			List<DragAndDropReceiver> allReceivers = new List<DragAndDropReceiver> (receiversOverEnter);
			foreach (DragAndDropReceiver receiver in receiversOver) {
				if (allReceivers.Contains (receiver) == false) {
					allReceivers.Add (receiver);
				}
			}
			foreach (DragAndDropReceiver receiver in receiversOverExit) {
				if (allReceivers.Contains (receiver) == false) {
					allReceivers.Add (receiver);
				}
			}
			foreach (DragAndDropReceiver receiver in allReceivers) {
				foreach (IDragAndDropDragListener listener in receiver.GetDragAndDropDragListeners()) {
					try {
						listener.OnDrag (this, element, receiversOverEnter.ToArray (), receiversOver.ToArray (), receiversOverExit.ToArray (), eventData);
					} catch (Exception e) {
						throw e;
					}
				}
			}
		}

		/// <summary>
		/// Sends _OnEndDrag, then tells the manager, the element and the receivers under the
		/// pointer that the drag ended without a drop.
		/// </summary>
		private void DispatchCancel(DragAndDropElement element, List<DragAndDropReceiver> receiversOver, PointerEventData eventData) 
		{
			
			element.SendMessage ("_OnEndDrag");
			foreach (IDragAndDropCancelListener listener in this.GetDragAndDropCancelListeners()) {
				try {
					listener.OnCancelDrag (this, element, receiversOver.ToArray (), eventData);
				} catch (Exception e) {
					throw e;
				}
			}
			foreach (IDragAndDropCancelListener listener in element.GetDragAndDropCancelListeners()) {
				try {
					listener.OnCancelDrag (this, element, receiversOver.ToArray (), eventData);
				} catch (Exception e) {
					throw e;
				}
			}
			foreach (DragAndDropReceiver receiver in receiversOver) {
				foreach (IDragAndDropCancelListener listener in receiver.GetDragAndDropCancelListeners()) {
					try {
						listener.OnCancelDrag (this, element, receiversOver.ToArray (), eventData);
					} catch (Exception e) {
						throw e;
					}
				}
			}
		}

		/// <summary>
		/// Sends the same _OnEndDrag, then notifies listeners on the manager, the element, the drop
		/// receiver and finally the other receivers under the pointer.
		/// </summary>
		private void DispatchDrop(DragAndDropElement element, DragAndDropReceiver dropReceiver, List<DragAndDropReceiver> receiversOver, PointerEventData eventData) 
		{
			
			element.SendMessage ("_OnEndDrag");
			foreach (IDragAndDropDropListener listener in this.GetDragAndDropDropListeners()) {
				try {
					listener.OnDrop (this, element, dropReceiver, receiversOver.ToArray (), eventData);
				} catch (Exception e) {
					throw e;
				}
			}
			foreach (IDragAndDropDropListener listener in element.GetDragAndDropDropListeners()) {
				try {
					listener.OnDrop (this, element, dropReceiver, receiversOver.ToArray (), eventData);
				} catch (Exception e) {
					throw e;
				}
			}
			foreach (IDragAndDropDropListener listener in dropReceiver.GetDragAndDropDropListeners()) {
				try {
					listener.OnDrop (this, element, dropReceiver, receiversOver.ToArray (), eventData);
				} catch (Exception e) {
					throw e;
				}
			}
			foreach (DragAndDropReceiver receiver in receiversOver) {
				foreach (IDragAndDropDropListener listener in receiver.GetDragAndDropDropListeners()) {
					try {
						listener.OnDrop (this, element, dropReceiver, receiversOver.ToArray (), eventData);
					} catch (Exception e) {
						throw e;
					}
				}
			}
		}
	}
}
