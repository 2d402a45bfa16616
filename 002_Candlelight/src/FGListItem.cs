// Stand-in for the project's own FGListItem (source missing), written from its callers (TopTeamBar, CountryBar,
// TeamBar, TeamMemberBar, MessageBarItem, FGScrollList): a list row; a click on it reports it as selected.
using EnhancedUI;

public class FGListItem : ListItemBase
{
	public virtual void OnClick()
	{
		Select();
	}
}
