/*
 * Asks the gateway for the product list and passes it to Bank.Init. It then builds one product
 * prefab under list each time Bank broadcasts PURCHASE_READY.
 */
using UnityEngine;
using UnityEngine.UI;
using ULIB;
using Random = UnityEngine.Random;
using System.Collections;
using System.Collections.Generic;

public class Store : MonoBehaviour {

    public Transform prefabProduct;
    public Transform list;

    void Start () {
        // The listener is added before the request, so no broadcast is missed. Bank.Init
        // broadcasts an empty list first, which builds nothing, and then the real list after store
        // initialisation.
        Messenger.AddListener<List<Hashtable>> (Bank.PURCHASE_READY, Init);
        FGateway.ExecuteWithCallback ("BankGateway_getProducts", null, delegate (object data) {
            FindObjectOfType<Bank> ().Init (0, GameManager.instance.GetPlayerID (), (ArrayList)((Hashtable)data)["products"]);
        });
    }

    public void Init( List<Hashtable> productList )
    {
        for(int i =0;i<productList.Count;i++)
        {
            Hashtable product = productList [i];

            Transform newProductInstance = Instantiate (prefabProduct);

            // The scale is reset after parenting so the instance keeps a scale of 1 under list.
            newProductInstance.transform.parent = list;
            newProductInstance.transform.localScale = new Vector3( 1, 1, 1 );

            newProductInstance.GetComponent<BankProduct> ().Init (product);
        }

    }
           
       
    }
