// The game as the Player runs it, for the tests: the scene table, the Player's shell (tap, type,
// back, wait, show) and the stand-in server on a free loopback port, each test in its own data
// folder.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public sealed class TestGame : IDisposable
{
	public readonly Server.GameServer Server;
	public readonly StringWriter Output = new StringWriter();
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public Shell Shell;

	static readonly string[] settings = { "GAME_PREFS", "GAME_PERMISSION", "FB_USER_ID", "FB_USER_NAME", "FB_FRIENDS", "GAME_GALLERY_IMAGE", "GAME_LANGUAGE" };

	public TestGame(bool startServer = true)
	{
		foreach (string s in settings) Environment.SetEnvironmentVariable(s, null);
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Environment.SetEnvironmentVariable("GAME_DEVICE_ID", Guid.NewGuid().ToString("N"));
		Server = new Server.GameServer(startServer ? 0 : FreePort());
		if (startServer) Server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", Server.Port.ToString());
	}

	static int FreePort()
	{
		var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>Starts the Player (ten times faster than real time) and runs the commands.</summary>
	public TestGame Start(params string[] commands)
	{
		Facebook.Unity.FB.LogOut();
		Shell = new Shell(Output, 10);
		Shell.Start();
		return Run(commands);
	}

	public TestGame Run(params string[] commands)
	{
		foreach (string c in commands) Shell.Execute(c);
		return this;
	}

	public string Screen { get { return Player.Screen(); } }

	/// <summary>Runs frames until the condition holds; false when it doesn't within the seconds given.</summary>
	public bool WaitFor(Func<bool> condition, float seconds = 20)
	{
		for (float t = 0; t < seconds; t += 0.1f)
		{
			if (condition()) return true;
			Shell.Wait(0.1f);
		}
		return condition();
	}

	public bool Shows(string text) { return Screen.Contains(text); }

	/// <summary>Signs up and logs in as a new guest and waits for the lobby.</summary>
	public TestGame GuestInLobby()
	{
		Start("wait 1", "tap UILoginView.OnGuestLoginBtn");
		if (!WaitFor(() => UIMainLobbyView.active != null && UIMainLobbyView.active.isActiveAndEnabled))
			throw new Exception("no lobby:\n" + Screen + Output);
		return this;
	}

	public Server.Account Account { get { lock (Server.Sync) return Server.Accounts.Values.First(a => !a.ServerOwned); } }

	public void Dispose()
	{
		Player.Reset();
		Server.Stop();
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}
}
