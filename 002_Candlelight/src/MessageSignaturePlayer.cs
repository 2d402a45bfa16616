// Who sent a message.
// Reads {className:"MessageSignaturePlayer"|"MessageSignaturePlayerWithTeam", MessageSignaturePlayer:{player_name}}.
using System.Collections;

public class MessageSignaturePlayer {

	/// <summary>
	/// Empty rather than null, so the name can be shown even when it was never read.
	/// </summary>
	private string playerName = string.Empty;

	public string GetPlayerName() { return playerName; }

	public virtual void Unserialize(Hashtable serialized) {
		Hashtable inner = serialized["MessageSignaturePlayer"] as Hashtable;
		// A missing section leaves the name empty and throws nothing, unlike Message.Unserialize.
		if (inner == null) return;
		playerName = inner.getString("player_name") ?? string.Empty;
	}

	// Null for no signature or an unknown className.
	public static MessageSignaturePlayer UnserializeGeneric(Hashtable serialized) {
		if (serialized == null) return null;
		MessageSignaturePlayer signature;
		// className picks the class. The WithTeam override also reads the team section, and any
		// other name gives null.
		switch (serialized.getString("className")) {
			case "MessageSignaturePlayer": signature = new MessageSignaturePlayer(); break;
			case "MessageSignaturePlayerWithTeam": signature = new MessageSignaturePlayerWithTeam(); break;
			default: return null;
		}
		signature.Unserialize(serialized);
		return signature;
	}
}
