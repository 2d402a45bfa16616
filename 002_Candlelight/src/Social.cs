// The social SmartFox client. It logs into the social zone with the player's token, sends the Social extension
// commands and turns the server's replies and pushes into SocialListener calls. Messages arrive as the app's
// serialized proxies (MessageProxy).
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

/// <summary>
/// Each Send method packs its arguments into an SFSObject under fixed keys and passes a command
/// name to executeServerCommandToZone from SfsBase2X. Replies come back through the HandleCmd
/// override, which matches the command name, reads any fields from param and calls the same method
/// on every SocialListener through Each. The constructor only stores settings, so no connection
/// exists until ConnectToSmartfox is called. Nested SFS data passes through ToHashtable and Plain
/// before any proxy parser sees it.
/// </summary>
public class Social : SfsBase2X {
	public static string LOBBY_ZONE = "EredanArena_Lobby";
	public static string SOCIAL_ZONE = "EredanArena_Social";

	/// <summary>
	/// Host and both ports are kept only for ConnectToSmartfox; constructing the client opens
	/// nothing.
	/// </summary>
	private string host;
	private int port;
	private int portWS;
	/// <summary>
	/// Listeners are called in the order they were added; nothing in this class removes them.
	/// </summary>
	private List<SocialListener> listeners = new List<SocialListener>();

	public Social(string host, int port, int portWS, string token) {
		this.host = host;
		this.port = port;
		this.portWS = portWS;
		// These three are inherited from SfsBase2X and must be set here, since Connect receives
		// only the host and ports.
		userToken = token;
		zoneNameBase = SOCIAL_ZONE;
		debugName = "Social";
	}

	public void AddListener(SocialListener listener) {
		listeners.Add(listener);
	}

	public void ConnectToSmartfox() {
		Connect(host, port, portWS);
	}

	public void DisconnectSmartfox() {
		Disconnect();
	}

	public void SendTeamMessage(string text, bool toTeam) {
		ISFSObject args = new SFSObject();
		args.PutUtfString("text", text);
		args.PutBool("to_team", toTeam);
		executeServerCommandToZone("RQ_SEND_TEAM_MESSAGE", args);
	}

	/// <summary>
	/// The server gets the newest message id the player has read; TeamChatWindow supplies its
	/// highest received id through SocialBehaviour.
	/// </summary>
	public void SendLastMessageIDSeen(int messageID) {
		ISFSObject args = new SFSObject();
		args.PutInt("message_id", messageID);
		executeServerCommandToZone("RQ_LAST_MESSAGE_SEEN", args);
	}

	public void SendCreateChellenge(string text) {
		ISFSObject args = new SFSObject();
		args.PutUtfString("text", text);
		executeServerCommandToZone("RQ_CREATE_CHALLENGE", args);
	}

	/// <summary>
	/// This command carries no arguments, so null is passed instead of an SFSObject.
	/// </summary>
	public void SendCancelChallenge() {
		executeServerCommandToZone("RQ_CANCEL_CHALLENGE", null);
	}

	public void SendAcceptChallenge(int ownerPlayerID) {
		ISFSObject args = new SFSObject();
		args.PutInt("owner_player_id", ownerPlayerID);
		executeServerCommandToZone("RQ_ACCEPT_CHALLENGE", args);
	}

	public void AcceptTeamRequest(int teamRequestID) {
		ISFSObject args = new SFSObject();
		args.PutInt("team_request_id", teamRequestID);
		executeServerCommandToZone("RQ_ACCEPT_TEAM_REQUEST", args);
	}

	public void RejectTeamRequest(int teamRequestID) {
		ISFSObject args = new SFSObject();
		args.PutInt("team_request_id", teamRequestID);
		executeServerCommandToZone("RQ_REJECT_TEAM_REQUEST", args);
	}

	public void SendRequestEntityCreate(int entityID) {
		ISFSObject args = new SFSObject();
		args.PutInt("entity_id", entityID);
		executeServerCommandToZone("RQ_REQUEST_ENTITY_CREATE", args);
	}

	/// <summary>
	/// Unlike the other ids, this one travels as a long.
	/// </summary>
	public void SendRequestEntityGive(long requestEntityID) {
		ISFSObject args = new SFSObject();
		args.PutLong("request_entity_id", requestEntityID);
		executeServerCommandToZone("RQ_REQUEST_ENTITY_GIVE", args);
	}

	protected override void OnLoginSuccess(string zone, BaseEvent evt) {
		Each(l => l.OnLoginSuccess(zone, evt));
	}

	protected override void OnLoginFail(string zone, string reason, BaseEvent evt) {
		Each(l => l.OnLoginFailed(zone, reason, evt));
	}

	protected override void OnConnectionLost(BaseEvent evt) {
		// The base handling runs first, then every listener is told of the lost connection.
		base.OnConnectionLost(evt);
		Each(l => l.OnConnectionLost(evt));
	}

