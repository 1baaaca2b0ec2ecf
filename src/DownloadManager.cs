//----------------------------------------------
//	ダウンロード管理クラス
//----------------------------------------------
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;
using Firebase.Analytics;
using com.adjust.sdk;

/// <summary>
/// ダウンロード管理
/// </summary>
public class DownloadManager
{
    /// <summary>
    /// The integer value of each member is sent as "downloadType" to both download/fileList and
    /// download/userUpdate, so member order sets what the server receives (Normal is 0, Voice is
    /// 5). Short alone changes the loading UI and parallelism in DownloadStart, Short through
    /// Short4 trigger the completion analytics, and Voice skips the userUpdate request.
    /// </summary>
    public enum DLType
    {
        Normal,     //通常(最初からのダウンロード)
        Short,      //短縮
        Short2,      //短縮
        Short3,      //短縮
        Short4,      //短縮
        Voice,      //ボイスダウンロード
    }

	// ダウンロード完了のコールバック
    public delegate void DownloadFinished(bool isSuccess);
    /// <summary>
    /// Set by every entry method and handed to DownloadOperator in DownloadStart, which reports
    /// progress through it.
    /// </summary>
    private DownloadOperator.DownloadProgress m_DownloadProgressCallback;

    public delegate void FileVersionCheckFinished(bool isSuccess);
    public delegate void FileVersionCheckProgress(float progress);

    // ダウンロードファイル一覧
	private Dictionary<string, object> m_LocalDownloadList;
    /// <summary>
    /// Called only from DataDownloadFinish and only with true; failed list or version requests
    /// retry instead of reporting false.
    /// </summary>
    private DownloadFinished m_DownloadFinishCallback;

    /// <summary>
    /// A new operator is created by each DownloadStart and its GameObject is destroyed in
    /// DownloadOperatorFinish.
    /// </summary>
    private DownloadOperator        m_Downloader = null;        // Download操作

    private const string DLLIST_FILE_NAME = "dllist.txt";        // ダウンロード済みファイルリスト
    private const string DLLIST_DIR_NAME = "dllist";

    /// <summary>
    /// The same file that CheckDownloadCheckFile and DeleteDownloadCheckFile build from
    /// LOCAL_DLVER_PATH and DLLIST_FILE_NAME.
    /// </summary>
    public static string DLLIST_PATH => Path.Combine(Util.LOCAL_DLVER_PATH, DLLIST_FILE_NAME);

    /// <summary>
    /// LocalFileCheck does not set this, so it uses whatever type an earlier download left on this
    /// instance, or Normal on a new one.
    /// </summary>
    private DLType m_DownloadType = DLType.Normal;

    // ユーザに配布したDLリストのキャッシュ
    // ローカルから取ってくる際、Json文字列=>Dictionary化するのは非常に重いので、いったんentryした文字列をキャッシュしておくようにした
    private readonly Dictionary<string, string> cachedLocalDlListRawTexts = new Dictionary<string, string>() {};

    /// <summary>
    /// Checks the local files against the server's list and downloads what differs, reporting
    /// through the given callbacks.
    /// </summary>
    public void LocalFileCheck(FileVersionCheckFinished _finish, FileVersionCheckProgress _progress)
    {
        // Wrapped so the version check can reuse the download flow; _finish is invoked directly,
        // while a null _progress is skipped by ?.Invoke.
        m_DownloadFinishCallback = isSuccess => _finish(isSuccess);
        m_DownloadProgressCallback = progress => _progress?.Invoke(progress);
        // The local list must be loaded before the server list arrives, because CheckDownloadList
        // compares against m_LocalDownloadList.
        LoadLocalList(DownloadListApiPost);
    }

    /// <summary>
    /// ダウンロードリストAPIダウンロード
    /// </summary>
    /// <param name="finish">ダウンロード完了のコールバック</param>
    public void DownloadStartWithListApi(DownloadFinished _finish, DownloadOperator.DownloadProgress _progress, DLType downloadType = DLType.Normal)
    {
		// Logged before the local list is read, so it is sent even if the flow later stops.
		FirebaseAnalytics.LogEvent("patch_start", "download_type", downloadType.ToString());

		m_DownloadFinishCallback = _finish;
        m_DownloadProgressCallback = _progress;
        m_DownloadType = downloadType;

        // DownloadListApiPost runs only from the LoadLocalList callback, once m_LocalDownloadList
        // is set.
        LoadLocalList(DownloadListApiPost);
	}

