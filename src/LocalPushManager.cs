/*
 * Schedules device local notifications for when the player's BP and SP are full, gated by a bit
 * mask built from player config. PushInit sets both bits, then UpdateFlag clears a bit and cancels
 * its pending notification when the matching config option is off. When the app pauses, the BP and
 * SP setters compute the seconds until full and pass them, with localized text, to SetLocalPush,
 * which replaces any notification of the same id through NativeAttachManager. On resume, every
 * pending notification is cancelled.
 */
using UnityEngine;

/// @file LocalPushManager.cs
/// ＠brief ローカルプッシュ通知を操作するクラスで使う定義
///
public class LocalPushManager : SingletonMonoBehaviour<LocalPushManager>
{
	///--------------------------------------------------------------------------------
	#region typedef
	///
	public enum eLocalPush : int
	{
		/// <summary>
		/// Each value is a single bit, so it can be ORed into m_LocalPushFlag and also serve as the
		/// notification id.
		/// </summary>
		BPFull	= 0x00000002,
		SPFull	= 0x00000004,
	}
	#endregion


	///--------------------------------------------------------------------------------
	#region private member
	private uint			m_LocalPushFlag;
	#endregion


	///--------------------------------------------------------------------------------
	#region property
	///
	public bool isInitialized { get; private set; }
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
		bool isFirstInstance = SingletonMonoBehaviour<LocalPushManager>.isInstance;

		// Awake
		base.Awake();

