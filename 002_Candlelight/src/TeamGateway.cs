/*
 * Wraps the team-related server commands: the static methods pack their arguments into a Hashtable
 * and send it through ExecuteCommand under GATEWAY_NAME with a command name. A response handler
 * then turns the GatewayMessage into typed results for the caller's delegate. Success mostly means
 * the response carries no errors. Errors reach callers either as the raw string array or as one
 * string from GetErrorsInString, depending on the delegate. Teams and members are rebuilt with the
 * UnserializeGeneric helpers, and most list results come back null, with success true, when the
 * server sends no list.
 */
using System;
using System.Collections;
using UnityEngine;

public class TeamGateway : GatewayAccessor
{
	public delegate void OnTeamUpdate( bool success, string[] errors, Team team);
	public delegate void OnRemoteMember(bool success, string[] errors, TeamMemberProxy modifiedMember);

	/// <summary>
	/// Sends no ID; the team and leader are parsed whenever the response holds a "team" table,
	/// whether or not errors were reported.
	/// </summary>
	public static void CreateTeam(Team team, OnCreateTeam callback)
	{
		Hashtable param = new Hashtable ();
		param ["team_name"] = team.GetName ();
		param ["team_description"] = team.GetDescription ();
		param ["team_type"] = team.GetTeamType ();
		param ["team_score_requirment"] = team.GetMinimumScoreRequirment ();
		param ["team_location"] = team.GetLocation ();

		ExecuteCommand (GATEWAY_NAME, "createTeam", param, delegate(GatewayMessage response) {
			Hashtable teamObject = response.GetData ("team") as Hashtable;
			Team generatedTeam = null;
			TeamMemberProxy generatedLeaderTeamMember = null;

			if (teamObject != null) {
				generatedTeam = Team.UnserializeGeneric (response.GetData ("team") as Hashtable);
				generatedLeaderTeamMember = TeamMemberProxy.UnserializeGeneric (response.GetData ("leader") as Hashtable);
			}

			// Success and parsed objects are judged separately, so a caller can get true with null
			// objects when no "team" came back.
			callback (response.HaveErrors () == false, response.GetErrors (), generatedTeam, generatedLeaderTeamMember);
		});
	}

	public delegate void OnLeaveTeam(bool success, string[] errors);

	public static void LeaveTeam(Team team, OnLeaveTeam callback)
	{
		// Only the team's ID is used.
		LeaveTeam (team.GetID(), callback);
	}

	public static void LeaveTeam(int teamID, OnLeaveTeam callback)
	{
		Hashtable param = new Hashtable ();
		param ["team_id"] = teamID;
		ExecuteCommand (GATEWAY_NAME, "leaveTeam", param, delegate(GatewayMessage response) {
			callback (response.HaveErrors () == false, response.GetErrors());
		});
	}


	/// <summary>
	/// team_id selects the team; no name is sent, so only the description, type, score requirement
	/// and location can change through this call.
	/// </summary>
	public static void UpdateTeam(Team team, OnTeamUpdate callback)
	{
		Hashtable param = new Hashtable ();
		param ["team_id"] = team.GetID ();
		param ["team_description"] = team.GetDescription ();
		param ["team_type"] = team.GetTeamType ();
		param ["team_score_requirment"] = team.GetMinimumScoreRequirment ();
		param ["team_location"] = team.GetLocation ();

		ExecuteCommand (GATEWAY_NAME, "modifyTeam", param, delegate(GatewayMessage response) {
			Team updatedTeam = null;
			if(response.HaveErrors () == false)
			{
				updatedTeam = Team.UnserializeGeneric (response.GetData ("team") as Hashtable);
			}
			
			// updatedTeam is null whenever errors came back.
			callback(response.HaveErrors () == false, response.GetErrors (), updatedTeam);
		});
	}

	public delegate void OnFindWithMembersByTeamID(bool success, string[] errors, Team team, TeamMemberProxy[] members);

