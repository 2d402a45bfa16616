// An invitation to join a team (MessageTeamInvitationBar).
using System.Collections;

public class MessageTeamInvitationProxy : MessageProxy {

	private TeamInvitation teamInvitation;

	public MessageTeamInvitation GetMessageTeamInvitation() { return message as MessageTeamInvitation; }

	// Null once the invitation no longer exists.
	public TeamInvitation GetTeamInvitation() { return teamInvitation; }

	protected override Message NewMessage() { return new MessageTeamInvitation(); }

	public override void Unserialize(Hashtable serialized) {
		base.Unserialize(serialized);
		Hashtable inner = serialized["MessageTeamInvitationProxy"] as Hashtable;
		if (inner != null) teamInvitation = TeamInvitation.UnserializeGeneric(inner["team_invitation"] as Hashtable);
	}
}
