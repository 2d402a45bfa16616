/*
 * Declares a drop callback that gets dropReceiver as a single receiver, separate from the
 * receiversOver array, plus the manager, the element and pointer data.
 */
using UnityEngine.EventSystems;

namespace inferno{
	
	public interface IDragAndDropDropListener : IDragAndDropSystemListener {

		void OnDrop( DragAndDropManager manager, DragAndDropElement element, DragAndDropReceiver dropReceiver, DragAndDropReceiver[] receiversOver, PointerEventData eventData );

	}
	
}
