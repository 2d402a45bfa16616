/*
 * Declares a yes-or-no check on whether dropReceiver can accept a dragged element.
 */
namespace inferno{
	
	public interface IDragAndDropReceiverCanReceive {

		bool CanReceiveElement( DragAndDropManager manager, DragAndDropElement element, DragAndDropReceiver dropReceiver );

	}
	
}
