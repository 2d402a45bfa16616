/*
 * Drives the launch screen's panels and navigation bars. Panels are numbered 0 for account and 1
 * for social, and Awake builds parallel lists indexed by that number: panel objects, open actions,
 * close actions and navigation bars. OpenPanel runs the current panel's close action, switches,
 * runs the new open action and logs a screen event; CloseCurrentPanel takes the open panel down
 * again. Start waits for the social player to load before showing the unread-mail badge. The forum
 * button fetches a token before opening the forum page.
 */
using ULIB;
using Candlelight;
using Candlelight.UI;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


public class LaunchMenu : MonoBehaviour
{
    public Button requestChallengeButton;
    public Text[] nbTeamMemberConnectedTexts;

    public GameObject notifMessage;

    [Header("Panels")]
    public GameObject mainMenuPanel;
    public GameObject settingsPanel;

    public GameObject buttonsPanel;

    [Header("Navigation bars")]
    public GameObject navigationBarDefault;
    public GameObject navigationBarSocial;
    public GameObject navigationBarAccount;
    public GameObject navigationBarsPanel;

    [Header("Buttons to unlock")]
    public GameObject teamButton;
    public GameObject topTeamButton;
    public GameObject inboxButton;

    private delegate void CloseFunction();

    [HideInInspector]
    public static int SOCIAL_PANEL = 1;
    [HideInInspector]
    public static int ACCOUNT_PANEL;

    [HideInInspector]
    public int currentOpenPanel = -1;

    /// <summary>
    /// The panel that was open before the current one, or -1 when there is none.
    /// </summary>
    private int oldPanel = -1;

    /// <summary>
    /// Analytics screen names, indexed by panel number.
    /// </summary>
    private string[] analytics_field = { "account", "social_panel" };
    