	/// <summary>
	/// Finds a team and all team members in parameter.
	/// </summary>
	public static void FindTeamWithMembersByTeamID(int teamID, OnFindWithMembersByTeamID callback)
	{
		Hashtable param = new Hashtable ();
		param ["team_id"] = teamID;
		ExecuteCommand (GATEWAY_NAME, "findTeamWithMembersByTeamID", param, delegate(GatewayMessage response) {
			// Three outcomes: server errors pass through as they are; no errors but no "team"
			// gives a local message with the ID; otherwise the team is returned, with members null
			// when the response has no "members" key.
			if(response.HaveErrors () == false)
			{
				if(response.GetData ("team") != null)
				{
					Team team = Team.UnserializeGeneric (response.GetData ("team") as Hashtable);
					
					TeamMemberProxy[] members = null;
					
					if(response.GetAllData ().ContainsKey ("members"))
					{
						members = TeamMemberProxy.UnserializeGenericList ((response.GetData ("members") as ArrayList));
					}
					
					callback(true, null, team, members);
				}
				else
				{
					callback(false, new string[]{"Team not found for ID : " + teamID}, null, null);
				}
			}
			else
			{
				callback(false, response.GetErrors (), null, null);
			}
		});
	}

	/// <summary>
	/// One entry of FindTeamsWithMembersByPlayerID's result, pairing a team with its members, which
	/// can be null.
	/// </summary>
	public class TeamWithMembers
	{
		public Team team;
		public TeamMemberProxy[] members;
	}

	public delegate void OnTeamsAndMemberInfoResult(bool success, string error, TeamWithMembers[] teamsWithMembers);

	public static void FindTeamsWithMembersByPlayerID(int playerID, OnTeamsAndMemberInfoResult callback)
	{
		Hashtable param = new Hashtable ();
		param.Add ("player_id", playerID);


		ExecuteCommand (GATEWAY_NAME, "findTeamsWithMembersByPlayerID", param, delegate(GatewayMessage response) {
			if(response.HaveErrors() == false)
			{
				// Each entry is a table with "team" and an optional "members" list; a missing
				// "teams" list yields success with a null array, not an empty one.
				ArrayList teamsObject = response.GetData ("teams") as ArrayList;
				TeamWithMembers[] teamsWithMembers = null;

				if(teamsObject != null)
				{
					teamsWithMembers = new TeamWithMembers[teamsObject.Count];
					for(int i = 0;i < teamsObject.Count;i++)
					{
						TeamMemberProxy[] teamMemberProxies = null;
						Hashtable teamMapObject = teamsObject[i] as Hashtable;
						if(teamMapObject.ContainsKey ("members"))
						{
							teamMemberProxies = TeamMemberProxy.UnserializeGenericList (teamMapObject["members"] as ArrayList);
						}

						TeamWithMembers twm = new TeamWithMembers();
						twm.members = teamMemberProxies;

						twm.team = Team.UnserializeGeneric (teamMapObject["team"] as Hashtable);

						teamsWithMembers[i] = twm;
					}
				}

				callback(true, null, teamsWithMembers);
			}
			else
			{
				callback(false, response.GetErrorsInString(), null);
			}

		});
	}

	public delegate void OnTeamInfoResult(bool success, string error, Team team);

	public static void FindTeamByTeamID(int teamID, OnTeamInfoResult callback)
	{
		Hashtable param = new Hashtable ();
		param.Add ("team_id", teamID);


		ExecuteCommand (GATEWAY_NAME, "findTeamByTeamID", param, delegate(GatewayMessage response) {
			if(response.HaveErrors() == false)
			{
				// Success depends only on server errors.
				callback(true, null, Team.UnserializeGeneric(response.GetData ("team") as Hashtable));
			}
			else
			{
				callback(false, response.GetErrorsInString(), null);
			}

		});
	}

	public delegate void OnTopTeamsResult(bool success, string error, Team[] teams);

	/// <summary>
	/// Finds the top teams.
	/// </summary>
	public static void FindsTopTeams(OnTopTeamsResult callback)
	{
		Hashtable param = new Hashtable ();


		// No criteria are sent, so the result depends only on the server.
		ExecuteCommand (GATEWAY_NAME, "findsTopTeams", param, delegate(GatewayMessage response) {
			if(response.HaveErrors() == false)
			{
				ArrayList teamsObject = response.GetData ("teams") as ArrayList;
				
				if(teamsObject != null)
				{
					// Example: three entries give a three-element array in the server's order.
					Team[] teams = new Team[teamsObject.Count];
					for(int i = 0;i < teams.Length;i++)
					{
						teams[i] = Team.UnserializeGeneric(teamsObject[i] as Hashtable);
					}
					callback(true, null, teams);
				}
				else
				{
					// A missing "teams" list still counts as success, so callers must check teams
					// for null.
					callback(true, null, null);
				}
			}
			else
			{
				callback(false, response.GetErrorsInString(), null);
			}

		});
	}

