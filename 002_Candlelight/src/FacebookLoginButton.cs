/*
 * Swaps the Facebook button sprite by login state through Messenger events. On every frame it
 * broadcasts FACEBOOK_LOG with the facebookManager's state, and its own ChangeStateDisplay
 * listener picks the sprite. Its visibility is set once, by the first DISPLAY_FACEBOOK_BUTTON
 * message.
 */
using UnityEngine;

public class FacebookLoginButton : MonoBehaviour
{
    public Sprite fbLoginImage;
    public Sprite fbLogoutImage;
    public UnityEngine.UI.Image facebookDisplayImage;
    void Start()
    {
        Messenger.AddListener<bool>(ConnectManager.FACEBOOK_LOG, ChangeStateDisplay);
        Messenger.AddListener<bool>(ConnectManager.DISPLAY_FACEBOOK_BUTTON, DisplayButton);
        // Both listeners are registered before this request is broadcast, so a
        // DISPLAY_FACEBOOK_BUTTON reply can reach DisplayButton.
        Messenger.Broadcast(ConnectManager.SEND_FACEBOOK_BUTTON);
    }

    public void DisplayButton(bool state)
    {
        gameObject.SetActive(state);
        // Unsubscribes after the first message, so only the first visibility decision applies.
        Messenger.RemoveListener<bool>(ConnectManager.DISPLAY_FACEBOOK_BUTTON, DisplayButton);
    }
    void ChangeStateDisplay(bool state)
    {
        // When logged in, the button shows the logout image, because it offers the opposite
        // action.
        if (state)
        {
            facebookDisplayImage.sprite = fbLogoutImage;
        }
        else
        {
            facebookDisplayImage.sprite = fbLoginImage;
        }
    }
    public void OnFbClick()
    {
    }

    void UpdateStateDisplay()
    {

        // Runs every frame. The logged-in state is broadcast as true.
        if (GameManager.instance.connectManager.facebookManager.IsLoggedIn())
        {
            Messenger.Broadcast<bool>(ConnectManager.FACEBOOK_LOG, true);
        }
        else
        {
            Messenger.Broadcast<bool>(ConnectManager.FACEBOOK_LOG, false);
        }

    }

    void Update()
    {
        UpdateStateDisplay();
    }
}
