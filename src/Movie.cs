/*
 * Keeps a static table of movie objects keyed by an integer. CreateMovieInstance builds a hidden
 * quad, attaches a MoviePlayer to it through Create and returns the key. MovieStart, MovieStop,
 * MoviePause and MovieRelease then look up that key, and MovieAllRelease tears down every entry.
 * The state shared across calls is keyCount and dicObject. Without a Pro license every call
 * returns early, and CreateMovieInstance fires its callback at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 動画装置再生装置
/// </summary>
public static class Movie
{
	/// <summary>
	/// Rebuilt on each CreateMovieInstance call from the download data path plus "movie/".
	/// </summary>
	private static string localCpkFilePath;
	/// <summary>
	/// Holds the last issued key. It is incremented before use, so the first key is 1 and 0 is
	/// never registered. MovieAllRelease resets it, so keys start again at 1.
	/// </summary>
	private static int keyCount = 0;
	/// <summary>
	/// Maps each issued key to the GameObject that carries its MoviePlayer. MovieRelease removes
	/// one entry and MovieAllRelease clears them all.
	/// </summary>
	private static Dictionary<int, GameObject> dicObject = new Dictionary<int, GameObject>();
	/// <summary>
	/// ムービーオブジェクト作成処理.
	/// </summary>
	/// <returns>The create create.</returns>
	/// <param name="movieCpkName">movie CPK名</param>
	/// <param name="movieUsmName">movie てき.</param>
	/// <param name="parentObj">親オブジェクト</param>
	public static int CreateMovieInstance(string movieCpkName, string movieUsmName, GameObject parentObj, Transform tra = null, System.Action callBack = null)
	{
		/// プロ以外はムービー処理スキップ
		if (!Application.HasProLicense())
		{
			if (callBack != null)
			{
				callBack();
			}
			// 0 is never a key in dicObject, so this return value marks that no movie was created.
			return 0;
		}

		localCpkFilePath = Util.GetDownloadDataPath() + "movie/";
		string fullPath;
		bool cpkFlag = false;
		// A non-empty CPK name wins: fullPath points at the CPK and the usm name is passed on
		// separately. Otherwise the usm name is a file directly under the movie folder. Example:
		// CPK name "a.cpk" gives fullPath of the download path + "movie/a.cpk".
		if (movieCpkName != string.Empty)
		{
			fullPath = System.IO.Path.Combine(localCpkFilePath, movieCpkName);
			cpkFlag = true;
		}
		else
		{
			fullPath = System.IO.Path.Combine(localCpkFilePath, movieUsmName);
			cpkFlag = false;
		}

		// A missing file is only logged; creation continues and a key is still returned.
		if (System.IO.File.Exists(fullPath) == false)
		{
			SBDebugManager.LogError("this path is unavailable.check CPKFileNeme : \n" + fullPath);
		}

		//ゲームオブジェクト作成
		GameObject Obj = GameObject.CreatePrimitive(PrimitiveType.Quad);
		//ムービーの描画
		MeshRenderer meshRenderer = Obj.GetComponent<MeshRenderer>();
		// めっしゅそのものは今は表示しない
		meshRenderer.enabled = false;
		//親オブジェクトへの登録
		if (parentObj == null)
		{
			// With no parent the quad keeps its default layer and is not attached.
			SBDebugManager.LogError("no parent object");
		}
		else
		{
			Util.Attach(parentObj, Obj);
			// Copying the parent's layer makes the quad render under the same camera layer rules
			// as its parent.
			Obj.layer = parentObj.layer;
		}

		//大きさと場所を決定
		Transform currentTransform = Obj.transform;
		// The given transform's local values are applied after attaching, so they are relative to
		// the new parent.
		if (tra != null)
		{
			currentTransform.localScale = tra.localScale;
			currentTransform.localPosition = tra.localPosition;
			currentTransform.localRotation = tra.localRotation;
		}
		else
		{
			// The two-argument Vector3 constructor sets z to 0.
			currentTransform.localScale = new Vector3(640, 1136);
		}

		int key = Create(fullPath, movieUsmName, Obj, callBack, cpkFlag);
		// Replaces the name set inside Create. Example: key 7 gives "Movie_007", and key 1234
		// gives "Movie_1234".
		Obj.name = "Movie_" + key.ToString("000");
		return key;
	}

	/// <summary>
	/// ムービー作成処理
	/// </summary>
	/// <returns>The create.</returns>
	/// <param name="path">使用するムービーファイルのパス.</param>
	/// <param name="Obj">ゲームオブジェクト.</param>
	/// <param name="cpkFlag">moviePathがcpkファイルかどうか.</param>
	private static int Create(string path, string usmName, GameObject Obj, System.Action callBack = null, bool cpkFlag = true)
	{
		keyCount++;
		int key = keyCount;
		Obj.gameObject.name = "movie" + key.ToString();
		// The float casts force a fractional ratio of the BGM volume to
		// PlayerConfigData.defSeVolume. Example: 5 and 10 give 0.5 rather than 0.
		float lVolumeRate = (float)Global.GetPlayerConfigData().bgmVolume/(float)PlayerConfigData.defSeVolume;

		MoviePlayer moviePlayer = Obj.AddComponent<MoviePlayer>();
		// In CPK mode the usm name and the CPK path go to the binding overload; otherwise path is
		// the movie file itself.
		if (cpkFlag)
		{
			moviePlayer.Initialize(usmName, path, callBack, lVolumeRate);
		}
		else
		{
			moviePlayer.Initialize(path, callBack, lVolumeRate);
		}
		// Keys only grow until MovieAllRelease clears the table, so Add never sees a duplicate.
		dicObject.Add(key, Obj);
		return key;
	}

	/// <summary>
	/// movie再生
	/// </summary>
	/// <param name="ID">対象動画のID</param>
	public static void MovieStart(int ID, bool loop = false)
	{
		/// プロ以外はムービー処理スキップ
		if (!Application.HasProLicense())
		{
			return;
		}

		// Unknown or already released IDs are logged and ignored.
		if (!dicObject.ContainsKey(ID))
		{
			SBDebugManager.LogError("Failed to ID" + ID.ToString() + " Object");
			return;
		}
		GameObject Obj = dicObject[ID].gameObject;
		MoviePlayer moviePlayer = Obj.GetComponent<MoviePlayer>();
		moviePlayer.MovieStart(loop);
	}

	/// <summary>
	/// movie停止
	/// </summary>
	/// <param name="ID">対象動画のID</param>
	public static void MovieStop(int ID)
	{
		/// プロ以外はムービー処理スキップ
		if (!Application.HasProLicense())
		{
			return;
		}

		if (!dicObject.ContainsKey(ID))
		{
			SBDebugManager.LogError("Failed to ID" + ID.ToString() + " Object");
			return;
		}
		MoviePlayer moviePlayer = dicObject[ID].gameObject.GetComponent<MoviePlayer>();
		moviePlayer.MovieStop();
	}
		
	/// <summary>
	/// movie一時停止／再開
	/// </summary>
	/// <param name="ID">対象動画のID</param>
	public static void MoviePause(int ID)
	{
		/// プロ以外はムービー処理スキップ
		if (!Application.HasProLicense())
		{
			return;
		}

		if (!dicObject.ContainsKey(ID))
		{
			SBDebugManager.LogError("Failed to ID" + ID.ToString() + " Object");
			return;
		}
		MoviePlayer moviePlayer = dicObject[ID].gameObject.GetComponent<MoviePlayer>();

		moviePlayer.MoviePause();
	}

	/// <summary>
	/// movie解放
	/// </summary>
	/// <param name="ID">対象動画のID</param>
	public static void MovieRelease(int ID)
	{
		/// プロ以外はムービー処理スキップ
		if (!Application.HasProLicense())
		{
			return;
		}

		if (!dicObject.ContainsKey(ID))
		{
			SBDebugManager.LogError("Failed to ID" + ID.ToString() + " Object");
			return;
		}

		MoviePlayer moviePlayer = dicObject[ID].gameObject.GetComponent<MoviePlayer>();
		// MovieRelease stops playback, which fires any pending callback, before the object is
		// destroyed. Removing the entry afterwards makes the ID invalid.
		moviePlayer.MovieRelease();
		GameObject.Destroy(moviePlayer.gameObject);

		dicObject.Remove(ID);
	}

	/// <summary>
	/// movie解放
	/// cpkバインド解放
	/// </summary>
	public static void MovieAllRelease()
	{
		foreach (var key in dicObject)
		{
			// Unity's == treats a destroyed object as null, so entries whose object was destroyed
			// elsewhere are skipped.
			if (dicObject[key.Key].gameObject == null) continue;
			MoviePlayer moviePlayer = dicObject[key.Key].gameObject.GetComponent<MoviePlayer>();
			moviePlayer.MovieRelease();
			GameObject.Destroy(moviePlayer.gameObject);
		}

		dicObject.Clear();
		// Keys restart at 1 after a full release.
		keyCount = 0;
	}

}
