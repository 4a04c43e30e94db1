// Stand-in for the SmartFoxServer 2X C# client library: user and room variables (Sfs2X.Entities.Variables).
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Variables
{
	/// <summary>
	/// User and room variables pair a name with a value, and the constructor derives the type from
	/// that value. Any value outside the listed kinds, a long for example, is typed NULL, so IsNull
	/// returns true for it.
	/// </summary>
	public enum VariableType { NULL, BOOL, INT, DOUBLE, STRING, SFS_OBJECT, SFS_ARRAY }

	public interface UserVariable
	{
		string Name { get; }
		VariableType Type { get; }
		object Value { get; }
		bool IsNull();
		bool GetBoolValue();
		int GetIntValue();
		double GetDoubleValue();
		string GetStringValue();
		ISFSObject GetSFSObjectValue();
		ISFSArray GetSFSArrayValue();
	}

	public interface RoomVariable : UserVariable { }

	public class SFSUserVariable : UserVariable
	{
		public string Name { get; }
		public VariableType Type { get; }
		public object Value { get; }

		/// <summary>The type follows the value: bool, int, double, string, ISFSObject, ISFSArray or null.</summary>
		public SFSUserVariable(string name, object val)
		{
			Name = name;
			Value = val;
			Type = val switch
			{
				bool => VariableType.BOOL,
				int => VariableType.INT,
				double => VariableType.DOUBLE,
				string => VariableType.STRING,
				ISFSObject => VariableType.SFS_OBJECT,
				ISFSArray => VariableType.SFS_ARRAY,
				_ => VariableType.NULL,
			};
		}

		public bool IsNull() => Type == VariableType.NULL;
		public bool GetBoolValue() => Conv.To<bool>(Value);
		public int GetIntValue() => Conv.To<int>(Value);
		public double GetDoubleValue() => Conv.To<double>(Value);
		public string GetStringValue() => Conv.To<string>(Value);
		public ISFSObject GetSFSObjectValue() => (ISFSObject)Value;
		public ISFSArray GetSFSArrayValue() => (ISFSArray)Value;
		public override string ToString() => "[" + Type + "] " + Name + ": " + Value;
	}

	public class SFSRoomVariable : SFSUserVariable, RoomVariable
	{
		public SFSRoomVariable(string name, object val) : base(name, val) { }
	}
}
