/// <summary>
/// Element hook for the start of a drag; it takes no arguments.
/// </summary>
public interface IDragAndDropElementBeginDrag
{
    void OnBeginDrag();
}
