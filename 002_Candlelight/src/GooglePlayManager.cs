/// <summary>
/// Collection scopes and board time spans; here GLOBAL is 0 and FRIENDS is 1.
/// </summary>
public enum GPCollectionType {
	GLOBAL  = 0,
	FRIENDS = 1
}

public enum GPBoardTimeSpan {
	TODAY   = 0,
	WEEK    = 1,
	ALL_TIME = 2
}
