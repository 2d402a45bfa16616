/// <summary>
/// Achievement type.
/// </summary>
public enum GPAchievementType
		{
	/// <summary>
	/// Standard is 0, so an unassigned type reads as standard.
	/// </summary>
	TYPE_STANDARD      = 0,
	TYPE_INCREMENTAL   = 1
}

/// <summary>
/// Achievement state.
/// </summary>
public enum GPAchievementState
		{
	/// <summary>
	/// Zero is unlocked, so an unassigned achievement state reads as unlocked.
	/// </summary>
	STATE_UNLOCKED      = 0,
	STATE_REVEALED      = 1,
	STATE_HIDDEN        = 2
}
