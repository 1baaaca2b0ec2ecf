/*
 * Keeps one debug component alive across scenes. Its debugCommandFlag is set true in Start and
 * flips on each frame where InputManager.IsTouch(3) returns true or the Z key goes down. Before
 * each flip it runs the FPS and build-time routines, which check DebugManager's enable states.
 */
using UnityEngine;

/// @file ElnotecDebugManager.cs
/// ＠brief おでかけ仏ガチャ用DebugManager
///
[RequireComponent(typeof(DebugManager))]

public class ElnotecDebugManager : SingletonMonoBehaviour<ElnotecDebugManager>
{
	/*=========================================================================================
	 * メンバ変数
	 *=======================================================================================*/

	// おまけ
	public bool debugCommandFlag;


	/*=========================================================================================
	 * UNITY_FUNC
	 *=======================================================================================*/

	/*----------------------------------------------------------------*/
	/*! @brief Awakeイベント
	*/
	void Awake()
	{
		// 初回起動か
		bool isFirstInstance = SingletonMonoBehaviour<ElnotecDebugManager>.isInstance;

		// Awake
		base.Awake();

		// 初回起動なら実行して良い
		if ( isFirstInstance == false && SingletonMonoBehaviour<ElnotecDebugManager>.isInstance == true )
		{
			// This is reached only when no instance existed before base.Awake and one exists after
			// it, so a duplicate created by a later scene is not kept alive.
			DontDestroyOnLoad( this );
		}
	}

	/*----------------------------------------------------------------*/
	/*! @brief 開始イベント
	*/
	void Start()
	{
		debugCommandFlag = true;
	}
	
	/*----------------------------------------------------------------*/
	/*! @brief Updateイベント
	*/
	void Update()
	{
		if( InputManager.IsTouch( 3 ) )
		{
			DispFPS();
			DispBuildTime();
			
			debugCommandFlag = !debugCommandFlag;
		}

		// The touch check and the key check are independent, so a touch and a Z press in the same
		// frame flip the flag twice and leave it unchanged.
		if ( Input.GetKeyDown( KeyCode.Z ) )
		{
			DispFPS();
			DispBuildTime();
			debugCommandFlag = !debugCommandFlag;
		}
	}
	
	#region FPS表示とビルドタイム表示
	/*----------------------------------------------------------------*/
	/*! @brief FPSを表示
	*/
	private void DispFPS()
	{
		// This is gated on DebugManager's FPS display state, so it has effect only when that state
		// is enabled.
		if ( DebugManager.IsEnableState( DebugManager.eState.EnableDebug_DispFps ) == true )
		{
		}
	}

	/*----------------------------------------------------------------*/
	/*! @brief ビルド時間を表示
	*/
	private void DispBuildTime()
	{
		if ( DebugManager.IsEnableState( DebugManager.eState.EnableDebug_DispBuildTime ) == true )
		{
		}
	}
	#endregion
}
