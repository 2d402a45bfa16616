/*
 * Pages the filtered card list through a grid of pooled CardIcon objects. UpdateSize measures how
 * many columns and rows fit in the grid container. RefreshIcons rebuilds the list from the
 * Pokedex's card filter with owned cards first, recreates a pool of exactly one page of icons and
 * shows page 1. SetPage moves icons between the pool container and the grid, and filter panels
 * call OnFilterUpdated, since Start registers this object with four of them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class PanelPaginedCardIcons : MonoBehaviour, PanelCardGuildFilterListener, PanelCardRaceFilterListener, PanelCardClassFilterListener,PanelCardFilterListener, PanelCardOtherFilterListener{
	public CardIcon cardIconPrefab;
	public GridLayoutGroup activeCardIconsContainer;
	public Transform buttonContainer;
	public RectTransform cardIconsPoolContainer;
	public Button previousPageButton;
	public Button nextPageButton;

	/// <summary>
	/// The layout counts are set by UpdateSize and nbPages by RefreshIcons; currentPage is 1-based.
	/// </summary>
	private int nbPages;
	private int layoutRowNumber;
	private int layoutColumnNumber;

	private List<CardIcon> cardIconsPool = new List<CardIcon>();
	private List<CardIcon> activeCardIcons = new List<CardIcon>();
	private List<CardData> cardsToShow = new List<CardData>();

	private int currentPage = 1;

	void Start(){
		Pokedex.GetInstance().panelCardGuildFilter.AddFilterListener(this);
		Pokedex.GetInstance().panelCardRaceFilter.AddFilterListener(this);
		Pokedex.GetInstance().panelCardClassFilter.AddFilterListener(this);
		Pokedex.GetInstance().panelCardOtherFilter.AddFilterListener(this);
		this.UpdateSize();
	}

	public void UpdateSize(){
		Canvas.ForceUpdateCanvases();
		// Example: width 600, horizontal padding 20, cell 100 and spacing 10 leave 480 after the
		// first column. Each further 110 fits while 110 < remaining, giving 5 columns with 40
		// left. The counts stay 0 when not even one cell fits.
		layoutColumnNumber = 0;
		layoutRowNumber = 0;
		float parentWidth = this.activeCardIconsContainer.GetComponent<RectTransform>().rect.width;
		parentWidth -= this.activeCardIconsContainer.padding.horizontal;
		parentWidth -= this.activeCardIconsContainer.cellSize.x;
		if (parentWidth >= 0){
			layoutColumnNumber = 1;
			while (this.activeCardIconsContainer.cellSize.x + this.activeCardIconsContainer.spacing.x < parentWidth){
				layoutColumnNumber++;
				parentWidth -= this.activeCardIconsContainer.cellSize.x + this.activeCardIconsContainer.spacing.x;
			}
		}
		float parentHeight = this.activeCardIconsContainer.GetComponent<RectTransform>().rect.height;
		parentHeight -= this.activeCardIconsContainer.padding.vertical;
		parentHeight -= this.activeCardIconsContainer.cellSize.y;
		if (parentHeight >= 0){
			layoutRowNumber = 1;
			while (this.activeCardIconsContainer.cellSize.y + this.activeCardIconsContainer.spacing.y < parentHeight){
				layoutRowNumber++;
				parentHeight -= this.activeCardIconsContainer.cellSize.y + this.activeCardIconsContainer.spacing.y;
			}
		}
		// Centres the columns by setting the left padding to half the unused width: 600 - (5*100 +
		// 4*10) = 60 gives 30.
		if (layoutRowNumber > 1){
			float size = this.activeCardIconsContainer.gameObject.GetComponentInChildren<RectTransform>().rect.width;
			UnityEngine.Debug.Log("size : "+size);
			size -= layoutColumnNumber * activeCardIconsContainer.cellSize.x + (layoutColumnNumber -1)* activeCardIconsContainer.spacing.x;
			this.activeCardIconsContainer.padding.left = (int)(size / 2);
		}
		// Skipped while the Pokedex singleton does not exist yet.
		if (Pokedex.GetInstance() != null){
			this.RefreshIcons();
		}

	}

	public void OnFilterUpdated() {
		this.RefreshIcons();
	}

	public void PreviousPage(){
		// On the first page the clamp returns the current page, so nothing changes.
		int previousPage = Mathf.Clamp(currentPage - 1, 1, nbPages);
		if (currentPage == previousPage) {
			return;
		}
		this.SetPage(previousPage);
	}

	public void NextPage(){
		// On the last page the clamp returns the current page, so nothing changes.
		int nextPage = Mathf.Clamp(currentPage + 1, 1, nbPages);
		if (currentPage == nextPage) {
			return;
		}
		this.SetPage(nextPage);
	}

	private void UpdateButtonsState(){
		nextPageButton.interactable = currentPage < nbPages;
		previousPageButton.interactable = currentPage > 1;
	}

	public void SetPage(int page){
		FreeAllCardIcons();
		// Example with 15 icons per page and 23 cards: page 2 shows indexes 15 to 22, which is
		// eight icons.
		currentPage = Mathf.Clamp(page, 1, this.nbPages);
		int cardCount = layoutColumnNumber * layoutRowNumber;
		int firstCardIndex = (page - 1) * cardCount;
		int lastCardIndex = Mathf.Min(firstCardIndex + cardCount - 1, cardsToShow.Count - 1);
		for (int index = firstCardIndex; index <= lastCardIndex; index++) {
			CardIcon cardIcon = this.ObtainCardIcon();
			CardData cardData = this.cardsToShow[index];
			cardIcon.gameObject.SetActive(true);

			// The owned flag is whether the card's group is a key of the owned-cards dictionary.
			cardIcon.SetCard(cardData, Pokedex.GetInstance().GetCardsOwned().ContainsKey(cardData.GetGroup()));
		}

		this.UpdateButtonsState();
	}

	public void RefreshIcons(){

		// cardsToShow is rebuilt in two passes over the group order. The first pass adds the owned
		// card of each owned group, and the second adds the first card of each group not owned.
		// Each is kept only if the filter let it through, so owned cards always come first.
		List<CardData> cardsToFilter = Pokedex.GetInstance().GetCards().Values.ToList();
		List<CardData> filteredCards = Pokedex.GetInstance().GetCardFilter().Filter(cardsToFilter);
		cardsToShow.Clear();
		List<int> theIdList = new List<int>();
		theIdList.AddRange(Pokedex.GetInstance().GetCardGroupsOrder());

		for (int i = 0; i < Pokedex.GetInstance().GetCardGroupsOrder().Count; i ++) {
			CardData result;
			Pokedex.GetInstance().GetCardsOwned().TryGetValue(Pokedex.GetInstance().GetCardGroupsOrder()[i], out result);
			if (result != null) {
				if (filteredCards.Contains(result)) {
					this.cardsToShow.Add(result);
				}
			}
		}
		for (int i = 0; i < Pokedex.GetInstance().GetCardGroupsOrder().Count; i ++) {
			CardData result;
			Pokedex.GetInstance().GetCardsOwned().TryGetValue(Pokedex.GetInstance().GetCardGroupsOrder()[i], out result);
			if (result == null) {
				CardData[] cardGroup = Pokedex.GetInstance().getCardGroup(Pokedex.GetInstance().GetCardGroupsOrder()[i]);
				CardData firstCard = cardGroup[0];
				if (filteredCards.Contains(firstCard)) {
					this.cardsToShow.Add(firstCard);
				}
				
			}

		}

		InitPool();
		int pageCardsCount = layoutRowNumber * layoutColumnNumber;
		// Pages round up: 23 cards at 15 per page give 2.
		this.nbPages = Mathf.CeilToInt((float)this.cardsToShow.Count / pageCardsCount);

		this.SetPage(1);
	}

	private void InitPool(){
		// All icons, active and pooled, are destroyed and replaced by exactly one page's worth, so
		// the pool matches the current layout size.
		this.cardIconsPool.AddRange(this.activeCardIcons);
		this.activeCardIcons.Clear();

		foreach(CardIcon icon in cardIconsPool) {
			Destroy(icon.gameObject);
		}

		this.cardIconsPool.Clear();
		for (int i = 0; i < this.layoutRowNumber * this.layoutColumnNumber; i++) {
			CardIcon cardIcon = Instantiate(this.cardIconPrefab);

			cardIcon.transform.SetParent(this.cardIconsPoolContainer);
			cardIcon.transform.localScale = Vector3.one;
			cardIcon.transform.localPosition = Vector3.zero;

			this.cardIconsPool.Add(cardIcon);
		}
	}

	private CardIcon ObtainCardIcon(){
		// Takes the first pooled icon. ElementAt throws on an empty pool, and the pool holds one
		// page of icons, as many as SetPage requests.
		CardIcon cardIcon = this.cardIconsPool.ElementAt(0);
		this.cardIconsPool.Remove(cardIcon);
		this.activeCardIcons.Add(cardIcon);
		cardIcon.transform.SetParent(activeCardIconsContainer.transform);
		cardIcon.transform.localScale = Vector3.one;
		cardIcon.transform.localPosition = Vector3.zero;
		return cardIcon;
	}

	private void FreeCardIcon(CardIcon cardIcon){
		cardIcon.transform.SetParent(cardIconsPoolContainer);
		this.activeCardIcons.Remove(cardIcon);
		this.cardIconsPool.Add(cardIcon);
	}

	private void FreeAllCardIcons(){
		// Loops on the list head because FreeCardIcon removes the icon from activeCardIcons; a
		// foreach would fail when the list changes.
		while(this.activeCardIcons.Count > 0){
			this.FreeCardIcon(this.activeCardIcons[0]);
		}
	}

	public void addToList(List<CardData> listFrom, List<CardData> listTo) {
		foreach (CardData card in listFrom) {
			listTo.Add(card);
		}
	}

	public void ShowGrid(){
		// Shows the grid together with its page buttons; HideGrid hides the same four objects.
		this.gameObject.SetActive(true);
		this.buttonContainer.gameObject.SetActive(true);
		this.previousPageButton.gameObject.SetActive(true);
		this.nextPageButton.gameObject.SetActive(true);
	}

	public void HideGrid(){
		this.gameObject.SetActive(false);
		this.buttonContainer.gameObject.SetActive(false);
		this.previousPageButton.gameObject.SetActive(false);
		this.nextPageButton.gameObject.SetActive(false);
	}
}
