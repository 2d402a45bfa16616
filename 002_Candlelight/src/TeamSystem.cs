/*
 * Keeps the team roles read from a hashtable, keyed by id, and records the ids of the
 * highest-power and lowest-power roles while loading. Lookups return a role by id, all roles, or
 * the nearest role above or below another role's power. LeaveTeam sends a gateway request and
 * reports the outcome through a callback.
 */
using UnityEngine;
using UnityEngine.UI;
using ULIB;
using Random = UnityEngine.Random;
using System.Collections;
using System.Collections.Generic;

public static class TeamSystem
{
	private static Dictionary<int, TeamRole> roles = new Dictionary<int, TeamRole>();
	
	private static int strongestRoleID;
	private static int weakestRoleID;
	
	public static void LoadExternal( object teamSystemDataObject )
	{
		roles = new Dictionary<int, TeamRole>( );
		
		Hashtable teamSystemData = teamSystemDataObject as Hashtable;
		
		ArrayList rolesData = teamSystemData[ "roles" ] as ArrayList;
		
		TeamRole maxRole = null;
		TeamRole minRole = null;
		
		foreach ( object roleDataObject in rolesData )
		{
			Hashtable roleData = roleDataObject as Hashtable;
			Hashtable roleProperties = roleData[ "properties" ] as Hashtable;
			
			TeamRole role = new TeamRole( int.Parse( roleProperties[ "id" ].ToString( ) ), roleProperties[ "slug" ].ToString( ), int.Parse( roleProperties[ "power" ].ToString( ) ) );
			
			// The comparisons are strict, so on ties the first role read wins: with powers 10, 30,
			// 30 the first 30 is the strongest.
			if ( maxRole == null || maxRole.GetPower( ) < role.GetPower( ) )
			{
				maxRole = role;
				strongestRoleID = role.GetID( );
			}
			
			if ( minRole == null || minRole.GetPower( ) > role.GetPower( ) )
			{
				minRole = role;
				weakestRoleID = role.GetID( );
			}
			
			// A repeated id replaces the earlier role under that key.
			roles[ role.id ] = role;
		} 
	}
	
	public static TeamRole GetRole( int id )
	{
		// An unknown id throws KeyNotFoundException.
		return roles[ id ];
	}
	
	public static TeamRole[] GetRoles()
	{
		TeamRole[] res = new TeamRole[roles.Count];
		int i = 0;
		foreach (TeamRole role in roles.Values)
			res [i++] = role;
		return res;
	}
	
	public static TeamRole GetWeakestRole( )
	{
		return GetRole( weakestRoleID );
	}
	
	public static TeamRole GetStrongestRole( )
	{
		return GetRole( strongestRoleID );
	}
	
	/// <summary>
	/// Returns the role with the smallest power above the reference. With powers 10, 20 and 30 and
	/// a reference of 20 this gives 30. It returns null when nothing is stronger.
	/// </summary>
	public static TeamRole GetShortestStrongestRole( TeamRole roleReference )
	{
		TeamRole[] _roles = GetRoles( );
		
		TeamRole role = null;
		
		foreach ( TeamRole r in _roles )
		{
			if ( r.GetPower( ) > roleReference.GetPower( ) ) 
			{
				if ( role == null || role.GetPower( ) > r.GetPower( ) )
				{
					role = r;
				}
			}
		}
		return role;
	}
	
	/// <summary>
	/// Mirror of the method above: with powers 10, 20 and 30 and a reference of 20 it returns 10,
	/// and null when nothing is weaker.
	/// </summary>
	public static TeamRole GetShortestWeakestRole( TeamRole roleReference )
	{
		TeamRole[] _roles = GetRoles( );
		
		TeamRole role = null;
		
		foreach ( TeamRole r in _roles )
		{
			if ( r.GetPower( ) < roleReference.GetPower( ) ) 
			{
				if ( role == null || role.GetPower( ) < r.GetPower( ) )
				{
					role = r;
				}
			}
		}
		return role;
	}

	public static void LeaveTeam(int teamID, OnLeaveTeam callback) {
		Hashtable parameters = new Hashtable();
		parameters.Add("team_id", teamID);
	
		// The callback gets (true, null) on success, or false with the error text. An exception
		// while reading the response is also reported as false.
		FGateway.ExecuteWithCallback ("TeamGateway_leaveTeam", parameters, delegate(object responseObject) {
			try {
				GatewayMessage msg = GatewayHelper.UnserializeMessage (responseObject as Hashtable);

				if (!msg.HaveErrors ()) {
					callback (true, null);
				} else {
					callback (false, msg.GetErrorsInString ());
				}
			} catch (System.Exception e) {
				callback (false, e.ToString ());
			}
		});
	}
}
