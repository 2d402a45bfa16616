/*
 * Drives the filter panel of the collection screen. The first Toggle builds one button per guild,
 * class and race id from Datas_Aggregats, per non-zero entry of GenerateDeckCardCycle's
 * sealsIndex, and per level up to _CARD_DISPLAY_LVL. Each button toggles its id in its category
 * list and calls RefreshCards, which shows, greys or hides every deck row by IsFiltered and by
 * team membership. FixedUpdate keeps the shown-card count label current.
 * GenerateDeckCardCycle.instance and Datas_Card must be ready before this runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;

public class GenerateFilterCycle : MonoBehaviour
{

    public static GenerateFilterCycle instance;
    public Transform guildGroup;
    public Transform classGroup;
    public Transform raceGroup;
    public Transform sealGroup;
    public Transform levelGroup;
    public Transform filterList;
    public Text numOfCard;
    /// <summary>
    /// Whether the filter list is shown; flipped on each Toggle.
    /// </summary>
    private bool Active;
    /// <summary>
    /// Set once the buttons exist, so later toggles don't build them again.
    /// </summary>
    private bool Generated;
    /// <summary>
    /// Selected ids for each category; an empty list means nothing is chosen in that category.
    /// </summary>
    private List<int> guildFilter = new List<int>();
    private List<int> classFilter = new List<int>();
    private List<int> raceFilter = new List<int>();
    private List<int> sealFilter = new List<int>();
    private List<int> levelFilter = new List<int>();

    void Awake()
    {
        instance = this;
    }

    void FixedUpdate()
    {
        int shownCards = 0;
        // Counts deck rows whose "Button" is active, that is, cards that pass the filters and are
        // not in the team.
        foreach (Transform child in GenerateDeckCardCycle.instance.deck.GetChild(0).GetChild(0))
        {
            if (child.FindChild("Button") != null && child.FindChild("Button").gameObject.activeInHierarchy)
                shownCards++;
        }
        // Team cards are added to the shown rows. E.g. 12 shown rows and 3 team cards out of 40
        // owned give "15/40" followed by the _TITRE_CARTES text.
        if (Datas_Card.clan_card != null)
            numOfCard.text = ((shownCards + Datas_Card.clan_card[0]["cards"].Count).ToString()) + "/" + Datas_Card.player_card.Count + " " + Translator.tr("_TITRE_CARTES", "cartes");
    }

    public void Toggle()
    {
        Active = !Active;
        filterList.gameObject.SetActive(Active);
        // Generate does its work only on the first call, so the first opening of the panel builds
        // the buttons.
        Generate();
    }

    private void Generate()
    {
        if (Generated)
            return;
        StartCoroutine(_Generate());
        // _Generate has no yield before its loops, so StartCoroutine has already built every
        // button by the time this flag is set.
        Generated = true;
    }

    private IEnumerator _Generate()
    {
        //guilds
        for (int i = 0; i < Datas_Aggregats.guilds.AsArray.Count; i++)
        {
            // The template sits two levels below the group; GenerateIcon places each clone
            // directly under the group.
            GenerateIcon(Datas_Aggregats.guilds.AsArray[i]["id"].AsInt, guildGroup.GetChild(0).GetChild(0), guildFilter);
        }

        //class
        for (int i = 0; i < Datas_Aggregats.classes.AsArray.Count; i++)
        {
            GenerateIcon(Datas_Aggregats.classes.AsArray[i]["id"].AsInt, classGroup.GetChild(0).GetChild(0), classFilter);
        }

        //races
        for (int i = 0; i < Datas_Aggregats.races.AsArray.Count; i++)
        {
            GenerateIcon(Datas_Aggregats.races.AsArray[i]["id"].AsInt, raceGroup.GetChild(0).GetChild(0), raceFilter);
        }

        //seals
        for (int i = 0, j = 0; i < GenerateDeckCardCycle.instance.sealsIndex.Length; i++)
        {
            int id = GenerateDeckCardCycle.instance.sealsIndex[i];
            // Zero entries in sealsIndex get no button.
            if (id == 0)
                continue;
            GenerateIcon(id, sealGroup.GetChild(0).GetChild(0), sealFilter);
            j++;
        }

        //levels
        for (int i = 0; i < GDDefines.GetInt("_CARD_DISPLAY_LVL"); i++)
        {
            GenerateText((i + 1), levelGroup.GetChild(0).GetChild(0), levelFilter);
        }

        yield return true;
    }

    private void GenerateIcon(int id, Transform prefab, List<int> filterList)
    {
        Transform t = Instantiate<Transform>(prefab);
        // prefab.parent.parent is the group itself, so the clone becomes a sibling of the
        // template's holder.
        t.SetParent(prefab.parent.parent, false);

        // The id lives in the name; OnFilterClick parses it back.
        t.name = id.ToString();
        t.GetComponent<AsyncImage>().SetImage("LD/aggregats", id + ".png", 1, "png", null, null);
        // t and filterList are parameters, so each closure keeps its own button and list.
        t.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate
        {
            OnFilterClick(t, filterList);
        });
    }

    private void GenerateText(int id, Transform prefab, List<int> filterList)
    {
        Transform t = Instantiate<Transform>(prefab);
        t.SetParent(prefab.parent.parent, false);

        t.name = id.ToString();
        t.GetComponentInChildren<Text>().text = id.ToString();
        t.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate
        {
            OnFilterClick(t, filterList);
        });
    }

    private void OnFilterClick(Transform t, List<int> filterList)
    {
        int id = int.Parse(t.name);
        // Clicking toggles the id: the first click adds it, the second removes it.
        if (filterList.Contains(id))
        {
            filterList.Remove(id);
        }
        else
        {
            filterList.Add(id);
        }
        // The "OnActive" child shows whether the id is now selected.
        t.Find("OnActive").gameObject.SetActive(filterList.Contains(id));
        Debug.Log(guildFilter.Count);
        RefreshCards();
    }

    public void RefreshCards()
    {
        foreach (Transform child in GenerateDeckCardCycle.instance.deck.GetChild(0).GetChild(0))
        {
            // Rows with no CollectionCardScript or no card data are left as they are.
            if (child.GetComponent<CollectionCardScript>() != null && child.GetComponent<CollectionCardScript>().cardDatas != null)
            {
                bool passes = IsFiltered(child);
                bool inTeam = false;
                foreach (JSONNode c in Datas_Card.clan_card[0]["cards"].AsArray)
                {
                    if (c["id"].AsInt == child.GetComponent<CollectionCardScript>().cardDatas["id"].AsInt)
                    {
                        inTeam = true;
                    }
                }
                // Passing cards get an active preview, a visible "Image" and a white frame; the
                // others get an inactive preview, a hidden image and a black frame. The add button
                // is shown only for passing cards that are not already in the team.
                child.Find("ImageMask/Image").GetComponent<UnityEngine.UI.Button>().interactable = passes;
                child.FindChild("Button").gameObject.SetActive(inTeam ? false : passes);
                child.FindChild("Image").gameObject.SetActive(passes);
                child.FindChild("Rect").GetComponent<UnityEngine.UI.Image>().color = passes ? Color.white : Color.black;
            }
        }
    }

    /// <summary>
    /// Selections combine with OR: a card passes if it matches any chosen guild, class, race or
    /// level. For example, with guild 2 and level 3 chosen, a guild 5, level 3 card passes. When
    /// none of these four lists has an entry, every card passes, and a card that CardIsAllowed
    /// rejects never passes.
    /// </summary>
    public bool IsFiltered(Transform child)
    {
        bool passes = guildFilter.Contains(child.GetComponent<CollectionCardScript>().cardDatas["sponsors"]["id"].AsInt) ||
        classFilter.Contains(child.GetComponent<CollectionCardScript>().cardDatas["classe"]["id"].AsInt) ||
        raceFilter.Contains(child.GetComponent<CollectionCardScript>().cardDatas["race"]["id"].AsInt) ||
        levelFilter.Contains(child.GetComponent<CollectionCardScript>().cardDatas["niveau"].AsInt);
        if (guildFilter.Count == 0 && classFilter.Count == 0 && raceFilter.Count == 0 && levelFilter.Count == 0)
            passes = true;
        if (!GenerateDeckCardCycle.instance.CardIsAllowed(child.GetComponent<CollectionCardScript>().cardDatas["id"].AsInt))
            passes = false;
        return passes;
    }
}
