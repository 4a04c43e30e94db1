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

	/// <summary>A text of the language in use, filled in where it has places.</summary>
	public static string Text(string key, params object[] args)
	{
		string text = SmartLocalization.LanguageManager.Instance.GetTextValue(key);
		return args.Length == 0 ? text : string.Format(text, args);
	}

	public static bool InLobby() { return UIMainLobbyView.active != null && UIMainLobbyView.active.isActiveAndEnabled; }

	/// <summary>Signs up and logs in as a new guest and waits for the lobby.</summary>
	public TestGame GuestInLobby()
	{
		Start("wait 1", "tap UILoginView.OnGuestLoginBtn");
		if (!WaitFor(InLobby))
			throw new Exception("no lobby:\n" + Screen + Output);
		return this;
	}

	/// <summary>Logs in as the Facebook user of that id and waits for the lobby.</summary>
	public TestGame FacebookInLobby(string fbId = "777001")
	{
		Environment.SetEnvironmentVariable("FB_USER_ID", fbId);
		Start("wait 1", "tap UILoginView.OnFacebookLoginBtn");
		if (!WaitFor(InLobby))
			throw new Exception("no lobby:\n" + Screen + Output);
		return this;
	}

	/// <summary>The server's table pauses run ten times faster, as the Player's clock does.</summary>
	public Server.GameServer FastTables()
	{
		Server.GameServer s = Server;
		s.StandByMs = 300; s.BlindMs = 150; s.DealMs = 150; s.DealPerPlayerMs = 30; s.LastDealMs = 150; s.GatherMs = 120; s.RoundEndMs = 70;
		s.OpenHandsMs = 200; s.OpenPerHandMs = 120; s.OpenPerPotMs = 300; s.BotActMs = 80; s.HeartbeatMs = 300;
		s.TurnNormalMs = s.TurnFastMs = 2000; s.TurnGraceMs = 100; s.ConfirmGraceMs = 150;
		return s;
	}

	/// <summary>A new guest in the lobby with no tutorial, its entry popups closed with the back key.</summary>
	public TestGame GuestPastPopups()
	{
		PlayerPrefs.SetInt("TutorialSkipped", 1);
		GuestInLobby().Run("wait 1.5");
		while (WaitFor(() => UnityEngine.Object.FindObjectsOfType<UIBasePop>().Length > 0, 1.5f)) Run("back");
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
