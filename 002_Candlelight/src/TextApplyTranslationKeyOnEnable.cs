/*
 * Puts the translation of key into the sibling Text on the first enable and again whenever
 * translations arrive; an unknown key shows the key itself.
 */
using UnityEngine;

public class TextApplyTranslationKeyOnEnable : BaseTextFunction
{
    public string key;
    bool applied;
    void OnEnable()
    {
        if (!applied)
        {
            GetComponent<UnityEngine.UI.Text>().text = Translator.tr(key,key);
            applied = true;
        }
    }

    public override void onTranslationReady()
    {
        GetComponent<UnityEngine.UI.Text>().text = Translator.tr(key,key);
    }
}
