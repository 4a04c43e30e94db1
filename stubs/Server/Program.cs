// Stand-in for the game's multiplayer server: the program (`dotnet run --project stubs/Server [port]`, 127.0.0.1).
using System;
using System.Threading;

namespace Server
{
	static class Program
	{
		static void Main(string[] args)
		{
			var server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : GameServer.DefaultPort);
			server.LatestVersion = Environment.GetEnvironmentVariable("SERVER_LATEST_VERSION") ?? server.LatestVersion;
			server.LowestVersion = Environment.GetEnvironmentVariable("SERVER_LOWEST_VERSION") ?? server.LowestVersion;
			server.Start();
			Console.WriteLine("[server] listening on " + GameServer.Host + ":" + server.Port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