		// 初回起動なら実行して良い
		if ( isFirstInstance == false && SingletonMonoBehaviour<LocalPushManager>.isInstance == true )
		{
			DontDestroyOnLoad( this );
		}
	}

	/*
	 * OnApplicationPause
	 * アプリケーションの一時停止
	 * @param pauseStatus:Bool 一時停止状態
	 */
	void OnApplicationPause( bool pauseStatus )
	{
		// Going to the background schedules both notifications, and coming back cancels them all,
		// so they fire only while the app is not in use.
		if( pauseStatus )
		{
			SetLocalPushBPFull();
			SetLocalPushSPFull();
		}
		else
		{
			DeleteLocalNotification();
		}
	}
	#endregion
	
	///--------------------------------------------------------------------------------
	#region public method
	
	/*
	 * //////////////////////////////////////
	 * // - Push Initializer
	 * //////////////////////////////////////
	 */
	public void PushInit()
	{
		// Both bits are set first so UpdateFlag only has to clear the ones config turns off; for
		// example, with isPushBp off the mask ends at 0x4.
		m_LocalPushFlag = (uint)(eLocalPush.BPFull | eLocalPush.SPFull);
		isInitialized = true;
		UpdateFlag();
	}

	/*
	 * //////////////////////////////////////
	 * // - Push Flag Updater
	 * //////////////////////////////////////
	 */
	public void UpdateFlag()
	{
		if ( UtilMath.ToBoolean( Global.GetPlayerConfigData().isPushBp ) == true )
		{
			Util.SetBit( ref m_LocalPushFlag, (uint)eLocalPush.BPFull );
		}
		else
		{
			Util.ResetBit( ref m_LocalPushFlag, (uint)eLocalPush.BPFull );
			// Clearing the bit alone would not remove a notification that is already scheduled, so
			// that id is cancelled as well.
			DeleteLocalNotificationWithId((int)eLocalPush.BPFull);
		}

		if ( UtilMath.ToBoolean(Global.GetPlayerConfigData().isPushSp) == true )
		{
			Util.SetBit( ref m_LocalPushFlag, (uint)eLocalPush.SPFull );
		}
		else
		{
			Util.ResetBit( ref m_LocalPushFlag, (uint)eLocalPush.SPFull );
			DeleteLocalNotificationWithId((int)eLocalPush.SPFull);
		}
	}

	private bool CheckPushEnable( int flag )
	{
		// Returns true when any bit of flag is set in the mask; with a mask of 0x6, ids 2 and 4
		// both pass.
		if ( ( (long)m_LocalPushFlag & flag ) > 0 )
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	private static void SetLocalNotification( int notifiId, string message, int fireDelay )
	{
		NativeAttachManager.SetNativeLocalNotification( notifiId, message, fireDelay );
	}

	private static void AddLocalNotification( int notifiId, string message, int fireDelay )
	{
		NativeAttachManager.SetNativeLocalNotification( notifiId, message, fireDelay );
	}

	/// <summary>
	/// Cancels every id defined in eLocalPush.
	/// </summary>
	public static void DeleteLocalNotification()
	{
		NativeAttachManager.DeleteNativeLocalNotification();
	}

	public static void DeleteLocalNotificationWithId( int notifiId )
	{
		NativeAttachManager.DeleteNativeLocalNotificationWithId( notifiId );
	}

	/*
	 * Local Push生成
	 * @param notifiId		: 作成する Notifiation Id。同一IdのLocal Push通知が存在する場合は破棄する
	 * @param message		: Local Push通知に表示するMessage
	 * @param fireDelay		: Local Push通知が発生するまでの時間 単位：秒
	 */
	public static void CreateLocalNotification( int notifiId, string message, int fireDelay )
	{
	}

	/*
	 * //////////////////////////////////////
	 * // - Local Push
	 * //////////////////////////////////////
	 */
	public void SetLocalPushBPFull()
	{
		int lateTime = 0;
		
		// With no user data there are no values to compute from, so any existing notification is
		// left untouched.
		if ( Global.isEmptyUserData )
		{
			return;
		}

		int fullBP = Global.UserMaxBp - Global.UserBp;
		if ( fullBP > 0 )
		{
			// Each missing point after the first takes a full BpRecoverTime, and the point in
			// progress takes what remains of its interval. Example: max 10, current 7, recover
			// time 300 s and 120 s of progress gives 300*2 + (300-120) = 780 seconds.
			lateTime = Global.BpRecoverTime * (fullBP-1);
			lateTime += Global.BpRecoverTime - (int)CommonUI.bpProgressTime.TotalSeconds;
			string message = GlobalText.GetText( eTextFileId.PushNotification, "bpFullMessage", string.Empty );
			SetLocalPush( eLocalPush.BPFull, lateTime, message );
		}
		else
		{
			// BP is already full, so a stale notification for it is cancelled.
			DeleteLocalNotificationWithId( (int)LocalPushManager.eLocalPush.BPFull );
		}
	}

	public void SetLocalPushSPFull()
	{
		int lateTime = 0;
		
		if ( Global.isEmptyUserData )
		{
			return;
		}

		int fullSP = Global.UserMaxSp - Global.UserSp;
		if ( fullSP > 0 )
		{
			// This is the same timing rule as BP, using the SP recover time and spProgressTime.
			lateTime = Global.SpRecoverTime * (fullSP-1);
			lateTime += Global.SpRecoverTime - (int)CommonUI.spProgressTime.TotalSeconds;
			string message = GlobalText.GetText( eTextFileId.PushNotification, "spFullMessage", string.Empty );
			SetLocalPush( eLocalPush.SPFull, lateTime, message );
		}
		else
		{
			DeleteLocalNotificationWithId( (int)LocalPushManager.eLocalPush.SPFull );
		}
	}

	private void SetLocalPush(
		LocalPushManager.eLocalPush	pushType,
		int							delay,
		string						message
	)
	{
		int pushTypeId = (int)pushType;
		// A type whose bit is clear is skipped, including both types before PushInit runs, since
		// the mask field starts at zero.
		if ( !CheckPushEnable( pushTypeId ) )
		{
			return;
		}

		// Cancelling first keeps at most one pending notification for each id.
		DeleteLocalNotificationWithId( pushTypeId );
		SetLocalNotification( pushTypeId, message, delay );
	}

	#endregion
}
