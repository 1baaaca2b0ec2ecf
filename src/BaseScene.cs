/*
 * Loads scenes one at a time. LoadSceneCoroutine releases resources, passes through a blank scene
 * and starts the target scene. It then waits for that scene's Awake to store itself in
 * s_CallbackInstance, hands the scene to onFinish and clears the static.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シーンクラス
/// </summary>
public abstract class BaseScene : MonoBehaviour
{
	//--------------------  メンバ  --------------------//

	private static BaseScene	s_CallbackInstance	= null;

	//--------------------  プロパティ  --------------------//

	//----------scene_type
	public eScene sceneType { get; private set; }


	/// <summary>
	/// Awake
	/// </summary>
	protected virtual void Awake()
	{
		// A subclass that overrides Awake must call this base; otherwise LoadSceneCoroutine waits
		// forever.
		s_CallbackInstance = this;
	}


	/// <summary>
	/// シーン初期化
	/// </summary>
	public virtual void Init(Dictionary<string, object> hash)
	{
		if(hash != null)
		{
			sceneType	= DataGetter.GetDicValue<eScene>(hash, "scene_type", eScene.None);
		}
	}
	/// <summary>
	/// シーンを抜けた時のコールバック
	/// </summary>
	public virtual void OnExit()
	{
	}

	//--------------------  静的メソッド  --------------------//

	/// <summary>
	/// シーンを読み込むコルーチン。
	/// </summary>
	public static IEnumerator LoadSceneCoroutine( eScene scene, Action<BaseScene> onFinish )
	{
		if(s_CallbackInstance != null)
		{
			// Refuses to start while s_CallbackInstance is still set, as it is between any scene's
			// Awake and the end of the load that reports it.
			Debug.LogError("overlapping load coroutine");
			yield break;
		}


		//先にリソース開放
		ResourceManager.AllReleaseForce();

		//セレクトしたシーンを読み込み
		{
			// ローディング前ブランクシーン処理
			bool wait = true;
			// BlankScene clears wait from its callback, and the coroutine resumes only after that.
			BlankScene.LoadScene( () => { wait = false; } );

			// 待機
			yield return new WaitWhile( () => { return wait; } );
		}
		SceneLoad.Load( UnitySceneManager.GetSceneNamge( scene ) );

		// 読み込んだシーンの Awake で s_CallbackInstance が設定されるまで待つ。
		yield return new WaitWhile( () => { return s_CallbackInstance == null; } );

		// 読み込んだシーンをAction で通知する。
		(onFinish ?? ((BaseScene _) => {})).Invoke( s_CallbackInstance );
		// Cleared after onFinish so the next load can pass the check at the start.
		s_CallbackInstance = null;

	}


}
