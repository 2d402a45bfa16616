using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;
using UnityEngine.Purchasing;

public class Bank : MonoBehaviour , IStoreListener
{
    private static Bank _instance;
    private PopupBlockAlert popup;
    public static string PURCHASE_START = "PURCHASE_START";
    public static string PURCHASE_COMPLETE = "PURCHASE_COMPLETE";
    public static string PURCHASE_ERROR = "PURCHASE_ERROR";
    public static string PURCHASE_READY = "PURCHASE_READY";

    static bool locked = false;
    public bool loaded = false;

    private IStoreController controller;
    private IExtensionProvider extensions;

    private int siteID;
    private int playerID;

    private Dictionary<string, Hashtable> productDict = new Dictionary<string, Hashtable>();

    public static Bank instance
    {
        get
        {
            return _instance;
        }
    }

    public void Init(int _siteID, int _playerID, ArrayList _products)
    {
        _instance = this;
        loaded = true;
        this.siteID = _siteID;
        this.playerID = _playerID;
        Messenger.Broadcast<List<Hashtable>>(Bank.PURCHASE_READY, new List<Hashtable>());
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (Hashtable product in _products)
        {
            productDict[(string)product["id"]] = product;
            builder.AddProduct((string)product["id"], ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;

        List<Hashtable> productList = new List<Hashtable>();

        foreach (Product product in controller.products.all)
        {
            Hashtable productEmb = new Hashtable();

            productEmb.Add("id", product.definition.id);
            productEmb.Add("localizedTitle", product.metadata.localizedTitle);
            productEmb.Add("localizedDescription", product.metadata.localizedDescription);
            productEmb.Add("isoCurrencyCode", product.metadata.isoCurrencyCode);
            productEmb.Add("localizedPrice", product.metadata.localizedPrice.ToString());
            productEmb.Add("localizedPriceString", product.metadata.localizedPriceString);

            if (productDict.ContainsKey(product.definition.id))
            {
                productEmb.Add("hard", (int)productDict[product.definition.id]["hard"]);
                productEmb.Add("display_promo", (bool)productDict[product.definition.id]["display_promo"]);
            }
            else
            {
                productEmb.Add("hard", 0);
                productEmb.Add("display_promo", false);
            }

            productList.Add(productEmb);
        }

        if( PlayerPrefs.HasKey("pendingPurchase") )
        {
            Debug.Log("pendingPurchase : " + PlayerPrefs.GetString("pendingPurchase"));
            this.purchase(PlayerPrefs.GetString("pendingPurchase"));
            PlayerPrefs.DeleteKey("pendingPurchase");
        }

        Messenger.Broadcast<List<Hashtable>>(Bank.PURCHASE_READY, productList);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Messenger.Broadcast(Bank.PURCHASE_START);

        Debug.Log("ProcessPurchase");
        Debug.Log("pendingPurchase " + e.purchasedProduct.definition.id);

        PlayerPrefs.SetString("pendingPurchase", e.purchasedProduct.definition.id);

        WWWForm form = new WWWForm();
        form.AddField("receipt", e.purchasedProduct.receipt);
        form.AddField("reverse", 0);
        form.AddField("cout", string.Empty + e.purchasedProduct.metadata.localizedPrice);
        form.AddField("currency", e.purchasedProduct.metadata.isoCurrencyCode);
        form.AddField("jid", playerID);
        form.AddField("site", siteID);
        form.AddField("pays", string.Empty);

        string url = "https://banque2.payments.example/mobile/unity/callback_default.php";

#if UNITY_ANDROID
        url = "https://banque2.payments.example/mobile/unity/callback_google.php";
#endif

        StartCoroutine(this.valideReceipt(url, form, e));

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        locked = false;

        if (popup)
        {
            popup.Close();
        }
    }

    IEnumerator valideReceipt(string url, WWWForm form, PurchaseEventArgs e)
    {
        WWW www = new WWW(url, form);
        float timemax = Time.time + 7;
        int counter = 0;
        while ( !www.isDone || ( www.error != null ) )
        {
            if (counter > 8)
            {
               
                if (popup)
                {
                    popup.Close();
                }
                yield break;
            }
            if (Time.time > timemax)
            {
                Debug.Log("valideReceipt  - timemax : " + timemax);
                www = new WWW(url, form);
                timemax = Time.time + 7;
                counter++;
                yield return null;
            }
            else
            {
                yield return null;
            }
        }

        Debug.Log("On www return : " + www.text);
        locked = false;
        
        float price = (float)e.purchasedProduct.metadata.localizedPrice;
        string receipt = string.Empty;
        string signature = string.Empty;

        PlayerPrefs.DeleteKey("pendingPurchase");

        JSONNode json = JSON.Parse(www.text);
        bool result = json["result"].AsBool;

        if (result == true)
        {
            receipt = (string)json["receipt"];
            signature = (string)json["signature"];
        }
        
        Debug.Log("On www return json ");
        FGAnalytics.LogTransaction(e.purchasedProduct.transactionID, e.purchasedProduct.definition.id, price, 0.2f, 0.0f, e.purchasedProduct.metadata.isoCurrencyCode, receipt, signature);

        this.RefreshPlayer();
    }

    public void RefreshPlayer()
    {
        FGateway.ExecuteWithCallback("PlayerGateway_getObject", null, new ULIB.RemoteCallback(OnDataReceived));
    }

    void OnDataReceived(System.Object resultObject)
    {
        Messenger.Broadcast(Bank.PURCHASE_COMPLETE);

        if (popup)
        {
            popup.Close();
        }
    }

    public void purchase(string purchasableId)
    {
        if (locked)
            return;

        Debug.Log("purchase : " + purchasableId) ;

        locked = true;
           controller.InitiatePurchase(purchasableId);

            popup = PopupBlockAlert.Show(TextManager.Tr("_PURCHASE_IN_PROGRESS_TITLE","Pruchase in progress"), TextManager.Tr("_PURCHASE_IN_PROGRESS","We process your purchase"),true);
      
    }
}
