/*
 * Queues HTTP requests on Server components and runs each queue one request at a time in a
 * coroutine, with a stall timeout and optional retry. Request and RequestDownload pick either the
 * shared instance, created lazily, or a new hidden instance kept in sServerList. They enqueue a
 * server_req and start reqCoroutine if none is recorded. reqCoroutine sends the head request,
 * either as a WWW form or as a UnityWebRequest GET, and removes it only after success or giving
 * up. When the queue is empty it unregisters the instance and destroys its GameObject. Parameter
 * strings carry an MD5 of their values plus a shared string.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// サーバー通信呼出し用
/// パラメータ連結時のパラメータ用不正対策
/// </summary>
public class Server : MonoBehaviour
{
	/// <summary>
	/// Appended to the concatenated parameter values before hashing in CreateParameter and
	/// WebParameterNoEncryptAdd; SetHash replaces it.
	/// </summary>
	static string sWebHash = "WEB_HASH_PLACEHOLDER";

	/// <summary>
	/// Seconds a request may go with no change in progress before it is abandoned; the counter
	/// resets whenever progress moves, so it is not a total deadline.
	/// </summary>
	private const float timeout_time = 30.0f;

	/// <summary>
	/// Shared instance used when singleton is true; cleared when its queue drains, so the next
	/// Request builds a fresh one.
	/// </summary>
	private static Server sInstance = null;
	/// <summary>
	/// Non-singleton instances, kept so requestNum can count their queues; each removes itself once
	/// its queue is empty.
	/// </summary>
	private static List<Server> sServerList = new List<Server>();

	/// <summary>
	/// Appended to the joined parameter values to build the "h" form field in reqCoroutine.
	/// </summary>
	static string sUseHash = string.Empty;

	/// <summary>
	/// リクエストデータ
	/// </summary>
	private struct server_req
	{
		public string url;
		public Hashtable hash;
		/// <summary>
		/// Called by OnEnd with procCode, both after success (before onSuccess) and when a failed
		/// request is given up.
		/// </summary>
		public Action<uint> end;
		public Action<WWW> onSuccess;
		public Action<WWW> inprogress;
		/// <summary>
		/// Coroutine run with the error text; reqCoroutine waits for it to finish before deciding
		/// whether to retry.
		/// </summary>
		public Func<string, IEnumerator> onFailed;
		public bool retry;
		public uint procCode;
		/// <summary>
		/// True selects the UnityWebRequest GET branch of reqCoroutine; false selects the WWW
		/// branch.
		/// </summary>
		public bool dlFlag;
		public Action<UnityEngine.Networking.UnityWebRequest> onSuccessUnityRequest;
	};

	/// <summary>
	/// The request being processed stays at the head until it finishes, so Count includes it.
	/// </summary>
	private Queue<server_req> mReqList;
	private Coroutine mReqC;

	void Awake()
	{
		// AddComponent runs Awake at once, so the queue exists before Request enqueues into it.
		mReqList = new Queue<server_req>();
		mReqC = null;

		// Keeps pending requests alive across scene loads.
		DontDestroyOnLoad( gameObject );
	}

	private IEnumerator reqCoroutine()
	{
		Api.isServerConnecting = true;

		while( true )
		{
			// Declared before the reload label, so consecutive failures of one request keep
			// counting across goto reload; a new request starts again at 0.
			int retryCount = 0;

			// Queue drained: unregister this instance and destroy it; Request then creates a new
			// object for later calls.
			if( mReqList.Count == 0 )
			{
				if( this == sInstance )
				{
					sInstance = null;
				}
				else
				{
					sServerList.Remove( this );
				}

				Destroy( gameObject );

				yield break;
			}

			// Peek rather than Dequeue so requestNum still counts the active request and a retry
			// can resend the same data.
			server_req sreq = mReqList.Peek();
			reload:

			Api.isServerConnecting = true;

			if( !sreq.dlFlag )
			{
				WWW www = null;

				// With parameters the request is a POST with fields "p" (encrypted) and "h"; with
				// none it is a plain GET of the url.
				if( sreq.hash.Count > 0 )
				{
					WWWForm form = new WWWForm();

					string p = CreateParameter( sreq.hash );

					form.AddField( "p", p );

					string str = string.Empty;

					// Values are joined in the Hashtable's enumeration order, the same order
					// CreateParameter uses on the unchanged table.
					foreach( DictionaryEntry entry in sreq.hash )
					{
						str += entry.Value.ToString();
					}

					form.AddField( "h", Util.GetMD5Hash( str + sUseHash ) );

					// Logs the unencrypted query only when Global.server_cd is Gl001.
					if( Global.server_cd == Elnotec.ServerCd.Gl001 )
					{
						Debug.Log( "Api Request : " + DirectParameterAdd( sreq.url, sreq.hash ) );
					}

					www = new WWW( sreq.url, form );
				}
				else
				{
					www = new WWW( sreq.url );
				}

				float stockV = 0.0f;
				float stockU = 0.0f;
				float stockCount = 0.0f;

				while( !www.isDone )
				{
					// Both progress values unchanged since the last frame adds to the stall
					// counter. Example: progress stuck at 0.4 for just over 30 seconds disposes
					// www and falls through as a failure with "Network error.".
					if( stockV == www.progress && stockU == www.uploadProgress )
					{
						stockCount += Time.deltaTime;
						if( stockCount > timeout_time )
						{
							www.Dispose();
							www = null;
							break;
						}
					}
					else
					{
						stockCount = 0.0f;
						stockV = www.progress;
						stockU = www.uploadProgress;

						if( sreq.inprogress != null ) { sreq.inprogress( www ); }
					}

					yield return null;
				}

				// Default text, kept when the request stalled out rather than reporting its own
				// error.
				string errmsg = "Network error.";

				if( www != null )
				{
					if( !string.IsNullOrEmpty( www.error ) )
					{
						errmsg = www.error;

						www.Dispose();
						www = null;
					}
				}

				if( www == null )
				{
					retryCount++;
					// Failures 1 to 4 run onFailed. The fifth in a row runs RetryConfirmation
					// instead and resets the count, so the sixth runs onFailed again.
					switch( retryCount )
					{
					case 5:
						retryCount = 0;
						yield return StartCoroutine( RetryConfirmation() );
						break;
					default:
						if( sreq.onFailed != null ) { yield return StartCoroutine( sreq.onFailed( errmsg ) ); }
						break;
					}

					// With retry set, the same request is sent again without leaving the queue;
					// otherwise end is called and the request is dropped.
					if( sreq.retry ) { goto reload; }

					OnEnd( sreq );
				}
				else
				{
					// end runs before onSuccess; www is disposed as soon as onSuccess returns, so
					// callbacks must read what they need during the call.
					OnEnd( sreq );

					if( sreq.onSuccess != null ) { sreq.onSuccess( www ); }

					www.Dispose();
					www = null;
				}

				mReqList.Dequeue();
			}
			else
			{
				// Download branch: always a GET of the url alone; it reports no progress callback.
				UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get( sreq.url );

				www.Send();

				float stockV = 0.0f;
				float stockU = 0.0f;
				float stockCount = 0.0f;

				while( !www.isDone )
				{
					if( stockV == www.downloadProgress && stockU == www.uploadProgress )
					{
						stockCount += Time.deltaTime;
						if( stockCount > timeout_time )
						{
							www.Dispose();
							www = null;
							break;
						}
					}
					else
					{
						stockCount = 0.0f;
						stockV = www.downloadProgress;
						stockU = www.uploadProgress;
					}

					yield return null;
				}

				string errmsg = "Network error.";

				if( www != null )
				{
					if( !string.IsNullOrEmpty( www.error ) )
					{
						errmsg = www.error;

						www.Dispose();
						www = null;
					}
				}

				if( www == null )
				{
					retryCount++;
					switch( retryCount )
					{
					case 5:
						retryCount = 0;
						yield return StartCoroutine( RetryConfirmation() );
						break;
					default:
						if( sreq.onFailed != null ) { yield return StartCoroutine( sreq.onFailed( errmsg ) ); }
						break;
					}

					if( sreq.retry ) { goto reload; }

					OnEnd( sreq );
				}
				else
				{
					OnEnd( sreq );

					if( sreq.onSuccessUnityRequest != null ) { sreq.onSuccessUnityRequest( www ); }

					www.Dispose();
					www = null;
				}

				mReqList.Dequeue();

				// After dequeuing, the loop goes back to check for the next request or for an
				// empty queue.
				continue;
			}
		}
	}

	/// <summary>
	/// Same queue loop as the download branch of reqCoroutine. Here the request lives in a using
	/// block, so it is disposed whenever a pass leaves the block, including by goto reload.
	/// </summary>
	private IEnumerator reqUnityRequestCoroutine()
	{
		while( true )
		{
			int retryCount = 0;

			if( mReqList.Count == 0 )
			{
				if( this == sInstance )
				{
					sInstance = null;
				}
				else
				{
					sServerList.Remove( this );
				}

				Destroy( gameObject );

				yield break;
			}

			server_req sreq = mReqList.Peek();
			reload:

			using( UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get( sreq.url ) )
			{
				www.Send();

				float stockV = 0.0f;
				float stockU = 0.0f;
				float stockCount = 0.0f;

				while( !www.isDone )
				{
					if( stockV == www.downloadProgress && stockU == www.uploadProgress )
					{
						stockCount += Time.deltaTime;
						if( stockCount > timeout_time )
						{
							break;
						}
					}
					else
					{
						stockCount = 0.0f;
						stockV = www.downloadProgress;
						stockU = www.uploadProgress;
					}

					yield return null;
				}

				string errmsg = "Network error.";

				if( www != null )
				{
					if( !string.IsNullOrEmpty( www.error ) )
					{
						errmsg = www.error;
					}
				}

				if( www == null )
				{
					retryCount++;
					switch( retryCount )
					{
					case 5:
						retryCount = 0;
						yield return StartCoroutine( RetryConfirmation() );
						break;
					default:
						if( sreq.onFailed != null ) { yield return StartCoroutine( sreq.onFailed( errmsg ) ); }
						break;
					}

					if( sreq.retry ) { goto reload; }

					OnEnd( sreq );
				}
				else
				{
					OnEnd( sreq );

					if( sreq.onSuccessUnityRequest != null ) { sreq.onSuccessUnityRequest( www ); }
				}

				mReqList.Dequeue();
			}
		}
	}

	/// <summary>
	/// Invokes end with the request's procCode when end is set.
	/// </summary>
	private static void OnEnd( server_req sreq )
	{
		if( sreq.end != null ) { sreq.end( sreq.procCode ); }
	}

	/// <summary>
	/// リクエスト登録
	/// </summary>
	/// <param name="url">url</param>
	/// <param name="hash">パラメータ</param>
	/// <param name="end">エンドコールバック</param>
	/// <param name="success">リクエスト成功時</param>
	/// <param name="failed">リクエスト失敗時</param>
	/// <param name="retry">リトライするか</param>
	public static void Request( string url
		, Hashtable hash
		, Action<uint> end
		, Action<WWW> success
		, Func<string, IEnumerator> failed
		, bool retry
		, uint procCode
		, bool singleton = true
		, string name = "" )
	{
		// Forwards with no progress callback.
		Request( url, hash, end, success, null, failed, retry, procCode, singleton, name );
	}

	/// <summary>
	/// リクエスト登録
	/// </summary>
	/// <param name="url">url</param>
	/// <param name="hash">パラメータ</param>
	/// <param name="end">エンドコールバック</param>
	/// <param name="success">リクエスト成功時</param>
	/// <param name="failed">リクエスト失敗時</param>
	/// <param name="retry">リトライするか</param>
	public static void Request( string url
		, Hashtable hash
		, Action<uint> end
		, Action<WWW> success
		, Action<WWW> inprogress
		, Func<string, IEnumerator> failed
		, bool retry
		, uint procCode
		, bool singleton = true
		, string name = "" )
	{
		Server inst = null;

		// Singleton requests share one queue and run strictly in order. Any other request gets its
		// own hidden object named "Server_" plus name and runs alongside the others.
		if( singleton )
		{
			if( null == sInstance )
			{
				GameObject obj = new GameObject( "Server" );
				sInstance = obj.AddComponent<Server>();
			}

			inst = sInstance;
		}
		else
		{
			GameObject obj = new GameObject( "Server_" + name );
			inst = obj.AddComponent<Server>();

			obj.hideFlags = HideFlags.HideInHierarchy;

			sServerList.Add( inst );
		}

		server_req sreq = new server_req
		{
			url = url,
			hash = ( hash != null ) ? hash : new Hashtable(),
			end = end,
			onSuccess = success,
			inprogress = inprogress,
			onFailed = failed,
			retry = retry,
			procCode = procCode,
			dlFlag = false,
		};

		inst.mReqList.Enqueue( sreq );

		// Starts the loop only if this instance has none recorded; otherwise the request waits
		// behind those already queued.
		if( inst.mReqC == null )
		{
			inst.mReqC = inst.StartCoroutine( inst.reqCoroutine() );
		}
	}

	/// <summary>
	/// Same instance selection as Request, but it queues a download request with no parameters.
	/// </summary>
	public static void RequestDownload( string url
		, Action<uint> end
		, Action<UnityEngine.Networking.UnityWebRequest> success
		, Action<WWW> inprogress
		, Func<string, IEnumerator> failed
		, bool retry
		, uint procCode
		, bool singleton = true
		, string name = "" )
	{
		Server inst = null;

		if( singleton )
		{
			if( null == sInstance )
			{
				GameObject obj = new GameObject( "Server" );
				sInstance = obj.AddComponent<Server>();
			}

			inst = sInstance;
		}
		else
		{
			GameObject obj = new GameObject( "Server_" + name );
			inst = obj.AddComponent<Server>();

			obj.hideFlags = HideFlags.HideInHierarchy;

			sServerList.Add( inst );
		}

		server_req sreq = new server_req
		{
			url = url,
			hash = new Hashtable(),
			end = end,
			onSuccessUnityRequest = success,
			inprogress = inprogress,
			onFailed = failed,
			retry = retry,
			procCode = procCode,
			dlFlag = true,
		};

		inst.mReqList.Enqueue( sreq );

		if( inst.mReqC == null )
		{
			inst.mReqC = inst.StartCoroutine( inst.reqCoroutine() );
		}
	}

	public static void SetHash( string hashStr ){ sWebHash = hashStr; }

	/// <summary>
	/// Counts queued requests, the in-progress heads included, on the shared instance and every
	/// listed instance.
	/// </summary>
	public static int requestNum
	{
		get
		{
			int instNum = ( null == sInstance ) ? 0 : sInstance.mReqList.Count;

			int listNum = 0;
			foreach( Server inst in sServerList )
			{
				listNum += inst.mReqList.Count;
			}

			return instNum + listNum;
		}
	}

	public static string WebParameterAdd( string path, Hashtable hash ){
		string p = CreateParameter( hash );
		string option = "?p=" + p;

		return path + option;
	}

	/// <summary>
	/// Joins key/value pairs with Util.ESCAPE_EQUALS and Util.ESCAPE_AND. It appends h as the MD5
	/// of all values plus sWebHash, then encrypts the whole string with Util.EncryptAES. Example:
	/// {a:1, b:2} gives a EQ 1 AND b EQ 2 AND h EQ MD5("12"+sWebHash) before encryption.
	/// </summary>
	private static string CreateParameter( Hashtable hash )
	{
		string opt = string.Empty;
		bool bFirst = true;
		string valueSum = string.Empty;

		foreach( DictionaryEntry entry in hash )
		{
			opt += ( bFirst ) ? string.Empty : Util.ESCAPE_AND;
			opt += entry.Key.ToString() + Util.ESCAPE_EQUALS + entry.Value.ToString();
			valueSum += entry.Value.ToString();
			bFirst = false;
		}

		// With an empty table no separator is added and only the h field is encrypted.
		opt += ( bFirst ) ? string.Empty : Util.ESCAPE_AND;
		opt += "h" + Util.ESCAPE_EQUALS + Util.GetMD5Hash( valueSum + sWebHash );

		return Util.EncryptAES( opt );
	}

	/// <summary>
	/// Plain query string with the same hash rule. Example: {id:5} gives
	/// path?id=5&amp;h=MD5("5"+sWebHash).
	/// </summary>
	public static string WebParameterNoEncryptAdd( string path, Hashtable hash ){
		string opt = string.Empty;
		bool bFirst = true;
		string valueSum = string.Empty;

		foreach( DictionaryEntry entry in hash )
		{
			opt += ( bFirst ) ? "?" : "&";
			opt += entry.Key.ToString() + "=" + entry.Value.ToString();
			valueSum += entry.Value.ToString();
			bFirst = false;
		}

		opt += ( bFirst ) ? string.Empty : "&";
		opt += "h=" + Util.GetMD5Hash( valueSum + sWebHash );

		return path + opt;
	}

	/// <summary>
	/// Waits one frame; reqCoroutine runs it on every fifth consecutive failure in place of
	/// onFailed.
	/// </summary>
	private IEnumerator RetryConfirmation()
	{
		yield return null;
	}

	/// <summary>
	/// Plain query with no hash or encryption; an empty table returns url unchanged.
	/// </summary>
	public static string DirectParameterAdd( string url, Hashtable hash )
	{
		string opt = string.Empty;
		bool bFirst = true;

		foreach( DictionaryEntry entry in hash )
		{
			opt += ( bFirst ) ? "?" : "&";
			opt += entry.Key.ToString() + "=" + entry.Value.ToString();
			bFirst = false;
		}

		return url + opt;
	}
}
