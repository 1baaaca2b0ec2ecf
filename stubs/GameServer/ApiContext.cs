// Stand-in for the game server (not the real server): what an endpoint handler gets (the request, the
// state, the data, the time) and the table of endpoints (URL path -> handler). New endpoints are added by a
// static Register method in a file under Endpoints/ and one line in StandInServer.RegisterEndpoints.
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// Computes the result (normally a Dictionary) of one request, or throws ApiException.
	/// </summary>
	internal delegate object ApiHandler(ApiContext ctx);

	internal sealed class ApiContext
	{
		public string Api { get; private set; }
		public RequestParams Params { get; private set; }
		public StateStore Store { get; private set; }
		public StateFile State { get { return Store.State; } }
		public GameData Data { get; private set; }
		public DownloadCatalog Files { get; private set; }
		public DateTime Now { get; private set; }
		public string BaseUrl { get; private set; }
		/// <summary>The requesting user; set before the handler runs when the endpoint needs one.</summary>
		public UserState User { get; set; }

		public ApiContext(string api, RequestParams request, StateStore store, GameData data, DownloadCatalog files, DateTime now, string baseUrl)
		{
			Api = api;
			Params = request;
			Store = store;
			Data = data;
			Files = files;
			Now = now;
			BaseUrl = baseUrl;
		}

		/// <summary>userID as the client sent it (0 before registration).</summary>
		public uint UserId
		{
			get { return Params.GetUInt("userID"); }
		}

		public static ApiException Refuse(int code, string message)
		{
			return new ApiException(code, "Error", message);
		}
	}

	internal sealed class Endpoint
	{
		public ApiHandler Handler;
		/// <summary>When true the request must name a registered user with its login hash (ulh).</summary>
		public bool NeedsUser;
	}

	internal sealed class EndpointTable
	{
		private readonly Dictionary<string, Endpoint> m_Map = new Dictionary<string, Endpoint>(StringComparer.Ordinal);

		public void Add(string api, ApiHandler handler, bool needsUser = true)
		{
			Endpoint endpoint = new Endpoint();
			endpoint.Handler = handler;
			endpoint.NeedsUser = needsUser;
			m_Map[api] = endpoint;
		}

		public Endpoint Find(string api)
		{
			Endpoint endpoint;
			return m_Map.TryGetValue(api, out endpoint) ? endpoint : null;
		}

		public IEnumerable<string> Names
		{
			get { return m_Map.Keys; }
		}
	}
}
