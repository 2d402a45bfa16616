/*
 * Shows one card: its name run through the tag converter, up to three capacity bars, its strength
 * and a hero image loaded through AsyncImage. setCardData is the entry point, and each call
 * destroys the current capacity bars and builds three new ones from capacityPrefab before filling
 * them. OnCapacitiesClick switches between an enlarged footer, which shows the capacities scroll
 * and hides the strength bar, and the original footer height. Both states and OnEnable go through
 * rebuild, which moves the capacities scroll back to the top at the end of the frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Candlelight.UI;

public class Card : MonoBehaviour {

	//Tag Manager
	public GeneralTagConverter tagConverter;

	//UI Elements
	public HyperText cardNameField;

	public RectTransform footer;
	public RectTransform strengthBar;

	public int footerExtandSize = 1024;

	public RawImage imageHero;

	public Text strengthField;

	public RectTransform scrollContainer;
	public GameObject capacityPrefab;
	public GameObject capacitiesContainer;

	private bool expanded = false;
	public GameObject capacityScrollContainer;
	public ScrollRect capacitiesScroll;

	//Datas
	private float originalFooterHeight;

	private CardData cardData = null;
	private Capacity[] capacities;
	
	void Awake () {
		imageHero.enabled = false;
		// Read before any expansion, so HideCapacities can put the footer back to this starting
		// height.
		originalFooterHeight = footer.rect.height;

		initCapacityBars ();
	}

	void OnEnable() {
		rebuild ();
	}


	public CardData getCardData() {
		return cardData;
	}

	public void setCardData (CardData cardData) {
		// True for the first card, or when a non-null card has another ID or a higher version. For
		// example, ID 7 v2 replaced by ID 7 v3 reloads the image, but ID 7 v2 again does not;
		// passing null after a card gives false.
		bool cardChanged = this.cardData == null || (cardData != null && (this.cardData.GetID() != cardData.GetID() || this.cardData.GetVersion() < cardData.GetVersion()));
		this.cardData = cardData;

		initCapacityBars ();

		if (cardData == null) return;

		//Apply new datas to the UI
		cardNameField.text = tagConverter.GetStringConvertion(Pokedex.GetInstance().GetText(cardData.GetIDName()));

		int capacitiesIndex = 0;
		foreach (CapacityData capacityData in cardData.GetCapacities()) {
			if (capacityData == null) continue;
			// Slots fill from the end: the first non-null capacity goes to slot 2, the next to
			// slot 1, then slot 0, so only three fit.
			setCapacity(2 - capacitiesIndex++, capacityData);
		}

		strengthField.text = cardData.GetStrength ().ToString ();

		if (cardChanged) {
			imageHero.GetComponent<AsyncImage>().SetImage ("cards_bg", cardData.GetID() + ".png", cardData.GetVersion(), "png");
		}
	}

	public void Free () {
		imageHero.texture = null;

		if (cardData != null) imageHero.GetComponent<AsyncImage>().Free();

		cardData = null;
	}
	
	private void initCapacityBars () {
		clearCapacities ();
		capacities = new Capacity[3];

		for (int i = 0 ; i < capacities.Length ; i++) {
			GameObject capacityBarInstance = Object.Instantiate(capacityPrefab);
			capacityBarInstance.SetActive(true);
			capacityBarInstance.transform.SetParent(capacitiesContainer.transform);
			capacityBarInstance.transform.localScale = Vector3.one;
			capacityBarInstance.transform.localPosition = Vector3.zero ;
			capacities[i] = capacityBarInstance.GetComponent<Capacity>();
		}
	}

	private void setCapacity(int index, CapacityData capacityData) {
		capacities [index].SetCapacityData (capacityData);
	}

	private void clearCapacities() {
		// Only active children are destroyed, so an inactive template kept in the container
		// survives. Destroy is deferred to the end of the frame, so the child count and indices do
		// not shift during this loop.
		for (int i = 0 ; i < capacitiesContainer.transform.childCount ; i++) {
			if (capacitiesContainer.transform.GetChild (i).gameObject.activeSelf)
				Object.Destroy (capacitiesContainer.transform.GetChild (i).gameObject);
		}
	}

	#region Capacity Expand and Hide
	public void OnCapacitiesClick() {
		if (expanded) {
			HideCapacities();
		} else {
			ExpandCapacities();
		}
	}

	public void ExpandCapacities() {
		// A width of 0 leaves the width to the anchors; only the height changes.
		footer.sizeDelta = new Vector2(0, footerExtandSize);
		foreach (Capacity capacite in capacities) {
			capacite.expand();
		}
		expanded = true;

		capacitiesScroll.enabled = true;
		strengthBar.gameObject.SetActive(!expanded);

		rebuild ();
	}

	public void HideCapacities() {
		footer.sizeDelta = new Vector2(0, originalFooterHeight);
		foreach (Capacity capacite in capacities) {
			capacite.hide();
		}
		expanded = false;

		capacitiesScroll.enabled = false;
		strengthBar.gameObject.SetActive(!expanded);

		rebuild ();
	}
	#endregion
	#region UpdateScroll bellow 

	IEnumerator CoroutineUpdateScroll()
	{  // It will wait until the end of the frame so onEnable has the time to be called before coroutine take control
		yield return new WaitForEndOfFrame();
		capacitiesScroll.verticalNormalizedPosition = 1f;
	}
	private void rebuild() {		
		// A coroutine cannot start on an inactive object, so the scroll reset is skipped while the
		// card is hidden; OnEnable calls rebuild again once it is shown.
		if(gameObject.activeInHierarchy){
			
			StartCoroutine(CoroutineUpdateScroll());
		}
	}

	#endregion

}
