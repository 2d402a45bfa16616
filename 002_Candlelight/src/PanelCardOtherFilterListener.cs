/// <summary>
/// Listener told through OnFilterUpdated when the other filter changes.
/// </summary>
public interface PanelCardOtherFilterListener
{
    void OnFilterUpdated();
}
