/*
 * Runs the game's CRI Atom audio as one persistent component: it loads a cue sheet, then creates,
 * tracks and destroys MusicPlayer objects for effects, voices and background music. Install binds
 * an optional CPK archive in a coroutine and then registers the ACF and the cue sheet; players
 * started before that finishes wait while bindState is Set. Effects and voices live in two
 * dictionaries keyed by ids handed back to callers, and LateUpdate removes the finished
 * non-looping ones. Background music uses a main and a sub player, and Update drives crossfades,
 * fade stops, volume fades and effect fade-outs from shared timer fields. Uninstall destroys every
 * player, releases the binding and resets all state through Init.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 音楽クラス.
/// </summary>
public class Music : MonoBehaviour {

	/// <summary>
	/// バインド状態.
	/// </summary>
	public enum BindState{
		/// <summary>
		/// No CPK is used, so players may start at once.
		/// </summary>
		None,
		/// <summary>
		/// A CPK bind has been requested and not yet finished; MusicPlayer.PlayCoroutine holds
		/// playback while the state is this value.
		/// </summary>
		Set,
		/// <summary>
		/// The CPK bind attempt is over, whether it succeeded or not; Uninstall only unbinds in
		/// this state.
		/// </summary>
		End
	}

	/// <summary>
	/// 再生終了時のコールバック.
	/// </summary>
	public delegate void PlayEnd();

	/// <summary>
	/// Read by each MusicPlayer every frame before it starts a cue, so playback is held until the
	/// archive is bound.
	/// </summary>
	public BindState bindState
	{
		get{ 
			return mBind; 
		}
	}
	/// <summary>
	/// キューシート名.
	/// </summary>
	string mSheet = null;

	/// <summary>
	/// ACFパス.
	/// </summary>
	string mAcfPath = null;

	/// <summary>
	/// ACBパス.
	/// </summary>
	string mAcbPath = null;

	/// <summary>
	/// AWBパス.
	/// </summary>
	string mAwbPath = null;

	/// <summary>
	/// CPKパス.
	/// </summary>
	string mCpkPath = null;

	// SE系.
	Dictionary<uint, MusicPlayer> mSeList;
	/// <summary>
	/// Last id handed out by PlaySE. It is incremented before use, so the first id is 1 and 0 stays
	/// free to mean "not played".
	/// </summary>
	uint mSeCount;

	// ボイス系.
	Dictionary<uint, MusicPlayer> mVoiceList;
	/// <summary>
	/// Last id handed out by PlayVoice, counted the same way as mSeCount.
	/// </summary>
	uint mVoiceCount;

	// BGM.
	MusicPlayer mMainBgm = null;
	/// <summary>
	/// mMainBgm is the track being brought to master volume. mSubBgm only holds the outgoing track
	/// during a crossfade and is destroyed by FinishCrossBGM.
	/// </summary>
	MusicPlayer mSubBgm = null;

	/// <summary>
	/// BGM用のマスターボリューム.
	/// </summary>
	float mMasterVolumeBGM = 0.0f;

	/// <summary>
	/// SE用のマスターボリューム.
	/// </summary>
	float mMasterVolumeSE = 0.0f;

	/// <summary>
	/// どのぐらいでクロスさせるのか.
	/// </summary>
	float mCrossFinishTime;

	/// <summary>
	/// クロスの経過時間.
	/// </summary>
	float mCrossTime = 0;

	/// <summary>
	/// クロスフェード用のディレイ.
	/// </summary>
	float mCrossFadeDelay;

	/// <summary>
	/// ボイス用のマスターボリューム.
	/// </summary>
	float mMasterVolumeVoice = 0.0f;

	/// <summary>
	/// バインドステート.
	/// </summary>
	BindState mBind = BindState.None;

	/// <summary>
	/// ACBバインダー.
	/// </summary>
	CriFsBinder mBinder = null;

	/// <summary>
	/// ACBバインダーID.
	/// </summary>
	uint mBindId = 0;

	/// <summary>
	/// 自動でクロスフェードをするかどうか.
	/// </summary>
	bool mIsAutoCross;

	/// <summary>
	/// 一つづつフェードを試すか.
	/// </summary>
	bool mIsSingleFade;

	/// <summary>
	/// SEをフェードアウトさせる際のリストと現在の時間.
	/// </summary>
	bool mIsFadeOutSE;
	/// <summary>
	/// Elapsed and target time of the effect fade-out, kept apart from the BGM timer so both fades
	/// can run at once.
	/// </summary>
	float mCrossTimeSE;
	float mCrossFinishTimeSE;
	/// <summary>
	/// Players being faded out. They are no longer in mSeList, so FinishSE is the only place that
	/// destroys them.
	/// </summary>
	List<MusicPlayer> mFadeOutSEList = new List<MusicPlayer>();
	/// <summary>
	/// Scratch list reused by LateUpdate so that keys can be removed after each dictionary loop
	/// ends.
	/// </summary>
	List<uint> m_DeleteMusicList = new List<uint>(); 

	/// <summary>
	/// フェードアウト用.
	/// </summary>
	bool mIsFadeOutVolume;

	/// <summary>
	/// フェードイン用.
	/// </summary>
	bool mIsFadeInVolume;

	/// <summary>
	/// ACB.
	/// </summary>
	CriAtomExAcb mAtomAcb = null;

	/// <summary>
	/// フェード時のデフォルトタイム.
	/// </summary>
	readonly float DEFAULT_FADE_TIME = 3.0f;

	/// <summary>
	/// Awake.
	/// </summary>
	private void Awake()
	{
		// Keeps the manager, and with it the loaded cue sheet, alive across scene loads; Init runs
		// first so the dictionaries exist before any Update.
		DontDestroyOnLoad(gameObject);
		this.Init();
	}
	/// <summary>
	/// Update.
	/// </summary>
	private void Update()
	{
		// Automatic crossfade. Example with time 3 and delay 1 (rate 2): at 1 s the sub track is
		// at half of master and the main track at 0; at 2 s the sub is at 0 and the main at half;
		// at 3 s FinishCrossBGM sets the main track to master.
		if( mIsAutoCross && mMainBgm != null && mSubBgm != null )
		{
			mCrossTime += Time.deltaTime;
			if( mCrossTime >= mCrossFinishTime )
			{
				this.FinishCrossBGM();
			}
			else
			{
				float rate = this.mCrossFinishTime - this.mCrossFadeDelay;

				//BGM2のボリューム調整.
				float subValue = this.mCrossTime < rate ? ( this.mCrossTime / rate ) : 1.0f;//今までの計算でのマイナスにならならよう
				float subResult = ( 1.0f - subValue ) * mMasterVolumeBGM;
				this.mSubBgm.SetVolume( subResult );

				//BGM1のボリューム調整.
				float mainValue = this.mCrossTime < mCrossFadeDelay ? 0.0f : ( this.mCrossTime - mCrossFadeDelay ) / rate;//今までの計算でのマイナスにならならよう
				float mainVolumeBGM = mainValue > 1.0f ? mMasterVolumeBGM : mainValue * mMasterVolumeBGM;
				this.mMainBgm.SetVolume( mainVolumeBGM );
			}
		}
		else if( this.mIsSingleFade && mMainBgm != null )
		{
			// Fade stop started by StopBGM: the volume falls linearly from master to 0. For
			// example, halfway through a 3 s fade it is half of master, and at the end
			// FinishSingleBGM destroys the player.
			this.mCrossTime += Time.deltaTime;
			if( mCrossTime >= mCrossFinishTime )
			{
				this.FinishSingleBGM();
			}
			else
			{
				float t = this.mCrossTime / this.mCrossFinishTime;
                float v = t * mMasterVolumeBGM;
                mMainBgm.SetVolume( this.mMasterVolumeBGM - v );
			}
		}

		//音量のフェード操作系.
		if( mIsFadeOutVolume && mMainBgm != null )
		{
			// Volume fades share mCrossTime and mCrossFinishTime with the crossfade and fade-stop
			// paths. FadeOutVolumeBGM and FadeInVolumeBGM reset both values, and PlayBGM and
			// StopBGM clear these flags.
			this.mCrossTime += Time.deltaTime;
			if( mCrossTime >= mCrossFinishTime )
			{
				mMainBgm.SetVolume( 0.0f );
				this.mIsFadeOutVolume = false;
			}
			else
			{
				float t = this.mCrossTime / this.mCrossFinishTime;
                float v = t * mMasterVolumeBGM;
                mMainBgm.SetVolume( this.mMasterVolumeBGM - v );
			}
		}
		else if( mIsFadeInVolume && mMainBgm != null )
		{
			this.mCrossTime += Time.deltaTime;
			if( mCrossTime >= mCrossFinishTime )
			{
				mMainBgm.SetVolume( this.mMasterVolumeBGM );
				this.mIsFadeInVolume = false;
			}
			else
			{
				float t = this.mCrossTime / this.mCrossFinishTime;
                float v = t * mMasterVolumeBGM;
                mMainBgm.SetVolume( v );
			}
		}

		//SE用にフェードアウト.
		if( mIsFadeOutSE && mFadeOutSEList != null && mFadeOutSEList.Count > 0 )
		{
			// Every player in the list gets the same linear volume, master × (1 − elapsed/target).
			// For example, with a target of 2 s and 0.5 s elapsed, each is at 0.75 of master.
			this.mCrossTimeSE += Time.deltaTime;
			for( int i = 0; i < mFadeOutSEList.Count; i++ )
			{
				// Once the SE fade time is reached, FinishSE destroys every player in the list on
				// the first pass, so the loop ends there.
				if( this.mCrossTimeSE >= this.mCrossFinishTimeSE )
				{
					this.FinishSE();
					break;
				}
				else
				{
					float t = this.mCrossTimeSE / this.mCrossFinishTimeSE;
                    float v = t * mMasterVolumeSE;
                    mFadeOutSEList[i].SetVolume( this.mMasterVolumeSE - v );
				}
			}
		}
	}

	private void LateUpdate()
	{
		// Finished entries are collected first and removed after the loop, because removing from a
		// Dictionary during foreach throws. Looping sounds are never removed here.
		this.m_DeleteMusicList.Clear(); 
		foreach ( KeyValuePair<uint, MusicPlayer> pair in mSeList )
		{
			CriAtomSource.Status status = pair.Value.status;
			if(status == CriAtomSource.Status.PlayEnd) 
			{
				if(pair.Value.loop == false)
				{
					this.DestroyPlayer(pair.Value); 
					this.m_DeleteMusicList.Add(pair.Key); 
				}
			}
		}

		for( int cnt = 0; cnt < this.m_DeleteMusicList.Count; cnt++)
		{
			this.mSeList.Remove(this.m_DeleteMusicList[cnt]); 
		}
		
		// The same scratch list is cleared and reused for the voice dictionary.
		this.m_DeleteMusicList.Clear(); 
		foreach ( KeyValuePair<uint, MusicPlayer> pair in mVoiceList )
		{
			CriAtomSource.Status status = pair.Value.status;
			if(status == CriAtomSource.Status.PlayEnd) 
			{
				if(pair.Value.loop == false)
				{
					this.DestroyPlayer(pair.Value); 
					this.m_DeleteMusicList.Add(pair.Key); 
				}
			}
		}
		
		for( int cnt = 0; cnt < this.m_DeleteMusicList.Count; cnt++)
		{
			this.mVoiceList.Remove(this.m_DeleteMusicList[cnt]); 
		}
	}
	/// <summary>
	/// 破棄された時.
	/// </summary>
	private void OnDestroy()
	{
		// Releases the cue sheet and binding and destroys every player when the manager itself
		// goes away.
		this.Uninstall();
	}

	/// <summary>
	///  BGM用のマスターボリューム.
	/// </summary>
	public float MasterVolumeBGM
	{
		// The getter reads the player's saved setting scaled by MaxMusicVolume, not the stored
		// field. The setter stores the value and applies it only to the main BGM, not to a sub
		// track that is fading.
		get{ return (float)Global.GetPlayerConfigData().bgmVolume * PlayerConfigData.MaxMusicVolume; }
		set{ 
			mMasterVolumeBGM = value;
			if( mMainBgm != null )
			{
				mMainBgm.SetVolume( mMasterVolumeBGM );
			}
		}
	}

	/// <summary>
	/// SE用のマスターボリューム. 
	/// </summary>
	public float MasterVolumeSE
	{
		// The setter pushes the new volume to every effect in mSeList; effects already fading out
		// are not in the dictionary and keep their fade.
		get{ return (float)Global.GetPlayerConfigData().seVolume * PlayerConfigData.MaxMusicVolume; }
		set{ 
			mMasterVolumeSE = value;
			foreach ( KeyValuePair<uint, MusicPlayer> pair in mSeList )
			{
				pair.Value.SetVolume( mMasterVolumeSE );
			}
		}
	}

	/// <summary>
	/// ボイス用のマスターボリューム. 
	/// </summary>
	public float MasterVolumeVoice
	{
		// The setter applies the new volume to every voice currently tracked.
		get{ return (float)Global.GetPlayerConfigData().voiceVolume * PlayerConfigData.MaxMusicVolume; }
		set{ 
			mMasterVolumeVoice = value;
			foreach ( KeyValuePair<uint, MusicPlayer> pair in mVoiceList )
			{
				pair.Value.SetVolume( mMasterVolumeVoice );
			}
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	void Init()
	{
		// Empty strings, not null, so Install's IsNullOrEmpty checks and InstallBind treat a later
		// install without CPK as having no archive.
		mSheet = string.Empty; 
		mAcfPath = string.Empty; 
		mAcbPath = string.Empty; 
		mAwbPath = string.Empty; 
		mCpkPath = string.Empty; 

		mSeList = new Dictionary<uint, MusicPlayer>();
		mSeCount = 0;

		mVoiceList = new Dictionary<uint, MusicPlayer>();
		mVoiceCount = 0;

		mMainBgm = null;
		mSubBgm = null;

		mIsAutoCross = false;
		mIsSingleFade = false;
		mIsFadeInVolume = false;
		mIsFadeOutVolume = false;

		mBind = BindState.None;
		mBinder = null;
		mBindId = 0;

		// Seeds the stored master volumes from the saved config through the property getters.
		this.mMasterVolumeBGM = this.MasterVolumeBGM;
		this.mMasterVolumeSE = this.MasterVolumeSE;
		this.mMasterVolumeVoice = this.MasterVolumeVoice;
	}

	/// <summary>
	/// インストール.
	/// </summary>
	public void Install( string sheet, string _filePath, string acf, string acb, string awb, string cpk = null, System.Action callback = null )
	{
		mSheet = sheet;

		// Without a CPK, each file path is joined to _filePath and no bind wait is needed. With a
		// CPK, only the archive path is joined, the ACF, ACB and AWB names are kept as given for
		// lookup inside the archive, and players are held by the Set state.
		if( string.IsNullOrEmpty( cpk ) == true )
		{
			if( !string.IsNullOrEmpty( acb ) )
			{
				mAcbPath = Path.Combine( _filePath, acb );
			}

			if( !string.IsNullOrEmpty( awb ) )
			{
				mAwbPath = Path.Combine( _filePath, awb );
			}

			mAcfPath = Path.Combine( _filePath, acf );
			mBind = BindState.None;
		}
		else
		{
			mCpkPath = Path.Combine( _filePath, cpk );
			mAcfPath = acf;
			mAcbPath = acb;
			mAwbPath = awb;
			mBind = BindState.Set;
		}

		// Install returns at once; the callback runs only after binding and cue sheet registration
		// are done.
		this.StartCoroutine( InstallBind( callback ) );
	}

	/// <summary>
	/// バインド待つ.
	/// </summary>
	System.Collections.IEnumerator InstallBind( System.Action callback )
	{
		// Waits for the asynchronous CPK bind. On error the binder is dropped, so the ACF and cue
		// sheet are then loaded with a null binder. The state becomes End either way, which lets
		// waiting players continue.
		if( !string.IsNullOrEmpty( mCpkPath ) )
		{
			mBinder = new CriFsBinder();
			var request = CriFsUtility.BindCpk( mBinder, mCpkPath );
			yield return request.WaitForDone( this );
			if( request.error == null )
			{
				mBindId = request.bindId;
			}
			else
			{
				mBindId = 0;
				mBinder = null;
			}
			mBind = BindState.End;
		}

		CriAtomEx.RegisterAcf( mBinder, mAcfPath );
		CriAtom.AddCueSheet( mSheet, mAcbPath, mAwbPath, mBinder );
		// Cached for MusicTime and IsCueExists, which both need it set, so they work only after
		// this coroutine has reached this point.
		this.mAtomAcb = CriAtom.GetAcb( mSheet );

		if( callback != null )
		{
			callback();
		}
	}

	/// <summary>
	/// アンインストール.
	/// </summary>
	public void Uninstall()
	{
		//鳴らしているものはすべて終わらす.
		foreach ( KeyValuePair<uint, MusicPlayer> pair in mSeList )
		{
			this.DestroyPlayer( pair.Value );
		}
		
		foreach ( KeyValuePair<uint, MusicPlayer> pair in mVoiceList )
		{
			this.DestroyPlayer( pair.Value );
		}
		
		this.DestroyPlayer( mMainBgm );
		this.DestroyPlayer( mSubBgm );

		// Only a completed bind attempt has anything to release; the binder is disposed only if
		// the bind succeeded.
		if( mBind == BindState.End )
		{
			CriFsBinder.Unbind( mBindId );
			if( mBinder != null )
			{
				mBinder.Dispose();
			}
		}

		// The cue sheet and ACF are released only if a sheet was installed. Init then resets every
		// field so Install can be called again.
		if( !string.IsNullOrEmpty( mSheet) )
		{
			CriAtom.RemoveCueSheet( mSheet );
			CriAtomEx.UnregisterAcf();
		}
		
		//変数を空にしておく.
		this.Init();
	}

	/// <summary>
	/// SE再生.
	/// </summary>
	public uint PlaySE( string cue, bool isLoop = false )
	{
		return this.PlaySE( cue, null, isLoop );
	}

	/// <summary>
	/// SE再生.
	/// </summary>
	public uint PlaySE( string cue, SoundManager.PlayEnd _callback, bool isLoop = false )
	{
		// At most 10 instances of the same cue may sound at once; the 11th request returns 0
		// without creating a player.
		int cueCnt = 0;
		foreach( MusicPlayer _obj in mSeList.Values )
		{
			if( _obj.cue == cue )
			{
				cueCnt += 1; 
			}
		}

		if( cueCnt >= 10 )
		{
			return 0; 
		}

		mSeCount++;
		uint id = mSeCount;
		MusicPlayer player = CreatePlayer( cue );
		// The volume comes from the saved setting through the MasterVolumeSE getter. Priority 0 is
		// the lowest of the three used here (voice 50, BGM 100).
		player.Initialize( this, cue, this.mSheet, this.MasterVolumeSE );
		player.SetPriority( 0 );
		player.Play( isLoop, _callback );
		mSeList.Add( id, player );
		return id;
	}

	/// <summary>
	/// ボイス用.
	/// </summary>
	public uint PlayVoice( string cue, SoundManager.PlayEnd _callback, bool isLoop = false )
	{
		// Same 10-per-cue limit as PlaySE, returning 0 when the limit is reached.
		int cueCnt = 0;
		foreach( MusicPlayer _obj in mVoiceList.Values )
		{
			if( _obj.cue == cue )
			{
				cueCnt += 1; 
			}
		}
		
		if( cueCnt >= 10 )
		{
			return 0; 
		}

		mVoiceCount++;
		uint id = mVoiceCount;
		MusicPlayer player = CreatePlayer( cue );
		player.Initialize( this, cue, this.mSheet, this.MasterVolumeVoice );
		// Voices get priority 50, above effects and below BGM.
		player.SetPriority( 50 );
		player.Play( isLoop, _callback );
		mVoiceList.Add( id, player );
		return id;
	}

	/// <summary>
	/// 再生させているリストから個別にキャンセル.
	/// </summary>
	public void StopSEDirect( uint controlId )
	{
		// Unknown or already removed ids are ignored.
		if( mSeList.ContainsKey( controlId ) )
		{
			mSeList[ controlId ].Stop();
			this.DestroyPlayer( mSeList[ controlId ] );
			mSeList.Remove( controlId );
		}
	}

	/// <summary>
	/// 再生させているリストから指定されたグループをキャンセル.
	/// </summary>
	public void StopSEGroup( uint seId, bool isCrossFade = false )
	{
		// Keys are copied so entries can be removed while looping. The cue name is "se_" plus the
		// id padded to four digits, e.g. 12 gives "se_0012".
		List<uint> keys = new List<uint>( mSeList.Keys );
		foreach( uint key in keys )
		{
			MusicPlayer player = mSeList[ key ];
			string cueName = "se_" + seId.ToString( "0000" );
			if( player.cue.Equals( cueName ) )
			{
				if( isCrossFade == true )
				{
					// FinishSE first destroys whatever was already fading, so this player becomes
					// the only one fading, over 2 seconds. When several players match, each later
					// match ends the fade of the one before.
					this.FinishSE();
					this.mFadeOutSEList.Clear();
					mFadeOutSEList.Add( player );
					this.mCrossFinishTimeSE = 2.0f;//単体はこっち.
					this.mIsFadeOutSE = true;
				}
				else
				{
					player.Stop();
					this.DestroyPlayer( player );
				}

				mSeList.Remove( key );
			}
		}
	}

	/// <summary>
	/// 一時停止.
	/// </summary>
	public void PauseSE( uint id )
	{
		if( mSeList.ContainsKey( id ) )
		{
			mSeList[ id ].Pause();
		}
	}

	/// <summary>
	/// 再開.
	/// </summary>
	public void ResumeSE( uint id )
	{
		if( mSeList.ContainsKey( id ) )
		{
			mSeList[ id ].Resume();
		}
	}

	/// <summary>
	/// 再生中の効果音をすべて停止する.
	/// </summary>
	public void StopAllSE( bool isCrossFade = false, float time = 3.0f )
	{
		// With a fade, FinishSE first ends any earlier fade, then every current effect moves into
		// the fade list and mSeList is replaced. Later PlaySE calls and LateUpdate therefore no
		// longer see them.
		if( isCrossFade == true )
		{
			this.FinishSE();
			// Loop is turned off here so that these players can finish normally. The players are
			// removed from mSeList, and FinishSE destroys them when the fade completes.
			this.mFadeOutSEList = new List<MusicPlayer>( mSeList.Values );
			this.mSeList = new Dictionary<uint, MusicPlayer>();
			for( int cnt = 0; cnt < mFadeOutSEList.Count; cnt++ )
			{
				// Looping is turned off so that these players can end on their own while they
				// fade.
				mFadeOutSEList[ cnt ].loop = false; 
			}
			
			this.mCrossFinishTimeSE = time;
			this.mIsFadeOutSE = true;
		}
		else
		{
			foreach ( KeyValuePair<uint, MusicPlayer> pair in mSeList )
			{
				pair.Value.Stop();
				this.DestroyPlayer( pair.Value );
			}
			
			// A fresh dictionary replaces the old one because entries can't be removed inside the
			// foreach.
			this.mSeList = new Dictionary<uint, MusicPlayer>();
		}
	}

	/// <summary>
	/// 再生中の効果音をすべて一時停止する.
	/// </summary>
	public void PauseAllSE()
	{
		foreach ( KeyValuePair<uint, MusicPlayer> pair in mSeList )
		{
			pair.Value.Pause();
		}
	}

	/// <summary>
	/// 再生中の効果音をすべて再開する.
	/// </summary>
	public void ResumeAllSE()
	{
		foreach ( KeyValuePair<uint, MusicPlayer> pair in mSeList )
		{
			pair.Value.Resume();
		}
	}

	/// <summary>
	/// 再生中の効果音に個別に速さを設定.
	/// </summary>
	public void PitchSEDirect( uint controlId, float pitch )
	{
		if( mSeList.ContainsKey( controlId ) )
		{
			mSeList[ controlId ].Pitch( pitch );
		}
	}

	/// <summary>
	/// 再生させているリストから個別にキャンセル.
	/// </summary>
	public void StopVoiceDirect( uint controlId )
	{
		if( mVoiceList.ContainsKey( controlId ) )
		{
			mVoiceList[ controlId ].Stop();
			this.DestroyPlayer( mVoiceList[ controlId ] );
			this.mVoiceList.Remove( controlId );
		}
	}

	/// <summary>
	/// 再生させているリストから指定されたグループをキャンセル.
	/// </summary>
	public void StopVoiceGroup( uint seId )
	{
		// Matches the same "se_" plus four-digit cue names as StopSEGroup, but in the voice
		// dictionary, and always stops at once.
		List<uint> keys = new List<uint>( mVoiceList.Keys );
		foreach( uint key in keys )
		{
			MusicPlayer player = mVoiceList[ key ];
			string cueName = "se_" + seId.ToString( "0000" );
			if( player.cue.Equals( cueName ) )
			{
				player.Stop();
				this.DestroyPlayer( player );
				this.mVoiceList.Remove( key );
			}
		}
	}
	
	/// <summary>
	/// 一時停止.
	/// </summary>
	public void PauseVoice( uint id )
	{
		if( this.mVoiceList.ContainsKey( id ) )
		{
			this.mVoiceList[ id ].Pause();
		}
	}
	
	/// <summary>
	/// 再開.
	/// </summary>
	public void ResumeVoice( uint id )
	{
		if( this.mVoiceList.ContainsKey( id ) )
		{
			this.mVoiceList[ id ].Resume();
		}
	}
	
	/// <summary>
	/// 再生中のボイスをすべて停止する.
	/// </summary>
	public void StopAllVoice()
	{
		// Stops and destroys every voice, then drops them all by replacing the dictionary.
		foreach ( KeyValuePair<uint, MusicPlayer> pair in mVoiceList )
		{
			pair.Value.Stop();
			this.DestroyPlayer( pair.Value );
		}
		
		this.mVoiceList = new Dictionary<uint, MusicPlayer>();
	}
	
	/// <summary>
	/// 再生中のボイスをすべて一時停止する.
	/// </summary>
	public void PauseAllVoice()
	{
		foreach ( KeyValuePair<uint, MusicPlayer> pair in mVoiceList )
		{
			pair.Value.Pause();
		}
	}
	
	/// <summary>
	/// 再生中のボイスをすべて再開する.
	/// </summary>
	public void ResumeAllVoice()
	{
		foreach ( KeyValuePair<uint, MusicPlayer> pair in mVoiceList )
		{
			pair.Value.Resume();
		}
	}


	#region BGM部分

	/// <summary>
	/// BGM再生.
	/// </summary>
	public void PlayBGM( string cue, 
	                    	bool isCrossFade = false, bool isAutoCross = true, 
	                    	float time = 3.0f, float delay = 0.0f,
	                    	bool isFirst = false 
	                    )
	{
		//音量のフェード操作系.
		this.mIsFadeOutVolume = false;
		// Any running volume fade is cancelled so it doesn't fight with the new track's volume.
		this.mIsFadeInVolume = false;

		// The first BGM loops at master volume with priority 100.
		if( mMainBgm == null )
		{
			this.mMainBgm = CreatePlayer( cue );
			mMainBgm.Initialize( this, cue, this.mSheet, this.MasterVolumeBGM );
			mMainBgm.SetPriority( 100 );
			mMainBgm.Play( true );
		}
		else
		{
			// A pending fade stop from StopBGM is cancelled, so the main track is kept.
			mIsSingleFade = false;
			if( isCrossFade == false )
			{
				// Without a fade, a different cue replaces the one in the main player and cancels
				// any crossfade. The sub player is stopped but stays in mSubBgm. The same cue only
				// gets its volume restored.
				if( mMainBgm.cue.Equals( cue ) == false )
				{
					if( null != mSubBgm ) {
						mSubBgm.Stop();
					}

					mMainBgm.SetVolume( this.MasterVolumeBGM );
					this.mIsAutoCross = false;
					mMainBgm.Change( cue, true );
				}
				else
				{
					mMainBgm.SetVolume( this.MasterVolumeBGM );
				}
			}
			else
			{
				// Asking for the cue already playing does nothing but restore its volume, unless
				// isFirst forces a crossfade anyway.
				if( mMainBgm.cue.Equals( cue ) == true && isFirst == false )
				{
					mMainBgm.SetVolume( this.MasterVolumeBGM );
					return;
				}

				mIsAutoCross = isAutoCross;
				mCrossFinishTime = time;
				mCrossTime = 0;
				mCrossFadeDelay = delay;

				//クロスフェードでBGM切り替え開始時に入れ替え.
				MusicPlayer player = mMainBgm;
				mMainBgm = mSubBgm;
				mSubBgm = player;

				if( mMainBgm == null )
				{
					this.mMainBgm = CreatePlayer( cue );
					mMainBgm.Initialize( this, cue, this.mSheet, 0.0f );
					mMainBgm.SetPriority( 100 );
					mMainBgm.Play( true );
				}
				else
				{
					mMainBgm.Change( cue, true );
				}
			}
		}
	}

	/// <summary>
	/// BGM停止.
	/// </summary>
	public void StopBGM( bool isFadeStop )
	{
		//音量のフェード操作系.
		this.mIsFadeOutVolume = false;
		this.mIsFadeInVolume = false;

		if( null != mMainBgm )
		{
			// A fade stop hands the main player to Update's single-fade path for DEFAULT_FADE_TIME
			// (3 s); otherwise it is destroyed at once.
			if( isFadeStop == true )
			{
				this.mIsSingleFade = true;
				this.mCrossFinishTime = this.DEFAULT_FADE_TIME;
				this.mCrossTime = 0.0f;
			}
			else
			{
				this.mIsSingleFade = false;
				mMainBgm.Stop();
				this.DestroyPlayer( mMainBgm );
				this.mMainBgm = null;
			}
		}
	}
	/// <summary>
	/// BGM一時停止.
	/// </summary>
	public void PauseBGM()
	{
		if( null != mMainBgm ) {
			mMainBgm.Pause();
		}
	}
	/// <summary>
	/// BGM再開.
	/// </summary>
	public void ResumeBGM()
	{
		if( null != mMainBgm ) {
			mMainBgm.Resume();
		}
	}

	#endregion

	#region 再生の処理共通.

	/// <summary>
	/// プレイヤーの追加.
	/// </summary>
	MusicPlayer CreatePlayer( string cue )
	{
		// A new GameObject named after the cue; RequireComponent on MusicPlayer makes AddComponent
		// add the CriAtomSource as well.
		var obj = new GameObject( cue );
		return obj.AddComponent<MusicPlayer>();
	}

	/// <summary>
	/// プレイヤーの破棄.
	/// </summary>
	void DestroyPlayer( MusicPlayer player )
	{
		// Null is allowed. DestroyImmediate removes the object before this returns, and
		// MusicPlayer.OnDestroy fires any pending end callback.
		if( null != player ) {
			player.Stop();
			DestroyImmediate( player.gameObject );
		}
	}

	/// <summary>
	/// 指定された音量.
	/// </summary>
	public void SetCrossVolume( float _subVolume )
	{
		// Manual crossfade on a 0–1 scale, not scaled by master volume: 0.25 gives the main player
		// 0.75 and the sub 0.25. A value of 1 or more finishes the crossfade. Both players must
		// exist.
		if( _subVolume >= 1f )
		{
			this.FinishCrossBGM();
		}
		else
		{
			this.mMainBgm.SetVolume( 1f - _subVolume );
			this.mSubBgm.SetVolume( _subVolume );
		}
	}

	/// <summary>
	/// フェードアウトでのボリュームを下げていく.
	/// </summary>
	public void FadeOutVolumeBGM( float time )
	{
		// Update lowers the main BGM from master to 0 over time seconds and leaves the player
		// alive.
		this.mCrossFinishTime = time;
		this.mCrossTime = 0.0f;
		this.mIsFadeOutVolume = true;
		this.mIsFadeInVolume = false;
	}

	/// <summary>
	/// フェードインでのボリュームを上げていく.
	/// </summary>
	public void FadeInVolumeBGM( float time )
	{
		// Update raises the main BGM from 0 to master over time seconds.
		this.mCrossFinishTime = time;
		this.mCrossTime = 0.0f;
		this.mIsFadeOutVolume = false;
		this.mIsFadeInVolume = true;
	}

	/// <summary>
	/// 音楽の時間が欲しい時.
	/// </summary>
	public long MusicTime( string cue )
	{
		CriAtomEx.CueInfo cueInfo = new CriAtomEx.CueInfo();
		// Returns 0 when the cue is not in the installed sheet.
		if( this.mAtomAcb.GetCueInfo( cue, out cueInfo ) )
		{
			return cueInfo.length;
		}

		return 0;
	}
	
	#endregion

	#region BGM終了時の処理部.
	
	/// <summary>
	/// BGM終了時の処理部　
	/// </summary>
	void FinishCrossBGM()
	{
		// The incoming track ends at full master volume; the outgoing player is destroyed and
		// autocrossfade ends.
		mMainBgm.SetVolume( mMasterVolumeBGM );
		mSubBgm.SetVolume( 0 );
		mSubBgm.Stop();
		this.DestroyPlayer( mSubBgm );
		this.mSubBgm = null;
		this.mIsAutoCross = false;
	}

	/// <summary>
	/// シングルフェードなら、フェード時の処理.
	/// </summary>
	void FinishSingleBGM()
	{
		// Ends a fade stop by destroying the main player, so the next PlayBGM creates a new one.
		if( null != mMainBgm ) {
			mMainBgm.SetVolume( 0.0f );
			this.mMainBgm.Stop();
			this.DestroyPlayer( mMainBgm );
		}

		this.mIsSingleFade = false;
		this.mMainBgm = null;
	}

	#endregion

	#region SE再生時, 終了時の処理部分.

	/// <summary>
	/// SEをフェードイン終了時の処理.
	/// </summary>
	void FinishSE()
	{
		//時間を0にする.
		this.mCrossTimeSE = 0.0f;

		//オーディオもサウンドもプレイヤーを破棄する.
		for( int i = 0; i < this.mFadeOutSEList.Count; i++ )
		{
			// Entries destroyed by an earlier call compare equal to null under Unity's object
			// equality, so they are skipped. The list is not cleared here; callers replace or
			// clear it.
			if( null != this.mFadeOutSEList[ i ] )
			{
				this.mFadeOutSEList[ i ].Stop();
				this.DestroyPlayer( this.mFadeOutSEList[ i ] );
			}
		}
		
		this.mIsFadeOutSE = false;
	}

	#endregion

	/// <summary>
	/// 指定したキューが存在するか調べる.
	/// </summary>
	public bool IsCueExists( string _cueName )
	{
		// Requires the cue sheet to have been loaded by InstallBind.
		return this.mAtomAcb.Exists( _cueName );
	}
}
