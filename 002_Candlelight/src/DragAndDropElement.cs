// A draggable element of DragAndDropManager, in the global namespace where the IDragAndDrop* interfaces name it (the
// inferno files find it there too). The root interfaces' DragAndDropContainer is the inferno DragAndDropReceiver,
// joined by the alias below. An element being dragged cannot start a second drag; a component on its object
// implementing IDragAndDropElementCanDrag may refuse the drag.
global using DragAndDropContainer = inferno.DragAndDropReceiver;

using inferno;

public class DragAndDropElement : DragAndDropListenable
{
	bool inDrag;

	public bool CanDrag(DragAndDropManager manager)
	{
		if (inDrag)
			return false;
		IDragAndDropElementCanDrag determinator = GetComponent<IDragAndDropElementCanDrag>();
		return determinator == null || determinator.CanDrag(manager, this);
	}

	void _OnBeginDrag()
	{
		inDrag = true;
	}

	void _OnEndDrag()
	{
		inDrag = false;
	}
}
