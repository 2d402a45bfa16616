// Reads {className:"TeamMember", TeamMember:{id, player_id, team_id, role_id, last_message_id_seen}}.
using System.Collections;

/// <summary>
/// A plain holder for one membership, filled through Unserialize; the only setter changes the last
/// seen message id locally. GetRole looks roleID up in TeamSystem on each call. A null Hashtable
/// gives a null member, while one without a TeamMember entry gives a member whose ids are all 0.
/// </summary>
public class TeamMember {

	private int id;
	private int playerID;
	private int teamID;
	private int roleID;
	private int lastMessageIDSeen;

	public int GetID() { return id; }
	public int GetPlayerID() { return playerID; }
	public int GetTeamID() { return teamID; }
	public int GetRoleID() { return roleID; }
	public TeamRole GetRole() { return TeamSystem.GetRole(roleID); }
	public int GetLastMessageIDSeen() { return lastMessageIDSeen; }
	public void SetLastMessageIDSeen(int lastMessageIDSeen) { this.lastMessageIDSeen = lastMessageIDSeen; }

	public void Unserialize(Hashtable serialized) {
		Hashtable inner = serialized["TeamMember"] as Hashtable;
		if (inner == null) return;
		id = inner.getInt("id");
		playerID = inner.getInt("player_id");
		teamID = inner.getInt("team_id");
		roleID = inner.getInt("role_id");
		lastMessageIDSeen = inner.getInt("last_message_id_seen");
	}

	public static TeamMember UnserializeGeneric(Hashtable serialized) {
		if (serialized == null) return null;
		TeamMember member = new TeamMember();
		member.Unserialize(serialized);
		return member;
	}
}
