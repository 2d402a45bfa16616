// An open clan challenge in the team chat (MessageTeamChallengeBar).
using System.Collections;

public class MessageTeamChallengeProxy : MessageProxy {

	private int ownerPlayerID;
	private string ownerPlayerName = string.Empty;
	private string text = string.Empty;
	private int time;

	public int GetOwnerPlayerID() { return ownerPlayerID; }
	public string GetOwnerPlayerName() { return ownerPlayerName; }
	public string GetText() { return text; }
	public int GetTime() { return time; }

	public override void Unserialize(Hashtable serialized) {
		base.Unserialize(serialized);
		Hashtable inner = serialized["MessageTeamChallengeProxy"] as Hashtable;
		// With no section, the owner id and time stay 0 and the strings empty. No setters exist,
		// so only Unserialize changes these fields.
		if (inner == null) return;
		ownerPlayerID = inner.getInt("owner_player_id");
		ownerPlayerName = inner.getString("owner_player_name") ?? string.Empty;
		// A null text becomes empty, so the bar can show it as it is.
		text = inner.getString("text") ?? string.Empty;
		time = inner.getInt("time");
	}
}
