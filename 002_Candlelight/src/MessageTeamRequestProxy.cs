// A request to join the player's team (MessageTeamRequestBar).
using System.Collections;

public class MessageTeamRequestProxy : MessageProxy {

	private TeamApplication teamRequest;

	public MessageTeamRequest GetMessageTeamRequest() { return message as MessageTeamRequest; }

	// Null once the request no longer exists.
	public TeamApplication GetTeamRequest() { return teamRequest; }

	protected override Message NewMessage() { return new MessageTeamRequest(); }

	public override void Unserialize(Hashtable serialized) {
		base.Unserialize(serialized);
		Hashtable inner = serialized["MessageTeamRequestProxy"] as Hashtable;
		if (inner != null) teamRequest = TeamApplication.UnserializeGeneric(inner["team_request"] as Hashtable);
	}
}