    // ファイルリスト指定でダウンロード
    public void DownloadStartWithFileList(Data_DownloadList fileList, DownloadFinished _finish, DownloadOperator.DownloadProgress _progress, DLType downloadType = DLType.Normal)
    {
		FirebaseAnalytics.LogEvent("patch_start", "download_type", downloadType.ToString());

        m_DownloadFinishCallback = _finish;
        m_DownloadProgressCallback = _progress;
        m_DownloadType = downloadType;

        // The given list takes the place of the server's download/fileList response; the rest of
        // the flow is the same.
        LoadLocalList(() => CheckFileVersion(fileList));
    }

	/// <summary>
    /// ダウンロードリストを取得するAPI通信
    /// </summary>
    private void DownloadListApiPost()
    {
        // 送信データ
        Hashtable hashTable = new Hashtable()
        {
            { "userID", Global.UserId },
            { "masterVersion", Global.master_version },
			{ "deviceCd",      Configuration.deviceCd },
			{ "downloadType",  (int)m_DownloadType },

        };
        // 通信開始
        Api.Request("download/fileList", hashTable,

            // 成功
            result => { GetDownloadListSuccess(result); },

            // 失敗
            () => { return GetDownloadListFailed(); }
        );
    }
    /// <summary>
    /// ダウンロードリストを取得するAPI通信 成功
    /// </summary>
    /// <param name="result"></param>
    private void GetDownloadListSuccess(object result)
    {
        // Wraps the raw API result; its downloadList, url and downloadVersion drive the rest of
        // the flow.
        Data_DownloadList download_opt = new Data_DownloadList(result);
        Debug.Log("Apiから取得したDownload List数 : " + download_opt.downloadList.Count);
        CheckFileVersion(download_opt);
    }

    /// <summary>
    /// ダウンロードリストを取得するAPI通信 失敗
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetDownloadListFailed()
    {
		// Each failure immediately sends the same list request again, with no retry count, so the
		// flow only moves on after a success.
		DownloadListApiPost();
        yield break;
    }

    /// <summary>
	/// 取得したDownloadリストを検証してダウンロードを実施する
	/// </summary>
	private void CheckFileVersion(Data_DownloadList data)
    {
        // Keeps only entries that are new or whose file_version differs from the local record.
        List<object> TargetDLList = CheckDownloadList(data.downloadList);
        if (TargetDLList != null)
        {
            Debug.Log("ローカルファイル差分チェック後のダウンロード実施数 : " + TargetDLList.Count);
        }

        if (TargetDLList != null && TargetDLList.Count > 0)
        {
            // The server's base URL and download version go to the operator, which passes the
            // version back to DownloadOperatorFinish.
            DownloadStart(data.url, data.downloadVersion, TargetDLList);
        }
        else
        {
            // With nothing to fetch, the version update still runs, so the finish callback fires
            // on this path as well.
            PostSetUserMasterVersion(data.downloadVersion);
        }
    }

    private void DownloadDirectResource(string filePath)
    {
        List<object> TargetDLList = new List<object>();

        Dictionary<string, object> dict = new Dictionary<string, object>();
        // Builds one hand-made entry with download_cd "4", encryption_flag "0" and the given
        // download_url, then starts it with an empty base URL and version 0.
        dict.Add("download_cd", "4");
        dict.Add("encryption_flag", "0");
        dict.Add("download_url", filePath);
        TargetDLList.Add(dict);

        DownloadStart(string.Empty, 0, TargetDLList);
    }

    /// <summary>
    /// ダウンロード対象ファイルをローカルファイルと突合して特定
    /// </summary>
    public List<object> CheckDownloadList(List<object> apiList)
    {
        // 送信用リスト
        List<object>                 sendList  = new List<object>();

        // ローカルのDLリスト辞書作成
        Dictionary<string, object>   localList = m_LocalDownloadList;

        // Every element is cast to a string-keyed dictionary; entries without "path" are skipped
        // and never downloaded.
        foreach (Dictionary<string, object> item in apiList)
        {
            if (!item.ContainsKey("path"))
            {
                continue;
            }

            // モジュール名でローカル所有しているかのチェック
            string itemPath = DataGetter.GetDictData<string>(item, "path");
            // localList is m_LocalDownloadList, so LoadLocalList or SetLocalList must have run
            // first.
            if (localList.ContainsKey(itemPath))
            {
                // 端末に存在するファイルを比較してリストに追加
                var localDict = localList[itemPath] as Dictionary<string, object>;
                uint apiFileVer = DataGetter.GetDictData<uint>(item, "file_version");
                uint localFileVer = DataGetter.GetDictData<uint>(localDict, "file_version");
                // Any mismatch counts, not just a newer one: server 3 with local 2 is downloaded,
                // and so is server 2 with local 3.
                if (apiFileVer != localFileVer)
                {
                    // ローカルに同名ファイルが存在するがファイルバージョンが異なる
                    sendList.Add(item);
                }
            }
            else
            {
				// ローカルに同名ファイルが存在しない
				sendList.Add(item);
            }
        }
        // 送信用リストを返す
        return sendList;
    }

