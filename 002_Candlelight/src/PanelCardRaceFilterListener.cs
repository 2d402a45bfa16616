/// <summary>
/// Listener told through OnFilterUpdated when the race filter changes.
/// </summary>
public interface PanelCardRaceFilterListener
{
    void OnFilterUpdated();
}
