using System;
using System.IO;
using System.Collections.Generic;


/// <summary>
/// グローバルテキスト.
/// </summary>
static public class GlobalText
{
    /// <summary>
    /// 言語コンテンツ
    /// </summary>
    private static readonly Dictionary<eTextFileId, string> s_DicFileName = new Dictionary<eTextFileId, string> {
        {eTextFileId.TutorialText , "tutorial_text"},
        {eTextFileId.Menu    	,    "menu_text"},
        { eTextFileId.BattleMenu    ,    "battlemenu_text" },
        { eTextFileId.Option    ,    "option_text" },
        { eTextFileId.Tips    ,    "tips" },
        { eTextFileId.PushNotification    ,    "push_text" },
    };

	/// <summary>
	/// 言語コンテンツ
	/// </summary>
	private const string DIR_PATH = "text/";

	/// <summary>
	/// キャッシュデータ
	/// </summary>
	static private Dictionary<string,TextList> m_TextDic = new Dictionary<string, TextList>();

	/// <summary>
	/// 全てのロードが終了している
	/// </summary>
	static private bool isComplete = false;

	/// <summary>
	/// キーからテキストを取得
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="eId">E identifier.</param>
	/// <param name="strKey">String key.</param>
	/// <param name="emptySt">Empty s.</param>
	static public string GetText(eTextFileId eId, string strKey,string emptySt="")
	{
		// The cache is keyed by the enum name, so every lookup must use eId.ToString().
		string strId = eId.ToString();
		// 指定したデータが存在していない
		if (!m_TextDic.ContainsKey(strId))
		{
			// GetText never starts a load; it returns emptySt until the table has been cached.
			return emptySt;
		}
		// 指定したものが見つからなかった
		if(!m_TextDic[strId].Contains(strKey))
		{
			return emptySt;
		}

		return m_TextDic[strId][strKey];
	}

	/// <summary>
	/// Gets the text.
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="strKey">String key.</param>
	/// <param name="emptySt">Empty st.</param>
	static public string GetText(string strKey, string emptySt = "")
	{
		return GetText(eTextFileId.Menu, strKey, emptySt);
	}
	/// <summary>
	/// 言語情報の格納するファイルの読み込む
	/// </summary>
	/// <param name="eId"> 言語情報を格納するファイルのID またこのIDがキーになります </param>
	static private void LoadText(eTextFileId eId)
	{
		string fileData = string.Empty;
		// Throws for an id missing from s_DicFileName.
		string fileName = s_DicFileName[eId];
		// Loading runs as a coroutine; the callback caches the table later, possibly after this
		// method returns.
		SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(ResourceLoad.LoadCsv((uint)eId, fileName, delegate(ulong uKey, ResourceObj obj, string text)
		{
			fileData = text;
			// キャッシュに登録
			GlobalText.AddFile(eId, fileData);
		}));

	}

	/// <summary>
	/// テキストリストの追加
	/// </summary>
	/// <param name="key"> アクセスキー </param>
	/// <param name="fileData"> 登録するファイルの内容 </param>
	/// <returns> 成功したか </returns>
	static private bool AddFile(eTextFileId key, string fileData)
	{
		// ファイルの内容が無かったらエラー
		if (fileData == string.Empty)
		{
			// An empty file is not cached, so that id keeps counting as not loaded.
			return false;
		}

		TextList textList = new TextList();
		textList.AddCsv(fileData, 1);
		m_TextDic.Add(key.ToString(), textList);
		// ロードした
		return true;
	}

	/// <summary>
	/// 全てのキャッシュの読み込みをかける 
	/// </summary>
	static public void LoadAll()
	{
		// Only ids 1 to 5 are loaded here; any other id is loaded on demand.
		isComplete = false;

		// 1番目からロードする
		for (int i = 1; i < 6; i++ )
		{
			// リストに登録されていなかったらロードする
			LoadCheckToLoad((eTextFileId)i);
		}
	}

