// Stand-in for the game's server: answers each request path with the JSON file of that path under its data folder, or with a plain success reply (the request's own fields echoed in both).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// The server itself; a test starts it in-process on a free port.
	/// </summary>
	public static class Server
	{
		public const int DefaultPort = 47598;

		// WWWData.STATE.STATE_SUCCESS
		public const string SuccessReply = "{\"_result\":1}";

		private static HttpListener _listener;
		private static Thread _thread;
		private static string _dataFolder;
		private static readonly object _lock = new object();

		public static int Port { get; private set; }

		// data/ beside the program (also copied beside a test that references this project).
		public static string DefaultDataFolder
		{
			get { return Path.Combine(AppContext.BaseDirectory, "data"); }
		}

		public static void Start(int port, string dataFolder)
		{
			lock (_lock)
			{
				StopListener();

				_dataFolder = Path.GetFullPath(dataFolder);
				Port = port;
				_listener = new HttpListener();
				_listener.Prefixes.Add("http://localhost:" + port + "/");
				_listener.Start();

				HttpListener listener = _listener;
				_thread = new Thread(() => Listen(listener));
				_thread.IsBackground = true;
				_thread.Start();
			}
		}

		public static void Stop()
		{
			lock (_lock)
			{
				StopListener();
			}
		}

		private static void StopListener()
		{
			if (_listener == null)
				return;

			_listener.Close();
			_thread.Join();
			_listener = null;
			_thread = null;
		}

		/// <summary>
		/// A free port on localhost, for a test's own server.
		/// </summary>
		public static int FindFreePort()
		{
			System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private static void Listen(HttpListener listener)
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					// Stop closed the listener.
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is IOException || e is InvalidOperationException)
				{
					// The client went away, or Stop closed the listener (which ends the reply), before the reply was written.
				}
			}
		}

		// The request's own fields that the reply lacks go back in it, as the game's server echoes
		// the ids and steps it was asked for (a request that walks steps reads them from the reply).
		private static string Echo(string reply, string body)
		{
			JsonObject request;
			JsonObject answer;
			try
			{
				request = JsonNode.Parse(body) as JsonObject;
				answer = JsonNode.Parse(reply) as JsonObject;
			}
			catch (JsonException)
			{
				return reply;
			}
			if (request == null || answer == null)
				return reply;

			foreach (KeyValuePair<string, JsonNode> field in request)
			{
				if (!answer.ContainsKey(field.Key))
					answer[field.Key] = field.Value == null ? null : field.Value.DeepClone();
			}
			return answer.ToJsonString();
		}

		private static void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			string body;
			using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			Console.WriteLine(context.Request.HttpMethod + " " + path + (body.Length > 0 ? " " + body : ""));

			string reply = SuccessReply;
			string relative = path.Trim('/');
			if (relative.Length > 0)
			{
				string file = Path.Combine(_dataFolder, relative + ".json");
				if (File.Exists(file))
					reply = File.ReadAllText(file);
			}
			reply = Echo(reply, body);

			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			try
			{
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception e)
			{
				// The client went away before the reply.
				Console.WriteLine("reply failed: " + e.Message);
			}
		}
	}

	/// <summary>
	/// GameServer [port] [dataFolder]
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : Server.DefaultPort;
			string dataFolder = args.Length > 1 ? args[1] : Server.DefaultDataFolder;

			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				quit.Set();
			};
			AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
			{
				Server.Stop();
				quit.Set();
			};

			Server.Start(port, dataFolder);
			Console.WriteLine("GameServer listening on localhost:" + port + ", data " + Path.GetFullPath(dataFolder));

			quit.WaitOne();
			Server.Stop();
			Console.WriteLine("GameServer stopped");
			return 0;
		}
	}
}