    /// <summary>
    /// [SAVE] ローカルに格納するDLリストを更新する
    /// </summary>
    public void RemoveDeletedFileRecordFromDlList(string pathKey)
    {
        // CollectionWasModifiedの例外対策
		var keyArray = new String[m_LocalDownloadList.Keys.Count];
		// Removing while enumerating Keys directly would throw, so the keys are copied to an array
		// first.
		m_LocalDownloadList.Keys.CopyTo(keyArray, 0);
        for (int i = 0; i < keyArray.Length; i++)
        {
            // The path itself, or any path below it as a folder: "sound/voice/event/1" removes
            // ".../event/1/x.acb" but not ".../event/10/x.acb".
            if (keyArray[i].Contains(pathKey + "/") || keyArray[i].EndsWith(pathKey))
            {
                // The entry is dropped from both maps, because CheckDownloadList reads the
                // dictionary while SaveLocalListWithoutSerializeJson writes from the cache.
                m_LocalDownloadList.Remove(keyArray[i]);
                cachedLocalDlListRawTexts.Remove(keyArray[i]);
            }
        }
    }

    /// <summary>
    /// ローカルリストをセーブ
    /// </summary>
    public void SaveLocalListWithoutSerializeJson(Action success, Action<FileIO.eError> failed)
    {
        // Reuses the raw JSON lines from the cache, so no entry is serialized again; the result is
        // one line per path.
        var dlListWriter = new StringBuilder();
        // Only the cached raw lines are written; SaveFinish adds each file finished this session
        // to the cache.
        foreach (var cachedText in cachedLocalDlListRawTexts.Values)
        {
            dlListWriter.Append(cachedText);
            dlListWriter.Append("\n");
        }

        Util.CreateDownloadDataDirectory(DLLIST_DIR_NAME);
        var path = DLLIST_PATH;
        NoBackUpDownloadFiles(path);	// iTunesへのバックアップを無効化

        // Written with isCrypto false, so the file stays plain text, the form that LoadLocalList
        // reads with ReadCryptoNo and SaveFinish appends with File.AppendAllText.
        FileManager.WriteEx(path,
            writer => {
                writer.Write(dlListWriter);
            },
            error => {
                // ローカル保存に失敗した場合もとりあえず突っ切ってみる
                failed(error);
            },
            () => {
                success();
            },
            isCrypto: false
        );
    }

    /// <summary>
    /// ダウンロードを開始します
    /// </summary>
    private void DownloadStart(string baseUrl, int dlVer, List<object> list)
    {
		int parallel = 8;
		parallel = 5;
        // For Short only, the loading gauge is shown from zero, touches are blocked and files
        // download one at a time; these screen settings are not reverted in this class.
        if (m_DownloadType == DLType.Short)
        {
            // 短縮DLのみの特殊処理
            ScreenManager.Loading.AddCount();
            ScreenManager.Loading.ShowGauge();
            ScreenManager.Loading.gaugeAmount = 0f;
            ScreenManager.touchGuardEnable = true;
            parallel = 1;
        }

        // Download専用のオブジェクトを作成して、コンポーネントを追加する
        GameObject op = new GameObject();
        op.name = "DownloadOperator";
        // The operator object survives scene loads, so a scene change during the download does not
        // destroy it.
        UnityEngine.Object.DontDestroyOnLoad(op);
        m_Downloader = op.AddComponent<DownloadOperator>();
        // SaveFinish records each file as it completes, and DownloadOperatorFinish receives the
        // download version to report when the operator finishes.
        m_Downloader.DownloadStart(baseUrl, dlVer, DownloadOperatorFinish, m_DownloadProgressCallback , SaveFinish, list, false, parallel);   // 通信開始
	}

    /// <summary>
    /// ダウンロード終了したら呼ばれる処理
    /// 取得完了時に、DownloadVersionを更新
    /// </summary>
    private void DownloadOperatorFinish(bool isSuccess, int dlVer)
    {
        // isSuccess is not read here, so the version update and finish run whatever the operator
        // reports.
        PostSetUserMasterVersion(dlVer);

        if (m_Downloader != null)
        {
            // Destroys the whole host GameObject created in DownloadStart, not only the component.
            UnityEngine.Object.Destroy(m_Downloader.gameObject);
        }
    }

