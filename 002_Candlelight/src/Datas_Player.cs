/*
 * Top-bar Text fields that Connection writes player data into, reached through the instance set in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class Datas_Player : MonoBehaviour {

	[Header("Top Bar")]
	public Text playerName;
	public Text level, level_progress, keys, crist, diams, elo, ligue;


	public static Datas_Player instance;
	void Awake(){
		instance = this;
	}
}
