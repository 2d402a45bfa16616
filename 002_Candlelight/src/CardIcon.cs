/*
 * Small card image that opens the card in the Pokedex cards panel when clicked, unless it is
 * marked not clickable, in which case it is drawn with the grayscale material.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardIcon : MonoBehaviour {
	public AsyncImage iconImage;
	public Material grayScaleMaterial;

	private CardData cardData;
	private bool clickable = true;

	public void OnClick() {
		if (clickable) {
			Pokedex.GetInstance().panelCards.ShowCard(cardData);
		}
	}

    public void SetCard(CardData cardData, bool clickable) {
		// The image and material are reset only for a first card, another ID or a higher version,
		// so changing clickable alone updates the flag but not the material.
		if (this.cardData == null || this.cardData.GetID() != cardData.GetID() || this.cardData.GetVersion() < cardData.GetVersion()) {
			this.cardData = cardData;
			iconImage.SetImage("shibi", cardData.GetID() + ".png", cardData.GetVersion(), "png");
			iconImage.GetComponent<RawImage> ().material = (clickable ? null : grayScaleMaterial);
		}

		this.clickable = clickable;
	}
	
	public void Free() {
		if (cardData != null) iconImage.Free();
	}

	public void SetCard(CardData cardData) {
		SetCard (cardData, true);
	}

	public bool IsClickable () {
		return this.clickable;
	}
}
