// Stand-in for the game's server (not rebuilt): a plain HTTP server on 127.0.0.1 that the client
// reaches through its proxy setting (http_proxy). Each request file the client sends is answered
// in the envelope the client reads (versions, login and maintenance flags, error, result), with
// Content-Type exactly application/json. A post to the present server's host goes to its stand-in
// (PresentServer.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
	public class Server
	{
		readonly TcpListener listener;
		readonly Game game;
		Thread thread;

		public Server(int port, Game game)
		{
			this.game = game;
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		public void Start()
		{
			listener.Start();
			thread = new Thread(Accept) { IsBackground = true };
			thread.Start();
		}

		public void Stop() { listener.Stop(); }

		public static int Main(string[] args)
		{
			int port = 8080;
			string state = "server-state.json";
			for(int i = 0; i < args.Length; i++)
			{
				if(args[i] == "--port"){ port = int.Parse(args[++i]); }
				else if(args[i] == "--state"){ state = args[++i]; }
				else { Console.Error.WriteLine("usage: GameServer [--port N] [--state FILE]"); return 2; }
			}
			Server server = new Server(port, new Game(Path.GetFullPath(state)));
			server.Start();
			Console.WriteLine("game server stand-in on 127.0.0.1:" + server.Port + " (state " + state + ")");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		void Accept()
		{
			while(true)
			{
				TcpClient client;
				try { client = listener.AcceptTcpClient(); }
				catch(SocketException) { return; }
				catch(ObjectDisposedException) { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(client));
			}
		}

		void Serve(TcpClient client)
		{
			using(client)
			using(NetworkStream stream = client.GetStream())
			{
				try
				{
					string requestLine = ReadLine(stream);
					if(string.IsNullOrEmpty(requestLine)){ return; }
					var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					for(string h = ReadLine(stream); !string.IsNullOrEmpty(h); h = ReadLine(stream))
					{
						int colon = h.IndexOf(':');
						if(colon > 0){ headers[h.Substring(0, colon).Trim()] = h.Substring(colon + 1).Trim(); }
					}
					string length;
					byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
					for(int read = 0; read < body.Length;)
					{
						int n = stream.Read(body, read, body.Length - read);
						if(n <= 0){ break; }
						read += n;
					}
					string[] parts = requestLine.Split(' ');
					string host;
					Uri uri = new Uri(new Uri("http://" + (headers.TryGetValue("Host", out host) ? host : "localhost") + "/"), parts[1]);
					string contentType;
					headers.TryGetValue("Content-Type", out contentType);
					Reply reply = Handle(uri, contentType, body);
					Write(stream, reply);
					Console.WriteLine(parts[0] + " " + uri.AbsolutePath + " -> " + reply.status);
				}
				catch(Exception e)
				{
					Console.Error.WriteLine(e);
					Write(stream, new Reply(500, "text/plain", e.Message));
				}
			}
		}

		Reply Handle(Uri uri, string contentType, byte[] body)
		{
			string path = uri.AbsolutePath.Trim('/');
			if(uri.Host == Game.GachaAssetHost || path.StartsWith("asset2/"))
			{
				string name = path.Substring(path.LastIndexOf('/') + 1);
				byte[] file = uri.Host == Game.GachaAssetHost ? game.GachaAsset(name) : game.Asset(name);
				return file == null ? new Reply(404, "text/plain", "no such file: " + path) : new Reply(200, "application/octet-stream", file);
			}
			JsonData json = null;
			var form = new Dictionary<string, string>();
			string text = Encoding.UTF8.GetString(body);
			if(contentType != null && contentType.StartsWith("application/json")){ json = JsonMapper.ToObject(text); }
			else { ParseQuery(text, form); }
			ParseQuery(uri.Query.TrimStart('?'), form);
			if(uri.Host == Game.PresentHost){ return new Reply(200, "text/plain", game.Present(form)); }

			JsonData envelope = new JsonData();
			envelope["server_app_version"] = game.DataVersion;
			envelope["client_app_version"] = game.Setting("client_app_version", 1);
			envelope["maintenance"] = game.Setting("maintenance", 0);
			if((int)envelope["maintenance"] > 0)
			{
				// In maintenance nothing is done: the client stops the request and saves nothing.
				envelope["maintenance_message"] = game.Setting("maintenance_message", "");
				envelope["login"] = 0;
				envelope["error"] = null;
				envelope["result"] = new JsonData();
				envelope["result"]["maintenance"] = 1;
				return new Reply(200, "application/json", envelope.ToJson());
			}
			Game.Answer answer = game.Handle(path, form, json);
			if(answer == null){ return new Reply(404, "text/plain", "no such request: " + path); }

			envelope["login"] = answer.login;
			if(answer.errorNo != 0)
			{
				JsonData error = new JsonData();
				error["no"] = answer.errorNo;
				error["message"] = answer.errorMessage;
				envelope["error"] = error;
			}
			else
			{
				envelope["error"] = null;
			}
			envelope["result"] = answer.result;
			return new Reply(200, "application/json", envelope.ToJson());
		}

		static void ParseQuery(string query, Dictionary<string, string> into)
		{
			foreach(string pair in query.Split('&'))
			{
				if(pair.Length == 0){ continue; }
				int eq = pair.IndexOf('=');
				string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
				into[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
			}
		}

		static string ReadLine(Stream s)
		{
			var bytes = new List<byte>();
			for(int b = s.ReadByte(); b >= 0 && b != '\n'; b = s.ReadByte())
			{
				if(b != '\r'){ bytes.Add((byte)b); }
			}
			return Encoding.UTF8.GetString(bytes.ToArray());
		}

		static void Write(Stream s, Reply reply)
		{
			byte[] body = reply.body;
			string head = "HTTP/1.1 " + reply.status + " " + (reply.status == 200 ? "OK" : "Error") + "\r\n" +
				"Content-Type: " + reply.contentType + "\r\n" +
				"Content-Length: " + body.Length + "\r\n" +
				"Connection: close\r\n\r\n";
			byte[] h = Encoding.ASCII.GetBytes(head);
			s.Write(h, 0, h.Length);
			s.Write(body, 0, body.Length);
		}

		class Reply
		{
			public readonly int status;
			public readonly string contentType;
			public readonly byte[] body;
			public Reply(int status, string contentType, byte[] body) { this.status = status; this.contentType = contentType; this.body = body; }
			public Reply(int status, string contentType, string body) : this(status, contentType, Encoding.UTF8.GetBytes(body)) { }
		}
	}
}
