/// <summary>
/// Data send modes, leaderboard time spans and collection scopes, each numbered from 0.
/// </summary>
public enum GameCenterDataSendType {
	RELIABLE = 0,
	UNRELIABLE = 1
}

public enum GCBoardTimeSpan {
	TODAY    = 0,
	WEEK     = 1,
	ALL_TIME = 2
}

public enum GCCollectionType {
	FRIENDS = 0,
	GLOBAL  = 1
}
