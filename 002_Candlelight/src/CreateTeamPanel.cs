/*
 * Collects the settings of a new team from input controls and lets the player step through three
 * membership types and a score requirement in steps of 100. Confirm builds a Team from those
 * values and sends it through TeamGateway.CreateTeam behind a blocking popup. On success the
 * callback moves the window from the create tab to the team views. On failure it opens an alert
 * for each error that mentions an illegal name. RefreshData must fill the type array before the
 * selectors or Confirm index into it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateTeamPanel : SocialWindowPanel
{
    public Text teamNameLabel;
    public InputField teamNameInput;

    public Text symbolLabel;
    public Image symbolIcon;
    public Button symbolModifyButton;

    public Text descriptionLabel;
    public InputField descriptionValueText;

    public Text typeLabel;
    public Text typeValueText;
    public Button typeLeftSelectorButton;
    public Button typeRightSelectorButton;

    public Text currencyRequirmentLabel;
    public Text currencyRequirmentValueText;
    public Button currencyRequirmentLeftButton;
    public Button currencyRequirmentRightButton;

    public LocalizationDropdownEnhanced localizationDropdown;

    public Text originLabel;
    public Text originValueText;
    public Button originBrowseButton;



    public Button confirmButton;
    public Text confirmButtonLabel;
    public Image confirmButtonIcon;

    /// <summary>
    /// Choices cycled by the type buttons. The selector methods keep currentTypeIndex inside this
    /// array, and the value string at that index is what Confirm sends.
    /// </summary>
    private CreateTeamSelector[] types;
    private int currentTypeIndex;

    /// <summary>
    /// Pairs the text shown to the player with the value sent to the server.
    /// </summary>
    private struct CreateTeamSelector
    {
        public string displayText;
        public string value;

        public CreateTeamSelector(string displayText, string value)
        {
            this.displayText = displayText;
            this.value = value;
        }
    }

    private CreateTeamSelector[] localizations;

    /// <summary>
    /// Fills the selector arrays at construction and starts on index 0, "Open to all".
    /// </summary>
    public CreateTeamPanel()
    {
        if (types == null)
            RefreshData();
        currentTypeIndex = 0;
    }

    /// <summary>
    /// Replaces both arrays. Types keeps three entries, so an index set earlier stays valid.
    /// </summary>
    public void RefreshData()
    {
        types = new[]
        {
            new CreateTeamSelector("Open to all", "opened"),
            new CreateTeamSelector("Only by invitations", "invitation"),
            new CreateTeamSelector("Closed", "closed"),
        };

        localizations = new[]{
            new CreateTeamSelector("Undefined", "undefined"),
        };
    }

    public void ModifyTeamSymbol()
    {

    }

    public void PreviousTeamType()
    {
        // Stepping back from 0 wraps to the last entry: with three types, 0 becomes 2.
        currentTypeIndex--;
        if (currentTypeIndex < 0)
        {
            currentTypeIndex = types.Length - 1;
        }
        typeValueText.text = types[currentTypeIndex].displayText;
    }

    public void NextTeamType()
    {
        currentTypeIndex++;
        // The modulo wraps forward: from index 2, 3 % 3 gives 0.
        currentTypeIndex = currentTypeIndex % types.Length;
        typeValueText.text = types[currentTypeIndex].displayText;
    }


    public void PreviousCurrencyRequirment()
    {
        // The label text is the only store of the requirement. int.Parse throws if the label holds
        // anything other than an integer.
        int currentCurrency = int.Parse(currencyRequirmentValueText.text);
        currentCurrency -= 100;
        // Clamps at zero: 50 minus 100 gives -50, which is shown as 0.
        currentCurrency = Mathf.Max(currentCurrency, 0);
        currencyRequirmentValueText.text = currentCurrency.ToString();
    }

    public void NextCurrencyRequirment()
    {
        int currentCurrency = int.Parse(currencyRequirmentValueText.text);
        // No upper clamp is applied here: 900 becomes 1000.
        currentCurrency += 100;
        currencyRequirmentValueText.text = currentCurrency.ToString();
    }

    public void BrowseTeamOrigins()
    {

    }

    public void Confirm()
    {
        // The blocking popup stays open until the callback closes it.
        PopupBlockAlert popup = PopupBlockAlert.Show(TextManager.Tr("_POPUP_TEAM_CREATE_CONTENT", "Creating the team ..."), string.Empty);
        Team newTeam = new Team();
        newTeam.SetName(teamNameInput.text);
        newTeam.SetDescription(descriptionValueText.text);
        newTeam.SetLocation(localizationDropdown.getSelectedCode());
        newTeam.SetTeamType(types[currentTypeIndex].value);
        // The requirement is read back from the label, so the value sent is whatever the buttons
        // last wrote there.
        newTeam.SetMinimumScoreRequirment(int.Parse(currencyRequirmentValueText.text));
        TeamGateway.CreateTeam(newTeam, (result, errors, team, leader) =>
        {
            if (result)
            {
                // On success the create tab is hidden, the new team and its leader fill the info
                // panel, the modify panel receives the team, and the social connection is opened.
                TeamWindow.instance.createTab.Hide();
                TeamWindow.instance.searchTab.Show();
                TeamWindow.instance.infoTab.Show();
                TeamWindow.instance.infoTab.toggle.isOn = true;
                TeamWindow.instance.infoPanel.Show();
                TeamWindow.instance.infoPanel.SetTeam(team, new[] { leader });
                TeamWindow.instance.modifyPanel.SetTeam(team);
                SocialBehaviour.instance.Connect();
            }
            else
            {
                var humanized = errors[0];
                if (humanized.Contains("Illegal name"))
                    PopupAlert.Show(TextManager.Tr("_POPUP_TEAM_CREATE_FAILED_TITLE", "Team creation failed"), TextManager.Tr("_POPUP_TEAM_CREATE_FAILED_CONTENT_NAME", "The given name is not allowed"), null);
                // Each error entry is checked on its own. Every entry containing "Illegal name"
                // opens its own alert, so two such errors give two alerts.
                for (int i = 1; i < errors.Length; i++)
                {
                    humanized += "/n" + errors[i];
                    if (errors[i].Contains("Illegal name"))
                        PopupAlert.Show(TextManager.Tr("_POPUP_TEAM_CREATE_FAILED_TITLE", "Team creation failed"), TextManager.Tr("_POPUP_TEAM_CREATE_FAILED_CONTENT_NAME", "The given name is not allowed"), null);
                }
            }
            // Runs after either branch, so the blocking popup closes whatever the outcome.
            popup.Close();
        });
    }
}
