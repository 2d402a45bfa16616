/// <summary>
/// Listener told through OnFilterUpdated when the guild filter changes.
/// </summary>
public interface PanelCardGuildFilterListener
{
    void OnFilterUpdated();
}
