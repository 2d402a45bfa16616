// Stand-in for SmartFoxServer 2X client API (Sfs2X.Core, Sfs2X.Entities, Sfs2X.Requests, Sfs2X.Util): events,
// users/rooms, requests and connection settings.
using System.Collections;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Core {
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent {
		public string Type { get; private set; }
		public IDictionary Params { get; private set; }

		public BaseEvent(string type, IDictionary args) {
			Type = type;
			Params = args ?? new Hashtable();
		}
	}

	public class SFSEvent : BaseEvent {
		public static readonly string CONNECTION = "connection";
		public static readonly string CONNECTION_LOST = "connectionLost";
		public static readonly string CONNECTION_RESUME = "connectionResume";
		public static readonly string CONNECTION_RETRY = "connectionRetry";
		public static readonly string EXTENSION_RESPONSE = "extensionResponse";
		public static readonly string LOGIN = "login";
		public static readonly string LOGIN_ERROR = "loginError";
		public static readonly string LOGOUT = "logout";
		public static readonly string PING_PONG = "pingPong";
		public static readonly string PRIVATE_MESSAGE = "privateMessage";
		public static readonly string PUBLIC_MESSAGE = "publicMessage";
		public static readonly string ROOM_JOIN = "roomJoin";
		public static readonly string ROOM_JOIN_ERROR = "roomJoinError";
		public static readonly string USER_ENTER_ROOM = "userEnterRoom";
		public static readonly string USER_EXIT_ROOM = "userExitRoom";
		public static readonly string USER_VARIABLES_UPDATE = "userVariablesUpdate";

		public SFSEvent(string type, IDictionary args) : base(type, args) {
		}
	}
}

namespace Sfs2X.Entities {
	/// <summary>
	/// This User is a class with only Id and Name. In SmartFoxServer's client API, User is an
	/// interface, implemented by SFSUser, with many more members.
	/// </summary>
	public class User {
		public int Id { get; private set; }
		public string Name { get; private set; }

		public User(int id, string name) {
			Id = id;
			Name = name;
		}
	}

	public class Room {
		public int Id { get; private set; }
		public string Name { get; private set; }

		public Room(int id, string name) {
			Id = id;
			Name = name;
		}
	}
}

namespace Sfs2X.Requests {
	public interface IRequest {
	}

	public class ExtensionRequest : IRequest {
		internal string cmd;
		internal ISFSObject parameters;
		internal Room room;

		public ExtensionRequest(string cmd, ISFSObject p) : this(cmd, p, null) {
		}

		public ExtensionRequest(string cmd, ISFSObject p, Room room) {
			this.cmd = cmd;
			parameters = p;
			this.room = room;
		}
	}

	public class LoginRequest : IRequest {
		internal string user, pass, zone;
		internal ISFSObject parameters;

		public LoginRequest(string user, string pass, string zone, ISFSObject p) {
			this.user = user;
			this.pass = pass;
			this.zone = zone;
			parameters = p;
		}
	}
}

namespace Sfs2X.Util {
	public class ConfigData {
		public string Host = "127.0.0.1";
		public int Port = 9933;
		public string Zone;
		public int HttpPort = 8080;
		public bool UseBlueBox = true;
		public int BlueBoxPollingRate = 750;
	}
}
