/*
 * Drives one AudioSource, added to this GameObject in Awake, through a bit-flag state. Play and
 * Stop set flags and reset a timer pair, m_SrcFrame and m_TargetFrame. Update advances the timer
 * each frame and notices when a playing clip has ended. UpdateVolume performs the actual stop once
 * the timer ratio reaches 1 after a Stop, so a faded stop is a delayed stop. Pause bits freeze
 * this processing.
 */
using UnityEngine;

/// <summary>
/// サウンド再生のベースとなる処理
/// </summary>
public class SoundBase : MonoBehaviour
{
	/// <summary>
	/// 状態を表すビットフラグ
	/// </summary>
	private enum eState
	{
		NONE				= 0,
		CALL_PLAY			= ( 1 << 0 ),		// 再生命令を出した
		CALL_STOP			= ( 1 << 1 ),		// 停止命令を出した
		CALL_PAUSE			= ( 1 << 2 ),		// 一時停止命令を出した
		STOP_END_AUDIO_CLIP_NULL	= ( 1 << 3 ),	// 停止後、AudioClipを破棄する
		APPLICATION_PAUSE	= ( 1 << 4 ),		// application 一時停止した
	};

	// ボリューム取得更新処理用

	private AudioSource m_Source;

	/// <summary>
	/// Seconds elapsed in the current fade, clamped to m_TargetFrame.
	/// </summary>
	private float m_SrcFrame;
	/// <summary>
	/// Fade length; Play and Stop set both values to 1 when there is no fade, so the ratio is 1 at
	/// once.
	/// </summary>
	private float m_TargetFrame;

	/// <summary>
	/// Combination of eState bits; NONE means idle, which IsWait reports.
	/// </summary>
	private uint m_uState;							// 状態フラグ

	///////////////////////////////// Unity.MonoBehaviour /////////////////////////////////////

	void Awake()
	{
		m_SrcFrame = 0;
		m_TargetFrame = 0;

		m_uState = (uint)eState.NONE;

		m_Source = gameObject.AddComponent<AudioSource>();
	}

	void Start()
	{
	}

	/// <summary>
	/// アプリケーション一時停止状態変更
	/// </summary>
	void OnApplicationPause( bool pauseStatus )
	{
		if( pauseStatus )
		{
			Util.SetBit( ref m_uState, (uint)eState.APPLICATION_PAUSE );
		}
		else
		{
			Util.ResetBit( ref m_uState, (uint)eState.APPLICATION_PAUSE );
		}
	}

	void Update()
	{
		// Idle objects skip all per-frame work.
		if( m_uState == (uint)eState.NONE )
		{
			return;
		}

		// While IsBit reports the pause mask, neither the fade timer nor end-of-clip detection
		// runs.
		if( Util.IsBit( m_uState, (uint)eState.APPLICATION_PAUSE | (uint)eState.CALL_PAUSE ) )
		{
			return;
		}

		// The clip ended on its own. Stop(0) moves the state to CALL_STOP, and its UpdateVolume
		// sees ratio 1, stops the source and clears the stop bits. Without pause bits the state is
		// back to NONE.
		if( Util.IsBit( m_uState, (uint)eState.CALL_PLAY ) && !m_Source.isPlaying )
		{
			Stop( 0 , Util.IsBit( m_uState, (uint)eState.STOP_END_AUDIO_CLIP_NULL ) );
			return;
		}

		m_SrcFrame += Time.deltaTime;

		// Clamping keeps the ratio at most 1. Example: fade 2 reaches ratio 1 after two seconds.
		if( m_SrcFrame > m_TargetFrame ){ m_SrcFrame = m_TargetFrame; }

		UpdateVolume();
	}

	///////////////////////////////// publicメソッド /////////////////////////////////////

	/// <summary>
	/// 音源のボリューム調整
	/// </summary>
	public void UpdateVolume()
	{
		if( m_Source != null )
		{
			float volume = m_SrcFrame / m_TargetFrame;

			// Ratio 1 with CALL_STOP set performs the stop. Example: Stop(1.5) leaves the source
			// playing for 1.5 seconds, then stops it and optionally drops the clip.
			if( volume >= 1.0f )
			{
				if( Util.IsBit( m_uState, (uint)eState.CALL_STOP ) )
				{
					m_Source.Stop();

					if( Util.IsBit( m_uState, (uint)eState.STOP_END_AUDIO_CLIP_NULL ) )
					{
						m_Source.clip = null;
					}

					Util.ResetBit( ref m_uState, (uint)eState.CALL_STOP | (uint)eState.STOP_END_AUDIO_CLIP_NULL );
				}
			}
		}
	}

