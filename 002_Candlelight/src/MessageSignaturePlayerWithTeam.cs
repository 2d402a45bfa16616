// A sender with their team. Reads MessageSignaturePlayerWithTeam:{team_id, team_name}.
using System.Collections;

public class MessageSignaturePlayerWithTeam : MessageSignaturePlayer {

	private int teamID;
	private string teamName = string.Empty;

	public int GetTeamID() { return teamID; }
	public string GetTeamName() { return teamName; }

	public override void Unserialize(Hashtable serialized) {
		// The base reads player_name from its own section first. The team fields come from a
		// separate section, and teamID stays 0 when that section is absent.
		base.Unserialize(serialized);
		Hashtable inner = serialized["MessageSignaturePlayerWithTeam"] as Hashtable;
		if (inner == null) return;
		teamID = inner.getInt("team_id");
		teamName = inner.getString("team_name") ?? string.Empty;
	}
}
