/*
 * Carries one request entity ID as a message and converts it to and from a Hashtable, or reads it
 * from a SmartFoxServer ISFSObject. Serialize adds its own section to the base class's table. Both
 * unserialize paths check that this section exists before the base reads the shared fields.
 */
using System;
using System.Collections;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

public class MessageRequestEntity : Message
{
	private long requestEntityID;

	public long GetRequestEntityID() {
		return requestEntityID;
	}

	public override Hashtable Serialize ()
	{
		Hashtable serialized = base.Serialize();
		
		Hashtable inner = new Hashtable();
		
		serialized["className"] = "MessageRequestEntity";
		// The ID sits in a nested table under the class name, so Unserialize can tell this message
		// type apart from others that share the base layout.
		serialized["MessageRequestEntity"] = inner;
		inner["request_entity_id"] = GetRequestEntityID();
		
		return serialized;
	}
	
	public override void Unserialize (Hashtable serialized)
	{
		
		if (!serialized.ContainsKey("MessageRequestEntity")) {
			throw new ArgumentException("given object is not a MessageRequestEntity object");
		}
		
		base.Unserialize (serialized);
		
		Hashtable inner = serialized["MessageRequestEntity"] as Hashtable;
		// Going through ToString accepts a boxed long, an int or a numeric string alike; if the
		// key is missing, the ToString call on null throws.
		requestEntityID = long.Parse (inner["request_entity_id"].ToString());
	}
	
	public override void UnserializeFromSFS (ISFSObject serialized)
	{
		if (!serialized.ContainsKey("MessageRequestEntity")) {
			throw new ArgumentException("given object is not a MessageRequestEntity object");
		}
		
		base.UnserializeFromSFS (serialized);
		
		ISFSObject inner = serialized.GetSFSObject("MessageRequestEntity");
		requestEntityID = inner.GetLong("request_entity_id");
	}
}
