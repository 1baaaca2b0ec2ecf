/*
 * Static scene-loading helpers: synchronous loads by name or index, unloading by name, and an
 * asynchronous load that holds activation until the caller allows it. Coroutines run on a hidden
 * GameObject that survives scene loads and is created on first use, so the class needs no
 * MonoBehaviour of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/*---------------------------------------------------------------------------------------*/
// Des  : シーン読み込みまわり
/*---------------------------------------------------------------------------------------*/

public class SceneLoad
{
	private static MonoBehaviour s_Mono;

	private class CoroutineHost : MonoBehaviour {}

	private static MonoBehaviour mono {
		get{
			// Created lazily once; DontDestroyOnLoad keeps the host alive through the Single-mode
			// loads it drives.
			if( s_Mono == null ) {
				var obj = new GameObject();
				Object.DontDestroyOnLoad( obj );
				obj.hideFlags = HideFlags.HideInHierarchy;
				s_Mono = obj.AddComponent<CoroutineHost>();
			}
			return s_Mono;
		}
	}
	/*
	 * LoadAsyncによるシーン読み込み
	 * @param name			シーン名
	 * @param onLoadFinish	ロード終了時処理
	 * @detail ・読み込んだシーンは呼び出し元のシーンをUnloadしない限り残る
	 */
	private static IEnumerator LoadAsyncCoroutine( string name, LoadSceneMode mode, System.Action<System.Action> onLoadFinish )
	{
		var operation = SceneManager.LoadSceneAsync( name, mode );
		operation.allowSceneActivation = false;
		// With allowSceneActivation false, Unity holds progress at 0.9, so this loop waits until
		// the scene is loaded but not yet activated.
		while( operation.progress < 0.9f ) {
			yield return null;
		}
		// The caller gets an action that activates the scene; until it invokes that action, the
		// loaded scene stays inactive.
		onLoadFinish.Invoke( () => { operation.allowSceneActivation = true; } );
	}
	public static void Load( string name )
	{
		SceneManager.LoadScene( name );
	}

	public static void Load( int index )
	{
		SceneManager.LoadScene( index );
	}

	public static YieldInstruction LoadAsync( string name, System.Action<System.Action> onLoadFinish )
	{
		return mono.StartCoroutine( LoadAsyncCoroutine( name, LoadSceneMode.Single, onLoadFinish ));
	}
	public static YieldInstruction LoadAsync( string name, LoadSceneMode mode, System.Action<System.Action> onLoadFinish )
	{
		return mono.StartCoroutine( LoadAsyncCoroutine( name, mode, onLoadFinish ));
	}
	public static void Unload( string name )
	{
		SceneManager.UnloadSceneAsync( name );
	}
}
