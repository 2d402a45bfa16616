// The listeners of a manager, element or receiver (DragAndDropManager, DragAndDropElement, DragAndDropReceiver)
// are the components on its object that implement the matching listener interface.
namespace inferno {
	using UnityEngine;

	public class DragAndDropListenable : MonoBehaviour {

		public IDragAndDropBeginDragListener[] GetDragAndDropBeginListeners() {
			return GetComponents<IDragAndDropBeginDragListener> ();
		}

		public IDragAndDropDragListener[] GetDragAndDropDragListeners() {
			return GetComponents<IDragAndDropDragListener> ();
		}

		public IDragAndDropDropListener[] GetDragAndDropDropListeners() {
			return GetComponents<IDragAndDropDropListener> ();
		}

		public IDragAndDropCancelListener[] GetDragAndDropCancelListeners() {
			return GetComponents<IDragAndDropCancelListener> ();
		}
	}
}
