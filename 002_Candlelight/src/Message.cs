// The base of the inbox and chat messages. Each class level keeps its fields under its own name: {className:X,
// Message:{id, date}, X:{...}} (date in Unix seconds).
using System;
using System.Collections;
using Sfs2X.Entities.Data;

public class Message : FGISerializable {

	private int id;
	private int date;

	public int GetID() { return id; }
	public int GetDate() { return date; }

	public virtual Hashtable Serialize() {
		Hashtable inner = new Hashtable();
		inner["id"] = id;
		inner["date"] = date;
		Hashtable serialized = new Hashtable();
		serialized["className"] = "Message";
		serialized["Message"] = inner;
		return serialized;
	}

	public virtual void Unserialize(Hashtable serialized) {
		Hashtable inner = serialized["Message"] as Hashtable;
		if (inner == null) throw new ArgumentException("given object is not a Message object");
		id = inner.getInt("id");
		date = inner.getInt("date");
	}

	public virtual void UnserializeFromSFS(ISFSObject serialized) {
		if (!serialized.ContainsKey("Message")) throw new ArgumentException("given object is not a Message object");
		ISFSObject inner = serialized.GetSFSObject("Message");
		id = inner.GetInt("id");
		date = inner.GetInt("date");
	}
}
