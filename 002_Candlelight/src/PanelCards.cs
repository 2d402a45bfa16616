/*
 * Shows the cards of one group as a horizontal carousel driven by a single progress value from 0
 * to 1. Awake creates three reusable Card instances and two invisible switcher buttons, and
 * ShowCard fills the cards from the group and picks the centred one. Update eases currentProgress
 * toward progressToCenter and lays each card out between the slot transforms in cardTargetSlots.
 * Drag callbacks move the progress directly and, on release, choose a new card to centre, while
 * the switcher buttons follow the side cards and centre them on click.
 */
using UnityEngine;

public class PanelCards : MonoBehaviour{
	public GameObject cardPrefab;
	public RectTransform[] cardTargetSlots;

	/// <summary>
	/// Always three cards, created in Awake; ShowCard reads that many entries from the group.
	/// </summary>
	private Card[] cachedCards;
	private bool mouseDraging;
	private RecTransformFollower[] switchCardButtons;

	/// <summary>
	/// Card chosen for the centre slot and its target progress; currentProgress is what gets drawn
	/// each frame and moves toward progressToCenter.
	/// </summary>
	private Card cachedCardToCenter;
	private float progressToCenter;
	private float currentProgress;

	private void Awake(){
		InitCachedCards();
		InitSwitcherButtons();
	}

	private void Start(){
		Hide();
	}

	private void Update(){
		UpdateCardPositions();
	}
	public void ShowCard(int ID) {
		ShowCard(Pokedex.GetInstance().getCardData(ID));
	}
	public void ShowCard(CardData card){
		// A card's progress is its level index over the last index: with three cards, level 2
		// gives (2-1)/2 = 0.5, which puts that card in the centre immediately.
		this.currentProgress = (card.GetLevel() - 1) / (float)(this.cachedCards.Length - 1);
		CardData[] cards = Pokedex.GetInstance().getCardGroup(card.GetGroup());
		int switcherIndex = 0;
		// cards[i] is read for each cached card, so the group must hold at least three entries.
		for(int i = 0; i < cachedCards.Length; i ++){
			this.cachedCards[i].setCardData(cards[i]);
			if (cards[i] != card){
				this.SetSwitcherButtonOnCard(switcherIndex++, this.cachedCards[i]);
			} else {
				this.SetTargetCenter(this.cachedCards[i]);
			}
		}

		this.UpdateCardPositions();

		this.gameObject.SetActive(true);
	}

	public void Hide(){
		foreach(Card card in this.cachedCards){
			card.Free();
			card.HideCapacities();
		}
		// Clears both switchers so neither keeps a click handler or follows a freed card.
		for(int i = 0; i < 2; i++){
			this.SetSwitcherButtonOnCard(i, null);
		}

		this.gameObject.SetActive(false);
	}

	#region Touch Interface
	public void OnBeginDrag(Vector2 delta){
		this.mouseDraging = true;

		// A drag of one full screen width moves the progress by 1; dragging right lowers it and
		// brings lower-index cards toward the centre.
		this.currentProgress = Mathf.Clamp(currentProgress - delta.x / Screen.width, 0f, 1f);
	}

	public void OnDrag(Vector2 delta){
		this.currentProgress = Mathf.Clamp(currentProgress - delta.x / Screen.width, 0f, 1f);
	}

	public void OnEndDrag(Vector2 delta){
		this.mouseDraging = false;

		// A release moving less than one unit horizontally snaps to the card nearest the centre
		// slot. Otherwise the nearest card left of centre is chosen for a rightward drag, and
		// right of centre for a leftward one.
		if (delta.x > -1f && delta.x < 1f){
			this.SetTargetCenter(GetShortedCardFromCenter());
		} else {
			this.SetTargetCenter(this.GetNextCardFromDirection(-delta.x));
		}
	}
	#endregion

