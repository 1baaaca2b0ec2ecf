/*
 * Static front end over two Music components: "Music" for BGM and SE from the ElnotecToitu bank,
 * and "StoryVoice" for voice banks loaded by name. Install calls must come first, since most play
 * and stop methods return 0 or do nothing while their component is null. fileName records the last
 * voice bank requested, so installing the same name again only runs the callback. Banks come from
 * the download data folder when present and otherwise from the bundled "sound" folder.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// サウンドマネージャー
/// </summary>
public class SoundManager : SingletonMonoBehaviour< SoundManager >
{
	/// <summary>
	/// Callback type handed to Music when a sound is played.
	/// </summary>
	public delegate void PlayEnd();

	/// <summary>
	/// InstallVoice uses each member's name as a bank file name.
	/// </summary>
	public enum eVoiceFile
	{
		ElnotecToitu,
		TElnotecAV_00,
		ElnotecBV_00,
		ElnotecEV_00,
		ElnotecMV_00,
	};

	//外部から呼び出す時はこちらを使用させてください。
	static Music music;
	/// <summary>
	/// Created by the first InstallStoryVoice call; every voice method plays through it.
	/// </summary>
	static Music storyVoice;
	/// <summary>
	/// ボイスの情報保管場所
	/// </summary>
	static string fileName;

	/// <summary>
	/// Always true, so the isPlay checks never block playback.
	/// </summary>
	static bool isPlay
	{
		get
		{
			return true;	// 常に有効
		}
	}

	void Awake()
	{
		bool instance = isInstance;

		base.Awake();

		if (!instance && isInstance) 
		{ 
		}
	}

	void Start()
	{
		// fileName is static, so this clears the record for all callers.
		fileName = string.Empty;
	}

	static public void InstallMusic(bool isLocal = false)
	{
		if( null == music )
		{
			GameObject obj = new GameObject("Music");
			music = obj.AddComponent<Music>();

			// 管理シーンのロード中に大量の音源を再生し、シーンロード終了直後は音声のノイズが残るため無理矢理初期化する。
			obj.AddComponent<CriAtom>();
		}

		// 端末にダウンロードしているデータがあるか確認し
		// 無ければローカルファイル、あればダウンロードしたファイルとする
		string filePath = Path.Combine( Util.GetDownloadDataPath(), "sound" );
		// isLocal forces the bundled folder; otherwise the download folder is used only if all
		// three bank files exist there.
		if( isLocal || !IsFileExists( filePath ) )
		{
			filePath = "sound";
		}

		// BGMとSEの管理 同じものをセット
		music.Install( "Elnotec", filePath, "ElnotecToitu.acf", "ElnotecToitu.acb", "ElnotecToitu.awb", null, null );
	}

	/// <summary>
	/// True only when the acf, awb and acb files are all present.
	/// </summary>
	static bool IsFileExists( string filePath )
	{
		return FileManager.IsFileExists(Path.Combine(filePath, "ElnotecToitu.acf")) &&
				FileManager.IsFileExists(Path.Combine(filePath, "ElnotecToitu.awb")) &&
				FileManager.IsFileExists(Path.Combine(filePath, "ElnotecToitu.acb"));
	}

	static public void UninstallMusic()
	{
		if( null != music )
		{
			// Sounds are stopped before Uninstall; the Music object itself is kept and reused by a
			// later InstallMusic.
			music.StopBGM( false );
			music.StopAllSE( false, 3f );

			music.Uninstall();
		}
	}

	/// <summary>
	/// ボイスファイルをセットする
	/// </summary>
	/// <param name="unionId">ユニオンID</param>
	/// <param name="storyId">ストーリーID</param>
	/// <param name="fileName">ファイル名</param>
	static public void InstallMainStoryVoice( uint _unionId, uint _storyId, string _fileName, System.Action _callback )
	{
		// ex) (欠片)voice/main/0/0
		// ex) (ダウンロード)voice/main/0/0
		string path = "voice/main/" + _unionId.ToString() + "/" + _storyId.ToString();

		// Example: union 1, story 2, file "v" gives "voice/main/1/2/v", joined with the platform
		// separator.
		_fileName = Path.Combine( path, _fileName );

		InstallStoryVoice( _fileName, _callback );
	}

	/// <summary>
	/// ボイスファイルをセットする
	/// </summary>
	/// <param name="eventId">イベントID</param>
	/// <param name="storyId">ストーリーID</param>
	/// <param name="fileName">ファイル名</param>
	static public void InstallEventStoryVoice( uint _eventId, uint _storyId, string _fileName, System.Action _callback )
	{
		// ex) (欠片)voice/event/0/0
		// ex) (ダウンロード)voice/event/0/0
		string path = "voice/event/" + _eventId.ToString() + "/" + _storyId.ToString();

		// Same layout under "voice/event/" with the event and story ids.
		_fileName = Path.Combine( path, _fileName );

		InstallStoryVoice( _fileName, _callback );
	}

	/// <summary>
	/// ボイスファイルをセットする
	/// </summary>
	/// <param name="cardId">カードID</param>
	/// <param name="fileName">ファイル名</param>
	static public void InstallCardStoryVoice( uint _cardId, string _fileName, System.Action _callback )
	{
		string path = "voice/card/" + _cardId.ToString();

		// Single folder level: "voice/card/" plus the card id.
		_fileName = Path.Combine( path, _fileName );

		InstallStoryVoice( _fileName, _callback );
	}

	/// <summary>
	/// 固定名腑ェイルセット
	/// </summary>
	static public void InstallVoice( eVoiceFile _type, System.Action _callback = null )
	{
		// Example: eVoiceFile.ElnotecBV_00 installs the bank named "ElnotecBV_00".
		InstallStoryVoice( _type.ToString(), _callback );
	}

	/// <summary>
	/// サウンドのダウンロード、読み込み、リスト追加など戦闘ボイスやストーリー再生前に必要なものはここ。
	/// </summary>
	static public void InstallStoryVoice( string _fileName, System.Action _callback = null )
	{
		if( null == storyVoice )
		{
			GameObject obj = new GameObject("StoryVoice");
			storyVoice = obj.AddComponent<Music>();
		}
		// Installing the name that is already loaded is skipped, and in that case _callback is
		// called at once.
		if( _fileName == fileName )
		{
			if( null != _callback ){ _callback(); }
			return;
		}
		// Records the requested name before any fallback, so a repeat request for a missing file
		// also short-circuits.
		fileName = _fileName;

		string filePath = Path.Combine( Util.GetDownloadDataPath(), "sound" );

		// Only the .acb file is checked here; if it is absent, the bundled ElnotecAV_00 bank is
		// loaded instead.
		if( !FileManager.IsFileExists( Path.Combine( filePath, _fileName + ".acb" ) ) )
		{
			// 端末にダウンロードしていない場合はアセットパスに配置されてるファイル
			_fileName = "ElnotecAV_00";
			filePath = "sound";
		}

		// Every voice bank shares the ElnotecToitu.acf file; _callback is handed to Install.
		storyVoice.Install(_fileName, filePath, "ElnotecToitu.acf", _fileName + ".acb", _fileName + ".awb", null, _callback );
	}

	/// <summary>
	/// ストーリーボイスの破棄
	/// </summary>
	static public void UninstallStoryVoice()
	{
		if( null != storyVoice )
		{
			storyVoice.Uninstall();
			// Clearing the record makes the next install of any name load again.
			fileName = string.Empty;
		}
	}

	static public uint PlaySE( uint se, bool isLoop = false )
	{
		return PlaySE( se, null, isLoop );
	}

	/// <summary>
	/// Cue name is "se_" plus four zero-padded digits, so 12 gives "se_0012". The returned id, or 0
	/// without music, is what StopSEDirect and PitchSEDirect take.
	/// </summary>
	static public uint PlaySE( uint se, PlayEnd _callback, bool isLoop = false )
	{
		if( !isPlay ) { return 0; }

		if( null == music ){ return 0; }

		return music.PlaySE( "se_" + se.ToString("0000"), _callback, isLoop );
	}

	static public uint PlaySE( string seName, PlayEnd _callback, bool isLoop = false )
	{
		if( !isPlay ) { return 0; }

		if( null == music ){ return 0; }

		return music.PlaySE( seName, _callback, isLoop );
	}

	static public void StopSEDirect( uint controlId )
	{
		if( null == music ){ return; }

		music.StopSEDirect( controlId );
	}

	static public void StopSEGroup( uint seId, bool isFade = false )
	{
		if( null == music ){ return; }

		music.StopSEGroup( seId, isFade );
	}

	static public void StopAllSE( bool isCrossFade = false, float time = 3f )
	{
		if( null == music ){ return; }

		music.StopAllSE( isCrossFade, time );
	}

	/// <summary>
	/// 全部のSEを一時停止 再生ポーズボタンなど間に合ってる処理に注意！
	/// </summary>
	static public void PauseAllSE()
	{
		if( null == music ){ return; }

		music.PauseAllSE();
	}

	/// <summary>
	/// PauseAllSEにポーズさせたもののみ再開させる
	/// </summary>
	static public void ResumeAllSE()
	{
		if( null == music ){ return; }

		music.ResumeAllSE();
	}

	/// <summary>
	/// ピッチ変更
	/// </summary>
	/// <param name="controlId"></param>
	/// <param name="pitch"></param>
	static public void PitchSEDirect( uint controlId, float pitch )
	{
		if( null == music ){ return; }

		music.PitchSEDirect( controlId, pitch );
	}

	static public void PlayBGM( uint bgm )
	{
		if( !isPlay ) { return; }
		if( null == music ){ return; }

		// Cue "bgm" plus three digits, so 5 gives "bgm005". It passes false where PlayCrossBGM
		// passes true.
		music.PlayBGM( "bgm" + bgm.ToString( "000" ), false, true, 3 );
	}

	static public void PlayBGM( Configuration.eBGMNo bgm )
	{
		PlayBGM( (uint)bgm );
	}

	static public void PlayJingle( uint bgm )
	{
		if( !isPlay ) { return; }
		if( null == music ){ return; }

		// Uses the BGM call with a "jingle" prefix, so 7 gives "jingle007".
		music.PlayBGM( "jingle" + bgm.ToString( "000" ), false, true, 3 );
	}

	static public void StopBGM( bool isFadeStop = false )
	{
		if( null == music ){ return; }

		music.StopBGM( isFadeStop );
	}

	/// <summary>
	/// 以前のBGMは違うのがかかっている時クロスフェードする
	/// 新しいBGMの再生時間が元のBGMより足りない場合、ループしBGMメソッドでループモードにしていないと曲切り替えができない
	/// BGMは管理ロード画面で初期化している前提の処理になっている
	/// </summary>
	/// <param name="bgm"></param>
	/// <param name="isAuto">falseで新しく入れた方をPauseする処理にしている キーコンフィグ参照</param>
	/// <param name="time"></param>
	/// <param name="delay"></param>
	/// <param name="isFirst">元のBGMを先頭から再生させる</param>
	static public void PlayCrossBGM( uint bgm, bool isAuto = true, float time = 3f, float delay = 0f, bool isFirst = false  )
	{
		if( null == music ){ return; }

		music.PlayBGM( "bgm" + bgm.ToString( "000" ), true, isAuto, time, delay, isFirst );
	}

	static public void ChangeVolumeCrossBGM( float _subVolume )
	{
		if( null == music ){ return; }

		music.SetCrossVolume( _subVolume );
	}

	static public void FadeOutVolumeBGM( float time = 2.0f )
	{
		if (null == music) { return; }

		music.FadeOutVolumeBGM( time );
	}

	static public void FadeInVolumeBGM( float time = 2.0f )
	{
		if (null == music) { return; }

		music.FadeInVolumeBGM( time );
	}

	/// <summary>
	/// マイページボイス再生用
	/// </summary>
	/// <param name="voice"></param>
	static public uint PlayMenuVoice( int voice, PlayEnd _callback = null )
	{
		// Cue "mv_" plus three digits; like every voice, it plays only after a voice bank is
		// installed.
		string str = "mv_" + voice.ToString("000");
		return PlayVoice(str, _callback);
	}
	static public uint PlayStoryVoice(string voice, PlayEnd _callback = null )
	{
		return PlayVoice( voice, _callback );
	}

	static public uint PlayBattleVoice(int voice, PlayEnd _callback = null)
	{
		// Cue "bv_" plus three digits, so 3 gives "bv_003".
		string str = "bv_" + voice.ToString("000");
		return PlayVoice(str, _callback);
	}

	static public uint PlayBattleVoice(string voice, PlayEnd _callback = null)
	{
		return PlayVoice( voice, _callback );
	}

	/// <summary>
	/// ゲームオーバーの際に再生するボイス
	/// </summary>
	/// <param name="voiceName"></param>
	static public uint PlayVoiceName(string voiceName, PlayEnd _callback = null)
	{
		return PlayVoice(voiceName, _callback);
	}

	static uint PlayVoice( string voice, PlayEnd _callback = null )
	{
		// デバッグ用音設定がOFFの場合に再生しない処理
		if( !isPlay || null == storyVoice ){ return 0; }

		// Returns storyVoice's id, or 0 when no voice bank object exists; StopVoice takes this id.
		return storyVoice.PlayVoice( voice, _callback, false );
	}

	static public void StopVoice(uint id)
	{
		if (null == storyVoice) { return; }

		storyVoice.StopVoiceDirect(id);
	}

	static public void StopAllVoice()
	{
		if( null == storyVoice ){ return; }

		storyVoice.StopAllVoice();
	}

	/// <summary>
	/// オペランタ ボイスの長さ特殊な処理が必要な場合に使用
	/// </summary>
	/// <param name="voice"></param>
	static public float VoiceLenght( string voice )
	{
		if( null == storyVoice ){ return 0; }

		// Converts whatever MusicTime returns to float through its string form.
		return float.Parse( storyVoice.MusicTime( voice ).ToString() );
	}

	static public void PauseAllVoice()
	{
		if( null == storyVoice ){ return; }

		storyVoice.PauseAllVoice();
	}

	/// <summary>
	/// ポーズした登録分を再開
	/// </summary>
	static public void ResumeAllVoice()
	{
		if( null == storyVoice ){ return; }

		storyVoice.ResumeAllVoice();
	}

	/// <summary>
	/// ファイル名が同じかどうかの判定
	/// </summary>
	/// <param name="_fileName"></param>
	static public bool CheckVoiceFileName( string _fileName )
	{
		// Compares with the requested name, so it is true even when the fallback bank was loaded.
		if( _fileName == fileName ){ return true; }

		return false;
	}

	/// <summary>
	/// Voiceファイルの中に指定されたcueがあるかどうか
	/// </summary>
	/// <param name="_cueName"></param>
	static public bool IsCueExists( string _cueName )
	{
		if( null == storyVoice ){ return false; }

		return storyVoice.IsCueExists( _cueName );
	}

	/// <summary>
	/// 音量設定更新処理
	/// 新しく音系のコンポーネントを作成する場合は、こちらにも
	/// 再生中に新しいコンポーネントを作ったり、破棄する場合は再度ボリュームの再設定を行ってください。
	/// </summary>
	public static void SetVolume()
	{
		if( null != music )
		{
			// Assigning each property to itself runs its setter again, pushing the current volume
			// to newly created components.
			music.MasterVolumeBGM	= music.MasterVolumeBGM;
			music.MasterVolumeSE	= music.MasterVolumeSE;
		}

		if( null != storyVoice )
		{
			storyVoice.MasterVolumeVoice = storyVoice.MasterVolumeVoice;
		}
	}
}
