// Part of the stand-in for the game's multiplayer server: its pages over HTTP on this machine, the
// third-party payment pages (Lobby.cs), the uploaded profile photos (Mail.cs) and the event news page.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Server
{
	public partial class GameServer
	{
		TcpListener httpListener;
		/// <summary>The pages' address, http://127.0.0.1:port (a free port).</summary>
		public string HttpRoot { get; private set; }

		void StartHttp()
		{
			httpListener = new TcpListener(IPAddress.Loopback, 0);
			httpListener.Start();
			HttpRoot = "http://" + Host + ":" + ((IPEndPoint)httpListener.LocalEndpoint).Port;
			XimpayUrl = HttpRoot + "/ximpay/";
			EventNewsUrl = HttpRoot + "/event_news";
			new Thread(() =>
			{
				try { while (true) { TcpClient c = httpListener.AcceptTcpClient(); new Thread(() => ServeHttp(c)) { IsBackground = true }.Start(); } }
				catch (Exception) { }
			}) { IsBackground = true }.Start();
		}

		void ServeHttp(TcpClient c)
		{
			using (c)
				try
				{
					NetworkStream st = c.GetStream();
					var rd = new StreamReader(st, Encoding.ASCII);
					string[] req = (rd.ReadLine() ?? "").Split(' ');
					while (!string.IsNullOrEmpty(rd.ReadLine())) { }
					string target = req.Length > 1 ? req[1] : "/", path = target.Split('?')[0], query = target.Contains('?') ? target.Substring(target.IndexOf('?') + 1) : "";
					int status = 404;
					string type = "text/plain";
					byte[] body;
					lock (Sync)
					{
						if (path.StartsWith("/photo/"))
						{
							body = PhotoPage(path);
							if (body != null) { status = 200; type = "image/jpeg"; }
							Log("photo HTTP " + string.Join(" ", req.Take(2)) + " -> " + (body != null ? body.Length + " bytes" : "404"));
						}
						else if (path == "/event_news")
						{
							status = 200;
							type = "text/html; charset=utf-8";
							body = Encoding.UTF8.GetBytes("<html><body><h1>Event news</h1><p>No events at the moment.</p></body></html>");
							Log("event news HTTP " + string.Join(" ", req.Take(2)));
						}
						else
						{
							string prms = query.Split('&').Where(x => x.StartsWith("params=")).Select(x => WebUtility.UrlDecode(x.Substring(7))).FirstOrDefault() ?? "";
							status = PaymentPage(path, prms, out type, out string page);
							body = Encoding.UTF8.GetBytes(page);
							type += "; charset=utf-8";
						}
					}
					body ??= Encoding.ASCII.GetBytes("not found");
					st.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : status == 400 ? " Bad Request" : " Not Found") + "\r\nContent-Type: " + type
						+ "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
					if (req[0] != "HEAD") st.Write(body);
				}
				catch (Exception) { }
		}
	}
}
