/*
 * Enumerates three drag modes: DragOnly, pushTimeOnly and DragAndPushTime.
 */
namespace inferno{
	
	public enum DragBehaviour {
		DragOnly,
		pushTimeOnly,
		DragAndPushTime
	}
	
}
