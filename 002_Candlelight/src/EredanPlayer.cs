using UnityEngine;
using Candlelight.UI;

/// <summary>
/// Debug display of the static player identity, rewritten every frame.
/// </summary>
public class EredanPlayer : MonoBehaviour
{
    public static string nickname = string.Empty;
    /// <summary>
    /// -1 marks no logged-in player; retrieveLang relies on a negative id.
    /// </summary>
    public static int id = -1;
    public static string token = string.Empty;

    private HyperText myText;

    // Use this for initialization
    void Start()
    {
        myText = GetComponent<HyperText>();
    }

    // Update is called once per frame
    void Update()
    {
        myText.text = "nick: " + nickname + " id: " + id;
    }
}
