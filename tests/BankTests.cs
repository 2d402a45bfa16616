using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class BankTests : AppTest {
	// J33: the bank panel lists the game server's products as the billing store prices them, with the server's hard
	// amount and promo; an unpaid purchase fails; a delivered one is sent to the billing server, which refuses the
	// receipt, and the bank then refreshes the player and reports completion.
	[Fact]
	public void StoreListsProductsAndPurchasesEndUnpaidOrRefused() {
		EredanGameManager gm = TestScene.GameManager();
		FGateway.SetDeviceID("device-j33");
		gm.Connect();
		RunUntil(() => !gm.IsConnecting());
		TestScene.Popups();
		Store store = null;
		EngineHost.Build(() => {
			SceneKit.Make<Bank>("Bank");
			store = SceneKit.Make<Store>("Store");
			store.prefabProduct = SceneKit.Prefab<BankProduct>("Product").transform;
		});
		RunUntil(() => store.list.childCount == 2);
		BankProduct[] rows = store.list.GetComponentsInChildren<BankProduct>();
		Assert.Equal(new[] { "100 gems", "550 gems" }, System.Array.ConvertAll(rows, r => r.title.text));
		Assert.Equal(new[] { "0,99 €", "4,99 €" }, System.Array.ConvertAll(rows, r => r.price.text));
		Assert.Equal(new[] { "100", "550" }, System.Array.ConvertAll(rows, r => r.hard.text));
		Assert.Equal(new[] { false, true }, System.Array.ConvertAll(rows, r => r.promo.activeSelf));

		// Unpaid: the billing store declines, the bank's failure path closes the wait popup, nothing is pending.
		rows[0].buyButton.onClick.Invoke();
		Assert.IsType<PopupBlockAlert>(PopupManager.current);
		RunUntil(() => PopupManager.current == null);
		Assert.False(PlayerPrefs.HasKey("pendingPurchase"));
		Assert.Empty(server.BankCallbacks);

		// Delivered: the receipt goes to the billing server, which refuses it; the bank still ends its purchase.
		int started = 0, completed = 0;
		Messenger.AddListener(Bank.PURCHASE_START, () => started++);
		Messenger.AddListener(Bank.PURCHASE_COMPLETE, () => completed++);
		BillingStandIn.DeliverNextPurchase();
		rows[1].buyButton.onClick.Invoke();
		RunUntil(() => completed == 1);
		Assert.Equal(1, started);
		Hashtable sent = (Hashtable)Assert.Single(server.BankCallbacks);
		Assert.Contains("\"Payload\":\"gems_550\"", (string)sent["receipt"]);
		Assert.Equal(new object[] { "4.99", "EUR", gm.GetPlayerID().ToString(), "0" }, new[] { sent["cout"], sent["currency"], sent["jid"], sent["reverse"] });
		Assert.Null(PopupManager.current);
		Assert.False(PlayerPrefs.HasKey("pendingPurchase"));

		// The refused purchase unlocked the bank: the next purchase reaches the store again (unpaid this time).
		rows[1].buyButton.onClick.Invoke();
		Assert.IsType<PopupBlockAlert>(PopupManager.current);
		RunUntil(() => PopupManager.current == null);
		Assert.Single(server.BankCallbacks);
	}
}
