/// <summary>
/// Listener told of a team update, with the member and whether the player had no team before.
/// </summary>
public interface SocialPlayerRefreshTeamsListener
{
  void OnTeamUpdated(Team team, TeamMember member, bool previouslyWithoutTeam);
}
