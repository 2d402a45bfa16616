/*
 * Once the Pokedex singleton exists and has finished loading, fills the downloaded panel with one
 * icon per card group, in group order, each showing a random card of that group; a failed load is
 * only logged.
 */
using UnityEngine;
using System.Collections;

public class PanelDownloading : MonoBehaviour{
	public CardIconDownload prefabCardIconDownload;
	public RectTransform downloadingContainerPanel;
	public RectTransform downloadedContainerPanel;

	void Start(){
		StartCoroutine(CoroutineInit());
	}


	// Update is called once per frame
	void Update(){

	}

	private IEnumerator CoroutineInit(){
		// Polls once per frame until loading ends.
		while (Pokedex.GetInstance() == null || Pokedex.GetInstance().IsLoading()){
			yield return 0;
		}

		if (Pokedex.GetInstance().IsLoaded()){
			for (int i = 0; i < Pokedex.GetInstance().GetCardGroupsOrder().Count; i ++){
				CardIconDownload cardIcon = Instantiate(prefabCardIconDownload);
				cardIcon.transform.SetParent(downloadedContainerPanel);
				cardIcon.transform.localPosition = Vector3.zero;
				cardIcon.transform.localScale = Vector3.one;
				int key = Pokedex.GetInstance().GetCardGroupsOrder()[i];
				CardData[] cardGroup = Pokedex.GetInstance().getCardGroup(key);
				// Random.Range with int bounds excludes the maximum, so any index of the group can
				// be picked.
				cardIcon.SetCardData(cardGroup[Random.Range(0, cardGroup.Length)]);
			}

		} else {
			Debug.Log("PanelDownloading : pokedex loading fail, cannot show somthine");
		}

	}
}
