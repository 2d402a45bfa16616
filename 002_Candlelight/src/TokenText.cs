/*
 * Shows the current TokenLoader token and whether it exists on a Text component on the same
 * object, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TokenText : MonoBehaviour
{
    Text myText;
    // Use this for initialization
    void Start()
    {
        myText = GetComponent<Text>();
    }

    void Update()
    {
        myText.text = "TOKEN \"" + TokenLoader.token + "\" " + (TokenLoader.tokenExists ? "(exists)" : "(none)");
    }

}
