/*
 * Holds a class id read from the "id" entry of a JSON node or string; CardData builds one per card
 * and GlobalCardFilter matches on its id.
 */
using SimpleJSON;

public class ClassData {
    private int ID;

    public ClassData(string jsonString) {
        Parse(jsonString);
    }

    public ClassData(JSONNode jsonNode) {
        Parse(jsonNode);
    }

    public void Parse(JSONNode jsonNode) {
        ID = jsonNode["id"].AsInt;
    }

    public void Parse(string jsonString) {
        Parse(SimpleJSON.JSON.Parse(jsonString));
    }

    public int GetID() {
        return ID;
    }
}
