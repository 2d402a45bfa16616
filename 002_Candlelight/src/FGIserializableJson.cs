/// <summary>
/// Contract pairing serialization to a JSON string with reading from a JSON string.
/// </summary>
public interface FGISerializableJson {
	string SerializeJson();
	void UnserializeJson(string jsonString);
}
