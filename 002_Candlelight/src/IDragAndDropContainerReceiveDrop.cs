/// <summary>
/// Container hook that takes a dropped element and returns a bool outcome.
/// </summary>
public interface IDragAndDropContainerReceiveDrop
{
    bool OnReceiveDrop(DragAndDropElement dragAndDropElement); 
}
