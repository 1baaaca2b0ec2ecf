// Stand-in for the game server (not the real server): an HttpListener on 127.0.0.1 that answers the
// client's API requests (POST <base>/<endpoint>, e.g. /common/userLogin) from its own state and the data
// files, and serves the download files (GET <base>/dl/<path>). State is kept in memory and saved to
// <stateDir>/server_state.json after every request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public sealed class StandInServer : IDisposable
	{
		private readonly string m_StateDir;
		private readonly int m_RequestedPort;
		private readonly EndpointTable m_Endpoints = new EndpointTable();

		private HttpListener m_Listener;
		private Thread m_Thread;
		private volatile bool m_Running;
		private StateStore m_Store;
		private GameData m_Data;
		private DownloadCatalog m_Files;
		private int m_Port;

		/// <summary>
		/// stateDir: folder of server_state.json (created if missing). port: 0 picks a free port.
		/// </summary>
		public StandInServer(string stateDir, int port = 0)
		{
			m_StateDir = stateDir;
			m_RequestedPort = port;
			RegisterEndpoints(m_Endpoints);
		}

		/// <summary>"http://127.0.0.1:PORT", known after Start.</summary>
		public string BaseUrl
		{
			get { return "http://127.0.0.1:" + m_Port.ToString(System.Globalization.CultureInfo.InvariantCulture); }
		}

		/// <summary>
		/// Every endpoint of the stand-in. Further groups (gacha, present, story, battle...) add a file under
		/// Endpoints/ with a Register method and a line here.
		/// </summary>
		private static void RegisterEndpoints(EndpointTable table)
		{
			CommonEndpoints.Register(table);
			DownloadEndpoints.Register(table);
			MainEndpoints.Register(table);
			TutorialEndpoints.Register(table);
			HomeEndpoints.Register(table);
			PresentEndpoints.Register(table);
			MissionEndpoints.Register(table);
			CardEndpoints.Register(table);
			SkinshipEndpoints.Register(table);
			OptionEndpoints.Register(table);
			FriendEndpoints.Register(table);
			MigrationEndpoints.Register(table);
			StoryEndpoints.Register(table);
			CorrelationEndpoints.Register(table);
			GachaEndpoints.Register(table);
			ShopEndpoints.Register(table);
			RecoveryEndpoints.Register(table);
			BattleEndpoints.Register(table);
			PvpEndpoints.Register(table);
			RaidEndpoints.Register(table);
			UnionBattleEndpoints.Register(table);
		}

		public void Start()
		{
			if (m_Running)
			{
				return;
			}
			Directory.CreateDirectory(m_StateDir);
			string dataRoot = FindDataRoot();
			m_Data = GameData.Load(dataRoot);
			m_Files = DownloadCatalog.Load(m_Data.FilesDir);
			m_Store = new StateStore(m_StateDir);
			lock (m_Store.Lock)
			{
				m_Store.Load();
				Rules.NormalizeState(m_Store.State, m_Data, DateTime.Now);
				m_Store.Save();
			}

			m_Listener = StartListener(m_RequestedPort, out m_Port);
			m_Running = true;
			m_Thread = new Thread(ListenLoop);
			m_Thread.IsBackground = true;
			m_Thread.Name = "GameServer stand-in";
			m_Thread.Start();
		}

		public void Dispose()
		{
			if (!m_Running)
			{
				return;
			}
			m_Running = false;
			try
			{
				m_Listener.Stop();
				m_Listener.Close();
			}
			catch (Exception)
			{
			}
			if (m_Thread != null && m_Thread != Thread.CurrentThread)
			{
				m_Thread.Join(2000);
			}
			lock (m_Store.Lock)
			{
				m_Store.Save();
			}
		}

		//=====================================================================
		// Start-up
		//=====================================================================

		/// <summary>
		/// data/ next to this assembly (copied there by the build), else the source folder found by walking
		/// up from the working directory.
		/// </summary>
		private static string FindDataRoot()
		{
			List<string> candidates = new List<string>();
			string assemblyDir = Path.GetDirectoryName(typeof(StandInServer).Assembly.Location);
			if (!string.IsNullOrEmpty(assemblyDir))
			{
				candidates.Add(Path.Combine(assemblyDir, "data"));
			}
			candidates.Add(Path.Combine(AppContext.BaseDirectory, "data"));
			DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory());
			while (dir != null)
			{
				candidates.Add(Path.Combine(dir.FullName, "stubs", "GameServer", "data"));
				dir = dir.Parent;
			}
			foreach (string candidate in candidates)
			{
				if (Directory.Exists(Path.Combine(candidate, "files")) && Directory.Exists(Path.Combine(candidate, "server")))
				{
					return candidate;
				}
			}
			throw new DirectoryNotFoundException("GameServer stand-in: data folder not found (looked next to GameServer.dll and under stubs/GameServer/data).");
		}

		private static HttpListener StartListener(int requestedPort, out int port)
		{
			Exception last = null;
			for (int attempt = 0; attempt < 10; attempt++)
			{
				port = requestedPort > 0 ? requestedPort : FreePort();
				HttpListener listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + port.ToString(System.Globalization.CultureInfo.InvariantCulture) + "/");
				try
				{
					listener.Start();
					return listener;
				}
				catch (HttpListenerException e)
				{
					last = e;
					listener.Close();
					if (requestedPort > 0)
					{
						break;
					}
				}
			}
			throw new InvalidOperationException("GameServer stand-in: could not listen on 127.0.0.1", last);
		}

		private static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private void ListenLoop()
		{
			while (m_Running)
			{
				HttpListenerContext context;
				try
				{
					context = m_Listener.GetContext();
				}
				catch (Exception)
				{
					if (!m_Running)
					{
						return;
					}
					continue;
				}
				ThreadPool.QueueUserWorkItem(_ => Handle(context));
			}
		}

		//=====================================================================
		// Requests
		//=====================================================================

		private void Handle(HttpListenerContext context)
		{
			try
			{
				string path = context.Request.Url.AbsolutePath.Trim('/');
				if (context.Request.HttpMethod == "GET")
				{
					ServeFile(context, Uri.UnescapeDataString(path));
				}
				else if (context.Request.HttpMethod == "POST")
				{
					byte[] body;
					using (MemoryStream buffer = new MemoryStream())
					{
						context.Request.InputStream.CopyTo(buffer);
						body = buffer.ToArray();
					}
					string json = HandleApi(path, context.Request.ContentType, body);
					Reply(context, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
				}
				else
				{
					Reply(context, 405, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("method not allowed"));
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer stand-in: " + e);
				try
				{
					Reply(context, 500, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("server error"));
				}
				catch (Exception)
				{
				}
			}
		}

		private static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
		{
			HttpListenerResponse response = context.Response;
			response.StatusCode = status;
			response.ContentType = contentType;
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.OutputStream.Close();
		}

		private void ServeFile(HttpListenerContext context, string path)
		{
			byte[] image = WebImages.Find(path);
			if (image != null)
			{
				Reply(context, 200, "image/png", image);
				return;
			}
			string prefix = DownloadCatalog.URL_PATH + "/";
			byte[] bytes = path.StartsWith(prefix, StringComparison.Ordinal) ? m_Files.GetEncrypted(path.Substring(prefix.Length)) : null;
			if (bytes == null)
			{
				Reply(context, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("not found: " + path));
				return;
			}
			Reply(context, 200, "application/octet-stream", bytes);
		}

		/// <summary>
		/// One API request: decode, check, run the endpoint under the state lock, wrap in the envelope.
		/// Always an envelope (HTTP 200), errors included.
		/// </summary>
		private string HandleApi(string api, string contentType, byte[] body)
		{
			DateTime now = DateTime.Now;
			lock (m_Store.Lock)
			{
				StateFile state = m_Store.State;
				object result;
				int code = 0;
				bool maintenance = false;
				try
				{
					RequestParams request = Protocol.Decode(Protocol.ParseForm(contentType, body));
					if (state.Maintenance.On)
					{
						maintenance = true;
						result = Protocol.MaintenanceResult(state.Maintenance);
					}
					else
					{
						result = RunEndpoint(api, request, now);
					}
				}
				catch (ApiException e)
				{
					code = e.Code;
					result = Protocol.ErrorResult(e);
				}
				catch (Exception e)
				{
					// A fault of the stand-in itself: answered as an error popup, not as a failed transfer
					// (which the client would resend forever).
					Console.Error.WriteLine("GameServer stand-in: " + api + ": " + e);
					ApiException error = new ApiException(ApiException.SERVER_ERROR, "Server error", "The server could not handle this request (" + api + ").");
					code = error.Code;
					result = Protocol.ErrorResult(error);
				}
				try
				{
					m_Store.Save();
				}
				catch (IOException e)
				{
					Console.Error.WriteLine("GameServer stand-in: state not saved: " + e.Message);
				}
				return Json.Serialize(Protocol.Envelope(code, maintenance, false, now, m_Files.MasterVersion, result));
			}
		}

		private object RunEndpoint(string api, RequestParams request, DateTime now)
		{
			Endpoint endpoint = m_Endpoints.Find(api);
			if (endpoint == null)
			{
				throw new ApiException(ApiException.UNKNOWN_API, "Not available",
					"This function is not available on this server (" + api + ").");
			}
			ApiContext ctx = new ApiContext(api, request, m_Store, m_Data, m_Files, now, BaseUrl);
			UserState user = m_Store.FindUser(ctx.UserId);
			if (user != null && user.Npc)
			{
				user = null;
			}
			bool hashMatches = user != null && string.Equals(request.GetString("ulh"), user.LoginHash, StringComparison.Ordinal);
			if (endpoint.NeedsUser)
			{
				if (user == null)
				{
					throw new ApiException(ApiException.LOGIN_DATA_ERROR, "Login error",
						"This player is not registered on the server.\nReturning to the title screen.");
				}
				if (!hashMatches)
				{
					throw new ApiException(ApiException.LOGIN_DATA_ERROR, "Login error",
						"The login data does not match.\nReturning to the title screen.");
				}
			}
			// Endpoints open to anyone still see the player when the request proves who it is.
			ctx.User = hashMatches ? user : null;
			object result = endpoint.Handler(ctx) ?? new Dictionary<string, object>();
			// What the player did counts for the missions (battles won, gacha drawn, stories read...).
			MissionEndpoints.CountAction(ctx, result);
			return result;
		}
	}
}
