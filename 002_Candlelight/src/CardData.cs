/*
 * Builds one card from JSON: scalar fields from French-keyed entries, nested ClassData, RaceData
 * and GuildData objects, and its CapacityData entries. GlobalCardFilter reads the level, class,
 * race, guild and exclusive flag, and CardsDownloader compares the id and version with stored
 * images to decide what to fetch.
 */
using SimpleJSON;

public class CardData {
    private int ID;
    private int IDName;
    private int version;
    private int strength;
    private int level;
    private int group;
    private bool isEx;
    private ClassData classData;
    private RaceData raceData;
    private GuildData guild;
    private CapacityData[] capacities;

    public CardData(string jsonString) {
        Parse(jsonString);
    }

    public CardData(JSONNode jsonNode) {
        Parse(jsonNode);
    }

    public void Parse(string jsonString){
        Parse (JSON.Parse (jsonString));
    }

    public void Parse(JSONNode jsonNode) {
        ID = jsonNode["id"].AsInt;
        IDName = jsonNode["id_nom"].AsInt;
        version = jsonNode["version"].AsInt;
        level = jsonNode["niveau"].AsInt;
        group = jsonNode["groupe"].AsInt;
        guild = new GuildData(jsonNode["sponsors"]);
        // Sized for three capacities: the "capacites" list must hold no more than three, and with
        // fewer the later slots stay null.
        capacities = new CapacityData[3];
        strength = jsonNode["force"].AsInt;
        classData = new ClassData(jsonNode["classe"]);
        raceData = new RaceData(jsonNode["race"]);
        // Only the exact string "1" marks a card exclusive; any other value leaves it false.
        isEx = jsonNode["exclu"].Value.Equals("1");
        
        JSONArray actif = jsonNode["capacites"].AsArray;
        int i = 0;
        foreach(JSONNode capacity in actif.Children) {
            capacities[i++] = new CapacityData(capacity);
        }
    }

    public int GetID() {
        return ID;
    }

    public int GetIDName() {
        return IDName;
    }

    public int GetGroup() {
        return group;
    }

    public int GetLevel() {
        return level;
    }

    public ClassData GetClass() {
        return classData;
    }

    public RaceData GetRace() {
        return raceData;
    }

    public bool IsEx() {
        return isEx;
    }

    public int GetVersion() {
        return version;
    }

    public int GetStrength() {
        return strength;
    }

    public GuildData GetGuild() {
        return guild;
    }

    public CapacityData[] GetCapacities() {
        return capacities;
    }
}
