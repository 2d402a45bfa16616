/*
 * Declares a callback for a cancelled drag, receiving the manager, the element, the receiversOver
 * array and pointer data.
 */
using UnityEngine.EventSystems;

namespace inferno{
	
	public interface IDragAndDropCancelListener : IDragAndDropSystemListener {

		void OnCancelDrag( DragAndDropManager manager, DragAndDropElement element, DragAndDropReceiver[] receiversOver, PointerEventData eventData );

	}
	
}
