/*
 * Shows one set of objects while the player waits for a challenge and the other set otherwise,
 * polling SocialBehaviour each frame. Start applies the not-waiting state, and Update switches the
 * sets only when the answer changes.
 */
using UnityEngine;

public class WaitingChallengeGameObjects : MonoBehaviour {

	public GameObject[] WhileWaitingGameObjects;
	public GameObject[] NotWaitingGameObjects;

	bool previousWasWaiting = false;
	
	void Start() {
		UpdateGameObjects(previousWasWaiting);
	}
	
	void Update() {
		bool isWaitingChallenge = SocialBehaviour.instance.GetIsWaitingChallenge();
		if(isWaitingChallenge != previousWasWaiting) {
			UpdateGameObjects(isWaitingChallenge);
		}
		previousWasWaiting = isWaitingChallenge;
	}
	
	void UpdateGameObjects(bool _isWaitingChallenge) {
		
		for(int i = 0; i < WhileWaitingGameObjects.Length; i++) {
			WhileWaitingGameObjects[i].SetActive(_isWaitingChallenge);
		}
		for(int i = 0; i < NotWaitingGameObjects.Length; i++) {
			NotWaitingGameObjects[i].SetActive(!_isWaitingChallenge);
		}
	}
}
