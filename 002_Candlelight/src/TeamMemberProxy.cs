// A member with the player's nickname and score.
// Reads {className:"TeamMemberProxy", TeamMemberProxy:{member:<TeamMember>, nickname, score}}.
using System.Collections;

/// <summary>
/// Wraps a TeamMember with the display name and score. UnserializeGenericList keeps positions: each
/// entry that is not a Hashtable becomes a null element, and a null list gives an empty array.
/// Member stays null when the nested data lacks it, and SocialPlayer's pull loop calls
/// GetTeamMember on each entry.
/// </summary>
public class TeamMemberProxy {

	private TeamMember member;
	private string nickname = string.Empty;
	private int score;

	public TeamMember GetTeamMember() { return member; }
	public string GetTeamMemberName() { return nickname; }
	public int GetPlayerScore() { return score; }

	public void Unserialize(Hashtable serialized) {
		Hashtable inner = serialized["TeamMemberProxy"] as Hashtable;
		if (inner == null) return;
		member = TeamMember.UnserializeGeneric(inner["member"] as Hashtable);
		nickname = inner.getString("nickname") ?? string.Empty;
		score = inner.getInt("score");
	}

	public static TeamMemberProxy UnserializeGeneric(Hashtable serialized) {
		if (serialized == null) return null;
		TeamMemberProxy proxy = new TeamMemberProxy();
		proxy.Unserialize(serialized);
		return proxy;
	}

	public static TeamMemberProxy[] UnserializeGenericList(ArrayList serialized) {
		if (serialized == null) return new TeamMemberProxy[0];
		TeamMemberProxy[] proxies = new TeamMemberProxy[serialized.Count];
		for (int i = 0; i < proxies.Length; i++)
			proxies[i] = UnserializeGeneric(serialized[i] as Hashtable);
		return proxies;
	}
}
