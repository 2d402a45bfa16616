// A chat line with no stored message (MessageSimpleTextBar).
using System.Collections;

public class MessageSimpleTextProxy : MessageProxy {

	public string owner = string.Empty;
	public string text = string.Empty;
	public int time;

	public override void Unserialize(Hashtable serialized) {
		base.Unserialize(serialized);
		// The base reads the MessageProxy section. A missing section of this class leaves owner
		// and text empty and time at 0.
		Hashtable inner = serialized["MessageSimpleTextProxy"] as Hashtable;
		if (inner == null) return;
		owner = inner.getString("owner") ?? string.Empty;
		text = inner.getString("text") ?? string.Empty;
		time = inner.getInt("time");
	}
}
