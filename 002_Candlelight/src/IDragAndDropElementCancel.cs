/// <summary>
/// Element hook for a canceled drag; it takes no arguments.
/// </summary>
public interface IDragAndDropElementCancel
{
    void OnCancel();
}
