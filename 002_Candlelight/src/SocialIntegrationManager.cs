/// <summary>
/// Result callbacks for team and messaging calls; each reports success and an error string.
/// </summary>
public delegate void OnExpulseFromTeam(bool success, string error);

public delegate void OnFindMembersByPlayerID(bool success, string error, TeamMemberProxy[] member);

public delegate void OnLeaveTeam(bool success, string error);

public delegate void OnSendMessageResponse(bool success, string errors);
