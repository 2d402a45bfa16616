/*
 * Declares a callback for the start of a drag, receiving the manager, the element, the
 * receiversOverEnter array and pointer data.
 */
using UnityEngine.EventSystems;

namespace inferno{
	
	public interface IDragAndDropBeginDragListener : IDragAndDropSystemListener {

		void OnBeginDrag( DragAndDropManager manager, DragAndDropElement element, DragAndDropReceiver[] receiversOverEnter, PointerEventData eventData );

	}
	
}
