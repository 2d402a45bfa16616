/*
 * Routes the launcher's social screens by integer panel id. Each id indexes an open delegate, a
 * close delegate and an analytics name. OpenPanel closes the current screen, opens the new one,
 * logs it and clears the shared SocialPopup. A stack of earlier ids gives back navigation, and an
 * empty stack asks whether to quit the app. A nested listener follows team changes from
 * SocialPlayer to swap the team and no-team tabs and to connect or disconnect SocialBehaviour.
 * Awake must run before any panel call, since it sets the static instance and fills both delegate
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SocialMenu : MonoBehaviour
{
    /// <summary>
    /// Panel ids are indexes into the three parallel lists below, so each id must stay below 11 and
    /// match its position in all three.
    /// </summary>
    [HideInInspector]
    public static int CREATE_TEAM = 1;
    [HideInInspector]
    public static int MY_TEAM = 2;
    [HideInInspector]
    public static int SEARCH_TEAM = 3;
    [HideInInspector]
    public static int VIEW_TEAM_INFO = 4;
    [HideInInspector]
    public static int CURRENT_SEASON = 5;
    [HideInInspector]
    public static int TOP_PLAYERS = 6;
    [HideInInspector]
    public static int TOP_TEAMS = 7;
    [HideInInspector]
    public static int CHAT_TEAM = 8;
    [HideInInspector]
    public static int HOME = 9;
    [HideInInspector]
    public static int DECK = 10;
    /// <summary>
    /// Left uninitialised, so it is 0, the first slot in each list.
    /// </summary>
    [HideInInspector]
    public static int JOIN_TEAM;

    public GameObject hasTeamTabs;
    public GameObject hasNoTeamTabs;
    public TeamWindow teamWindow;
    public TopWindow topWindow;
    public GameObject teamChatPanel;
    public GameObject homeVisibleWindow;
    public GameObject deckPanel;

    public static bool ENABLE_CACHING;

    /// <summary>
    /// -1 means no panel is open. The close, open and logging steps all skip it.
    /// </summary>
    private int currentOpenPanel = -1;

    /// <summary>
    /// Ids of panels left behind, popped by OpenPreviousPanel and RefreshPanel.
    /// </summary>
    private Stack<int> previousPanels = new Stack<int>();
    /// <summary>
    /// Index i names panel id i: 0 is joinTeam and 10 is deck.
    /// </summary>
    private string[] analytics_field = new string[11]
    {
        "joinTeam",
        "createTeam",
        "myTeam",
        "searchTeam",
        "viewTeamInfo",
        "currentSeason",
        "topPlayers",
        "topTeams",
        "chatTeam",
        "home",
        "deck"
    };

    private List<OpenFunction> openPanelFunctionList;
    private List<CloseFunction> closePanelFunctionList;

    private static SocialMenu instance;

    private void Awake()
    {
        instance = this;
        // Slots 0 and 3 both open the search panel. Null slots 4 and 5 open nothing but are still
        // logged when chosen.
        openPanelFunctionList = new List<OpenFunction>
        {
            OpenSearchTeamPanel,
            OpenCreateTeamPanel,
            OpenTeamPanel,
            OpenSearchTeamPanel,
            null,
            null,
            OpenTopPlayersPanel,
            OpenTopTeamsPanel,
            OpenTeamChatPanel,
            OpenHome,
            OpenDeck
        };

        // Slots 0 to 4 all hide the team window's panels. Slot 5 has no close step.
        closePanelFunctionList = new List<CloseFunction>
        {
            CloseTeamPanel,
            CloseTeamPanel,
            CloseTeamPanel,
            CloseTeamPanel,
            CloseTeamPanel,
            null,
            CloseTopPanel,
            CloseTopPanel,
            CloseTeamChatPanel,
            CloseHome,
            CloseDeck
        };
        // Picks the tab set before any panel opens, then registers a listener so later team
        // changes update it.
        SetPlayerHasTeam(SocialPlayer.instance.GetPlayerTeam() != null);
        SocialPlayer.instance.addRefreshTeamListener(new SocialMenuTeamRefreshCallback());
    }


    public void DefaultViewTeam()
    {
        // Players with a team, or with a negative EredanPlayer.id, land on HOME; the rest start on
        // team search.
        OpenPanel(SocialPlayer.instance.GetPlayerTeam() != null || EredanPlayer.id < 0 ? HOME : SEARCH_TEAM);
    }

    /// <summary>
    /// A negative id gets the anonymous popup instead of the panel.
    /// </summary>
    public void TryAnonymousOpenPanel(int _panelID)
    {
        if (EredanPlayer.id >= 0)
        {
            OpenPanel(_panelID);
        }
        else
        {
            App.instance.ShowAnonymousPopup();
        }
    }

    public int GetCurrentPanel()
    {
        return currentOpenPanel;
    }

    public static SocialMenu get_Instance()
    {
        return instance;
    }

    public void OpenPreviousPanel()
    {
        // With no history left, going back asks whether to quit.
        if (previousPanels.Count == 0)
        {
            RequestQuitApp();
        }
        else
        {
            // ForceOpenPanel pushes the panel being left, even when the popped id equals the
            // current panel, so the second Pop removes that entry and going back does not add
            // history.
            ForceOpenPanel(previousPanels.Pop());
            previousPanels.Pop();
        }
    }

    public void RefreshPanel()
    {
        // Reopens the current panel. The Pop removes the entry ForceOpenPanel pushed, so a refresh
        // leaves the history unchanged.
        ForceOpenPanel(currentOpenPanel);
        previousPanels.Pop();
    }

    public void ForceOpenPanel(int numPanel)
    {
        // Unlike OpenPanel, there is no early return when numPanel is already open, so the close
        // and open delegates run again.
        previousPanels.Push(currentOpenPanel);
        if (currentOpenPanel != -1 && closePanelFunctionList[currentOpenPanel] != null)
            closePanelFunctionList[currentOpenPanel]();
        currentOpenPanel = numPanel;
        if (numPanel != -1 && openPanelFunctionList[numPanel] != null)
            openPanelFunctionList[numPanel]();
        // Logging uses the new id; a -1 target logs nothing.
        if (currentOpenPanel != -1)
            FGAnalytics.LogEvent("Launcher", "Screens", analytics_field[currentOpenPanel]);
        SocialPopup.instance.Clear();
        SocialPopup.instance.Hide();
    }

    public void OpenPanel(int numPanel)
    {
        // Reopening the current panel is ignored and adds no history. ForceOpenPanel is the
        // variant that does not skip.
        if (currentOpenPanel == numPanel)
            return;
        previousPanels.Push(currentOpenPanel);
        if (currentOpenPanel != -1 && closePanelFunctionList[currentOpenPanel] != null)
            closePanelFunctionList[currentOpenPanel]();
        currentOpenPanel = numPanel;
        if (numPanel != -1 && openPanelFunctionList[numPanel] != null)
            openPanelFunctionList[numPanel]();
        if (currentOpenPanel != -1)
            FGAnalytics.LogEvent("Launcher", "Screens", analytics_field[currentOpenPanel]);
        SocialPopup.instance.Clear();
        SocialPopup.instance.Hide();
    }

    /// <summary>
    /// Runs the close delegate and clears the id but leaves the history stack as it is.
    /// </summary>
    public void CloseCurrentPanel()
    {
        if (currentOpenPanel == -1)
            return;
        if (closePanelFunctionList[currentOpenPanel] != null)
            closePanelFunctionList[currentOpenPanel]();
        currentOpenPanel = -1;
    }

    /// <summary>
    /// Only sets the id: no delegate runs and nothing is logged or pushed, so the caller must
    /// already have that screen shown.
    /// </summary>
    public void SetCurrentOpenPanel(int numPanel)
    {
        currentOpenPanel = numPanel;
    }

    public void SetPlayerHasTeam(bool hasTeam)
    {
        hasNoTeamTabs.SetActive(!hasTeam);
        hasTeamTabs.SetActive(hasTeam);
    }

    private void OpenTeamPanel()
    {
        teamWindow.HideAllPanels();
        topWindow.HideAllPanels();
        // An active hasTeamTabs stands for the player having a team, as set by SetPlayerHasTeam.
        // Without it the search panel opens instead.
        if (hasTeamTabs.activeSelf)
        {
            TeamWindow.instance.searchTab.toggle.isOn = false;
            TeamWindow.instance.infoTab.toggle.isOn = true;
            teamWindow.ShowWithMyTeam();
        }
        else
        {
            OpenSearchTeamPanel();
        }
    }

    private void OpenSearchTeamPanel()
    {
        teamWindow.searchPanel.StartSearch();
        teamWindow.HideAllPanels();
        topWindow.HideAllPanels();
        TeamWindow.instance.infoTab.toggle.isOn = false;
        TeamWindow.instance.searchTab.toggle.isOn = true;
        teamWindow.SetVisible(true);
        teamWindow.searchPanel.SetVisible(true);
    }

    private void OpenCreateTeamPanel()
    {
        teamWindow.HideAllPanels();
        topWindow.HideAllPanels();
        teamWindow.SetVisible(true);
        teamWindow.createPanel.SetVisible(true);
    }

    private void OpenTopPlayersPanel()
    {
        teamWindow.HideAllPanels();
        topWindow.HideAllPanels();
        // Top players and top teams share topWindow. The teams panel is hidden here and shown in
        // OpenTopTeamsPanel.
        topWindow.topTeamsPanel.SetVisible(false);
        topWindow.SetVisible(true);
    }

    private void OpenTopTeamsPanel()
    {
        teamWindow.HideAllPanels();
        topWindow.HideAllPanels();
        topWindow.topTeamsPanel.SetVisible(true);
        topWindow.SetVisible(true);
    }

    private void OpenHome()
    {
        homeVisibleWindow.SetActive(true);
    }

    private void OpenDeck()
    {
        deckPanel.SetActive(true);
    }

    /// <summary>
    /// Hides the team, top and chat views and clears the id. It runs no close delegate and leaves
    /// the history, home and deck as they are.
    /// </summary>
    public void CloseSocialMenu()
    {
        teamWindow.SetVisible(false);
        topWindow.SetVisible(false);
        teamChatPanel.SetActive(false);
        currentOpenPanel = -1;
    }

    private void CloseTeamPanel()
    {
        teamWindow.HideAllPanels();
    }

    private void CloseTopPanel()
    {
        topWindow.topTeamsPanel.SetVisible(false);
    }

    private void OpenTeamChatPanel()
    {
        teamChatPanel.SetActive(true);
    }

    private void CloseTeamChatPanel()
    {
        teamChatPanel.SetActive(false);
    }

    private void CloseHome()
    {
        homeVisibleWindow.SetActive(false);
    }

    private void CloseDeck()
    {
        deckPanel.SetActive(false);
    }

    public void RequestQuitApp()
    {
        // Yes quits the application and No does nothing.
        PopupConfirm.Show(TextManager.Tr("_POPUP_QUIT_TITLE", "Quitting"), TextManager.Tr("_POPUP_QUIT_CONTENT", "Are you sure you want to exit the app ?"), TextManager.Tr("_OUI", "Yes"), TextManager.Tr("_NON", "No"), () => Application.Quit(), () => { });
    }

    private delegate void OpenFunction();

    private delegate void CloseFunction();

    /// <summary>
    /// Keeps the menu, the launcher's top team button and the chat connection in line with the
    /// player's team state whenever SocialPlayer refreshes it.
    /// </summary>
    private class SocialMenuTeamRefreshCallback : SocialPlayerRefreshTeamsListener
    {
        public void OnTeamUpdated(Team playerTeam, TeamMember playerMember, bool previouslyWithoutTeam)
        {
            if (TeamChatWindow.instance == null)
                return;
            // An anonymous player counts as having a team here, so the team tabs and chat buttons
            // are enabled for them as well.
            var hasTeam = playerTeam != null || SocialPlayer.instance.IsAnonymous();
            TeamChatWindow.instance.infoTeamButton.interactable = true;
            LaunchMenu.get_Instance().topTeamButton.SetActive(hasTeam);
            // The top team button and its parent's background image are shown alternately.
            LaunchMenu.get_Instance().topTeamButton.transform.parent.GetComponent<Image>().enabled = !hasTeam;
            SocialMenu.get_Instance().SetPlayerHasTeam(hasTeam);
            if (SocialBehaviour.instance != null)
            {
                SocialBehaviour.instance.SetTeamChatButtonsInteractable(hasTeam);
                if (hasTeam)
                {
                    // Reconnects when the player has just joined a team or is not connected.
                    // Disconnect always runs before Connect in that case.
                    if (previouslyWithoutTeam || !SocialBehaviour.instance.IsConnected())
                    {
                        SocialBehaviour.instance.Disconnect();
                        SocialBehaviour.instance.Connect();
                    }
                }
                else if (!hasTeam && SocialBehaviour.instance.IsConnected())
                {
                    SocialBehaviour.instance.Disconnect();
                }
            }
        }
    }
}
