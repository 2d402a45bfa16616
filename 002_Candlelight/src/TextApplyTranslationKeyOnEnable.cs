using UnityEngine;

/// <summary>
/// Sets the text from its key once on the first enable, and again whenever translations arrive.
/// </summary>
public class TextApplyTranslationKeyOnEnable : BaseTextFunction
{
    public string key;
    bool e;
    void OnEnable()
    {
        if (!e)
        {
            GetComponent<UnityEngine.UI.Text>().text = Translator.tr(key,key);
            e = true;
        }
    }

    public override void onTranslationReady()
    {
        GetComponent<UnityEngine.UI.Text>().text = Translator.tr(key,key);
    }
}
