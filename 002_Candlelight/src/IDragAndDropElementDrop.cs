/// <summary>
/// Element hook on drop; it is given the receiver container.
/// </summary>
public interface IDragAndDropElementDrop
{
    void OnDrop(DragAndDropContainer receiverContainer);
}
