/// <summary>
/// Zero is recently updated first, which is the order an unassigned field gives.
/// </summary>
public enum GP_QuestSortOrder {
	SORT_ORDER_RECENTLY_UPDATED_FIRST = 0,
	/// <summary>
	/// Quest states, by contrast, start at 1, so 0 is no quest state.
	/// </summary>
	SORT_ORDER_ENDING_SOON_FIRST = 1
}

/// <summary>
/// These constants determine the quest status.
/// </summary>
public enum GP_QuestState
{
    /// This quest is not yet accessible
    STATE_UPCOMING = 1,

    /// This quest is open and may be accepted
    STATE_OPEN = 2,

    /// This quest has been accepted and is in progress
    STATE_ACCEPTED = 3,

    /// This quest has been completed
    STATE_COMPLETED = 4,

    /// This quest has expired
    STATE_EXPIRED = 5,

    /// This quest has failed
    STATE_FAILED = 6,
}
