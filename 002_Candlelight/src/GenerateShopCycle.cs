/*
 * Loads the booster shop each time the object is enabled. OnEnable asks
 * BoutiqueGateway_loadBoosters for the boosters, with OnShopReceived as callback. OnShopReceived
 * clears old rows, grows the list to one row per booster and has ImageLoader fetch each image by
 * id and version.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System;

public class GenerateShopCycle : MonoBehaviour
{


    void OnEnable()
    {

        // The callback is passed as the only entry in the parameter list.
        Action<JSONClass> completeCallback = delegate (JSONClass o) { OnShopReceived(o); };

        ArrayList parameters = new ArrayList() { completeCallback };

        GatewayRequest req = FGGateway.NewExecuteWithCallback("BoutiqueGateway_loadBoosters", parameters);
    }

    private void OnShopReceived(JSONClass datas)
    {
        // Rows live three levels down; child 0 is the template and also serves as the first row.
        Transform list = transform.GetChild(0).GetChild(0).GetChild(0);
        Transform prefab = list.GetChild(0);

        //destroy old
        for (int i = 1; i < list.childCount; i++)
        {
            // DestroyImmediate removes the child at once, so i-- keeps the index at 1 and each
            // pass removes the next row after the template.
            DestroyImmediate(list.GetChild(i--).gameObject);
        }
        Debug.Log(datas[0].Count);
        for (int i = 0; i < datas[0].Count; i++)
        {
            // Clones until there is one row per booster; with 3 boosters, the template plus 2
            // clones give rows 0 to 2.
            if (list.childCount < datas[0].Count)
            {
                Instantiate(prefab, list);
            }
            Debug.Log(i);

            ImageLoader.LoadSprite("boosters",
                                   (string)datas[0][i]["id"],
                                   (string)datas[0][i]["version"],
                                   list.GetChild(i).GetChild(0).GetComponent<UnityEngine.UI.Image>()
                                  );
            Debug.Log(datas[0][i]);
        }
    }

}