	/// <summary>
	/// ロードが終わっているか
	/// </summary>
	/// <returns>The load complete.</returns>
	static public bool IsLoadComplete()
	{
		// Recomputed on every call from the cache and the files on disk.
		isComplete = true;
		for (int i = 1; i < 6; i++ )
		{
			if (!LoadCheck((eTextFileId)i))
				isComplete = false;
		}

		return isComplete;
	}

	/// <summary>
	/// すべてのデータを初期化
	/// </summary>
	static public void ClearAll()
	{
		isComplete = false;
		// Loads already started still run and will refill the cache when they finish.
		m_TextDic.Clear();
	}

	/// <summary>
	/// キーのみのテキストのキーが存在しているか
	/// </summary>
	/// <returns><c>true</c>, if text key was ised, <c>false</c> otherwise.</returns>
	/// <param name="eId">E identifier.</param>
	/// <param name="strKey">String key.</param>
	static public bool isTextKey(eTextFileId eId, string strKey)
	{
		// ロードしている
		if (!LoadCheckToLoad(eId))
			return false;

		return m_TextDic[eId.ToString()].Contains(strKey);
	}

	/// <summary>
	/// メニューテキストのキーが存在しているか
	/// </summary>
	/// <returns><c>true</c>, if text key was ised, <c>false</c> otherwise.</returns>
	/// <param name="strKey">String key.</param>
	static public bool isTextKey( string strKey)
	{
		return isTextKey(eTextFileId.Menu, strKey);
	}

	/// <summary>
	/// ファイルが存在しているかどうかを確認 
	/// </summary>
	/// <returns><c>true</c>, if file exists was ised, <c>false</c> otherwise.</returns>
	/// <param name="eId">E identifier.</param>
	static private bool IsFileExists(eTextFileId eId)
	{
		bool isExists = false;

		// リソースファイルが存在しているか
		isExists = FileManager.IsFileExists(Path.Combine(Util.GetDownloadDataPath(), DIR_PATH + s_DicFileName[eId]));

		return isExists;
	}

	/// <summary>
	/// 指定したテキストファイルのキーを返す
	/// </summary>
	/// <returns>The keys.</returns>
	/// <param name="eId">E identifier.</param>
	static public string[] GetKeys(eTextFileId eId)
	{
		if (!LoadCheckToLoad(eId))
			return null;
		
		return m_TextDic[eId.ToString()].GetKeys();
	}

	/// <summary>
	/// メインのキーを取得
	/// </summary>
	/// <returns>The keys.</returns>
	static public string[] GetKeys()
	{
		return GetKeys(eTextFileId.Menu);
	}

	/// <summary>
	/// キャッシュに無ければ読み込む
	/// </summary>
	/// <returns><c>true</c>, if load check to load was ised, <c>false</c> otherwise.</returns>
	/// <param name="eId">E identifier.</param>
	static private bool LoadCheckToLoad(eTextFileId eId)
	{
		// キャッシュに合った場合
		string strId = eId.ToString();
		// Returns true right away only when the table is already cached.
		if (m_TextDic.ContainsKey(strId))
		{
			return true;
		}

		// なかったら読み込む
		GlobalText.LoadText(eId);

		// きちんとキャッシュに登録されているかどうか
		return m_TextDic.ContainsKey(strId);
	}
	/// <summary>
	/// ロードチェック
	/// </summary>
	/// <returns><c>true</c>, if load check was ised, <c>false</c> otherwise.</returns>
	/// <param name="eId">E identifier.</param>
	static private bool LoadCheck(eTextFileId eId)
	{
		// A missing file counts as loaded, so it never holds back IsLoadComplete.
		string strId = eId.ToString();
		// ファイルが存在していなかったら
		if (!IsFileExists(eId))
		{
			// 気にしない
			return true;
		}

		// キャッシュに存在していなかったら falseにして終了
		if (!m_TextDic.ContainsKey(strId))
		{
			return false;
		}

		return true;
	}
}
