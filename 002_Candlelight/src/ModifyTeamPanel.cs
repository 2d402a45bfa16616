/*
 * Edits an existing team. SetTeam copies the team's name, description, type, score requirement and
 * location into the controls, and the selector buttons change type and requirement as they do when
 * a team is created. Confirm writes the control values into the stored Team and sends it with
 * TeamGateway.UpdateTeam behind a blocking popup. On success the info panel shows the returned
 * team with its current members; on failure the previous values are written back and an alert
 * shows the first error. SetTeam must run before Confirm, because Confirm reads and writes the
 * stored team.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModifyTeamPanel : SocialWindowPanel
{
    public Text teamNameLabel;
    public Text teamNameText;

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
    /// Set by SetTeam. Confirm edits this object and writes its old values back when the update
    /// fails.
    /// </summary>
    private Team team;

    private CreateTeamSelector[] types;
    private int currentTypeIndex;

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
    /// Fills the selector arrays and starts on index 0.
    /// </summary>
    public ModifyTeamPanel()
    {
        if (types == null)
            RefreshData();
        currentTypeIndex = 0;
    }

    public void RefreshData()
    {
        types = new [] {
            new CreateTeamSelector("Open to all", "opened"),
            new CreateTeamSelector("Only by invitations", "invitation"),
            new CreateTeamSelector("Closed", "closed"),
        };

        localizations = new[]{
            new CreateTeamSelector("Undefined", "undefined"),
        };
    }

    public void SetTeam(Team team)
    {
        this.team = team;
        teamNameText.text = team.GetName();
        descriptionValueText.text = team.GetDescription();
        // Matches the team's type string against each value. If none matches, the type label and
        // index keep their previous values.
        for (int i = 0; i < types.Length; i++)
        {
            if (team.GetTeamType().Equals(types[i].value))
            {
                typeValueText.text = types[i].displayText;
                currentTypeIndex = i;
            }
        }
        currencyRequirmentValueText.text = team.GetMinimumScoreRequirment().ToString();
        // The team's location code is turned into a country entry through LocalizationDatas before
        // the dropdown selects it.
        localizationDropdown.setSelectedCountry(LocalizationDatas.instance.getLocalizationFromCode(team.GetLocation()));
    }

    public void ModifyTeamSymbol()
    {

    }

    public void PreviousTeamType()
    {
        // Stepping back from 0 wraps to the last entry, so 0 becomes 2 with three types.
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
        // The modulo wraps forward: index 2 plus one gives 3 % 3, which is 0.
        currentTypeIndex = currentTypeIndex % types.Length;
        typeValueText.text = types[currentTypeIndex].displayText;
    }


    public void PreviousCurrencyRequirment()
    {
        // int.Parse throws if the label text is not an integer.
        int currentCurrency = int.Parse(currencyRequirmentValueText.text);
        currentCurrency -= 100;
        // The requirement never goes below zero: 50 minus 100 shows 0.
        currentCurrency = Mathf.Max(currentCurrency, 0);
        currencyRequirmentValueText.text = currentCurrency.ToString();
    }

    public void NextCurrencyRequirment()
    {
        int currentCurrency = int.Parse(currencyRequirmentValueText.text);
        currentCurrency += 100;
        currencyRequirmentValueText.text = currentCurrency.ToString();
    }

    public void BrowseTeamOrigins()
    {

    }

    public void Confirm()
    {
        // The blocking popup stays until the gateway callback closes it.
        PopupBlockAlert popup = PopupBlockAlert.Show(TextManager.Tr("_POPUP_TEAM_UPDATE_CONTENT", "Updating the team ..."), string.Empty);
        // The shown team object is changed before the server answers; a failed update puts the
        // old values back.
        string description = team.GetDescription(), location = team.GetLocation(), type = team.GetTeamType();
        // The name is not saved or changed here, since this panel only displays it.
        int minimumScore = team.GetMinimumScoreRequirment();
        team.SetDescription(descriptionValueText.text);
        team.SetLocation(localizationDropdown.getSelectedCode());
        team.SetMinimumScoreRequirment(int.Parse(currencyRequirmentValueText.text));
        team.SetTeamType(types[currentTypeIndex].value);
        TeamGateway.UpdateTeam(team, (success, errors, teamModified) =>
        {
            if (success)
            {
                TeamWindow.instance.infoPanel.Show();
                // The member list is taken from the info panel as it stands, because the update
                // callback supplies only the team.
                TeamWindow.instance.infoPanel.SetTeam(teamModified, TeamWindow.instance.infoPanel.GetCurrentMembers());
            }
            else
            {
                team.SetDescription(description);
                team.SetLocation(location);
                team.SetMinimumScoreRequirment(minimumScore);
                team.SetTeamType(type);
            }
            // Closes in both outcomes; on failure it closes before the alert is shown.
            popup.Close();
            if (!success)
                PopupAlert.Show(TextManager.Tr("_POPUP_TEAM_UPDATE_FAILED_TITLE", "Error"), TextManager.Tr(errors[0], TextManager.Tr("_POPUP_TEAM_UPDATE_FAILED_CONTENT", "Error updating the team")));
        });
    }
}
