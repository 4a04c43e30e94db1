// Stand-in for the SmartFoxServer 2X C# client library: events (Sfs2X.Core) and the empty Sfs2X.Logging namespace.
using System.Collections;

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		public string Type { get; }
		public IDictionary Params { get; set; }
		public BaseEvent(string type, IDictionary args) { Type = type; Params = args ?? new Hashtable(); }
	}

	public class SFSEvent : BaseEvent
	{
		public static readonly string CONNECTION = "connection";
		public static readonly string CONNECTION_LOST = "connectionLost";
		public static readonly string CONNECTION_RETRY = "connectionRetry";
		public static readonly string CONNECTION_RESUME = "connectionResume";
		public static readonly string LOGIN = "login";
		public static readonly string LOGIN_ERROR = "loginError";
		public static readonly string LOGOUT = "logout";
		public static readonly string EXTENSION_RESPONSE = "extensionResponse";
		public static readonly string ROOM_ADD = "roomAdd";
		public static readonly string ROOM_REMOVE = "roomRemove";
		public static readonly string ROOM_JOIN = "roomJoin";
		public static readonly string ROOM_JOIN_ERROR = "roomJoinError";
		public static readonly string USER_ENTER_ROOM = "userEnterRoom";
		public static readonly string USER_EXIT_ROOM = "userExitRoom";
		public static readonly string USER_COUNT_CHANGE = "userCountChange";
		public static readonly string USER_VARIABLES_UPDATE = "userVariablesUpdate";
		public static readonly string ROOM_VARIABLES_UPDATE = "roomVariablesUpdate";
		public static readonly string PUBLIC_MESSAGE = "publicMessage";
		public static readonly string PRIVATE_MESSAGE = "privateMessage";
		public static readonly string PLAYER_TO_SPECTATOR = "playerToSpectator";
		public static readonly string SPECTATOR_TO_PLAYER = "spectatorToPlayer";
		public SFSEvent(string type, IDictionary args) : base(type, args) { }
	}
}

namespace Sfs2X.Logging
{
	/// <summary>
	/// This enum is internal here, so game code cannot name these levels, unlike the library, where
	/// LogLevel is public and is what log listeners are registered with.
	/// </summary>
	internal enum LogLevel { DEBUG, INFO, WARN, ERROR }
}
