/*
 * Waits for the download of a card's group, then loads the card icon and flies it from a random
 * far point onto this slot. SetCardData starts the chain: CoroutineWaitDownload polls the task and
 * then the texture once per frame, and CoroutineShowIcon animates the icon, parents it here and
 * hides the placeholder background.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CardIconDownload : MonoBehaviour {

	public AsyncImage childImage;
	public GameObject background;
	private CardData cardData;

	public void SetCardData(CardData cardData) {
		this.cardData = cardData;
		StartCoroutine (CoroutineWaitDownload ());
	}

	private IEnumerator CoroutineWaitDownload () {
		CardsDownloader.CardDownloadTask task = Pokedex.GetInstance ().GetCardDownloader ().GetCardGroupDownloadTask (cardData.GetGroup ());
		while (!task.IsDone ()) {
			yield return 0;
		}
		// On charge l'image une fois qu'elle est décompressée
		childImage.SetImage ("shibi", cardData.GetID () + ".png", cardData.GetVersion (), "png");
		childImage.gameObject.SetActive (true);

		// On attend qu'elle soit préparée
		while (childImage.GetComponent<RawImage> ().texture == null)  yield return 0;

		// On lauche l'animation
		yield return StartCoroutine (CoroutineShowIcon ());
	}

	private IEnumerator CoroutineShowIcon () {
		childImage.gameObject.SetActive (true);
        RectTransform childRectTransform = childImage.GetComponent<RectTransform>();
		childRectTransform.SetParent (Pokedex.GetInstance().downloadingPanel.downloadingContainerPanel);

		childRectTransform.anchorMin = Vector3.one/2f;
		childRectTransform.anchorMax = childRectTransform.anchorMin;
		childRectTransform.sizeDelta = GetComponent<RectTransform>().rect.size;
		// The radius is twice the larger of screen width plus icon width and screen height plus
		// icon height. With a 1080x1920 screen and a 100x100 icon this is 2 × 2020 = 4040.
		float radius = 2f * Mathf.Max (Screen.width + childRectTransform.rect.width, Screen.height + childRectTransform.rect.height);
		Vector2 randomPos = Random.insideUnitCircle.normalized *radius;
		childRectTransform.localPosition = randomPos;
		while ((childRectTransform.localPosition - transform.localPosition).magnitude > 0.1f) {
			// Each frame it moves 5 × deltaTime of the remaining distance, so it slows near the
			// target and stops once within 0.1 units.
			childRectTransform.localPosition = Vector2.Lerp (childRectTransform.localPosition, transform.localPosition, Time.deltaTime * 5f);
			// Scale is 1 + 12 × distance / radius, which is 13 at the start point and 1 on
			// arrival.
			childRectTransform.localScale = Vector2.one + 12f * Vector2.one *  (1f - (radius - (childRectTransform.localPosition - transform.localPosition).magnitude) / radius);
			yield return 0;
		}

		childRectTransform.SetParent (transform);
		childRectTransform.localPosition = Vector2.zero;
		childRectTransform.localScale = Vector2.one;

		background.SetActive (false);
	}
}
