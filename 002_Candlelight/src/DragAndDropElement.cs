// Stand-in for the project's own DragAndDropElement (source missing), written from its callers
// (DragAndDropManager and the IDragAndDrop* interfaces, which name it in the global namespace; the inferno files
// find it there too). The root interfaces' DragAndDropContainer is the inferno DragAndDropReceiver, joined by the
// alias below. An element being dragged cannot start a second drag; a component on its object implementing
// IDragAndDropElementCanDrag may refuse the drag.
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
