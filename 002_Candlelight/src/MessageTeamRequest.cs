// A request to join the team (MessageTeamRequestProxy.GetMessageTeamRequest).
// Reads MessageTeamRequest:{state, actor_member_name, text} (state: pending, accepted or rejected).
using System;
using System.Collections;

public class MessageTeamRequest : Message {

	private string state = string.Empty;
	private string actorMemberName = string.Empty;
	private string text = string.Empty;

	public string GetState() { return state; }
	public string GetActorMemberName() { return actorMemberName; }
	public string GetMessageText() { return text; }

	public override void Unserialize(Hashtable serialized) {
		Hashtable inner = serialized["MessageTeamRequest"] as Hashtable;
		// Checked before base.Unserialize, so a table without this section throws before id and
		// date are read. The base throws too when the Message section is absent.
		if (inner == null) throw new ArgumentException("given object is not a MessageTeamRequest object");
		base.Unserialize(serialized);
		// A missing state, name or text becomes empty instead of null, so callers can compare or
		// show them directly.
		state = inner.getString("state") ?? string.Empty;
		actorMemberName = inner.getString("actor_member_name") ?? string.Empty;
		text = inner.getString("text") ?? string.Empty;
	}
}
