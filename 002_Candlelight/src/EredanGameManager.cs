/*
 * Game-specific manager that takes its reload permission from an app flag. It turns the system
 * language into a language code when no player id is set, and wraps Unity scene loading and object
 * destruction.
 */
using UnityEngine;
using System.Collections;
using ULIB;
using Candlelight.UI;
using UnityEngine.SceneManagement;

public class EredanGameManager : GameManager
{
    public EredanGameManager()
    {
    }

    public override bool allowReload()
    {
        return App.APP_ALLOW_RELOAD;
    }

    /// <summary>
    /// Maps Unity's detected language to a short code. All three Chinese variants share "cn", and
    /// any language not listed returns _defaultReturn; for example, Japanese with the default gives
    /// "us".
    /// </summary>
    public static string GetCodeFromSystemLanguage(SystemLanguage _systemLanguage, string _defaultReturn = "us")
    {
        switch (_systemLanguage)
        {
            case SystemLanguage.French:
                { return "fr"; }
            case SystemLanguage.English:
                { return "us"; }
            case SystemLanguage.Spanish:
                { return "es"; }
            case SystemLanguage.Italian:
                { return "it"; }
            case SystemLanguage.German:
                { return "de"; }
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                { return "cn"; }
            case SystemLanguage.Portuguese:
                { return "br"; }
            case SystemLanguage.Russian:
                { return "ru"; }
            case SystemLanguage.Polish:
                { return "pl"; }
        }
        return _defaultReturn;
    }

    public override string retrieveLang(Hashtable _hashtable)
    {
        string lang = _hashtable["lang"].ToString();
        // An id below zero (EredanPlayer.id starts at -1) means no player is set, so the system
        // language wins and the hashtable's "lang" is only the fallback. For example, Portuguese
        // yields "br".
        if (EredanPlayer.id < 0)
        {
            Debug.Log("[EredanGameManager] retrieveLang : switching to systemLanguage");
            return GetCodeFromSystemLanguage(Application.systemLanguage, lang);
        }
        return lang;
    }

    public void LoadScene(string _name)
    {
        SceneManager.LoadScene(_name);
    }

    public void LoadSceneAsync(string _name)
    {
        // The returned AsyncOperation is dropped, so callers cannot wait on or track this load.
        SceneManager.LoadSceneAsync(_name);
    }

    public void DestroyObject(GameObject _object)
    {
        GameObject.Destroy(_object);
    }
}
