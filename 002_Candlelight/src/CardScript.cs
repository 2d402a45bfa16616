/*
 * Fills a card prefab from one card's JSON. Setting cardDatas derives cardIndex, then
 * onValueChanged loads the art and icons through ImageLoader, takes the frame sprites from
 * GenerateDeckCardCycle.instance, and writes the name, force and level. Skill rows under
 * skillsList are filled from the last child backwards, and each skill text passes through
 * ProcessTagOperation so that its [VALUE...] tags show the skill's value.
 */
using UnityEngine;
using System.Linq;
using SimpleJSON;
using UnityEngine.UI;

public class CardScript : MonoBehaviour {
    private JSONNode _cardDatas;
    public int cardIndex;
    public int cardPlyID;

    public Image guild;
    public Image race;
    public Image _class;

    public TextUtils damages;
    public TextUtils name;
    public Transform skillsList;
    public Text level;

    public JSONNode cardDatas
    {
        get { return _cardDatas; }
        set
        {
            if (value != null)
            {
                // cardIndex is the largest of the three id fields and names the card art: with
                // id_listing 0, id_carte 57 and id 1203 it becomes 1203.
                cardIndex = new int[] { value["id_listing"].AsInt, value["id_carte"].AsInt, value["id"].AsInt }.Max();

                // The refresh runs before _cardDatas is stored, so inside it the getter still
                // returns the old node. Assigning null stores null but leaves cardIndex and the
                // visuals unchanged.
                onValueChanged(value);

            }
            _cardDatas = value;
        }
    }

    void onValueChanged(JSONNode datas)
    {
        Debug.Log(datas);

        ImageLoader.LoadSprite("cards", cardIndex.ToString(), datas["version"], transform.GetChild(0).GetChild(0).GetComponent<Image>());
        ImageLoader.LoadSprite("aggregats", "sponsors_" + datas["sponsors"]["id"], datas["sponsors"]["version"], guild);
        ImageLoader.LoadSprite("aggregats", "race_" + datas["race"]["id"], datas["race"]["version"], race);
        ImageLoader.LoadSprite("aggregats", "classe_" + datas["classe"]["id"], datas["classe"]["version"], _class);
        // Rank card
        int typeCard = Datas_Card.player_card[(string)datas["id"]]["type_cadre"].AsInt;
        // The frame type is looked up in the player's card entry by this node's id, and it indexes
        // both the header and the footer sprite arrays.
        GetComponent<Image>().sprite = GenerateDeckCardCycle.instance.header[typeCard];
        skillsList.GetComponent<Image>().sprite = GenerateDeckCardCycle.instance.footer[typeCard];
        name.Text = Datas_Text.textes[datas["id_nom"].AsInt.ToString()];
        damages.Text = "[NOIR] " + datas["force"];
        level.text = datas["niveau"].AsInt.ToString();

        var skills = datas["capacites"];


        // Rows are addressed as childCount-1-i, so child 0 is never touched: with four children,
        // skills 0, 1 and 2 go to children 3, 2 and 1.
        for (int i = 0; i < skillsList.childCount - 1; i++)
        {
            if (i < skills.Count)
            {
                int index = i;

                int scriptId = skills[index]["script_effet"]["id_nom"].AsInt;
                string text = Datas_Text.textes[scriptId.ToString()];

                Debug.Log(Datas_Text.textes[scriptId.ToString()]);

                var effetVal = skills[index]["valeur"].AsInt;

                ProcessTagOperation(ref text, effetVal);

                skillsList.GetChild(skillsList.childCount - 1 - i).FindChild("Text").GetComponent<TextUtils>().Text = text;
                skillsList.GetChild(skillsList.childCount - 1 - i).GetComponent<Image>().color = new Color(1, 1, 1);
                // Types is cleared first so that the appended dice tags don't pile onto the
                // previous card's tags.
                skillsList.GetChild(skillsList.childCount - 1 - i).FindChild("Types").GetComponent<TextUtils>().Text = string.Empty;

                for (int v = 0; v < skills[index]["activation"].Count; v++)
                {
                    skillsList.GetChild(skillsList.childCount - 1 - i).FindChild("Types").GetComponent<TextUtils>().Text += Global.diceTags[skills[index]["activation"][v].AsInt];
                }
            }
            else
            {

                skillsList.GetChild(skillsList.childCount - 1 - i).FindChild("Text").GetComponent<TextUtils>().Text = string.Empty;
                skillsList.GetChild(skillsList.childCount - 1 - i).FindChild("Types").GetComponent<TextUtils>().Text = string.Empty;
                skillsList.GetChild(skillsList.childCount - 1 - i).GetComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f);
            }
        }
    }

    /// <summary>
    /// Process tag operation. Ex: "[VALUE/2]" is int value / 2
    /// </summary>
    /// <param name="node"></param>
    string ProcessTagOperation(ref string node, int val)
    {
        // maxLoop allows six passes. It also ends the loop for a tag such as [VALUE+1], which no
        // case removes, so the text would otherwise keep containing [VALUE.
        var maxLoop = 0;
        while (node.Contains("[VALUE"))
        {
            if (maxLoop++ > 5) break;

            var startTag = node.IndexOf("[VALUE");
            var endTag = node.IndexOf(']', startTag) + 1;
            var subStr = node.Substring(startTag, endTag - startTag);

            var lastIndex = subStr.IndexOf("]");

            // The character after [VALUE picks the operation. Plain [VALUE] has ']' there, so
            // default replaces every [VALUE] at once. With val 5, [VALUE/2] becomes 2.5.
            switch (subStr.Length > 6 ? subStr[6] : 'e')
            {
                case '/':
                    node = node.Remove(startTag, endTag - startTag);
                    node = node.Insert(startTag, (val / float.Parse(subStr.Substring(7, lastIndex - 7))).ToString());
                    break;
                case '*':
                    node = node.Remove(startTag, endTag - startTag);
                    Debug.Log(float.Parse(subStr.Substring(7, lastIndex - 7)));
                    node = node.Insert(startTag, (val * float.Parse(subStr.Substring(7, lastIndex - 7).ToString())).ToString());
                    break;
                default:
                    node = node.Replace("[VALUE]", val.ToString());
                    break;
            }
        }

        return node;
    }
}