	public delegate void OnSearchResult(bool success, string error, Team[] teams);

	public delegate void OnTeamApplicationResult(bool success, string error, TeamApplication teamApplication);

	/// <summary>
	/// Searchs teams matching the given criteria.
	/// </summary>
	public static void SearchTeams(string teamName, string teamOrigin, int memberMin, int memberMax,
	                                  int scoreMin, bool onlyMatch, OnSearchResult callback)
	{
		// Every criterion is sent as given, empty strings and zero bounds included; interpreting
		// them is left to the searchTeams command.
		Hashtable param = new Hashtable ();
		param.Add ("team_name", teamName);
		param.Add ("team_origin", teamOrigin);
		param.Add ("team_member_min", memberMin);
		param.Add ("team_member_max", memberMax);
		param.Add ("team_score_min", scoreMin);
		param.Add ("team_only_match", onlyMatch);


		ExecuteCommand (GATEWAY_NAME, "searchTeams", param, delegate(GatewayMessage response) {
			if(response.HaveErrors())
			{
				callback(false, response.GetErrorsInString(), null);
			}
			else
			{
				ArrayList teamsObject = response.GetData ("teams") as ArrayList;
				
				if(teamsObject != null)
				{
					Team[] teams = new Team[teamsObject.Count];
					for(int i = 0;i < teams.Length;i++)
					{
						teams[i] = Team.UnserializeGeneric(teamsObject[i] as Hashtable);
					}
					callback(true, null, teams);
				}
				else
				{
					callback(true, null, null);
				}
			}
		});
	}

	public delegate void OnTeamJoinResult(bool success, string error, Team updatedTeam, TeamMemberProxy teamMember);

	/// <summary>
	/// Joins the team with an ID specified.
	/// </summary>
	public static void JoinTeam(int teamID, OnTeamJoinResult callback)
	{
		Hashtable param = new Hashtable ();
		param.Add ("team_id", teamID);


		ExecuteCommand (GATEWAY_NAME, "joinOpenedTeam", param, delegate(GatewayMessage response) {
			if(response.HaveErrors())
			{
				// Errors are logged before the callback; team and member are parsed only on
				// success.
				Debug.Log(response.GetErrorsInString());
				callback(false, response.GetErrorsInString(), null, null);
			}
			else
			{ 
				Team team = Team.UnserializeGeneric(response.GetData("team") as Hashtable);
				TeamMemberProxy member = TeamMemberProxy.UnserializeGeneric(response.GetData ("member") as Hashtable);
				callback(true, null, team, member);             
			}
		});
	}

	public delegate void OnFindMembersByPlayerID(bool success, string error, TeamMemberProxy[] teamMemebersProxy);

	public static void FindMembersByPlayerID(int playerID, OnFindMembersByPlayerID callback)
	{
		Hashtable param = new Hashtable ();
		param ["player_id"] = playerID;
		ExecuteCommand (GATEWAY_NAME, "findMembersByPlayerID", param, delegate(GatewayMessage response) {
			// Records whether the callback has run, so the catch can tell a parsing failure from
			// an exception thrown by the callback.
			bool answered = false;
			try
			{
				if(response.HaveErrors() == false)
				{
					ArrayList members = response.GetData("members") as ArrayList;
					// A response without a "members" list leaves members null and throws here; the
					// catch reports that as a failure with the exception text.
					TeamMemberProxy [] teamMembersProxy = new TeamMemberProxy[members.Count];
					for(int i = 0;i < members.Count;i++)
					{
						teamMembersProxy[i] = TeamMemberProxy.UnserializeGeneric (members[i] as Hashtable);
					}
					answered = true;
					callback(true, null, teamMembersProxy);
				}
				else
				{
					answered = true;
					callback(false, response.GetErrorsInString(), null);
				}
			}
			catch(Exception e)
			{
				// An exception thrown by the callback itself goes on up: the callback has had its answer.
				if (answered) throw;
				callback(false, e.ToString(), null);
			}
		});
	}

	/// <summary>
	/// Static field that every command in this class is sent under.
	/// </summary>
	public static string GATEWAY_NAME = "TeamGateway";

	public delegate void OnCreateTeam(bool success, string[] errors, Team team, TeamMemberProxy leaderMember);


	public delegate void OnPromoteMember(bool success, string[] errors, TeamMemberProxy modifiedMember);

