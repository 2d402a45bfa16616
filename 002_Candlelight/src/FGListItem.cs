// A list row (TopTeamBar, CountryBar, TeamBar, TeamMemberBar, MessageBarItem, FGScrollList); a click on it reports it
// as selected.
using EnhancedUI;

public class FGListItem : ListItemBase
{
	public virtual void OnClick()
	{
		Select();
	}
}
