/*
 * Card filter that works by exclusion: level flags and sets of class, race and guild ids name what
 * to hide, plus an exclusive-only switch. IsValid rejects a card on the first rule it breaks,
 * Filter keeps the cards that pass, and the setters and Reset methods change the rules. countCards
 * applies the same rules to count matching collection entries and drives the Pokedex text objects.
 * It starts a blink coroutine on the Pokedex when nothing matches and stops it otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GlobalCardFilter : ICardFilter {

    private bool exOnly;
    /// <summary>
    /// Slot level-1 is true when that level is excluded; all are false after ResetFilter.
    /// </summary>
    private bool[] levelFilters = new bool[3];
    private HashSet<int> classFilters = new HashSet<int>();
    private HashSet<int> raceFilters = new HashSet<int>();
    private HashSet<int> guildFilters = new HashSet<int>();


  
    public GlobalCardFilter() {
        ResetFilter();
    }

    /// <summary>
    /// wantBlinking keeps the BlinkText loop going; isBlinking stops countCards from starting a
    /// second loop while one runs.
    /// </summary>
    bool wantBlinking = false;
    bool isBlinking = false;
    Coroutine blinking;
    private string textToFlash = "Not Found";
    private string blankText = "";
    private string staticText = "";
    public IEnumerator BlinkText()
    {
        // Alternates the not-found text between blank and textToFlash every 0.3 seconds until
        // wantBlinking is cleared or the coroutine is stopped.
        while (wantBlinking)
        {
            isBlinking = true;
            Pokedex.GetInstance().textNotFound.GetComponent<Text>().text = blankText;
            yield return new WaitForSeconds(.3f);
            Pokedex.GetInstance().textNotFound.GetComponent<Text>().text = textToFlash;
            yield return new WaitForSeconds(.3f);
        }
    }

    public bool IsValid(CardData card) {

        if (exOnly && !card.IsEx()) {
            return false;
        }

        // Assumes card levels 1 to 3; any other level falls outside the three-slot array.
        if (levelFilters[card.GetLevel() - 1]) {
            return false;
        }

        if (classFilters.Contains(card.GetClass().GetID())) {
            return false;
        }

        if (raceFilters.Contains(card.GetRace().GetID())) {
            return false;
        }

        if (guildFilters.Contains(card.GetGuild().GetID())) {
            return false;
        }

        return true;
    }
    public void countCards() {
        int nbExist = 0;
        List<CardData> allCards = Pokedex.GetInstance().GetCards().Values.ToList<CardData>();
        foreach (CardData c in allCards) {
            Dictionary<int, CardData> cardsOwned = Pokedex.GetInstance().GetCardsOwned();
            CardData ownedCard = null;
            // Owned cards are keyed by group, so ownedCard is the card the player holds from this
            // card's group, or null.
            cardsOwned.TryGetValue(c.GetGroup(), out ownedCard);
            if (IsValid(c)) {
                // A passing card counts when its group is unowned and it is level 1, or when it is
                // that very owned instance; e.g. owning a group's level-2 card counts that card
                // only, not its level 1.
                if (ownedCard == null && c.GetLevel() == 1)
                    nbExist++;
                else if (ownedCard == c)
                    nbExist++;
            }
        }
        // With no matches, the count and label are hidden, the not-found text is shown and
        // blinking starts unless a loop already runs.
        if (nbExist == 0) {
            Pokedex.GetInstance().textNbCardsExist.gameObject.SetActive(false);
            wantBlinking = true;
            Pokedex.GetInstance().text.gameObject.SetActive(false);
            Pokedex.GetInstance().textNotFound.gameObject.SetActive(true);
            if (!isBlinking)
                blinking = Pokedex.GetInstance().StartCoroutine(BlinkText());
        } else {
            if (blinking != null)
                Pokedex.GetInstance().StopCoroutine(blinking);
            // The running loop is stopped here, so the next zero count starts a new one.
            wantBlinking = false;
            isBlinking = false;
            Pokedex.GetInstance().textNotFound.gameObject.SetActive(false);
            Pokedex.GetInstance().textNbCardsExist.gameObject.SetActive(true);
            Pokedex.GetInstance().text.gameObject.SetActive(true);
            Pokedex.GetInstance().textNbCardsExist.text = nbExist.ToString();

        }
    }




    public List<CardData> Filter(List<CardData> cards) {
        List<CardData> validCards = new List<CardData>();

        foreach (CardData card in cards) {
            if (IsValid(card)) {
                validCards.Add(card);
            }
        }
        return validCards;
    }

    public void SetLevelInclusion(bool level1, bool level2, bool level3) {
        SetLevelInclusion(1, level1);
        SetLevelInclusion(2, level2);
        SetLevelInclusion(3, level3);
    }

    public void SetLevelInclusion(int level, bool inclusion) {
        if (level < 1 || level > 3) {
            throw new System.Exception("Out of level range (min:1 | max:3) receved : " + level);
        }

        // Stored inverted: including a level clears its exclusion flag.
        levelFilters[level - 1] = !inclusion;
    }

    public void SetClassInclusion(int classID, bool inclusion) {
        // Only negative ids throw.
        if (classID < 0) {
            throw new System.Exception("classID must be greater than 0, receved : " + classID);
        }

        if (inclusion) {
            IncludeClass(classID);
        } else {
            ExcludeClass(classID);
        }
    }

    public void IncludeClass(int classID) {
        classFilters.Remove(classID);
    }

    public void ExcludeClass(int classID) {
        if (!classFilters.Contains(classID)) {
            classFilters.Add(classID);
        }
    }

    public void SetRaceInclusion(int raceID, bool inclusion) {
        if (raceID < 0) {
            throw new System.Exception("raceID must be greater than 0, receved : " + raceID);
        }

        if (inclusion) {
            IncludeRace(raceID);
        } else {
            ExcludeRace(raceID);
        }
    }

    public void IncludeRace(int raceID) {
        raceFilters.Remove(raceID);
    }

    public void ExcludeRace(int raceID) {
        if (!raceFilters.Contains(raceID)) {
            raceFilters.Add(raceID);
        }
    }

    public void SetGuildInclusion(int guildID, bool inclusion) {
        if (guildID < 0) {
            throw new System.Exception("guildID must be greater than 0, receved : " + guildID);
        }

        if (inclusion) {
            IncludeGuild(guildID);
        } else {
            ExcludeGuild(guildID);
        }
    }

    public void IncludeGuild(int guildID) {
        guildFilters.Remove(guildID);
    }

    public void ExcludeGuild(int guildID) {
        if (!guildFilters.Contains(guildID)) {
            guildFilters.Add(guildID);
        }
    }

    public void setExOnly(bool exOnly) {
        this.exOnly = exOnly;
    }

    /// <summary>
    /// Re-includes all three levels, empties the three id sets and clears exclusive-only, so every
    /// card with a level from 1 to 3 passes IsValid.
    /// </summary>
    public void ResetFilter() {
        for (int i = 0; i < levelFilters.Length; i++) {
            SetLevelInclusion(i + 1, true);
        }

        ResetClassFilter();
        ResetRaceFilter();
        ResetGuildFilter();

        exOnly = false;
    }

    public void ResetRaceFilter() {
        raceFilters.Clear();
    }

    public void ResetClassFilter() {
        classFilters.Clear();
    }

    public void ResetGuildFilter() {
        guildFilters.Clear();
    }
}
