/// <summary>
/// Container hook that receives the dragged element during drag-over.
/// </summary>
public interface IDragAndDropContainerDragOver
{
    void OnDragOver(DragAndDropElement dragAndDropElement);
}