	/// <summary>
	/// Command names not matched below fall through the switch with no effect.
	/// </summary>
	protected override void HandleCmd(string cmd, ISFSObject param) {
		switch (cmd) {
		case "RP_TEAM_MESSAGES":
			// The messages array becomes an ArrayList of Hashtables through Plain; if the array is
			// missing, Plain returns null and that null reaches UnserializeGenericList.
			MessageProxy[] messages = MessageProxy.UnserializeGenericList(Plain(param.GetSFSArray("messages")) as ArrayList);
			Each(l => l.OnReceiveTeamMessages(messages));
			break;
		case "RP_CREATE_CHALLENGE_SUCCESS": Each(l => l.OnCreateChallengeSuccess()); break;
		case "RP_CREATE_CHALLENGE_FAILED": Each(l => l.OnCreateChallengeFailed()); break;
		case "RP_PREPARE_CHALLENGE": Each(l => l.OnPrepareChallenge()); break;
		case "RP_CHALLENGE_READY": Each(l => l.OnChallengeReady(param.GetInt("challenge_id"))); break;
		case "RP_JOIN_CHALLENGE_FAILED": Each(l => l.OnjoinChallengeFailed()); break;
		case "RP_CHALLENGE_REMOVE": Each(l => l.OnChallengeRemove(param.GetInt("owner_player_id"))); break;
		case "RP_CANCEL_CHALLENGE_SUCCESS": Each(l => l.onCancelChallengeSuccess()); break;
		case "RP_CANCEL_CHALLENGE_FAILED": Each(l => l.onCancelChallengeFailed()); break;
		case "RP_ACCEPT_TEAM_REQUEST_SUCCESS": Each(l => l.OnAcceptTeamRequestSuccess()); break;
		case "RP_ACCEPT_TEAM_REQUEST_FAILED": Each(l => l.OnAcceptTeamRequestFailed()); break;
		case "RP_REJECT_TEAM_REQUEST_SUCCESS": Each(l => l.OnRejectTeamRequestSuccess()); break;
		case "RP_REJECT_TEAM_REQUEST_FAILED": Each(l => l.OnRejectTeamRequestFailed()); break;
		case "RP_REMOVE_TEAM_REQUEST_MESSAGE": Each(l => l.OnRemoveTeamRequestMessage(param.GetInt("message_team_request_id"))); break;
		case "RP_UPDATE_TEAM_REQUEST_MESSAGE":
			// The cast gives null when the parsed message is another proxy kind, and listeners
			// then receive null.
			MessageTeamRequestProxy request = MessageProxy.UnserializeGeneric(ToHashtable(param.GetSFSObject("message"))) as MessageTeamRequestProxy;
			Each(l => l.OnUpdateTeamRequestMessage(request));
			break;
		case "RP_REQUEST_ENTITY_CREATE_SUCCESS":
			// The request cooldown counts from now on.
			FragmentDatas.instance.lastDonation = param.GetInt("last_donation");
			Each(l => l.OnCreateItemRequestSuccess());
			break;
		case "RP_REQUEST_ENTITY_CREATE_FAILED": Each(l => l.OnCreateItemRequestFailed()); break;
		case "RP_REMOVE_REQUEST_ENTITY_MESSAGE": Each(l => l.OnRemoveRequestEntityMessage(param.GetInt("message_request_entity_id"))); break;
		case "RP_UPDATE_REQUEST_ENTITY_MESSAGE":
			// Both objects are read from the same top-level param, not from a nested object.
			RequestEntity requestEntity = RequestEntity.UnserializeFromSFS(param);
			RequestEntityGiver giver = RequestEntityGiver.UnserializeFromSFS(param);
			Each(l => l.OnUpdateRequestEntityMessage(requestEntity, giver));
			break;
		case "RP_REQUEST_ENTITY_GIVE_SUCCESS": Each(l => l.OnRequestEntityGiveSuccess()); break;
		}
	}

	/// <summary>
	/// Iterating a copy lets a listener add listeners during a call without breaking the loop;
	/// those new listeners are first called on the next event.
	/// </summary>
	private void Each(System.Action<SocialListener> call) {
		foreach (SocialListener l in listeners.ToArray()) call(l);
	}

	// The proxies read Hashtable/ArrayList, as the gateway gives them.
	private static Hashtable ToHashtable(ISFSObject o) {
		// A missing object stays null, which UnserializeGeneric in the parsers then receives.
		if (o == null) return null;
		Hashtable h = new Hashtable();
		// Each value goes through Plain, so nested objects and arrays at any depth are converted
		// too.
		foreach (string key in o.GetKeys()) h[key] = Plain(o.GetData(key).Data);
		return h;
	}

	/// <summary>
	/// Example: an SFSObject {a:1, b:[{c:2}]} becomes Hashtable {a:1, b:ArrayList[Hashtable
	/// {c:2}]}; plain values such as ints and strings come back unchanged.
	/// </summary>
	private static object Plain(object value) {
		if (value is ISFSObject) return ToHashtable((ISFSObject)value);
		ISFSArray array = value as ISFSArray;
		if (array == null) return value;
		ArrayList list = new ArrayList();
		// Elements are converted one by one in order, keeping their positions.
		for (int i = 0; i < array.Size(); i++) list.Add(Plain(array.GetElementAt(i)));
		return list;
	}
}
