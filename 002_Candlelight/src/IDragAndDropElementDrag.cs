/// <summary>
/// Element hook during a drag; it is given a receiver container.
/// </summary>
public interface IDragAndDropElementDrag
{
    void OnDrag(DragAndDropContainer receiverContainer);
}
