// An invitation mail (MessageTeamInvitationProxy.GetMessageTeamInvitation).
// Reads MessageTeamInvitation:{team_invitation_id, state} (state: pending, accepted or rejected).
using System;
using System.Collections;

public class MessageTeamInvitation : Message {

	private int teamInvitationID;
	private string state = string.Empty;

	public int GetTeamInvitationID() { return teamInvitationID; }
	public string GetState() { return state; }
	/// <summary>
	/// Changes the state locally, with no check against the three states.
	/// </summary>
	public void SetState(string state) { this.state = state; }

	public override void Unserialize(Hashtable serialized) {
		Hashtable inner = serialized["MessageTeamInvitation"] as Hashtable;
		// Checked before base.Unserialize, so a table without this section throws before id and
		// date are read. The base also throws when the Message section is missing.
		if (inner == null) throw new ArgumentException("given object is not a MessageTeamInvitation object");
		base.Unserialize(serialized);
		teamInvitationID = inner.getInt("team_invitation_id");
		state = inner.getString("state") ?? string.Empty;
	}
}
