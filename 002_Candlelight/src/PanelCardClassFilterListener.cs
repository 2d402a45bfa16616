/// <summary>
/// Listener told through OnFilterUpdated when the class filter changes.
/// </summary>
public interface PanelCardClassFilterListener
{
    void OnFilterUpdated();
}
