// Stand-in for the SmartFoxServer 2X C# client library: requests (Sfs2X.Requests), each written as one JSON line.
using System.Text.Json.Nodes;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace Sfs2X.Requests
{
	public interface IRequest
	{
		internal JsonObject ToMessage(SmartFox sfs);
	}

	/// <summary>To the zone extension, or to the room's when a room is given (wire "r", -1 = zone).</summary>
	public class ExtensionRequest : IRequest
	{
		readonly string cmd; readonly ISFSObject prms; readonly Room room;
		public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null) { cmd = extCmd; prms = parameters; this.room = room; }
		JsonObject IRequest.ToMessage(SmartFox sfs) => new JsonObject { ["t"] = "ext", ["cmd"] = cmd, ["p"] = Wire.Obj(prms), ["r"] = room?.Id ?? -1 };
	}

	public class LoginRequest : IRequest
	{
		readonly string user, pass, zone; readonly ISFSObject prms;
		public LoginRequest(string userName, string password = "", string zoneName = null, ISFSObject parameters = null) { user = userName; pass = password; zone = zoneName; prms = parameters; }
		JsonObject IRequest.ToMessage(SmartFox sfs) => new JsonObject { ["t"] = "login", ["zone"] = zone ?? sfs.Config?.Zone, ["user"] = user ?? "", ["pass"] = pass ?? "", ["p"] = Wire.Obj(prms) };
	}

	public class LogoutRequest : IRequest
	{
		JsonObject IRequest.ToMessage(SmartFox sfs) => new JsonObject { ["t"] = "logout" };
	}

	/// <summary>roomIdToLeave: -1 leaves nothing; null leaves the last joined room.</summary>
	public class JoinRoomRequest : IRequest
	{
		/// <summary>
		/// The library's JoinRoomRequest takes the room as an id, a name or a Room object; this
		/// stub accepts only an int id.
		/// </summary>
		readonly int id; readonly string pass; readonly int? leave; readonly bool spec;
		public JoinRoomRequest(int id, string pass = null, int? roomIdToLeave = null, bool asSpect = false) { this.id = id; this.pass = pass; leave = roomIdToLeave; spec = asSpect; }
		JsonObject IRequest.ToMessage(SmartFox sfs) => new JsonObject { ["t"] = "join", ["id"] = id, ["pass"] = pass ?? "", ["leave"] = leave ?? sfs.LastJoinedRoom?.Id ?? -1, ["spec"] = spec };
	}

	public class LeaveRoomRequest : IRequest
	{
		readonly Room room;
		public LeaveRoomRequest(Room theRoom = null) { room = theRoom; }
		JsonObject IRequest.ToMessage(SmartFox sfs) => new JsonObject { ["t"] = "leave", ["r"] = (room ?? sfs.LastJoinedRoom)?.Id ?? -1 };
	}

	public class PublicMessageRequest : IRequest
	{
		readonly string msg; readonly Room room;
		public PublicMessageRequest(string message, Room targetRoom = null) { msg = message; room = targetRoom; }
		JsonObject IRequest.ToMessage(SmartFox sfs) => new JsonObject { ["t"] = "pubmsg", ["msg"] = msg, ["r"] = (room ?? sfs.LastJoinedRoom)?.Id ?? -1 };
	}

	public class PrivateMessageRequest : IRequest
	{
		readonly string msg; readonly int to;
		public PrivateMessageRequest(string message, int recipientId) { msg = message; to = recipientId; }
		JsonObject IRequest.ToMessage(SmartFox sfs) => new JsonObject { ["t"] = "privmsg", ["msg"] = msg, ["to"] = to };
	}

	/// <summary>Built by the game but never sent (no CreateRoomRequest).</summary>
	public class RoomSettings
	{
		public string Name { get; set; }
		public string GroupId { get; set; } = "default";
		public bool IsGame { get; set; }
		public int MaxUsers { get; set; } = 10;
		public short MaxSpectators { get; set; }
		public int MaxVariables { get; set; } = 5;
		public RoomSettings(string name) { Name = name; }
	}
}
