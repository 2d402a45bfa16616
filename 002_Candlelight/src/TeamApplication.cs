// A pending request to join a team (MessageTeamRequestProxy.GetTeamRequest).
// Reads {className:"TeamApplication", TeamApplication:{id}}.
using System.Collections;

public class TeamApplication {

	private int id;

	public int GetID() { return id; }

	public static TeamApplication UnserializeGeneric(Hashtable serialized) {
		Hashtable inner = serialized == null ? null : serialized["TeamApplication"] as Hashtable;
		if (inner == null) return null;
		TeamApplication application = new TeamApplication();
		application.id = inner.getInt("id");
		return application;
	}
}
