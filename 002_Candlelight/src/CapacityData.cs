/*
 * Holds one card capacity read from a JSON node: its ids, effect number, value, the activation
 * dice and a nested EffectData built from the "script_effet" node. Either constructor parses at
 * once, and calling Parse again overwrites every field.
 */
using SimpleJSON;

public class CapacityData {
    private int ID;
    private int IDCard;
    private int effect;
    private int[] dices;
    private int value;
    private EffectData effectData;

    public CapacityData(string jsonString) {
        Parse(jsonString);
    }
    public CapacityData(JSONNode jsonNode) {
        Parse(jsonNode);
    }

    public void Parse(JSONNode jsonNode) {
        ID = jsonNode["id"].AsInt;
        IDCard = jsonNode["id_carte"].AsInt;
        effect = jsonNode["effet"].AsInt;
        JSONArray d = jsonNode["activation"].AsArray;
        // The dice array takes its size from the "activation" array, so an empty array gives a
        // zero-length result.
        dices = new int[d.Count];
        int i = 0;
        foreach(JSONNode diceJSON in d.Children) {
            dices[i++] = diceJSON.AsInt;
        }
        effectData = new EffectData(jsonNode["script_effet"]);
        value = jsonNode["valeur"].AsInt;
    }

    public void Parse(string jsonString) {
        Parse(SimpleJSON.JSON.Parse(jsonString));
    }

    public int GetID() {
        return ID;
    }

    public int GetIDCard() {
        return IDCard;
    }

    public int GetEffect() {
        return effect;
    }

    public int[] GetDices() {
        return dices;
    }

    public int GetValue() {
        return value;
    }

    public EffectData GetEffectData() {
        return effectData;
    }
}
