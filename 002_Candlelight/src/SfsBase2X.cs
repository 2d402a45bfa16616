/*
 * Wraps a SmartFoxServer 2X client connection for a Unity game. Connect builds and configures the
 * client, a successful CONNECTION event triggers a token login, and the login result reaches the
 * virtual OnLoginSuccess or OnLoginFail hook. Events are queued and only dispatched when
 * FixedUpdate calls ProcessEvents, so the owner must call FixedUpdate regularly. Every extension
 * response refreshes a last-response timestamp and passes through PrivateHandleCmd before the
 * virtual HandleCmd. After login, an auto-ping coroutine on GameManager.instance pings a silent
 * server and kills the connection if no reply comes in time; Disconnect and connection loss clear
 * the login state, stop the auto-ping, drop the listeners and null the client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

public class SfsBase2X
{

	public bool debugMode = false;
	public string debugName = "SfsBase2X";

	public string zoneNameBase;
	public string autoJoinRoomName;
	public string userToken;
	public string statusMessage = string.Empty;

	private const string RQ_PING = "ping";
	private const string RP_PONG = "pong";

	private const string RQ_LOBBY_NEW_LOGIN = "lobby";
	
	private const string RQ_FK_RECLAIM_MSG = "fkAdvReclaimMsg";
	private const string RQ_FK_CLEANUP = "fkAdvCleanup";
	private const string RP_FK_SUCCESS_LOGIN = "logOK";
	private const string RP_FK_ERROR_LOGIN =  "logKO";
	private const string RP_FK_INIT_ADV_EXT = "fkInitAdvancedExtension";
	private const string RP_FK_STOP_ADV_EXT = "fkStopAdvancedExtension";
	private const string RP_FK_USER_VARS = "userVars";
	private const string RP_FK_USER_COUNT = "userCount";
	private const string RP_FK_BLUEBOXED = "blueBoxed";
	private const string RP_FK_ROOM_DESTROYED = "roomDestroyed";
	private const string MESSAGE_ID_KEY = "fkAdvMsgId";
	/// <summary>
	/// Null until Connect and again after Disconnect or OnConnectionLost. Most methods check it
	/// first, so calls made while it is null do nothing.
	/// </summary>
	private SmartFox smartFox;
	protected Room currentRoom;

	/// <summary>
	/// Set in OnLogin. It is cleared by OnLogout, OnConnectionLost and Disconnect. While it is set,
	/// OnConnection ignores further connection events.
	/// </summary>
	private bool logged;
	
	/// <summary>
	/// Recreated empty on each Connect.
	/// </summary>
	private Hashtable userVariables;

	protected virtual void Connect(string hostname, int serverPortTCP, int serverPortWS)
	{
		trace("Connect");

		// Returns early while a client exists that is connected or still connecting, so a second
		// call cannot replace a live client.
		if (IsConnected() || (smartFox != null && smartFox.IsConnecting))
		{
			trace("already connected");
			return;
		}

		trace("Connect by TCP on Port " + serverPortTCP);

		smartFox = new SmartFox(true);
		
		int serverPort = serverPortTCP;


		userVariables = new Hashtable();
        // With thread-safe mode on, events wait in a queue until ProcessEvents runs in
        // FixedUpdate, so every handler below runs on the Unity thread.
        smartFox.ThreadSafeMode = true;
		// Listeners are added before Connect is sent, so the CONNECTION event that starts the
		// login is not missed.
		RegisterSFSSceneCallbacks();



		// sfs connection
		ConfigData cfg = new ConfigData();
		cfg.Host = hostname;
		cfg.Port = serverPort;
		cfg.Zone = zoneNameBase;

		// Fetches the socket policy from the BlueBox port before the socket opens, using the same
		// defines that configure the BlueBox HTTP fallback below.
		Security.PrefetchSocketPolicy(hostname, GDDefines.GetInt("SMARTFOX_BLUEBOX_PORT"), GDDefines.GetInt("SMARTFOX_BLUEBOX_POLLINGRATE")); 
		cfg.HttpPort = GDDefines.GetInt("SMARTFOX_BLUEBOX_PORT");
		
		cfg.UseBlueBox = true;
		cfg.BlueBoxPollingRate = GDDefines.GetInt("SMARTFOX_BLUEBOX_POLLINGRATE");

		trace("connect to " + hostname + ":" + serverPort);
		smartFox.Connect(cfg);
	}

		private void OnInfoLogMessage (BaseEvent evt)
		{
			string msg = (string)evt.Params ["message"];
			UnityEngine.Debug.Log ("[SFS2X INFO] " + msg);
		}

		private void OnWarnLogMessage (BaseEvent evt)
		{
			string msg = (string)evt.Params ["message"];
			UnityEngine.Debug.Log ("[SFS2X WARN] " + msg);
		}

		private void OnErrorLogMessage (BaseEvent evt)
		{
			string msg = (string)evt.Params ["message"];
			UnityEngine.Debug.Log ("[SFS2X ERROR] " + msg);
		}

		private void OnDebugLogMessage (BaseEvent evt)
		{
			string msg = (string)evt.Params ["message"];
			UnityEngine.Debug.Log ("[SFS2X DEBUG] " + msg);
		}


	// DEBUG
	protected void trace(System.Object o)
	{
		if (debugMode)
		{
		}
	}

	/// <summary>
	/// Pumps the queued SmartFox events. It does nothing once the client has been nulled.
	/// </summary>
	public void FixedUpdate ()
	{
		if (smartFox == null)
		{
			return;
		}

		smartFox.ProcessEvents ();
	}
	
	public bool IsLogged() {
		return logged;
	}

	private void RegisterSFSSceneCallbacks()
	{
		if (smartFox != null)
		{
			smartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
			smartFox.AddEventListener(SFSEvent.PING_PONG, OnPingPong);
			smartFox.AddEventListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetry);
			smartFox.AddEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
			smartFox.AddEventListener (SFSEvent.CONNECTION_LOST, HandleConnectionSocketClosed);
			smartFox.AddEventListener(SFSEvent.LOGIN, OnLogin);
			smartFox.AddEventListener(SFSEvent.LOGOUT, OnLogout);
			smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
			smartFox.AddEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
			smartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnJoinRoomError);
			smartFox.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);
			smartFox.AddEventListener(SFSEvent.PRIVATE_MESSAGE, OnPrivateMessage);
			smartFox.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
			smartFox.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
			smartFox.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, OnUserVariablesUpdate);
			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		
		}
	
	}
	
	private void UnregisterSFSSceneCallbacks()
	{
		if (smartFox != null)
		{
			smartFox.RemoveEventListener(SFSEvent.CONNECTION, OnConnection);
			smartFox.RemoveEventListener(SFSEvent.PING_PONG, OnPingPong);
			smartFox.RemoveEventListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetry);
			smartFox.RemoveEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
			smartFox.RemoveEventListener (SFSEvent.CONNECTION_LOST, HandleConnectionSocketClosed);
			smartFox.RemoveEventListener(SFSEvent.LOGIN, OnLogin);
			smartFox.RemoveEventListener(SFSEvent.LOGOUT, OnLogout);
			smartFox.RemoveEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
			smartFox.RemoveEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
			smartFox.RemoveEventListener(SFSEvent.ROOM_JOIN_ERROR, OnJoinRoomError);
			smartFox.RemoveEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);
			smartFox.RemoveEventListener(SFSEvent.PRIVATE_MESSAGE, OnPrivateMessage);
			smartFox.RemoveEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
			smartFox.RemoveEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
			smartFox.RemoveEventListener(SFSEvent.USER_VARIABLES_UPDATE, OnUserVariablesUpdate);
			smartFox.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
			
		}
	}

	private IEnumerator coroutineAutoPing;

	private bool autopingEnabed = false;
	private bool autopingWasEnabled = false;
	/// <summary>
	/// Idempotent. If GameManager.instance is null, the flag is still set but no coroutine starts,
	/// and later calls return early until DisableAutoPing clears the flag.
	/// </summary>
	public void EnableAutoPing() {
		if (autopingEnabed)
			return;
		
		autopingEnabed = true;
		
		if (GameManager.instance != null)
			GameManager.instance.StartCoroutine(
				coroutineAutoPing = CoroutineAutoPing()
			);
		
	}
	
	public void DisableAutoPing()
	{
		// If auto-ping is already off, nothing happens. Otherwise the stop is left to
		// CoroutineKillAutoPing, and the flag is cleared at once either way.
		if (!autopingEnabed)
			return;

		if (coroutineAutoPing != null && GameManager.instance != null)
			GameManager.instance.StartCoroutine(
				CoroutineKillAutoPing()
			);
		
		autopingEnabed = false;
	}
	
	/// <summary>
	/// Time.unscaledTime of the last extension response or zone login. The auto-ping loop reads it
	/// as proof that the server is alive.
	/// </summary>
	private float lastServerResponseTime;
	
	
	private IEnumerator CoroutineAutoPing()
	{
		int timeBetweenChecks = GDDefines.GetInt("SMARTFOX_NO_RESPONSE_SECONDS");
		int waitTime = GDDefines.GetInt("SMARTFOX_WAIT_RESPONSE_TIME");
		
		while (true)
		{
			// Waits frame by frame until the server has been silent for timeBetweenChecks seconds.
			// Any extension response pushes this wait forward.
			while (Time.unscaledTime - lastServerResponseTime < timeBetweenChecks)
			{
				yield return 0;
			}
			if (smartFox == null)
			{
				yield break;
			}
			executeServerCommandToZone(RQ_PING, null);
			
			float pingStartTime = Time.unscaledTime;
			float referenceTime;
			do
			{
				yield return 0;
				// Measures time from the later of the ping send and the last response. With a wait
				// time of 5, a ping sent at 110 with no reply reaches 5 at 115, which ends the
				// loop as a timeout. A reply at 112 stops the loop sooner, because
				// lastServerResponseTime is then no longer below pingStartTime.
				referenceTime = Time.unscaledTime - Math.Max (pingStartTime, lastServerResponseTime);
			} while (lastServerResponseTime < pingStartTime && referenceTime < waitTime);
			
			// The client may have been nulled while this loop waited, for example by Disconnect or
			// connection loss, so the coroutine stops instead of touching it.
			if (smartFox == null)
			{
				yield break;
			}
			
			
			if (referenceTime >= waitTime)
			{
				HandleConnectionTimeout();
			}
		}
	}

	private void HandleConnectionSocketClosed(BaseEvent evt)
	{
		trace("Connection lost : Socket closed");
		OnConnectionLost (evt);
	}

	/// <summary>
	/// Forces the connection closed when a ping gets no reply within the wait time.
	/// </summary>
	private void HandleConnectionTimeout()
	{
		trace("Connection lost : Timeout");
		if (smartFox != null)
		{
			smartFox.KillConnection();
		}
	}
	
	private IEnumerator CoroutineKillAutoPing()
	{
		// The field is cleared at once so that an EnableAutoPing in the same frame can store a new
		// coroutine. Only the captured one is stopped, one frame later.
		IEnumerator coroutineToKill = coroutineAutoPing;
		coroutineAutoPing = null;
		
		yield return 0;	
		
		if (GameManager.instance != null)
			GameManager.instance.StopCoroutine(coroutineToKill);
		
	}
	
	public Room GetCurrentRoom()
	{	
		return currentRoom;
	}

	public int GetUserId()
	{
		// Needs a live client that has logged in, because MySelf comes from the login.
		return smartFox.MySelf.Id;
	}

	/// <summary>
	/// Override point for game commands. OnExtensionResponse passes every command to it.
	/// </summary>
	protected virtual void HandleCmd(string cmd, ISFSObject param)
	{
	}

	public float GetLastServerResponseTime()
	{
		return lastServerResponseTime;
	}

	/// <summary>
	/// Returns false in every case, so OnExtensionResponse also hands the commands handled here on
	/// to HandleCmd. A server "ping" gets an immediate "pong" reply.
	/// </summary>
	bool PrivateHandleCmd(string cmd, ISFSObject param)
	{
		switch (cmd)
		{
		case "RP_RECONNECTION_SUCCESS":
			OnConnectionResume(null);
			break;
		case "RP_RECONNECTION_FAIL":
			OnConnectionLost(null);
			break;
		case RQ_PING:
			executeServerCommandToZone(RP_PONG, null);
            break;
		}
		return false;
	}

	/// <summary>
	/// Sends an extension request with no room, so it goes to the zone-level extension. A null args
	/// is replaced by an empty SFSObject.
	/// </summary>
	public virtual void executeServerCommandToZone(string cmd, ISFSObject args = null)
	{
		if (smartFox == null)
		{
			return;
		}

		if (args == null)
		{
			args = new SFSObject();
		}

		if (!cmd.Equals(RQ_PING))
		{
			trace("send server commande : " + cmd + " to zone ");
		}
		
		smartFox.Send (new ExtensionRequest (cmd, args));

	}

	public virtual void executeServerCommand(string cmd, ISFSObject args = null, int roomId = -1)
	{
		if (smartFox == null)
		{
			return;
		}

		Room targetRoom = null;
		// A roomId of -1 targets the room joined last. Any other value is looked up by id.
		if (roomId != -1)
		{
			targetRoom = smartFox.GetRoomById(roomId);
		}
		else
		{
			targetRoom = smartFox.LastJoinedRoom;
		}

		if (args == null)
		{
			args = new SFSObject();
		}

		trace("send server commande : " + cmd + " to room " + (targetRoom != null ? targetRoom.Name : "null"));
		
		smartFox.Send (new ExtensionRequest (cmd, args, targetRoom));

	}

	
	private void OnConnection(BaseEvent evt)
	{
		bool success = (bool)evt.Params["success"];
		string error = (string)evt.Params["error"];
		
		trace("OnConnection " + success + " / error : " + error);
		

		// Once logged in, later connection events are ignored.
		if(IsLogged())
		{
			trace("already connected");
			return;
		}
	
		if (success)
		{
			statusMessage = "Connection succesfull!";
			Login();
		}
		else
		{
			statusMessage = ("Can't connect! Error: " + error);
			Disconnect();
			// On failure the client is torn down first, then the hook gets a null zone and the raw
			// error.
			OnLoginFail(null, error, evt);
		}
	}
	
	
	protected void Login()
	{
		if (smartFox == null)
		{
			return;
		}

		trace("Login to zone : " + zoneNameBase);
		// Nothing is sent when zoneNameBase is null. The request carries an empty user name and
		// password, with the token in the params, which subclasses can extend through
		// SpecificLoginParams.
		if (zoneNameBase != null)
		{
			ISFSObject args = new SFSObject();
			args.PutUtfString("token", userToken);

			smartFox.Send(new LoginRequest("", "", zoneNameBase,SpecificLoginParams(args)));
		}
	}
	
	private void OnLogin(BaseEvent evt)
	{
		if (smartFox == null)
		{
			return;
		}

		User user = (User)evt.Params["user"];
		string zone = (string)evt.Params["zone"];
		
		trace("On Login callback /  userName: " + user.Name + " - zone : " + zone);
		
		logged = true;


		// Reply time, the login-success callback and auto-ping happen when the login is in
		// zoneNameBase, or names no zone.
		if (zone == null || zoneNameBase.Equals(zone))
		{
			// Setting the time here makes the first auto-ping wait a full interval after login
			// instead of firing immediately.
			lastServerResponseTime = Time.unscaledTime;
			OnLoginSuccess(zone, evt);

			EnableAutoPing();
		}
	}

	public SmartFox GetSmartfox()
	{
		return smartFox;
	}
	
	protected virtual void OnLoginSuccess(string zone, BaseEvent evt)
	{
	}
	
	protected virtual void OnLoginFail(string zone, string reason, BaseEvent evt)
	{
	}
	
	protected virtual ISFSObject SpecificLoginParams(ISFSObject args)
	{
		return args;
	}
	
	// Authentication Failure Callback Method
	private void OnLoginError(BaseEvent evt)
	{
		string zone = (string)evt.Params["zone"];
		string reason = (string)evt.Params["errorMessage"];
		trace("on login error : " + reason);
	
		// The hook runs before Disconnect, while the client and its state still exist.
		OnLoginFail(zone, reason, evt);
		
		Disconnect();
	}
	
	protected virtual void OnJoinRoom(BaseEvent evt)
	{
		Room room = (Room)evt.Params["room"];
		trace("OnJoinRoom : " + room.Name);
		currentRoom = room;
	}
	
	protected virtual void OnJoinRoomError(BaseEvent evt)
	{
		string errorMessage = (string)evt.Params["errorMessage"];
		trace("join room error : " + errorMessage);
		currentRoom = null;
	}

	private void OnPublicMessage(BaseEvent evt)
	{
		User user = (User)evt.Params["sender"];
		string message = (string)evt.Params["message"];
		trace("public message received :" + user + " - " + message);
	}
	
	private void OnPrivateMessage(BaseEvent evt)
	{
		User user = (User)evt.Params["sender"];
		string message = (string)evt.Params["message"];
		trace("private message received :" + user + " - " + message);
	}
	
	private void OnUserEnterRoom(BaseEvent evt)
	{
		User user = (User)evt.Params["user"];
		Room room = (Room)evt.Params["room"];
		trace("User " + user.Name + " entered the room " + room.Name);
	}

	private void OnUserExitRoom(BaseEvent evt)
	{
		User user = (User)evt.Params["user"];
		// The trace is skipped when the leaving user is this client's own user.
		if (smartFox!= null && user != smartFox.MySelf)
		{
			Room room = (Room)evt.Params["room"];
			trace("User " + user.Name + " left the room " + room.Name);
		}
	}
	
	/// <summary>
	/// Clears the login and room state and stops the auto-ping, but keeps the client and its
	/// listeners.
	/// </summary>
	protected virtual void OnLogout(BaseEvent evt)
	{
		trace("OnLogout");
		logged = false;
		currentRoom = null;
		DisableAutoPing();
	}
	
	protected virtual void OnExtensionResponse(BaseEvent evt)
	{
		// Every extension response, pong included, counts as a sign of life for the auto-ping
		// loop.
		lastServerResponseTime = Time.unscaledTime;

		string cmd = (string)evt.Params["cmd"];
		ISFSObject param = (ISFSObject)evt.Params["params"];
		if (!cmd.Equals(RP_PONG))
		{
			trace("OnExtensionResponse cmd:" + cmd);
		}
		if (!PrivateHandleCmd(cmd, param))
		{
			HandleCmd(cmd, param);
		}
	}
	
	protected virtual void OnPingPong(BaseEvent evt)
	{
		trace("OnPingPong : " + evt.Params["lagValue"] + " ms");
	}

	protected virtual void OnConnectionRetry(BaseEvent evt)
	{
		trace("OnConnectionRetry");
		// Remembers whether auto-ping was running, so OnConnectionResume can restore it. The
		// coroutine is stopped during the retry so it does not kill a connection that is
		// reconnecting.
		autopingWasEnabled = autopingEnabed;
		DisableAutoPing();
	}
	
	protected virtual void OnConnectionResume(BaseEvent evt)
	{
		trace("OnConnectionResume");
		if (autopingWasEnabled) 
		{
			EnableAutoPing();
		}
	}
	
	/// <summary>
	/// The client is nulled after its listeners are removed. This stops FixedUpdate from pumping
	/// events and lets a later Connect build a fresh client.
	/// </summary>
	protected virtual void OnConnectionLost(BaseEvent evt)
	{
		trace("OnConnectionLost");
		logged = false;
		currentRoom = null;
		DisableAutoPing();
		UnregisterSFSSceneCallbacks();
		smartFox = null;
	}

	protected void Disconnect()
	{
		trace("Disconnect smartfox");
		
		// Auto-ping stops before the client is closed and nulled, and the listeners go after the
		// disconnect request. The login state is reset at the end.
		DisableAutoPing();

		if (smartFox != null)
		{
			smartFox.Disconnect();
		}
		UnregisterSFSSceneCallbacks();
		smartFox = null;

		logged = false;
		currentRoom = null;
	}
	
	
	/// <summary>
	/// Waits one frame, then disconnects the passed client and ignores any exception it throws.
	/// </summary>
	private IEnumerator CoroutineDisconnect (SmartFox smartfox)
	{
		yield return 0;
		try
		{
			smartfox.Disconnect ();
		}
		catch (System.Exception)
		{
			// Ignore any error.
		}
	}
	
	public bool IsConnected()
	{
		// True only while a client exists and reports itself connected. A client that is still
		// connecting counts as not connected.
		return (smartFox != null && smartFox.IsConnected);
	}

	public void OnDebugMessage(string message)
	{
	}

	public System.Object getUserVariableFromId(int id, string varName)
	{
		return getUserVariableFromId(id, varName, null);
	}

	public System.Object getUserVariableFromId(int id, string varName, System.Object roomIdOrName)
	{
		return null;

	}

	public Hashtable getUserVariablesFromId(int id, System.Object roomIdOrName)
	{
		return null;
	}

	private void OnUserVariablesUpdate(BaseEvent evt)
	{
	}

	
}
