// One row of the store (Store, Bank), filled from a product Hashtable as Bank.OnInitialized builds it; its button
// buys the product through Bank.purchase.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BankProduct : MonoBehaviour
{
	public Text title;
	public Text description;
	public Text price;
	public Text hard;
	public GameObject promo;
	public Button buyButton;

	string productId;

	public void Init(Hashtable product)
	{
		productId = (string)product["id"];
		SetText(title, product["localizedTitle"]);
		SetText(description, product["localizedDescription"]);
		SetText(price, product["localizedPriceString"]);
		SetText(hard, product["hard"]);
		if (promo != null)
			promo.SetActive((bool)product["display_promo"]);
		if (buyButton != null)
			buyButton.onClick.AddListener(Buy);
	}

	static void SetText(Text text, object value)
	{
		if (text != null)
			text.text = value == null ? string.Empty : value.ToString();
	}

	void Buy()
	{
		Bank.instance.purchase(productId);
	}
}
