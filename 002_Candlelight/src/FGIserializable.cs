/*
 * Contract pairing Serialize, which produces a Hashtable, with Unserialize, which takes one.
 */
using System.Collections;

public interface FGISerializable {
	Hashtable Serialize();
	void Unserialize(Hashtable serializedObject);
}
