// A team invitation still open (MessageTeamInvitationProxy.GetTeamInvitation).
// Reads {className:"TeamInvitation", TeamInvitation:{id}}.
using System.Collections;

/// <summary>
/// Holds only the invitation id. UnserializeGeneric returns null when the input or its
/// TeamInvitation entry is missing, so callers get either a filled object or null.
/// </summary>
public class TeamInvitation {

	private int id;

	public int GetID() { return id; }

	public static TeamInvitation UnserializeGeneric(Hashtable serialized) {
		Hashtable inner = serialized == null ? null : serialized["TeamInvitation"] as Hashtable;
		if (inner == null) return null;
		TeamInvitation invitation = new TeamInvitation();
		invitation.id = inner.getInt("id");
		return invitation;
	}
}
