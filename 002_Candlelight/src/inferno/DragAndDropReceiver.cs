/*
 * Decides whether a dragged element may be dropped here. CanReceiveElement defers to the
 * determinator set through SetReceiveDeterminator, and accepts every element when none is set.
 */
namespace inferno {
	using UnityEngine;
	using UnityEngine.EventSystems;

	public class DragAndDropReceiver : DragAndDropListenable
	{
		IDragAndDropReceiverCanReceive canReceiveDeterminator;

		public void SetReceiveDeterminator(IDragAndDropReceiverCanReceive receiveDeterminator) {
			this.canReceiveDeterminator = receiveDeterminator;
		}

		public bool CanReceiveElement(DragAndDropManager manager, DragAndDropElement element) {
			if (this.canReceiveDeterminator != null) {
				return this.canReceiveDeterminator.CanReceiveElement (manager, element, this);
			}
			return true;
		}
	}
}
