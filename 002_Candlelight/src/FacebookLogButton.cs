/*
 * Shows the Facebook login state as a localized label and toggles login or logout on click. Start
 * sets the label once, then subscribes to SPFacebook's auth-complete and logout events. Each event
 * refreshes the label, so the text follows the session and is not set only at click time.
 */
using UnityEngine;

public class FacebookLogButton : MonoBehaviour {

    public UnityEngine.UI.Image displayImage;
    public UnityEngine.UI.Text connectedText;

    // Use this for initialization
    void Start () {

        updateStateButton();

        // Subscribing after the first updateStateButton means the label is correct before any
        // event arrives.
        SPFacebook.OnAuthCompleteAction += OnConnectedToFacebook;
        SPFacebook.OnLogOut += OnDeconnectedToFacebook;
    }

    public void OnConnectedToFacebook(FB_LoginResult result)
    {
        updateStateButton();
        
        if (result.IsFailed)
        {
            Debug.Log(result.RawData);
        }

        // A cancelled or failed login that still leaves a session is logged out, so the state
        // cannot stay logged in after an unsuccessful attempt.
        if (result.IsCanceled || result.IsFailed)
        {
            if (SPFacebook.Instance.IsLoggedIn)
            {
                SPFacebook.Instance.Logout();
            }
        }
    }

    public void OnDeconnectedToFacebook()
    {
        updateStateButton();
    }

    void Update () {

        if (SPFacebook.Instance.IsLoggedIn)
        {
            Debug.Log("********************* update IsLoggedIn *********************");
        }
        else
        {
            Debug.Log("********************* update IsLoggedOut *********************");
        }
    }
    /// <summary>
    /// Toggles the session. The label is not changed here; it changes when the auth or logout event
    /// fires.
    /// </summary>
    public void OnClick()
    {
        if (!SPFacebook.Instance.IsLoggedIn)
        {
            SPFacebook.Instance.Login();
        }
        else
        {
            SPFacebook.Instance.Logout();
            Debug.Log("********************* onclick logout *********************");
        }
    }


    /// <summary>
    /// TextManager.Tr falls back to the English default when the key has no translation.
    /// </summary>
    public void updateStateButton()
    {
        if (SPFacebook.Instance.IsLoggedIn)
        {


            connectedText.text = TextManager.Tr("_TXT_CONNECTED", "Connected");


        }
        else
        {

            connectedText.text = TextManager.Tr("_TXT_DISCONNECTED", "Disconnected");

        }
    }


}