	public static void PromoteMember(int memberID, OnPromoteMember callback)
	{
		Hashtable param = new Hashtable ();
		param ["member_id"] = memberID;
		ExecuteCommand (GATEWAY_NAME, "promoteMember", param, delegate(GatewayMessage response) {

			TeamMemberProxy modifiedMember = null;
			// The member is parsed only on success, so callers get null with any error.
			if(response.HaveErrors () == false)
			{
				modifiedMember = TeamMemberProxy.UnserializeGeneric (response.GetData ("member") as Hashtable);
			}

			callback(response.HaveErrors () == false, response.GetErrors(), modifiedMember);
		});
	}

	/// <summary>
	/// Same shape as PromoteMember, typed with OnRemoteMember.
	/// </summary>
	public static void DemoteMember(int memberID, OnRemoteMember callback)
	{
		Hashtable param = new Hashtable ();
		param ["member_id"] = memberID;
		ExecuteCommand (GATEWAY_NAME, "demoteMember", param, delegate(GatewayMessage response) {
			
			TeamMemberProxy modifiedMember = null;
			if(response.HaveErrors () == false)
			{
				modifiedMember = TeamMemberProxy.UnserializeGeneric (response.GetData ("member") as Hashtable);
			}
			
			callback(response.HaveErrors () == false, response.GetErrors(), modifiedMember);
		});
	}

	public delegate void OnExpulseMember(bool success, string[] errors);

	public static void ExpulseMember(int memberID, string expulseMessage, OnExpulseMember callback)
	{
		Hashtable param = new Hashtable ();
		param ["member_id"] = memberID;
		// The message is passed as given alongside the member ID.
		param ["expulse_message"] = expulseMessage;
		ExecuteCommand (GATEWAY_NAME, "expulseMember", param, delegate(GatewayMessage response) {
			callback(response.HaveErrors () == false, response.GetErrors());
		});
	}

	public delegate void OnInvitePlayer(bool success, string[] errors);




	public static void InvitePlayerToTeam(long playerID, long teamID, OnExpulseMember callback)
	{
		Hashtable param = new Hashtable ();
		// Both IDs arrive as long and are cast to int before sending; the cast is unchecked, so
		// values outside the int range wrap.
		param ["target_player_id"] = (int)playerID;
		param ["team_id"] = (int)teamID;
		ExecuteCommand (GATEWAY_NAME, "sendTeamInvitationToPlayer", param, delegate(GatewayMessage response) {
			callback(response.HaveErrors () == false, response.GetErrors());
		});
	}

	public delegate void OnRequestTeam(bool success, string[] errors);

	public static void RequestTeam(int teamID, string message, OnExpulseMember callback)
	{
		Hashtable param = new Hashtable ();
		param ["team_id"] = teamID;
		param ["message"] = message;
		// Only success and errors are reported back.
		ExecuteCommand (GATEWAY_NAME, "sendRequestToTeam", param, delegate(GatewayMessage response) {
			callback(response.HaveErrors () == false, response.GetErrors());
		});
	}

	public delegate void OnAccepteInvitation(bool success, string[] errors, Team team, TeamMember member);

	public static void AccepteTeamInvitation(int invitationID, OnAccepteInvitation callback)
	{
		Hashtable param = new Hashtable ();
		param ["invitation_id"] = invitationID;
		ExecuteCommand (GATEWAY_NAME, "acceptTeamInvitation", param, delegate(GatewayMessage response) {
			Team generatedTeam = null;
			TeamMember generatedTeamMember = null;

			if(response.HaveErrors () == false)
			{
				generatedTeam = Team.UnserializeGeneric (response.GetData ("team") as Hashtable);
				// The member is rebuilt as TeamMember rather than TeamMemberProxy; both objects
				// are parsed only on success.
				generatedTeamMember = TeamMember.UnserializeGeneric (response.GetData ("member") as Hashtable);
			}
		
			callback(response.HaveErrors () == false, response.GetErrors(), generatedTeam, generatedTeamMember);
		});
	}

	public delegate void OnRejectInvitation(bool success, string[] errors);
	
	public static void RejectTeamInvitation(int invitationID, OnRejectInvitation callback)
	{
		Hashtable param = new Hashtable ();
		param ["invitation_id"] = invitationID;
		ExecuteCommand (GATEWAY_NAME, "rejectTeamInvitation", param, delegate(GatewayMessage response) {		
			// Only success and errors are reported back.
			callback(response.HaveErrors () == false, response.GetErrors());
		});
	}
}
