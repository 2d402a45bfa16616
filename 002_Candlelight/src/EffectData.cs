/*
 * Holds the record for a capacity's effect, parsed from a JSON node: numeric ids for name and
 * description, a slug, a category, a force colour and a version. The "capacite" entry is kept as
 * the string GetTypeEffect returns. CapacityData creates one from its "script_effet" node, and
 * each constructor parses at once.
 */
using SimpleJSON;

public class EffectData {
    private int ID;
    private string slug;
    private string categorie;
    private string type;
    private int IDName;
    private int IDDescription;
    private int forceColor;
    private int version;

    public EffectData(string jsonString) {
        Parse(jsonString);
    }

    public EffectData(JSONNode jsonNode) {
        Parse(jsonNode);
    }

    public void Parse(JSONNode jsonNode) {
        ID = jsonNode["id"].AsInt;
        slug = jsonNode["slug"].Value;
        categorie = jsonNode["categorie"].Value;
        type = jsonNode["capacite"].Value;
        IDName = jsonNode["id_nom"].AsInt;
        IDDescription = jsonNode["id_description"].AsInt;
        forceColor =jsonNode["force_color"].AsInt;
        version = jsonNode["version"].AsInt;
    }

    public void Parse(string jsonString) {
        Parse(JSON.Parse(jsonString));
    }

    public int GetID() {
        return ID;
    }

    public int GetIDName() {
        return IDName;
    }

    public int GetVersion() {
        return version;
    }

    public string GetSlug() {
        return slug;
    }

    public string GetTypeEffect() {
        return type;
    }

    public string GetCategorie() {
        return categorie;
    }

    public int GetIDDescription() {
        return IDDescription;
    }

    public int GetForceColor() {
        return forceColor;
    }
}