    private string[] featuresUnlocked = { string.Empty, "Forum\nInbox", "Base", "Spells\nShop", "Team\nTchat\nTop players and teams", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

    private List<GameObject> panelsGO;
    private List<OpenFunction> openPanelFunctionList;
    private List<CloseFunction> closePanelFunctionList;

    private bool gameButtonsActive;

    private List<string> waitingTimeTxtList;

    private List<GameObject> navigationBars;
    
    void Awake()
    {
        // Set in Awake so that other objects can reach it through get_Instance from their Start.
        instance = this;
        // Every list here is indexed by panel number: 0 account, 1 social (which has no panel object).
        panelsGO = new List<GameObject>() { settingsPanel, null };
        // The account panel has no open action, so opening it only shows settingsPanel. The social
        // panel's action hides the main menu and shows its own bar.
        openPanelFunctionList = new List<OpenFunction>() { null, new OpenFunction(CloseMainMenuAndShowNavBar) };
        closePanelFunctionList = new List<CloseFunction>() { new CloseFunction(CloseNavBarAndShowMainMenu), new CloseFunction(CloseSocialPanel) };
        waitingTimeTxtList = new List<string> { "Waiting to find " + '\n' + "a game", "Waiting team member" };
        navigationBars = new List<GameObject>() { navigationBarAccount, navigationBarSocial };
        Messenger.AddListener<bool>(GameManager.ON_MAINTENANCE_GAME_CHANGE, OnMaintenanceGameChanged);
    }

    IEnumerator Start()
    {
        // Waits until the player data loaded elsewhere is available before reading the unread count.
        while (SocialPlayer.instance.GetState() != SocialPlayerState.Loaded)
            yield return 0;

        int nbUnreads = SocialPlayer.instance.GetMailboxUnreadsCount();
        
        notifMessage.GetComponentInChildren<Text>().text = nbUnreads.ToString();

        // The badge shows only when there is at least one unread message.
        if (nbUnreads > 0)
        {
            notifMessage.SetActive(true);
        }
        else
        {
            notifMessage.SetActive(false);
        }
    }

    private static LaunchMenu instance;
    public static LaunchMenu get_Instance()
    {
        return instance;
    }

    void OnMaintenanceGameChanged(bool value)
    {
        if (gameButtonsActive)
        {

        }
    }

    public void SetWaitingOpponentUIVisible(bool value, int gameMode = -1)
    {
        if (navigationBars.Count <= 0 || this.gameObject == null)
            return;

        for (int i = 0; i < navigationBars.Count; ++i)
        {
            // Each bar needs a child named "NotifHolder" with at least one child; that first child
            // is shown or hidden.
            GameObject notifyLaunchingGame = navigationBars[i].transform.Find("NotifHolder").GetChild(0).gameObject;
            notifyLaunchingGame.SetActive(value);
        }

        if (value)
        {
            if (gameMode != -1)
            {
                for (int i = 0; i < navigationBars.Count; ++i)
                {
                    GameObject currentView = navigationBars[i].transform.Find("NotifHolder").GetChild(0).gameObject;
                }
            }
        }
        else
        {
            
        }
    }

    public void OpenPanelWithArgs(int _id, int _args)
    {
        // _args is not used; only the id is passed on.
        SocialMenu.get_Instance().OpenPanel(_id);
    }

    // The forum button: the forum logs the player in with a fresh token.
    public void OpenForum()
    {
        PopupBlockAlert.Show("Opening forum", string.Empty);
        FGateway.ExecuteWithCallback("PlayerGateway_getToken", new Hashtable(), OnTokenResult);
    }

    private void OnTokenResult(object data)
    {
        // The blocking popup from OpenForum is closed before the reply is inspected, whatever the
        // reply holds.
        PopupManager.current.Close();

        if (data.GetType().Equals(typeof(Hashtable)))
        {
            string token = null;
            Hashtable result = (Hashtable)data;

            if (bool.Parse(result["success"].ToString()))
            {
                token = result["token"].ToString();

            }
            else
            {
                PopupAlert.Show(TextManager.Tr("_POPUP_TITLE", "Popup title"), TextManager.Tr("_ERROR_GET_TOKEN", "Error get token"));
                return;
            }

            // An empty token opens nothing.
            if (token != null && token.Length > 0)
            {

                // The token goes in the query string so the forum can log the player in.
                string url = GameManager.instance.GetCurrentConfig().url_root_forum + "?flogin=1&token=" + token;
                Application.OpenURL(url);
            }

        }
    }

    public void ShowMainMenu(bool _show)
    {
        buttonsPanel.SetActive(_show);
    }

    // ouvrir un panel
    public void OpenPanel(int numPanel)
    {
        // Re-opening the panel that is already open does nothing, so its close and open actions do
        // not run twice.
        if (currentOpenPanel == numPanel)
        {
            return;
        }

        TeamChatWindow.instance.teamChatPannel.gameObject.SetActive(false);

        if (currentOpenPanel != -1)
        {
            if (closePanelFunctionList[currentOpenPanel] != null)
            {
                closePanelFunctionList[currentOpenPanel]();
            }

            if (currentOpenPanel != SOCIAL_PANEL)
            {
                panelsGO[currentOpenPanel].SetActive(false);
            }
        }

        // Set after the close action, which can itself reset oldPanel to -1. Going from account
        // (0) to social (1), for example, leaves oldPanel at 0.
        oldPanel = currentOpenPanel;
        currentOpenPanel = numPanel;

        // The social panel has no object (null in panelsGO), so only the other panels are toggled.
        if (currentOpenPanel != SOCIAL_PANEL)
        {
            panelsGO[currentOpenPanel].SetActive(true);
        }
        // Runs after currentOpenPanel changes, because CloseMainMenuAndShowNavBar picks its bar by
        // that index.
        if (openPanelFunctionList[numPanel] != null)
        {
            openPanelFunctionList[numPanel]();
        }

        FGAnalytics.LogEvent("Launcher", "Screens", analytics_field[currentOpenPanel], 1);
    }


    private void CloseMainMenuAndShowNavBar()
    {
        navigationBars[currentOpenPanel].SetActive(true);
        ShowMainMenu(false);
    }



    public void CloseSocialPanel()
    {
        SocialMenu.get_Instance().CloseSocialMenu();
        CloseNavBarAndShowMainMenu();
    }

    /// <summary>
    /// Picks the bar by currentOpenPanel, so callers must run it before clearing that index.
    /// </summary>
    private void CloseNavBarAndShowMainMenu()
    {
        navigationBars[currentOpenPanel].SetActive(false);
        ShowMainMenu(true);

        oldPanel = -1;
    }

    // fermer le panel courant
    public void CloseCurrentPanel()
    {
        if (currentOpenPanel == -1)
        {
            return;
        }
        if (closePanelFunctionList[currentOpenPanel] != null)
        {
            closePanelFunctionList[currentOpenPanel]();
        }
        if (currentOpenPanel != SOCIAL_PANEL)
        {
            panelsGO[currentOpenPanel].SetActive(false);
        }
        if (currentOpenPanel == ACCOUNT_PANEL)
        {
            if (oldPanel == -1)
            {
                // Called before the index is cleared because it reads currentOpenPanel.
                CloseNavBarAndShowMainMenu();
                currentOpenPanel = -1;
            }
            else if (openPanelFunctionList[oldPanel] != null)
            {
                panelsGO[oldPanel].SetActive(true);
                openPanelFunctionList[oldPanel]();
                currentOpenPanel = oldPanel;
                oldPanel = -1;
            }
        }
        else
        {
            // Closing any other panel leaves no panel open.
            currentOpenPanel = -1;
        }
    }

    public GameObject GetCurrentOpenPanel()
    {
        // A panel must be open. While the social panel is open this returns null, since that panel
        // has no object.
        return panelsGO[currentOpenPanel];
    }

    private delegate void OpenFunction();
}
