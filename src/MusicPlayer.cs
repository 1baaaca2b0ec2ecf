/*
 * Wraps one CriAtomSource on its own GameObject so that Music can play, pause, fade and destroy
 * each sound on its own. Music creates it, calls Initialize to set the cue sheet and volume, then
 * Play, whose coroutine waits while the parent's bind is pending. The end callback runs at most
 * once: when playback reaches PlayEnd, when Stop ends a playing sound, or when the object is
 * destroyed. Losing application focus pauses the source, and regaining it resumes only what that
 * pause stopped.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Criwareの音楽プレイヤー負担.
/// </summary>
[RequireComponent( typeof( CriAtomSource ) )]
public class MusicPlayer : MonoBehaviour
{
	/// <summary>
	/// 親.
	/// </summary>
	Music mParent = null;
	
	/// <summary>
	/// 名称.
	/// </summary>
	string mCue = null;
	
	/// <summary>
	/// キューシート.
	/// </summary>
	CriAtomSource mAtomSource = null;
	
	/// <summary>
	/// 再生終了.
	/// </summary>
	SoundManager.PlayEnd mEndCallback = null;

	/// <summary>
	/// 再生開始..
	/// </summary>
	bool isPlayStart;

	/// <summary>
	/// アプリが離れて再開した時に止めた音楽を再生するフラグ.
	/// </summary>
	bool isFocusPause;

	/// <summary>
	/// 音楽名.
	/// </summary>
	public string cue
	{
		get{ return mCue; }
	}
	/// <summary>
	/// 状態.
	/// </summary>
	public CriAtomSource.Status status
	{
		get{
			// Reports Stop when there is no source, so Music's finished-sound check in LateUpdate
			// never sees PlayEnd for such a player.
			if( null == mAtomSource ) {
				return CriAtomSource.Status.Stop;
			}
			return mAtomSource.status;
		}
	}
	/// <summary>
	/// ループ.
	/// </summary>
	public bool loop
	{
		get{
			if( null == mAtomSource ) {
				return false;
			}
			return mAtomSource.loop;
		}
		set{
			mAtomSource.loop = value;
		}
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	void Awake()
	{ 	
		// Players stay alive across scene loads together with the persistent Music manager.
		DontDestroyOnLoad( gameObject );
		
		mParent = null;
		mCue = string.Empty;
		mAtomSource = null;
		mEndCallback = null;
		
		mAtomSource = this.gameObject.GetComponent< CriAtomSource >();
	}
	
	/// <summary>
	/// Fires a callback that hasn't run yet, so callers are told when the player is destroyed
	/// before its sound ends.
	/// </summary>
	void OnDestroy()
	{	
		//途中で破棄されたときなどの場合も時には考えなければならない
		CalcCallback();
	}

	/// <summary>
	/// フォーカスが切り替わったかの処理.
	/// </summary>
	void OnApplicationFocus( bool focusFlag )
	{
		//フォーカスが切り替わったときに一時停止は一旦停止をして再開はその停止を再開
		if( !focusFlag && !mAtomSource.IsPaused() ) {
			// Only a source that was playing unpaused is marked, so sounds paused through Pause
			// stay paused when focus returns.
			this.isFocusPause = true; 
			this.mAtomSource.Pause( !focusFlag );
		}
		else if( focusFlag && this.isFocusPause ) {
			this.isFocusPause = false;
			this.mAtomSource.Pause( !focusFlag );
		}
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	void Update()
	{
		// isPlayStart keeps the callback from firing before PlayCoroutine has actually started the
		// cue.
		if( this.mEndCallback != null && 
			this.mAtomSource.status == CriAtomSource.Status.PlayEnd && 
		   this.isPlayStart )
		{
			this.CalcCallback();
		}
	}

	
	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize( Music music, string cue, string sheet, float volume = 1.0f )
	{
		// Must run before Play, which looks up the ACB through the cue sheet set here.
		this.mParent = music;
		this.mCue = cue;
		
		this.mAtomSource = this.GetComponent< CriAtomSource >();
		this.mAtomSource.cueSheet = sheet;
		this.mAtomSource.volume = volume;
	}
	
	
	/// <summary>
	/// 再生.
	/// </summary>
	public void Play( bool isLoop )
	{
		//再生.
		this.Play( isLoop, null );
	}
	
	/// <summary>
	/// 再生.
	/// </summary>
	public void Play( bool isLoop, SoundManager.PlayEnd _callback )
	{	
		// A missing sheet or cue runs the callback at once and destroys this object at the end of
		// the frame instead of playing.
		CriAtomExAcb acb = CriAtom.GetAcb( mAtomSource.cueSheet );
		if( null == acb ||
		   	!acb.Exists( this.mCue ) ) {
			if( null != _callback ) {
				_callback();
			}
			Destroy( this.gameObject );
			return;
		}
		
        this.isPlayStart = false;
        this.mEndCallback = _callback;
		this.StartCoroutine( this.PlayCoroutine( isLoop ) );
	}
	
	IEnumerator PlayCoroutine( bool isLoop )
	{
		// Holds playback frame by frame while the parent's CPK bind is pending; mParent must be
		// set by Initialize.
		while( mParent.bindState == Music.BindState.Set ) {
			yield return null;
		}
		
		this.mAtomSource.loop = isLoop;
		this.mAtomSource.Play( mCue );
		this.isPlayStart = true;
	}
	
	/// <summary>
	/// 切り替え.
	/// </summary>
	public void Change( string cue, bool isLoop = false )
	{
		// Unlike Play, it does not check that the cue exists and keeps the current end callback.
		this.mAtomSource.Stop();
		this.mCue = cue;
		this.StartCoroutine( this.PlayCoroutine( isLoop ) );
	}
	
	/// <summary>
	/// 停止.
	/// </summary>
	public void Stop()
	{
		// Acts only on a source reporting Playing; the callback then runs and is cleared.
		if( CriAtomSource.Status.Playing == mAtomSource.status ) {
			this.mAtomSource.Stop();
			this.CalcCallback();
		}
	}
	
	/// <summary>
	/// 一時停止.
	/// </summary>
	public void Pause()
	{
		if( CriAtomSource.Status.Playing == mAtomSource.status ) {
			this.mAtomSource.Pause( true );
		}
	}
	
	/// <summary>
	/// 再開.
	/// </summary>
	public void Resume()
	{
		if( CriAtomSource.Status.Playing == mAtomSource.status ) {
			this.mAtomSource.Pause( false );
		}
	}

	/// <summary>
	/// ボリューム調整.
	/// </summary>
	public void SetVolume( float volume )
	{
		mAtomSource.volume = volume; 
	}
	
	/// <summary>
	/// 速さを調整.
	/// </summary>
	public void Pitch( float pitch )
	{
		mAtomSource.pitch = pitch;
	}

	/// <summary>
	/// 音楽の長さをTime..
	/// </summary>
	public long Time( string cue, bool loop = false )
	{
		CriAtomEx.CueInfo cueInfo = new CriAtomEx.CueInfo();
		if( mAtomSource != null ) 
		{
			CriAtomExAcb acb = CriAtom.GetAcb( mAtomSource.cueSheet );
			if( acb.GetCueInfo( cue, out cueInfo ) )
			{
				return cueInfo.length; 
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// プライオリを設定(前後関係を決める).
	/// </summary>
	public void SetPriority( int priority )
	{
		// Music uses 0 for effects, 50 for voices and 100 for BGM.
		this.mAtomSource.player.SetVoicePriority( priority );
	}
	
	#region private部分
	
	/// <summary>
	/// コールバック計算.
	/// </summary>
	void CalcCallback()
	{
		// The callback is cleared after it runs so that Update, Stop and OnDestroy together fire
		// it only once.
		if( mEndCallback != null ) {
			mEndCallback();
			mEndCallback = null;
		}
	}
	#endregion
}
