/*
 * Fetches UI strings for the current language as XML and flattens every <string key> element into
 * a static dictionary. It then invokes onComplete and sends onTranslationReady to every active
 * MonoBehaviour so their text can refresh. tr reads that dictionary only after a download has
 * finished and otherwise returns the fallback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System;

public class Translator : MonoBehaviour
{
    private static Translator _instance;
    public static Translator instance
    {
        get
        {
            // Created on first access as a new GameObject when none exists.
            if (_instance == null)
                _instance = new GameObject("Translator").AddComponent<Translator>();
            return _instance;
        }
    }
    private static Dictionary<string, string> dictionaryUI = new Dictionary<string, string>();


    private static string language = "us";


    private static bool finished = false;
    public static Action onComplete;

    public static IEnumerator DownloadXML(string url)
    {
        // finished is cleared first, so tr returns fallbacks while a download runs.
        finished = false;
        language = language.Trim();
        string fullPath = url + "toXML.php?lang=" + language;

        WWW request = new WWW(fullPath);

        yield return request;

        // An empty response ends here: finished stays false and onComplete is not called.
        if (string.IsNullOrEmpty(request.text))
        {
            yield break;
        }

        XmlToDictionnary(request.text);
        finished = true;
        // onComplete must be set by now; a null delegate throws here, and the broadcast below does
        // not run.
        onComplete();

        foreach (var item in FindObjectsOfType<MonoBehaviour>())
        {
            item.SendMessage("onTranslationReady", SendMessageOptions.DontRequireReceiver);
        }
    }

    private static void XmlToDictionnary(string xml)
    {
        var doc = new XmlDocument();
        // With no resolver, external DTDs and entities are not fetched.
        doc.XmlResolver = null;
        doc.LoadXml(xml);
        // A fresh dictionary replaces the old one, so keys from an earlier language don't linger.
        dictionaryUI = new Dictionary<string, string>();

        RecursiveNodeToDico(dictionaryUI, doc);
    }

    static void RecursiveNodeToDico(Dictionary<string, string> dico, XmlNode node)
    {


        if (node.Name.Equals("string"))
        {
            // Each <string key="..."> element maps its key to the trimmed text of its first child
            // (an empty element to an empty text); a later duplicate key replaces the earlier one.
            dico[node.Attributes["key"].Value] = (node.FirstChild ?? node).InnerText.Trim();
        }

        foreach (XmlNode child in node.ChildNodes)
        {
            RecursiveNodeToDico(dico, child);
        }
    }

    /// <summary>
    /// E.g. tr("_BTN_FILTRE", "Filtres") returns the downloaded text once it's loaded and "Filtres"
    /// before that. ?? only catches null, so with the default "" an unknown key returns an empty
    /// string, not the key.
    /// </summary>
    public static string tr(string key, string defaultValue = "")
    {
        if (finished && dictionaryUI.ContainsKey(key))
        {
            string toReturn = null;
            dictionaryUI.TryGetValue(key, out toReturn);
            return toReturn ?? defaultValue ?? key;
        }
        else
        {
            return defaultValue ?? key;
        }
    }
}
