using UnityEngine;

public class buyOnclick : MonoBehaviour {

    /// <summary>
    /// Id of the store product this button refers to.
    /// </summary>
    public string productId;

	// Use this for initialization
	void Start () {
	
	}

    void OnClick () {
    }
	
	// Update is called once per frame
	void Update () {
	
	}

   
    void callback( string sku )
    {
    }
}
