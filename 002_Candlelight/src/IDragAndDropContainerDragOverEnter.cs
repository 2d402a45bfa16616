/// <summary>
/// Container hook that receives the dragged element when drag-over begins.
/// </summary>
public interface IDragAndDropContainerDragOverEnter
{
    void OnDragOverEnter(DragAndDropElement dragAndDropElement);
}
