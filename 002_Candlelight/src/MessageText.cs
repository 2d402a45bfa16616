// A mail to the team (MessageTextProxy.GetMessageText). Reads MessageText:{text}.
using System;
using System.Collections;

public class MessageText : Message {

	private string text = string.Empty;

	public string GetText() { return text; }

	public override void Unserialize(Hashtable serialized) {
		Hashtable inner = serialized["MessageText"] as Hashtable;
		// Checked before the base reads id and date. A table without a MessageText section throws
		// here, and a missing text becomes empty.
		if (inner == null) throw new ArgumentException("given object is not a MessageText object");
		base.Unserialize(serialized);
		text = inner.getString("text") ?? string.Empty;
	}
}
