// Stand-in for the project's own DragAndDropListenable (source missing), written from its callers
// (DragAndDropManager, DragAndDropReceiver, DragAndDropElement): the listeners of a manager, element or receiver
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
