using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System;
using ULIB;

/// <summary>
/// Static text tables: dictionaryUI holds string keys from the XML, dictionaryDB holds int keys
/// from the gateway.
/// </summary>
public class TextManager : MonoBehaviour {

    public static Dictionary<string, string> dictionaryUI = new Dictionary<string, string>();
    public static Dictionary<int, string> dictionaryDB = new Dictionary<int, string>();

    /// <summary>
    /// Loads asynchronously on the GameManager instance. IsRetrieving stays true until the load
    /// finishes.
    /// </summary>
    public static void LoadText(bool textManager_DB, string lang, string urlRoot, int _playerID)
    {
        playerID = _playerID;
        TextManager.lang = lang;
        
		GameManager.GetInstance().StartCoroutine(GetXml(textManager_DB, urlRoot));
	}

	public static string Tr(string key, string defaultValue, params object[] optionalArgs) {
		string value = string.Empty;
		if(dictionaryUI.TryGetValue(key, out value)){
            for (int i = 0; i < optionalArgs.Length; i++)
            {
                // Placeholders are filled by position, e.g. "Hi {0}" with "Ann" gives "Hi Ann". A
                // null argument throws.
                value = value.Replace("{" + i + "}", optionalArgs[i].ToString());
            }
            return value;
		}else{
			// Not found.
			if(key!=string.Empty && defaultValue!=string.Empty){
				//Send new key to DB.
				Hashtable args=new Hashtable();
				args.Add("key", key);
				args.Add("value", defaultValue);
                // A missing key with a non-empty key and default is sent to the server on every
                // lookup, until the dictionary holds that key.
                FGateway.ExecuteWithCallback("TextManager_addText", args, null);

            }
            for (int i = 0; i < optionalArgs.Length; i++)
            {
                defaultValue = defaultValue.Replace("{" + i + "}", optionalArgs[i].ToString());
            }
            return defaultValue;
		}
    }

    public static string Tr(int key, string defaultValue)
    {
        string value = string.Empty;
        if (dictionaryDB.TryGetValue(key, out value))
        {
            return value;
        }
        else
        {
            return defaultValue;
        }
    }

    private static bool retrieving = false;
    /*Parse un document XML*/
    public static void XmlToDico(string xml)
    {
        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver stops XmlDocument from fetching external DTDs or entities.
        xmlDoc.XmlResolver = null;
        // charge le document et traite le texte.
        xmlDoc.LoadXml(xml);
        // The table is replaced only after LoadXml succeeds. Keys from the previous language are
        // dropped.
        dictionaryUI = new Dictionary<string, string>();
        RecursiveNodeToDico(dictionaryUI, xmlDoc);       
    }

    /*Parcourt récursivement les nodes d'un document XML*/
    static void RecursiveNodeToDico(Dictionary<string, string> dico, XmlNode node)
    {

        if (node.Name.Equals("string"))
        {
            // Reads each <string key="..."> element as the trimmed text of its first child (an empty
            // element gives an empty text). A later duplicate key overrides an earlier one.
            dico[node.Attributes["key"].Value] = (node.FirstChild ?? node).InnerText.Trim();
        }
        foreach (XmlNode child in node.ChildNodes)
            RecursiveNodeToDico(dico, child);
    }

    public static void ConnectDB(System.Object data)
    {
        if (data != null && data.GetType().Equals(typeof(ArrayList)))
        {
            ArrayList dataList = (ArrayList)data;
            foreach (Hashtable line in dataList)
            {
                // Each row holds the int key under "text_id" and its text under "text".
                int key = Convert.ToInt32(line["text_id"]);
                string textString = Convert.ToString(line["text"]);
                dictionaryDB[key] = textString;
            }
        }
        // Cleared even when data is not an ArrayList, so IsRetrieving cannot stay true.
        retrieving = false;
    }
    // On charge la source XML du XML depuis le serveur
    private static IEnumerator GetXml(bool textManagerDB, string url_root)
    {

        retrieving = true;
        lang = lang.Trim();
        // urlRoot is joined with no separator, so it needs its trailing slash.
        string path = url_root + "i18n/toXML.php?lang=" + lang;
        
        WWW www = new WWW(path);
        while (!www.isDone)
        {
          yield return null;
      		  }
        try
        {
            XmlToDico(www.text);
        }
        catch (XmlException e)
        {
            // A failed request or a reply that is not XML keeps the UI texts; the DB texts still load.
            Debug.LogError("TextManager: " + e.Message);
        }
        if (textManagerDB)
        {
            
            Hashtable args = new Hashtable();
            args.Add("lang", lang.ToString());
            // retrieving stays true until ConnectDB runs.
            FGateway.ExecuteWithCallback("TextManager_loadText", args, ConnectDB);
        }
        else
        {
            retrieving = false;
        }
        
	}

	public static bool IsRetrieving(){
		return retrieving;
	}
	
	private static string lang;
    private static int playerID;
    private static RemoteCallback xr;

}
