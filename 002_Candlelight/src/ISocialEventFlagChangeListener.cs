/// <summary>
/// Listener that receives a social player's event flag whenever that flag changes.
/// </summary>
public interface ISocialEventFlagChangeListener {
	void OnEventFlagChange (SocialPlayer.EventFlag flagUp);
}
