/*
 * Builds the card collection screen. Generate fills the deck scroll list from
 * Datas_Card.player_card and rebuilds the team row from the entries in
 * Datas_Card.clan_card[0]["cards"]. Team edits go through onCharacterAddClick, which changes that
 * array in place and starts RefreshUsed. RefreshUsed hides the matching deck buttons, reapplies
 * GenerateFilterCycle's filters and redraws the team. onCharacterAddClick then sends the single
 * change to ClanGateway_editDeck. The static instance is set in Awake, so other scripts such as
 * GenerateFilterCycle can read deck and sealsIndex through it only after that.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;
using SimpleJSON;

public class GenerateDeckCardCycle : MonoBehaviour
{

    public static GenerateDeckCardCycle instance;
    public Transform deck;
    public Transform team;
    public Transform cardPreview;
    public Sprite card_used;
    public Sprite card_notused;
    public Sprite[] angle;
    public Sprite[] header;
    public Sprite[] footer;
    public int[] sealsIndex;
    /// <summary>
    /// Pending callbacks keyed by their argument; Update runs at most one of them per frame.
    /// </summary>
    private Dictionary<JSONNode, Action<JSONNode>> pool = new Dictionary<JSONNode, Action<JSONNode>>();

    [Header("For the filter init")]
    public Text filterText;

    void Awake()
    {
        // The last Awake wins; GenerateFilterCycle reaches this object only through this static
        // field.
        instance = this;
        filterText.text = Translator.tr("_BTN_FILTRE", "Filtres");
    }

    public void Generate()
    {
        StartCoroutine(_Generate());
    }

    void Update()
    {
        if (pool.Count == 0) return;
        // Dictionary order is not defined, so which pending entry runs first is not fixed. The
        // entry is removed only after its action returns, so an action that throws stays queued
        // and runs again next frame.
        var pair = pool.FirstOrDefault();
        pair.Value(pair.Key);
        pool.Remove(pair.Key);
    }

    private IEnumerator _Generate()
    {
        // Each row's data is wrapped in a Hashtable under "datas"; a null player_card gives an
        // empty list rather than an error.
        ArrayList list = new ArrayList();
        if (Datas_Card.player_card != null)
        {
            for (int i = 0; i < Datas_Card.player_card.Count; i++)
            {
                Hashtable card = new Hashtable();
                card.Add("datas", Datas_Card.player_card[i]);
                list.Add(card);
            }
        }
       
        deck.GetComponent<FGScrollList>().LoadDataGrid(list, -1f);
        // The team row is rebuilt in the same step, so both views come from the same Datas_Card
        // state.
        RefreshTeam();
        yield return null;
    }

    /// <summary>
    /// Linear scan of allowed_card. Every entry is checked even after a match, and an empty array
    /// gives false.
    /// </summary>
    public bool CardIsAllowed(int id)
    {
        bool allowed = false;
        foreach (JSONNode c in Datas_Card.allowed_card.AsArray)
        {
            if (c.AsInt.Equals(id))
            {
                allowed = true;
            }
        }
        return allowed;
    }

    /// <summary>
    /// player_card is read as an object keyed by the card id as a string, so the id is compared in
    /// text form, e.g. 42 against key "42".
    /// </summary>
    private bool DeckContains(int id)
    {
        foreach (var card in Datas_Card.player_card.AsObject)
        {
            if (card.Key.Equals(id.ToString()))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when any team entry's "id" equals the given id; it reads clan_card[0], so that entry
    /// must exist.
    /// </summary>
    public bool TeamContains(int id)
    {
        foreach (JSONNode c in Datas_Card.clan_card[0]["cards"].AsArray)
        {
            if (c["id"].AsInt.Equals(id))
            {
                return true;
            }
        }
        return false;
    }

    private IEnumerator RefreshUsed()
    {
        // Yielding a plain value only moves the rest of the method to the next frame.
        yield return pool.Count == 0;
        List<int> owned_cards = new List<int>();
        foreach (JSONNode c in Datas_Card.clan_card[0]["cards"].AsArray)
        {
            owned_cards.Add(c["id"].AsInt);
            Debug.Log(c["id"].ToString() + "      t=" + deck.GetChild(0).GetChild(0).FindChild((string)c["id"]));
            // Deck rows are found by name under deck.GetChild(0).GetChild(0). A team card with no
            // row is skipped; one with a row has its "Button" child hidden.
            if (deck.GetChild(0).GetChild(0).FindChild(c["id"].ToString()))
                deck.GetChild(0).GetChild(0).FindChild(c["id"].ToString()).Find("Button").gameObject.SetActive(false);
        }
        // Filters are reapplied after the hiding, and RefreshCards also hides the button of any
        // card in the team; then the team row is rebuilt.
        GenerateFilterCycle.instance.RefreshCards();
        RefreshTeam();
    }
    private void RefreshTeam()
    {
        // Child 0 holds the template and is kept. Destroy only takes effect at the end of the
        // frame, so childCount stays fixed and the loop reaches every old row.
        for (int i = 1; i < team.childCount; i++)
        {
            GameObject.Destroy(team.GetChild(i).gameObject);
        }

        if (Datas_Card.clan_card != null && Datas_Card.clan_card[0] != null)
        {

            // i runs from 1 to the entry count, so entry i - 1 is the one read.
            for (int i = 1; i < Datas_Card.clan_card[0]["cards"].Count + 1; i++)
            {

                string id_card = (string)Datas_Card.clan_card[0]["cards"][i - 1]["id"];
                // Entries with no id, with id "0", or whose card has "niveau" 0 get no row.
                if (string.IsNullOrEmpty(id_card) || id_card == "0" || Datas_Card.card[id_card]["niveau"].AsInt == 0)
                    continue;
                int version_card = Datas_Card.card[id_card]["version"].AsInt;
                // Clones the template under team.GetChild(0); SetParent with false keeps the
                // template's local layout instead of its world position.
                Transform t = Instantiate<Transform>(team.GetChild(0).GetChild(0));
                t.SetParent(team, false);
                // The row's name holds the card id; the preview click and the CardIsAllowed check
                // below parse it back.
                t.name = id_card;
                t.GetChild(0).GetChild(0).GetComponent<AsyncImage>().SetImage("shibi", id_card, version_card, "png", null, null);
                t.GetComponentInChildren<UnityEngine.UI.Text>().text = (string)Datas_Card.card[id_card]["niveau"];
                // type_cadre selects the corner sprite, so it must be a valid index into angle.
                t.FindChild("Image").GetComponent<UnityEngine.UI.Image>().sprite = angle[Datas_Card.player_card[id_card]["type_cadre"].AsInt];

                int slotID = int.Parse((string)Datas_Card.clan_card[0]["cards"][i - 1]["slot"]);
                // A for loop shares i across iterations, so the closure needs this per-row copy to
                // pass the right position.
                int entry = i;

                t.FindChild("Button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate
                {
                    // The entry's array position + 1 is passed, as skipped entries have no row;
                    // onCharacterAddClick subtracts 1 to get the array position.
                    onCharacterAddClick(slotID, 0, entry);
                });
                t.FindChild("ImageMask").GetComponentInChildren<UnityEngine.UI.Button>().onClick.AddListener(delegate
                {
                    onCharacterClick(int.Parse(t.name));
                });
                // A card outside allowed_card keeps its row, but its preview button is disabled
                // and its frame turns red.
                if (!CardIsAllowed(int.Parse(t.name)))
                {
                    t.Find("ImageMask/Image").GetComponent<UnityEngine.UI.Button>().interactable = false;
                    t.FindChild("Rect").GetComponent<UnityEngine.UI.Image>().color = Color.red;
                }
            }
        }

    }

    /// <summary>
    /// With id 0 it removes the team entry at siblingID - 1; otherwise it adds card id in the
    /// lowest free slot from 1 to 5. For example, with slots 1, 2 and 4 taken, the free slots are 3
    /// and 5 and the card goes to slot 3. It returns without changes when both slotID and id are 0,
    /// when all five slots are taken, or when the card is already in the team.
    /// </summary>
    public void onCharacterAddClick(int slotID, int id, int siblingID)
    {
        if (slotID == 0 && id == 0)
            return;

        int slot = 0;
        if (id == 0)
        {

            Datas_Card.clan_card[0]["cards"].Remove(siblingID - 1).ToString();
        }
        else
        {
            List<int> slots_taken = new List<int>();
            List<int> slots_free = new List<int>();
            for (int i = 0; i < Datas_Card.clan_card[0]["cards"].Count; i++)
            {
                slots_taken.Add(Datas_Card.clan_card[0]["cards"][i]["slot"].AsInt);
            }
            for (int i = 1; i <= 5; i++)
            {
                if (!slots_taken.Contains(i))
                    slots_free.Add(i);
            }
            if (slots_free.Count() == 0)
                return;
            slot = slots_free.Min();

            foreach (JSONNode c_add in Datas_Card.clan_card[0]["cards"].AsArray)
            {
                if (c_add["id"].AsInt == id)
                    return;
            }
            JSONClass new_card = new JSONClass();
            new_card.Add("slot", new JSONData(slot));
            new_card.Add("id", new JSONData(id));
            Debug.Log("Adding :" + new_card.ToString());
            if (Datas_Card.clan_card[0]["cards"].Count < 5)
                Datas_Card.clan_card[0]["cards"].Add(new_card);
            else
                Debug.Log("full");
        }

        // The local array is already changed before the request is sent. If the response's
        // "success" is false, DataLoader.instance.Load() is called.
        StartCoroutine(RefreshUsed());
        Hashtable table = new Hashtable();
        // This local deck hides the deck field for the rest of the method.
        Hashtable deck = new Hashtable();
        Hashtable card = new Hashtable();
        // A removal sends the slot it was given with id 0; an addition sends the chosen slot and
        // the card id, e.g. adding card 17 into slot 3 sends slot 3 and id 17.
        card["slot"] = (id == 0 ? slotID : slot);
        card["id"] = id;
        deck["slot"] = 1;
        deck.Add("cards", new ArrayList() { card });
        table.Add("deck", deck);

        FGateway.ExecuteWithCallback("ClanGateway_editDeck", table, delegate (object data)
        {
            // bool.Parse accepts only "True" or "False", in any case, and throws on other text.
            if (!bool.Parse((data as Hashtable)["success"].ToString()))
            {
                DataLoader.instance.Load();
            }

        });


    }

    public void onCharacterClick(int cardID)
    {
        // Shows the preview panel, then hands it the full card record, looked up by the id as a
        // string.
        cardPreview.parent.gameObject.SetActive(true);
        cardPreview.GetComponent<CardScript>().cardDatas = Datas_Card.card[cardID.ToString()];
    }

}
