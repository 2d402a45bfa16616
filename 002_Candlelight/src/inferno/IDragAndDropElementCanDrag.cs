/*
 * Declares a yes-or-no check on whether the manager may drag an element.
 */
namespace inferno{
	
	public interface IDragAndDropElementCanDrag {

		bool CanDrag( DragAndDropManager manager, DragAndDropElement element );

	}
	
}
