/*
 * Holds a card's guild record parsed from its "sponsors" JSON node: numeric id and version plus
 * string type and slug. GetID is the value GlobalCardFilter checks against its excluded guild set.
 */
using SimpleJSON;

public class GuildData {
    private int ID;
    private int IDName;
    private int version;
    private string type;
    private string slug;

    public GuildData(string jsonString) {
        Parse(jsonString);
    }

    public GuildData(JSONNode jsonNode) {
        Parse(jsonNode);
    }

    public void Parse(string jsonString) {
        Parse(JSON.Parse(jsonString));
    }

    public void Parse(JSONNode jsonNode) {
        ID = jsonNode["id"].AsInt;
        IDName = jsonNode["id"].AsInt;
        version = jsonNode["version"].AsInt;
        type = jsonNode["type"].Value;
        slug = jsonNode["slug"].Value;
    }

    public int GetID() {
        return ID;
    }

    public int GetIDName() {
        return IDName;
    }

    public string GetGuildType() {
        return type;
    }

    public string GetSlug() {
        return slug;
    }

    public int GetVersion() {
        return version;
    }
}
