// The player's social state, loaded with the player data (player:{team:<Team>, member:<TeamMember>, unreads_count})
// and pulled again every pullInfoDelay seconds.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the last known team, member and unread count, first set by OnPlayerDataReceived or
/// SetAnonymous and then updated by a repeating coroutine that queries TeamGateway and
/// MessageGateway side by side. RefreshTeam is where SocialPlayerRefreshTeamsListener objects are
/// told of a team change; a pull that finds a different team raises EventTeam to the event flag
/// listeners instead when any are registered. The coroutine runs on this component, so
/// ExecutePullInfoLoop needs it active.
/// </summary>
public class SocialPlayer : MonoBehaviour {

	public enum EventFlag { EventTeam }

	public static SocialPlayer instance;

	public float pullInfoDelay = 30f;

	/// <summary>
	/// Both load paths, player data and anonymous, set Loaded before notifying listeners.
	/// </summary>
	private SocialPlayerState state = SocialPlayerState.Unloaded;
	private bool anonymous;
	private Team team;
	private TeamMember member;
	private int mailboxUnreadsCount;
	private Coroutine pullInfoLoop;
	private List<SocialPlayerRefreshTeamsListener> refreshTeamListeners = new List<SocialPlayerRefreshTeamsListener>();
	private List<ISocialEventFlagChangeListener> eventFlagListeners = new List<ISocialEventFlagChangeListener>();

	void Awake() {
		instance = this;
	}

	public SocialPlayerState GetState() { return state; }
	public bool IsAnonymous() { return anonymous; }
	public Team GetPlayerTeam() { return team; }
	public TeamMember GetPlayerMember() { return member; }
	public int GetMailboxUnreadsCount() { return mailboxUnreadsCount; }

	public void OnPlayerDataReceived(object playerData) {
		// Data that is null or not a Hashtable is treated as empty; data["team"] is then null, so
		// the team and member both become null and the state still reaches Loaded.
		Hashtable data = playerData as Hashtable ?? new Hashtable();
		anonymous = false;
		mailboxUnreadsCount = data.getInt("unreads_count");
		state = SocialPlayerState.Loaded;
		RefreshTeam(Team.UnserializeGeneric(data["team"] as Hashtable), TeamMember.UnserializeGeneric(data["member"] as Hashtable));
	}

	public void SetAnonymous() {
		anonymous = true;
		mailboxUnreadsCount = 0;
		state = SocialPlayerState.Loaded;
		RefreshTeam(null, null);
	}

	public void addRefreshTeamListener(SocialPlayerRefreshTeamsListener listener) {
		refreshTeamListeners.Add(listener);
	}

	public void AddEventFlagChangeListener(ISocialEventFlagChangeListener listener) {
		eventFlagListeners.Add(listener);
	}

	public void RefreshTeam(Team team, TeamMember member) {
		// Taken before the fields are overwritten; going from no team to a team passes true to
		// every listener.
		bool previouslyWithoutTeam = this.team == null;
		this.team = team;
		this.member = member;
		// Listeners are walked over a copy, so one may register another during the call.
		foreach (SocialPlayerRefreshTeamsListener listener in refreshTeamListeners.ToArray())
			listener.OnTeamUpdated(team, member, previouslyWithoutTeam);
	}

	public void ExecutePullInfoLoop() {
		// Stopping the running loop first keeps a single loop alive when this is called again.
		if (pullInfoLoop != null) StopCoroutine(pullInfoLoop);
		pullInfoLoop = StartCoroutine(PullInfoLoop());
	}

	private IEnumerator PullInfoLoop() {
		while (true) {
			bool teamPulled = false;
			bool unreadsPulled = false;
			// The id is read once per round so the callback compares members against the same
			// player.
			int playerID = GameManager.instance.GetPlayerID();
			// Both requests start before any waiting; each flag is set whether or not the call
			// succeeded, and a failed call leaves the previous value in place.
			TeamGateway.FindTeamsWithMembersByPlayerID(playerID, delegate(bool success, string error, TeamGateway.TeamWithMembers[] teamsWithMembers) {
				if (success) OnTeamPulled(playerID, teamsWithMembers);
				teamPulled = true;
			});
			MessageGateway.GetUnreadsCount(delegate(bool success, string error, int nbUnreads) {
				if (success) mailboxUnreadsCount = nbUnreads;
				unreadsPulled = true;
			});
			// The mailbox badge follows each pull.
			if (MessageWindow.instance != null) MessageWindow.instance.inboxPanel.RefreshBadge();
			while (!teamPulled || !unreadsPulled) yield return null;
			// The delay counts from when both answers have arrived, so rounds are spaced by
			// pullInfoDelay plus the response time.
			yield return new WaitForSeconds(pullInfoDelay);
		}
	}

	// A team joined or lost elsewhere (request accepted, expulsion) is an EventTeam for the listeners, which
	// reload the team themselves; a changed role is applied directly; anything else only refreshes the data.
	private void OnTeamPulled(int playerID, TeamGateway.TeamWithMembers[] teamsWithMembers) {
		Team pulledTeam = null;
		TeamMember pulledMember = null;
		// Only the first team in the answer is used; an empty or null answer means the player has
		// no team.
		if (teamsWithMembers != null && teamsWithMembers.Length > 0) {
			pulledTeam = teamsWithMembers[0].team;
			// The member is found by player id; with no match, pulledMember stays null.
			if (teamsWithMembers[0].members != null)
				foreach (TeamMemberProxy proxy in teamsWithMembers[0].members)
					if (proxy.GetTeamMember().GetPlayerID() == playerID) pulledMember = proxy.GetTeamMember();
		}
		// Example: held team id 5, pulled id 7 gives true; both null gives false. The id
		// comparison runs only when both teams are non-null, since the first test already returned
		// true when just one of them is null.
		bool teamChanged = (team == null) != (pulledTeam == null) || (team != null && team.GetID() != pulledTeam.GetID());
		// A role change is counted only when both the held and pulled member are known.
		bool roleChanged = member != null && pulledMember != null && member.GetRoleID() != pulledMember.GetRoleID();
		// Here the stored team is left as it was, so each later pull raises EventTeam again until
		// something calls RefreshTeam.
		if (teamChanged && eventFlagListeners.Count > 0) {
			foreach (ISocialEventFlagChangeListener listener in eventFlagListeners.ToArray())
				listener.OnEventFlagChange(EventFlag.EventTeam);
		} else if (teamChanged || roleChanged) {
			RefreshTeam(pulledTeam, pulledMember);
		} else {
			// Same team and role: the fresh objects replace the old ones without telling any
			// listener.
			team = pulledTeam;
			member = pulledMember;
		}
	}
}
