using System;
using UnityEngine;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;

/// <summary>
/// Holds the connection to the game server. The sign-up server's address is a setting
/// (GAME_SERVER_HOST, GAME_SERVER_PORT), this machine and the server's default port unless set;
/// the game server's address comes with the sign-up answer.
/// </summary>
public class BQNetManager : BQSingleton<BQNetManager>
{
	public const string DEFAULT_SIGNUP_HOST = "127.0.0.1";
	public const int DEFAULT_SIGNUP_PORT = 9933;

	public SmartFox smartFox;

	public string strXimpayUrl = string.Empty;
	public string strEventNewsUrl = string.Empty;

	/// <summary>Seconds between pings while in a room (the server's inroom_idle_check_client_term).</summary>
	public float fPingInterval = 3f;

	private DateTime lastInRoomHeartbeat = DateTime.Now;

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	void Update()
	{
		if (smartFox != null)
			smartFox.ProcessEvents();
	}

	public ConfigData GetSignupConfigData()
	{
		string strHost = Environment.GetEnvironmentVariable("GAME_SERVER_HOST");
		string strPort = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		return GetLoginConfigData(string.IsNullOrEmpty(strHost) ? DEFAULT_SIGNUP_HOST : strHost,
			string.IsNullOrEmpty(strPort) ? DEFAULT_SIGNUP_PORT : int.Parse(strPort));
	}

	public ConfigData GetLoginConfigData(string strHost, int nPort)
	{
		ConfigData cfg = new ConfigData();
		cfg.Host = strHost;
		cfg.Port = nPort;
		return cfg;
	}

	/// <summary>Keeps the connection alive while in a room: a heartbeat every fPingInterval seconds.</summary>
	public void StartPing()
	{
		StopPing();
		lastInRoomHeartbeat = DateTime.Now;
		InvokeRepeating("Ping", fPingInterval, fPingInterval);
	}

	public void StopPing()
	{
		CancelInvoke("Ping");
	}

	void Ping()
	{
		if (smartFox != null && smartFox.IsConnected && smartFox.LastJoinedRoom != null)
			smartFox.Send(new ExtensionRequest(ServerStr.ERC_INROOM_HEARTBEAT, new SFSObject(), smartFox.LastJoinedRoom));
	}

	public void OnReceiveInRoomHeartbeat()
	{
		lastInRoomHeartbeat = DateTime.Now;
	}

	public DateTime GetLastInRoomHeartbeat()
	{
		return lastInRoomHeartbeat;
	}
}
