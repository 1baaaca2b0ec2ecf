/*
 * Bootstraps the persistent game root. The first MainManager to register itself survives scene
 * loads, enables Unity logging and turns off multi-touch. It also attaches InputManager,
 * ResourceManager, NativeAttachManager and LocalPushManager to its GameObject when no instance of
 * each exists yet. It hosts the player-config save coroutine so callers without a MonoBehaviour
 * can start it.
 */
using UnityEngine;

/*---------------------------------------------------------------------------------------*/
// Des  : メインマネージャー
/*---------------------------------------------------------------------------------------*/
public class MainManager : SingletonMonoBehaviour<MainManager>
{
	/*---------------------------------------------------------------------------------------*/
	// Unity使用(Editer)
	/*---------------------------------------------------------------------------------------*/
	/*---------------------------------------------------------------------------------------*/
	// Des  : 最初に呼ばれる
	/*---------------------------------------------------------------------------------------*/
	void Awake()
	{
		// シーンが最初の起動か
		bool isFirstInstance = SingletonMonoBehaviour<MainManager>.isInstance;

		// Awake
		base.Awake();

		// 最初に起動したならば
		if ( isFirstInstance == false && SingletonMonoBehaviour<MainManager>.isInstance == true )
		{
			// シーンをまたいでも残るように
			DontDestroyOnLoad( this );

			// ログ出力を有効にする
			Debug.logger.logEnabled = true;
			
			// マルチタッチ禁止
			InputManager.multiTouchEnabled = false;

			// RequireComponent
			if ( !SingletonMonoBehaviour<InputManager>.isInstance ) { gameObject.AddComponent<InputManager>(); }
			// Each add is skipped when that manager already has an instance, so a manager placed
			// elsewhere is not duplicated on this object.
			if ( !SingletonMonoBehaviour<ResourceManager>.isInstance ) { gameObject.AddComponent<ResourceManager>(); }
			if ( !SingletonMonoBehaviour<NativeAttachManager>.isInstance ) { gameObject.AddComponent<NativeAttachManager>(); }
			if ( !SingletonMonoBehaviour<LocalPushManager>.isInstance ) { gameObject.AddComponent<LocalPushManager>(); }
		}
	}

	/*
	 * DataSaveCallback
	 * データ保存開始
	 */
	public void DataSaveCallback( PlayerConfigData _playerConfig, System.Action _endCallback )
	{
		// The save coroutine runs on this component and receives _endCallback to call when
		// Global.DataSaveCoroutine finishes its work.
		StartCoroutine( Global.DataSaveCoroutine( _playerConfig, _endCallback ) );
		return;
	}
}
