/*
 * Wraps Android native calls through AndroidJavaObject and AndroidJavaClass for three jobs: GCM
 * registration to get a device push token, posting that token to the server, and scheduling or
 * cancelling local notifications. Awake starts a GCM registration each time it runs. OnEnable
 * starts a coroutine that polls for the registration id every five seconds until it is non-empty.
 * SendPushRegistPushToken waits up to ten seconds for that token before posting it with the user
 * id and device code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// @file NativeAttachManager.cs
/// ＠brief プラットフォーム依存コードをまとめるスクリプト
///
public class NativeAttachManager : SingletonMonoBehaviour<NativeAttachManager>
{
	///--------------------------------------------------------------------------------
	#region typedef

	// Push
	const uint PUSH_REMOTE_REGIST	= 0x00000001;
	const uint PUSH_LOGIN			= 0x00000002;
	const uint PUSH_PRESEND			= 0x00000003;
	#endregion

	///--------------------------------------------------------------------------------
	#region private member
	private static AndroidJavaObject	m_gcmManager = null;
	/// <summary>
	/// Stays empty until a registration id is read, and both token coroutines treat empty as not
	/// yet available.
	/// </summary>
	private string						m_DeviceToken = string.Empty;
	#endregion


	///--------------------------------------------------------------------------------
	#region property

	private static string SENDER_ID { get { return	"YOUR_GCM_SENDER_ID"; } }
	#endregion

	///--------------------------------------------------------------------------------
	#region Unityでは個別に定義が必要な関数

	/*
	 * Awake
	 * アプリケーション開始前に必要なものを初期化するところ
	 */
	void Awake()
	{
		// 初回起動か
		bool isFirstInstance = SingletonMonoBehaviour<NativeAttachManager>.isInstance;

		// Awake
		base.Awake();

		// 初回起動なら実行して良い
		if ( isFirstInstance == false && SingletonMonoBehaviour<NativeAttachManager>.isInstance == true )
		{
			DontDestroyOnLoad( this );
		}
		// This sits outside the first-instance check, so every Awake creates a new GcmManager and
		// calls regist, replacing the static m_gcmManager.
		RunRegistGcm();
	}

	/*
	 * Start
	 */
	void Start()
	{
	}

	/*
	 * Update
	 * // Update...
	 */
	void Update()
	{
	}

	/*
	 * OnEnable
	 * // OnEnableになったら...
	 */
	void OnEnable()
	{
		// Each time the component is enabled, another polling coroutine starts.
		StartCoroutine( SendTokenProc() );
	}

	/*
	 * OnDisable
	 * // OnDisableになったら...
	 */
	void OnDisable()
	{
	}
	#endregion

	///--------------------------------------------------------------------------------
	#region Push
	#region property
	public string	DeviceToken	{ get{ return m_DeviceToken; } }
	#endregion
	
	/*
	 * プッシュ通知の登録が成功したときに呼ばれるメソッド
	 * @param device_token	取得したデバイストークン
	 * @return	なし
	 */
	private void AndroidRemoteRegistrationSucceeded( string deviceToken )
	{
		// レジストレーションIDを取得して保存
		m_DeviceToken = NativeAttachManager.GetRegisterationId();
	}
	
	private IEnumerator SendTokenProc()
	{
		// GetRegisterationId returns empty rather than null, so this loop ends only once a
		// non-empty id arrives, with no time limit.
		while( string.IsNullOrEmpty( m_DeviceToken ) )
		{
			yield return( new WaitForSeconds( 5.0f ) );
			m_DeviceToken = NativeAttachManager.GetRegisterationId();
		}

		AndroidRemoteRegistrationSucceeded( m_DeviceToken );
	}
	
	/// PUSH登録
	public void SendPushRegistPushToken()
	{
		StartCoroutine( SendTokenCoroutine() );
	}
	
	/*
	 * PUSH登録(独立コルーチンタイプ)
	 */
	private IEnumerator SendTokenCoroutine()
	{
		// 10秒待つ
		float WAIT_TIME = 10.0f;
		// Counts down by frame time from 10 seconds; if no token appears before it reaches zero,
		// the coroutine ends and nothing is sent.
		while ( string.IsNullOrEmpty( DeviceToken ) )
		{
			WAIT_TIME -= Time.deltaTime;
			if ( WAIT_TIME <= 0 )
			{
				yield break;
			}
			yield return( null );
		}

		// These are the request fields the registPushToken endpoint receives.
		Hashtable hash = new Hashtable();
		hash[ "userID" ] = Global.UserId;
		hash[ "deviceCode" ] = Configuration.deviceCd;
		hash[ "devicePushToken" ] = DeviceToken;

		Api.Request( "common/registPushToken", hash,
			delegate( object r )
			{
			}
		);
	}
	#endregion

	///--------------------------------------------------------------------------------
	#region Local Push
	#region public method
	/*
	 * LocalPush生成
	 * @param notifiId:int			Notifiation Id。同一IdのLocal Push通知が存在する場合は破棄する
	 * @param message:string		Local Push通知に表示するMessage
	 * @param fireDelay:int			Local Push通知が発生するまでの時間 単位：秒
	 */
	public static void SetNativeLocalNotification( int notifiId, string message, int fireDelay )
	{
		// Builds the Java notification data from the id, the text and the delay in seconds, then
		// hands it to the Java send method.
		AndroidJavaObject localPushObj = new AndroidJavaObject( "jp.beldarel.lib.notification.NotificationData", notifiId, message, fireDelay );

		AndroidJavaClass localPushClass = new AndroidJavaClass( "jp.beldarel.lib.notification.NotificationManager" );
		localPushClass.CallStatic( "send", localPushObj );		
	}
	
	/*
	 * LocalPushの時間調査
	 * @param notifyId	id
	 */
	public static int CheckNaitiveNotificationDelay( int notifiId )
	{
		AndroidJavaClass localPushClass = new AndroidJavaClass( "jp.beldarel.lib.notification.NotificationManager" );
		return localPushClass.CallStatic<int>( "getDelayTime", notifiId );		
	}
	
	/*
	 * LocalPush削除
	 */
	public static void DeleteNativeLocalNotification()
	{
		// Loops over every defined eLocalPush value, so a newly added member is also cancelled
		// here.
		foreach (LocalPushManager.eLocalPush id in System.Enum.GetValues(typeof(LocalPushManager.eLocalPush)))
		{
			CallCancel((int)id);
		}
	}

	/*
	 * //////////////////////////////////////
	 * // - Local Push
	 * //////////////////////////////////////
	 */
	/*
	 * 指定のidのLocalPushを削除
	 * @param notifiId:int	対象LocalPushのId
	 */
	public static void DeleteNativeLocalNotificationWithId(int notifiId)
	{
		CallCancel(notifiId);
	}

	public static void CallCancel( int id )
	{
		AndroidJavaClass localPushClass = new AndroidJavaClass( "jp.beldarel.lib.notification.NotificationManager" );
		localPushClass.CallStatic( "cancel", id );
	}
	#endregion

	///--------------------------------------------------------------------------------
	#region GCGCM
	public static string GetRegisterationId()
	{
		// The first call creates the GCM object and starts registration. A read taken before
		// registration finishes can return null, which is mapped to empty below.
		if ( m_gcmManager == null )
		{
			m_gcmManager = new AndroidJavaObject( "jp.beldarel.lib.gcm.GcmManager", SENDER_ID );
			RunRegistGcm();
		}
		string ret = m_gcmManager.Get<string>("mRegisterationId");
		return ret != null ? ret : string.Empty;
	}

	public static void RunRegistGcm()
	{
		// Always builds a fresh Java GcmManager with SENDER_ID and then calls regist on it.
		m_gcmManager = new AndroidJavaObject( "jp.beldarel.lib.gcm.GcmManager", SENDER_ID );
		m_gcmManager.Call( "regist" );
	}
	#endregion
	#endregion

}