	#region Class Implementation
	private void InitCachedCards(){
		this.cachedCards = new Card[3];
		for (int i = 0; i < this.cachedCards.Length; i++){
			GameObject card = Instantiate(this.cardPrefab);
			this.cachedCards[i] = card.GetComponent<Card>();
			this.cachedCards[i].transform.SetParent(this.transform);
			this.cachedCards[i].transform.localPosition = Vector3.zero;
			// Scale starts at zero, so the cards stay invisible until the first layout pass.
			this.cachedCards[i].transform.localScale = Vector3.zero;
		}
	}

	private void InitSwitcherButtons(){
		this.switchCardButtons = new RecTransformFollower[2];
		for (int i = 0; i < 2; i++){
			GameObject switcherGameObject = new GameObject("switcher");
			Destroy(switcherGameObject.transform);
			switcherGameObject.AddComponent<UnityEngine.UI.Button>();
			switcherGameObject.AddComponent<RectTransform>();
			switcherGameObject.AddComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0f);
			this.switchCardButtons[i] = switcherGameObject.AddComponent<RecTransformFollower>();
		}
	}

	private void UpdateSwitchers(){
		int switcherIndex = 0;
		for(int i = 0; i < cachedCards.Length; i ++){
			if (cachedCards[i] != cachedCardToCenter){
				this.cachedCards[i].HideCapacities();
				this.SetSwitcherButtonOnCard(switcherIndex++, this.cachedCards[i]);
			}
		}
	}

	private void UpdateCardPositions(){
		// Easing only runs while nothing is held, so a finger or mouse keeps control of the
		// progress; each frame closes about 4*deltaTime of the remaining gap.
		if (!this.mouseDraging && !Input.GetMouseButton(0) && Input.touchCount <= 0){
			if(currentProgress != progressToCenter){
				this.currentProgress = Mathf.Clamp(Mathf.Lerp(this.currentProgress, this.progressToCenter, Time.deltaTime * 4f), 0f, 1f);
			}
		}

		// With five slots, inv is 0.25 and coverage is 0.5, so card i sits at i*0.25 +
		// (1-progress)*0.5. At progress 0.5 the cards get 0.25, 0.5 and 0.75 and card 1 lands in
		// the middle slot; at progress 1, card 2 is at 0.5.
		float inv = 1f / (this.cardTargetSlots.Length - 1);
		float cardCoverageRate = inv * (this.cachedCards.Length - 1);

		for (int i = 0; i < this.cachedCards.Length; i++){
			this.cachedCards[i].transform.localPosition = this.GetCarouselPosition(i * inv + (1 - this.currentProgress) * (1 - cardCoverageRate));
			this.cachedCards[i].transform.localScale = this.GetCarouselScale(i * inv + (1 - this.currentProgress) * (1 - cardCoverageRate));
		}
	}

	private void SetSwitcherButtonOnCard(int switcherButtonIndex, Card target){
		UnityEngine.UI.Button button = this.switchCardButtons[switcherButtonIndex].GetComponent<UnityEngine.UI.Button>();
		// Old listeners are removed first so a reused button never centres a previous card; the
		// delegate captures target.
		button.onClick.RemoveAllListeners();
		if(target != null){
			button.onClick.AddListener(delegate(){
				SetTargetCenter(target);
			});
			this.switchCardButtons[switcherButtonIndex].SetTarget(target.GetComponent<RectTransform>());
		} else {
			this.switchCardButtons[switcherButtonIndex].SetTarget(null);
		}
	}

	private Vector3 GetCarouselPosition(float progress){
		// The factor 4 spreads the parameter over five slots: 0.3 becomes 1.2, so the result is
		// 20% of the way from slot 1 to slot 2. When the scaled value is whole, min and max match
		// and the multiplier is 0, which returns that slot exactly.
		progress = Mathf.Clamp(progress, 0f, 4f);
		int slotMinIdx = (int)(progress * 4f);
		int slotMaxIdx = (int)Mathf.Ceil(progress * 4f);
		float cardProgress = (progress * 4f - slotMinIdx) * (slotMaxIdx - slotMinIdx);
		return this.cardTargetSlots[slotMinIdx].transform.localPosition + (this.cardTargetSlots[slotMaxIdx].transform.localPosition - this.cardTargetSlots[slotMinIdx].transform.localPosition) * cardProgress;
	}

	private Vector3 GetCarouselScale(float progress){
		// Same interpolation as GetCarouselPosition, but with the slot count taken from
		// cardTargetSlots.
		float lastSlotIndex = this.cardTargetSlots.Length - 1;
		float clampedProgress = Mathf.Clamp(progress, 0f, lastSlotIndex);
		int slotMinIdx = (int)(clampedProgress * lastSlotIndex);
		int slotMaxIdx = (int)Mathf.Ceil(clampedProgress * lastSlotIndex);
		float cardProgress = (clampedProgress * lastSlotIndex - slotMinIdx) * (slotMaxIdx - slotMinIdx);
		return this.cardTargetSlots[slotMinIdx].transform.localScale + (this.cardTargetSlots[slotMaxIdx].transform.localScale - this.cardTargetSlots[slotMinIdx].transform.localScale) * cardProgress;
	}

	private Card GetNextCardFromDirection(float horizontalDirection){
		// Integer division gives the middle slot, e.g. index 2 of five.
		int centerSlotIdx = this.cardTargetSlots.Length / 2;
		// A negative direction picks the nearest card at or left of the centre slot; otherwise it
		// picks one at or right of it.
		return horizontalDirection < 0 ? this.GetShortestLeftCardFromSlot(centerSlotIdx) : this.GetShortestRightCardFromSlot(centerSlotIdx);
	}

	private Card GetShortedCardFromCenter(){
		int centerSlotIdx = this.cardTargetSlots.Length / 2;
		return this.GetShortestCardFromSlot(centerSlotIdx);
	}

	private Card GetShortestCardFromSlot(int slotIndex){
		return this.GetShortestCardFromSlot(slotIndex, true, true);
	}

	private Card GetShortestCardFromSlot(int slotIndex, bool allowLeft, bool allowRight){
		Card shortestCard = null;
		// Starts at infinite distance so the first card passing the side test is taken; returns
		// null when none passes.
		Vector3 deltaPos = new Vector3(float.PositiveInfinity, float.PositiveInfinity, 0f);
		for(int i = 0; i < cachedCards.Length; i ++){
			Vector3 posDelta = this.cachedCards[i].transform.localPosition - this.cardTargetSlots[slotIndex].localPosition;
			// A card exactly on the slot's x passes both side tests.
			if ((allowRight || posDelta.x <= 0) && (allowLeft || posDelta.x >= 0) && posDelta.magnitude < deltaPos.magnitude){
					deltaPos = posDelta;
					shortestCard = this.cachedCards[i];
			}
		}
		return shortestCard;
	}

	private Card GetShortestLeftCardFromSlot(int slotIndex){
		return this.GetShortestCardFromSlot(slotIndex, true, false);
	}

	private Card GetShortestRightCardFromSlot(int slotIndex){
		return this.GetShortestCardFromSlot(slotIndex, false, true);
	}

	private void SetTargetCenter(Card card){
		this.cachedCardToCenter = card;
		this.progressToCenter = this.GetProgressByCard(card);
		// UpdateSwitchers rebinds the two buttons to the cards that are now off-centre.
		this.UpdateSwitchers();
	}

	private float GetProgressByCard(Card card){
		// A card not found in cachedCards, null included, leaves the index at 0 and gives progress
		// 0.
		int cardToGoOpennedValue = 0;
		for(int i = 0; i < cachedCards.Length; i ++){
			if (cachedCards[i] == card){
				cardToGoOpennedValue = i;
				break;
			}
		}
		// Card index over the last index: 0, 0.5 or 1 for three cards.
		return cardToGoOpennedValue / (float)(this.cachedCards.Length - 1);
	}
	#endregion
}
