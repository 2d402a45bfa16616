/*
 * Base component whose virtual onTranslationReady hook does nothing until a subclass overrides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseTextFunction : MonoBehaviour {
    public virtual void onTranslationReady(){}
}
