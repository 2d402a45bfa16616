/*
 * Shows one card of the collection list. SetData takes a Hashtable whose "datas" entry is a card
 * node, resets the view, loads the thumbnail, level and frame corner, and wires the add and
 * preview buttons to GenerateDeckCardCycle.instance. It then dims the item when
 * GenerateFilterCycle filters it out or the deck does not allow the card. The transform's name is
 * set to the card id, and the click handlers and later checks read it back from there.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using EnhancedUI;

public class CollectionCardScript : ListItemBase 
{
    public JSONNode cardDatas;

    void ResetView()
    {
        // Restores the enabled, white look first, so an item reused for another card doesn't keep
        // the previous card's greyed-out state.
        transform.Find("ImageMask/Image").GetComponent<Button>().interactable = true;
        transform.FindChild("Button").gameObject.SetActive(true);
        transform.FindChild("Image").gameObject.SetActive(true);
        transform.FindChild("Rect").GetComponent<Image>().color = Color.white;
    }

    public override void SetData(System.Collections.Hashtable objectData)
    {
        ResetView();

        JSONNode card = objectData["datas"] as JSONNode;

        string cardID = card["id_carte"];
        int cardVersion = Datas_Card.card[cardID]["version"].AsInt;

        // cardDatas holds the catalogue entry for the card, not the node passed in.
        transform.GetComponent<CollectionCardScript>().cardDatas = Datas_Card.card[cardID];

        transform.GetChild(0).GetChild(0).GetComponent<AsyncImage>().SetImage("shibi", cardID, cardVersion, "png");
        transform.FindChild("Image/Text").GetComponent<Text>().text = Datas_Card.card[cardID]["niveau"];
        transform.name = cardID;

        transform.FindChild("Image").GetComponent<Image>().sprite = GenerateDeckCardCycle.instance.angle[card["type_cadre"].AsInt];

        transform.FindChild("Button").gameObject.SetActive(!GenerateDeckCardCycle.instance.TeamContains(int.Parse(cardID)));

        //ADD CHARACTER TO DECK
        int slotID = 0;

        // slotID keeps the slot of the last matching entry in the first clan deck, or 0 when no
        // entry matches.
        foreach(JSONNode cardItem in Datas_Card.clan_card[0]["cards"].AsArray)
        {
            if (cardItem["id"] == transform.name)
            {
                slotID = int.Parse(cardItem["slot"]);
            }
        }

        // A recycled view drops the handlers of its previous card before adding this one's.
        transform.FindChild("Button").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(() => {

            GenerateDeckCardCycle.instance.onCharacterAddClick(slotID,int.Parse(transform.name), transform.GetSiblingIndex());
        });

        //LOAD PREVIEW CARD
        transform.FindChild("ImageMask").GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        transform.FindChild("ImageMask").GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            GenerateDeckCardCycle.instance.onCharacterClick(int.Parse(transform.name));
        });

        bool filter = GenerateFilterCycle.instance.IsFiltered(transform);
        bool alreadySelected = false;

        foreach(JSONNode cardItem in Datas_Card.clan_card[0]["cards"].AsArray)
        {
            if (cardItem["id"].AsInt == transform.GetComponent<CollectionCardScript>().cardDatas["id"].AsInt)
            {
                alreadySelected = true;
            }
        }

        if (!GenerateDeckCardCycle.instance.CardIsAllowed(int.Parse(transform.name)))
        {
            filter = false; 
        }


        transform.Find("ImageMask/Image").GetComponent<Button>().interactable = filter;
        // The add button is shown only when the card is not already in the deck and passes the
        // filter; this replaces the TeamContains visibility set earlier.
        transform.FindChild("Button").gameObject.SetActive(alreadySelected ? false : filter);
        transform.FindChild("Image").gameObject.SetActive(filter);

        transform.FindChild("Rect").GetComponent<Image>().color = filter ? Color.white : Color.black;
    }
}
