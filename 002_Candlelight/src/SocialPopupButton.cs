/*
 * Holds the label and button of one popup action, which SocialPopup.AddAction fills in.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SocialPopupButton : MonoBehaviour
{
    public Text buttonLabel;
    public Button button;
}
