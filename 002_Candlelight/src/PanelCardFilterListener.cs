/// <summary>
/// Listener told through OnFilterUpdated when the card filter changes.
/// </summary>
public interface PanelCardFilterListener
{
    void OnFilterUpdated();
}
