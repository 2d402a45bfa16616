/*
 * Keeps the card grid in step with the filters by listening to the guild, class, race and
 * other-filter panels. On every update it walks the card groups in their display order. For each
 * group it shows the owned card, or else the group's first card, when that card passes the shared
 * filter. Icons are reused from earlier refreshes before new ones are made, and leftovers are
 * hidden. After the layout settles, the scroll view goes back to the top.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PanelCardIcons : MonoBehaviour, PanelCardFilterListener, PanelCardOtherFilterListener, PanelCardClassFilterListener, PanelCardGuildFilterListener, PanelCardRaceFilterListener
{
    public CardIcon         cardIconPrefab;
    public ScrollRect       iconScroller;

    private List<CardData>  filteredCardDataList;
    private List<CardIcon>  totalCardIconsLoaded = new List<CardIcon>();
    /// <summary>
    /// Holds the icons not yet reused in the current refresh. It is refilled from
    /// totalCardIconsLoaded each time.
    /// </summary>
    private List<CardIcon>  cardIconsPool = new List<CardIcon>();

    void Start()
    {
        Pokedex.GetInstance().panelCardGuildFilter.AddFilterListener(this);
        Pokedex.GetInstance().panelCardClassFilter.AddFilterListener(this);
        Pokedex.GetInstance().panelCardRaceFilter.AddFilterListener(this);
        Pokedex.GetInstance().panelCardOtherFilter.AddFilterListener(this);
    }

    public void OnFilterUpdated()
    {
        RefreshIcons();
    }

    public void RefreshIcons()
    {
        // Example: with 10 icons loaded and 6 groups passing, 6 are reused in order and the
        // remaining 4 are hidden at the end.
        cardIconsPool.Clear();
        cardIconsPool.AddRange(totalCardIconsLoaded);
        var cardList = Pokedex.GetInstance().GetCards().Values.ToList();
        var orderList = Pokedex.GetInstance().GetCardGroupsOrder();
        var owned = Pokedex.GetInstance().GetCardsOwned();
        filteredCardDataList = Pokedex.GetInstance().GetCardFilter().Filter(cardList);

        for (int i = 0; i < orderList.Count; ++i)
        {
            CardData cardOwned;
            owned.TryGetValue(orderList[i], out cardOwned);
            var group = Pokedex.GetInstance().getCardGroup(orderList[i]);
            var firstCard = group[0];

            // Each group must have at least one card, since group[0] is read. The owned card
            // decides visibility when one exists.
            if ((cardOwned == null && filteredCardDataList.Contains(firstCard)) || (cardOwned != null && filteredCardDataList.Contains(cardOwned)))
            {
                CardIcon keyCardIcon;
                // A new icon is made only when the pool is used up. It is then counted in
                // totalCardIconsLoaded so later refreshes can reuse it.
                if (cardIconsPool.Count == 0)
                {
                    keyCardIcon = Instantiate(cardIconPrefab);
                    keyCardIcon.transform.SetParent(transform);
                    keyCardIcon.transform.localScale = Vector3.one;
                    keyCardIcon.transform.localPosition = Vector3.zero;
                    totalCardIconsLoaded.Add(keyCardIcon);
                }
                else
                {
                    keyCardIcon = cardIconsPool[0];
                    cardIconsPool.RemoveAt(0);
                }
                keyCardIcon.gameObject.SetActive(true);
                keyCardIcon.SetCard(cardOwned != null ? cardOwned : firstCard);
            }
        }
        foreach(CardIcon cardIcon in cardIconsPool)
        {
            cardIcon.gameObject.SetActive(false);
        }
        rebuild();
    }

    /// <summary>
    /// The coroutine starts only while this component is enabled. It waits for the end of the frame
    /// so the layout is rebuilt before the scroll position is set.
    /// </summary>
    void rebuild()
    {
        if (enabled)
            StartCoroutine(CoroutineUpdateScroll());
    }

    IEnumerator CoroutineUpdateScroll()
    {
        yield return new WaitForEndOfFrame();
        iconScroller.verticalNormalizedPosition = 1f;
    }
}
