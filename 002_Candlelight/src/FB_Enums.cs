/// <summary>
/// Option sets for app requests, gender, HTTP methods, permissions, image sizes and request
/// actions.
/// </summary>
public enum FB_AppRequestState
{
	Pending = 0,
	Deleted = 1,
}

/// <summary>
/// Starts at 1, so the default value 0 names no member.
/// </summary>
public enum FB_Gender
{
	Male   = 1,
	Female = 2,
}

public enum FB_HttpMethod
{
	GET,
	POST,
	DELETE,
}

public enum FB_PermissionStatus
{
	Granted,
	Declined,
}

public enum FB_ProfileImageSize
{
	large,
	normal,
	small,
	square,
}

public enum FB_RequestActionType
{
	Send,
	AskFor,
	Turn,
	Undefined,
}
