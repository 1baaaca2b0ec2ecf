using System;
using UnityEngine;

/// <summary>
/// 中継用のシーン
/// </summary>
public class BlankScene : MonoBehaviour
{
	/// <summary>
	/// 受け取ったコールバック
	/// </summary>
	private static Action s_OnLoadFinish;

	/// <summary>
	/// 処理終了コールバック
	/// </summary>
	void Start ()
	{
		// The callback runs before memory is freed, and it stays stored, so every later Start of
		// this scene runs it again unless LoadScene sets a new one.
		if( s_OnLoadFinish != null )
		{
			s_OnLoadFinish();
		}
		
		//ネイティブ系を解放するため
		Resources.UnloadUnusedAssets();
		//GC回収
		System.GC.Collect();
	}

	/// <summary>
	/// 解放もかねてこのシーンにいく
	/// </summary>
	/// <param name='onFinish'>解放完了後に呼びたいコールバック</param>
	public static void LoadScene( Action onFinish )
	{
		// Stored in a static because this object dies with the old scene; the new instance's Start
		// picks it up.
		s_OnLoadFinish = onFinish;
		SceneLoad.Load("Blank");
	}
}
