/*
 * Shows one contributor to an entity request, with nickname and amount given, and keeps the ID,
 * nickname and amount for lookups; SetAmount changes both the stored amount and its label.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

public class MessageRequestEntityGiverBar : MonoBehaviour {
	public HyperText nicknameText;
	public Text amountText;

	private int amount;
	private long playerID;
	private string nickname;

	public void SetRequestEntityGiver(RequestEntityGiver giver) {
		playerID = giver.GetPlayerID();
		// Names the GameObject after the giver, which makes it easy to identify in the hierarchy.
		gameObject.name = "Giver " + giver.GetPlayerNickname();
		nicknameText.text = giver.GetPlayerNickname();
		nickname = giver.GetPlayerNickname();
		amount = giver.GetAmount();
		amountText.text = amount.ToString();
	}

	public long GetPlayerID() {
		return playerID;
	}

	public string GetNickname() {
		return nickname;
	}

	public int GetAmount() {
		return amount;
	}

	public void SetAmount(int amount) {
		this.amount = amount;
		amountText.text = amount.ToString();
	}
}