	/// <summary>
	/// Replays whatever clip the source already holds.
	/// </summary>
	public void Play( eSoundKind eKind, float fade = 0.0f, bool isLoop = false, bool isStopEndAudioClipNull = false  )
	{
		if( m_Source != null )
		{
			Play( eKind, m_Source.clip, fade, isLoop, isStopEndAudioClipNull );
		}
	}

	/// <summary>
	/// AudioClip再生
	/// </summary>
	/// <param name="eKind">音の種類</param>
	public void Play( eSoundKind eKind, AudioClip clip, float fade = 0.0f, bool isLoop = false
		, bool isStopEndAudioClipNull = false )
	{
		if( m_Source == null || clip == null )
		{
			return;
		}

		// ステート設定
		Util.SetBit( ref m_uState, (uint)eState.CALL_PLAY );
		// Clearing CALL_STOP cancels a faded stop still in progress.
		Util.ResetBit( ref m_uState, (uint)eState.CALL_STOP );

		if( isStopEndAudioClipNull )
		{
			Util.SetBit( ref m_uState, (uint)eState.STOP_END_AUDIO_CLIP_NULL );
		}

		// ボリューム更新 処理
		if( fade <= 0 )
		{
			m_SrcFrame = 1;
			m_TargetFrame = 1;
		}
		else
		{
			m_SrcFrame = 0;
			m_TargetFrame = fade	;
		}

		// CALL_STOP is already cleared here, so this call cannot stop the source.
		UpdateVolume();

		m_Source.clip = clip;
		m_Source.loop = isLoop;

		// While paused the clip is set but playback waits for Pause(false).
		if( !Util.IsBit( m_uState, (uint)eState.CALL_PAUSE ) )
		{
			m_Source.Play();
		}
	}

	public void Pause( bool isPause )
	{
		if( isPause )
		{
			Util.SetBit( ref m_uState, (uint)eState.CALL_PAUSE );

			// The source is touched only while playing or fading out; an idle source just records
			// the pause bit.
			if( Util.IsBit( m_uState, (uint)eState.CALL_PLAY | (uint)eState.CALL_STOP ) )
			{
				m_Source.Pause();
			}
		}
		else
		{
			Util.ResetBit( ref m_uState, (uint)eState.CALL_PAUSE );

			if( Util.IsBit( m_uState, (uint)eState.CALL_PLAY | (uint)eState.CALL_STOP ) )
			{
				// On resume a stop whose timer already reached 1 happens before Play is called.
				UpdateVolume();
				m_Source.Play();
			}
		}
	}

	/// <summary>
	/// サウンド停止
	/// </summary>
	/// <param name="fade">フェード時間</param>
	public void Stop( float fade = 0, bool isStopEndAudioClipNull = false )
	{
		// Only acts while CALL_PLAY is set, so a second Stop does nothing.
		if( !Util.IsBit( m_uState, (uint)eState.CALL_PLAY ) )
		{
			return;
		}

		// ステート設定
		Util.SetBit( ref m_uState, (uint)eState.CALL_STOP );
		Util.ResetBit( ref m_uState, (uint)eState.CALL_PLAY );

		if( isStopEndAudioClipNull )
		{
			Util.SetBit( ref m_uState, (uint)eState.STOP_END_AUDIO_CLIP_NULL );
		}

		// ボリューム更新 処理
		if( fade <= 0 || Util.IsBit( m_uState, (uint)eState.CALL_PAUSE ) )
		{
			m_SrcFrame = 1;
			m_TargetFrame = 1;
		}
		else
		{
			m_SrcFrame = 0;
			m_TargetFrame = fade;
		}

		UpdateVolume();
	}

	/// <summary>
	/// 鳴ってるかどうか
	/// </summary>
	public bool IsPlaying()
	{
		if( m_Source == null ){ return false; }

		return m_Source.isPlaying;
	}

	/// <summary>
	/// 待機中かどうか
	/// </summary>
	public bool IsWait()
	{
		// True only with no bits at all, so an application pause alone also counts as not waiting.
		return m_uState == (uint)eState.NONE;
	}

	/// <summary>
	/// 削除
	/// </summary>
	public void Release()
	{
		if( m_Source != null )
		{
			// Stop runs with no fade before the component is destroyed.
			Stop();
			m_Source.clip = null;
			Destroy( m_Source );
			m_Source = null;
		}
	}
}