    /// <summary>
    /// ユーザのマスターバージョンの更新を要求
    /// </summary>
    /// <param name="dlVer">マスターバージョンの更新要求に送る DownloadVersion 値</param>
    private void PostSetUserMasterVersion(int dlVer)
    {
        // ボイスファイルのLOCAL_VERファイルは無いので、直でfinish
        if (m_DownloadType == DLType.Voice)
        {
            // Voice ends here without the userUpdate request, though the finish callback is still
            // called.
            DataDownloadFinish();
            return;
        }

        // 送信データ
        Hashtable hashTable = new Hashtable()
        {
            { "userID", Global.UserId },
            { "masterVersion", Global.master_version },
            { "downloadVersion", dlVer },
            { "downloadType", (int)m_DownloadType }
        };
        // On failure OnErrorSetUserMasterVersion sends the same dlVer again, with no retry count.
        Api.Request("download/userUpdate", hashTable,

            // 成功
            result => { OnSuccessSetUserMasterVersion(result); },

            // 失敗
            () => { return OnErrorSetUserMasterVersion(dlVer); }
        );
    }

    /// <summary>
    /// ユーザのマスターバージョンの更新を要求 成功
    /// </summary>
    private void OnSuccessSetUserMasterVersion(object result)
    {
        DataDownloadFinish();
    }

    /// <summary>
    /// ユーザのマスターバージョンの更新を要求 失敗
    /// </summary>
    private IEnumerator OnErrorSetUserMasterVersion(int dlVer)
    {
        PostSetUserMasterVersion(dlVer);
        yield break;
    }

    /// <summary>
    /// データ取得終了
    /// </summary>
    private void DataDownloadFinish()
    {
        // ゲーム側に終了通知
        m_DownloadFinishCallback(true);

        // Completion analytics are sent only for the shortened types; Normal and Voice send
        // nothing here.
        switch (m_DownloadType)
        {
            case DLType.Short:
            case DLType.Short2:
            case DLType.Short3:
            case DLType.Short4:
                AppsFlyerManager.SetTrackEvent(AppsFlyerManager.eTrackEvent.af_patchdl, m_DownloadType.ToString());
                FirebaseAnalytics.LogEvent("patch_complete");
                // Firebase gets two patch_complete events, one without parameters and one with
                // download_type, and Adjust gets one event whose token is looked up by name.
                AdjustEvent evt = new AdjustEvent(TextConst.GetAdjustEventToken("patch_complete"));
                evt.addPartnerParameter("download_type", m_DownloadType.ToString());
                Adjust.trackEvent(evt);
                FirebaseAnalytics.LogEvent("patch_complete", "download_type", m_DownloadType.ToString());
                break;
            default:
                break;
        }
    }

	/// <summary>
    /// 単体ファイルのダウンロードデータ保存処理
    /// </summary>
    public void SaveFinish(Dictionary<string, object> dict, Action success, Action<object> failed)
    {
        // A dict without "path" is stored under string.Empty, so all such dicts share one record.
        string path = string.Empty;
        if (dict.ContainsKey("path"))
        {
            path = (string)dict["path"];
        }
        //ローカルのリストにセット
        if (m_LocalDownloadList.ContainsKey(path))
        {
            // Overwriting keeps one in-memory record per path even when a file is downloaded
            // again.
            m_LocalDownloadList[path] = dict;
        }
        else
        {
            m_LocalDownloadList.Add(path, dict);
        }

        // ローカルリストに書き込み
		Util.CreateDownloadDataDirectory(DLLIST_DIR_NAME);
		// The same serialized line goes to the cache and to the file, so a later
		// SaveLocalListWithoutSerializeJson writes it without serializing again.
		string data = MiniJSON.Json.Serialize(dict);
		cachedLocalDlListRawTexts[path] = data;
        // Appending can leave several lines for one path (file_version 2, then 3);
        // DLListToJsonList reads lines in order and keeps the last, and a full save rewrites one
        // line per path.
        File.AppendAllText(DLLIST_PATH, data + "\n", Encoding.UTF8);
        NoBackUpDownloadFiles(DLLIST_PATH); // iTunesへのバックアップを無効化
        // failed is never called here; an exception from the append propagates to the caller
        // instead.
        success();
    }

