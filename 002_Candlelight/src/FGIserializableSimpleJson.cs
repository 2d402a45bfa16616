/*
 * Contract pairing export to a SimpleJSON node with import from a SimpleJSON node.
 */
using SimpleJSON;

public interface FGISerializableSimpleJson {
	JSONNode SerializeSimpleJson();
	void UnserializeSimpleJson(JSONNode jsonNode);
}
