/*
 * Declares a drag callback that takes three receiver arrays (receiversOverEnter, receiversOver and
 * receiversOverExit) along with the manager, the element and pointer data.
 */
using UnityEngine.EventSystems;

namespace inferno{
	
	public interface IDragAndDropDragListener : IDragAndDropSystemListener {

		void OnDrag( DragAndDropManager manager, DragAndDropElement element, DragAndDropReceiver[] receiversOverEnter, DragAndDropReceiver[] receiversOver, DragAndDropReceiver[] receiversOverExit, PointerEventData eventData );

	}
	
}
