/// <summary>
/// Listener told through OnFilterUpdated when the filter button selection changes.
/// </summary>
public interface PanelSelectFilterButtonListener
{
    void OnFilterUpdated();
}
