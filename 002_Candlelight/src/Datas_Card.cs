/*
 * Static holders for card JSON; Connection fills card and player_card from the loaded data.
 */
using UnityEngine;
using SimpleJSON;

public class Datas_Card : MonoBehaviour {
	public static Datas_Card instance;
	public static JSONNode card, player_card, clan_card, allowed_card;

	void Awake(){
		instance = this;
	}
	
}
