/*
 * Game-services connect button, hidden in Start until a DISPLAY_GAME_SERVICES_BUTTON message
 * decides whether to show it. A click forwards to MobileGameServices.ConnectButtonPress.
 * ChangeStateDisplay sets a localized connected or disconnected label and paints the button with
 * ButtonScriptable's active or inactive color.
 */
using UnityEngine;

public class GameServicesLogButton : MonoBehaviour
{
    public ButtonScriptable buttonObject;
    public Sprite gameCenterImage;
    public Sprite googlePlayImage;
    public UnityEngine.UI.Image displayImage;
    public UnityEngine.UI.Text connectedText;

    // Use this for initialization
    void Start()
    {
        // The object and its image start hidden; the listener added next can show the button
        // again.
        this.gameObject.SetActive(false);
        this.displayImage.gameObject.SetActive(false);
        Messenger.AddListener<bool>(ConnectManager.DISPLAY_GAME_SERVICES_BUTTON, DisplayButton);
    }


    void ChangeStateDisplay(bool state)
    {
        if (state)
        {
            connectedText.text = TextManager.Tr("_TXT_CONNECTED", "Connected");
            // ColorBlock is a struct, so the copy is edited and then assigned back to colors, or
            // the change would be lost.
            var bg = GetComponent<UnityEngine.UI.Button>().colors;
            bg.normalColor = buttonObject.activeColor;
            bg.pressedColor = buttonObject.activeColor;
            bg.highlightedColor = buttonObject.activeColor;
            GetComponent<UnityEngine.UI.Button>().colors = bg;
        }
        else
        {
            connectedText.text = TextManager.Tr("_TXT_DISCONNECTED", "Disconnected");
            var bg = GetComponent<UnityEngine.UI.Button>().colors;
            bg.normalColor = buttonObject.inactiveColor;
            bg.pressedColor = buttonObject.inactiveColor;
            bg.highlightedColor = buttonObject.inactiveColor;
            GetComponent<UnityEngine.UI.Button>().colors = bg;
        }
    }

    public void OnClick()
    {
        MobileGameServices.ConnectButtonPress();
    }


    public void DisplayButton(bool state)
    {
        this.gameObject.SetActive(state);
        // One-shot: after the first visibility message, later ones are ignored.
        Messenger.RemoveListener<bool>(ConnectManager.DISPLAY_GAME_SERVICES_BUTTON, DisplayButton);
    }

    void UpdateStateDisplay()
    {
        if (!Application.isMobilePlatform && !Application.isConsolePlatform) return;
    }

    void Update()
    {
        UpdateStateDisplay();
    }
}
