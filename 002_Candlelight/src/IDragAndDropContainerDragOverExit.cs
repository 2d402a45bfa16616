/// <summary>
/// Container hook that receives the dragged element when drag-over ends.
/// </summary>
public interface IDragAndDropContainerDragOverExit
{
    void OnDragOverExit(DragAndDropElement dragAndDropElement); 
}
