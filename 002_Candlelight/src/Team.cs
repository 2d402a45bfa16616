// Reads {className:"Team", Team:{id, name, description, location, type, minimum_score, score, members_count}}.
using System.Collections;

/// <summary>
/// A plain data holder filled from the nested server Hashtable. Getters and setters touch only the
/// fields, so changes made through the setters stay local. Unserialize never leaves a string field
/// null, and score can only change through Unserialize.
/// </summary>
public class Team {

	private int id;
	private string name = string.Empty;
	private string description = string.Empty;
	private string location = string.Empty;
	private string type = string.Empty;
	private int minimumScore;
	private int score;
	private int membersCount;

	public int GetID() { return id; }
	public string GetName() { return name; }
	public string GetDescription() { return description; }
	public string GetLocation() { return location; }
	public string GetTeamType() { return type; }
	public int GetMinimumScoreRequirment() { return minimumScore; }
	public int GetScore() { return score; }
	public int GetMembersCount() { return membersCount; }

	public void SetName(string name) { this.name = name; }
	public void SetDescription(string description) { this.description = description; }
	public void SetLocation(string location) { this.location = location; }
	public void SetTeamType(string type) { this.type = type; }
	public void SetMinimumScoreRequirment(int minimumScore) { this.minimumScore = minimumScore; }
	public void SetMembersCount(int membersCount) { this.membersCount = membersCount; }

	public void Unserialize(Hashtable serialized) {
		Hashtable inner = serialized["Team"] as Hashtable;
		// Without the inner entry the object keeps its current values: a new instance stays at id
		// 0 with empty strings.
		if (inner == null) return;
		id = inner.getInt("id");
		// A missing string is turned into an empty one so callers never see null here.
		name = inner.getString("name") ?? string.Empty;
		description = inner.getString("description") ?? string.Empty;
		location = inner.getString("location") ?? string.Empty;
		type = inner.getString("type") ?? string.Empty;
		minimumScore = inner.getInt("minimum_score");
		score = inner.getInt("score");
		membersCount = inner.getInt("members_count");
	}

	// Null in, null out: the gateway passes `GetData("team") as Hashtable` unchecked.
	public static Team UnserializeGeneric(Hashtable serialized) {
		if (serialized == null) return null;
		Team team = new Team();
		// A Hashtable lacking the "Team" entry still yields a Team, with id 0 and empty strings,
		// rather than null.
		team.Unserialize(serialized);
		return team;
	}
}