    /// <summary>
    /// ローカルに格納するDLリストを更新する
    /// </summary>
    public void SaveLocalList(Dictionary<string, object> dict, Action success, Action<object> failed)
    {
        // Rebuilds the text by serializing every record in m_LocalDownloadList and does not touch
        // the raw-text cache; dict is used only as the argument to failed.
        string data = String.Empty;
        foreach (Dictionary<string, object> item in m_LocalDownloadList.Values)
        {
            data += MiniJSON.Json.Serialize(item) + "\n";
        }

        Util.CreateDownloadDataDirectory(DLLIST_DIR_NAME);
        var path = DLLIST_PATH;
        NoBackUpDownloadFiles(path);	// iTunesへのバックアップを無効化

        // ファイル書き込み
        FileManager.WriteEx(path,
            writer =>
            {
                writer.Write(data);
            },
            error =>
            {
                // ローカル保存に失敗した場合もとりあえず突っ切ってみる
                failed(dict);
            },
            () =>
            {
                success();
            },
            isCrypto: false
        );
    }

    /// <summary>
    /// ファイルの読みこみ
    /// </summary>
    public void LoadLocalList(Action LocalLoadFinish)
    {
        string path = DLLIST_PATH;
        string strJson = string.Empty;

        // ファイルから読み込み
        if (FileManager.IsFileExists(path))
        {
            // Plain (unencrypted) read, matching the isCrypto false writes in the save methods.
            FileManager.ReadCryptoNo(path,
            reader =>
                {
                    strJson = reader.ReadToEnd();
                },
            error =>
                {
                    // A read error is treated as an empty list, so every file on the server list
                    // is downloaded again.
                    m_LocalDownloadList = new Dictionary<string, object>();
                    LocalLoadFinish();
                },
            () =>
                {
                    // strJson is filled by the reader callback before this completion callback
                    // reads it.
                    if (String.IsNullOrEmpty(strJson))
                    {
                        m_LocalDownloadList = new Dictionary<string, object>();
                        LocalLoadFinish();
                    }
                    else
                    {
                        DLListToJsonList(strJson);
                        LocalLoadFinish();
                    }
                }
            );
        }
        // ローカルにリストが無かった場合
        else
        {
            m_LocalDownloadList = new Dictionary<string, object>();
            LocalLoadFinish();
        }
    }

    /// <summary>
    /// ローカルの名前リストから辞書を作成
    /// </summary>
    private void DLListToJsonList(string jsonList)
    {
        m_LocalDownloadList = new Dictionary<string, object>();
        // Entries are newline-separated JSON objects; the empty piece after a trailing newline is
        // skipped below.
        string[] jList = jsonList.Split("\n".ToCharArray());
        for (int i = 0; i < jList.Length; i++)
        {
            if (!String.IsNullOrEmpty(jList[i]))
            {
                // A line that does not deserialize to an object (one cut short) gives null here and
                // is skipped; a file that only it named is downloaded again.
                Dictionary<string, object> dic = MiniJSON.Json.Deserialize(jList[i]) as Dictionary<string, object>;

                // Lines without "path" are dropped from both maps.
                if (dic != null && dic.ContainsKey("path"))
                {
                    var path = DataGetter.GetDictData<string>(dic, "path");

                    // Indexer assignment rather than Add, so a path appearing on two lines keeps
                    // the later one instead of throwing.
                    m_LocalDownloadList[path] = dic;
                    // The raw line is cached so a save can write it back without serializing the
                    // dictionary again.
                    cachedLocalDlListRawTexts[path] = jList[i];
                }
            }
        }
    }

    public Dictionary<string, object> GetLocalList()
    {
        return m_LocalDownloadList;
    }

    public void SetLocalList(Dictionary<string, object> list)
    {
        // Only the dictionary is replaced; the raw-text cache is unchanged, so
        // SaveLocalListWithoutSerializeJson still writes the old lines while SaveLocalList writes
        // the new ones.
        m_LocalDownloadList = list;
    }

    public bool CheckDownloadCheckFile()
    {
        string file = Path.Combine(Util.LOCAL_DLVER_PATH, DLLIST_FILE_NAME);
        return FileManager.IsFileExists(file);
    }

    /// <summary>
    /// Static, so the list file can be deleted without an instance; nothing happens if the file is
    /// absent.
    /// </summary>
    public static void DeleteDownloadCheckFile()
    {
        string file = Path.Combine(Util.LOCAL_DLVER_PATH, DLLIST_FILE_NAME);
        if (FileManager.IsFileExists(file))
        {
            FileManager.DeleteFile(file);
        }
    }

    private void NoBackUpDownloadFiles(string fullpath)
    {
    }
}
