/*
 * Gives each master type T its own singleton, because static fields of a generic class are
 * separate for every T, and keeps that master's records in m_Dic. Create builds the file path
 * through the subclass's makeFullPath and, if the file exists, starts an asynchronous load whose
 * callback onReadResource runs the subclass's onParse; CreateFromResources does the same
 * synchronously from a Resources text asset. While parsing, each record constructor calls Init,
 * which parks its JSON row on the singleton, and GetValue then reads from that row. Load progress
 * and errors are bit flags in m_uState, read through IsReadComplete and IsError, and the accessors
 * return empty results until at least one record is loaded.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// マスターデータデシリアライズ処理
/// </summary>
public abstract class MasterBase<T> where T : new()
{
    protected static MasterBase< T> s_Instance = null;
    private static bool s_IsCreate = false;

    // マスタの状態管理
    protected enum eState
    {
        NONE = 0,
        ERROR_FILE_NONE = 1 << 0,
        ERROR_FILE_PATH_IS_OVER_LENGTH = 1 << 1,
        ERROR_INVALID_DATA = 1 << 2,
        ERROR_ETC = 1 << 3,
        FILE_LOADING = 1 << 4,
        FILE_LOAD_COMPLETE = 1 << 5,
        /// <summary>
        /// ERROR_CHECK is 1|2|4|8 = 15, so IsError is true when any of the four error bits is set,
        /// while FILE_LOADING (16) and FILE_LOAD_COMPLETE (32) do not count.
        /// </summary>
        ERROR_CHECK = ERROR_FILE_NONE | ERROR_FILE_PATH_IS_OVER_LENGTH | ERROR_INVALID_DATA | ERROR_ETC
    }

    /// <summary>
    /// Bit mask of eState values, reset to NONE by every CreateInstance call.
    /// </summary>
    private uint m_uState = 0;

    /// <summary>
    /// Loaded records keyed by each subclass's id as decimal text; null before loading and after
    /// ClearDic.
    /// </summary>
    public Dictionary< string, T> m_Dic = null;
    /// <summary>
    /// The JSON row currently being turned into a record; written by Init and read by GetValue.
    /// </summary>
    private Dictionary<string, object> m_HashTable = null;

    public string m_FileName { get; private set; }

    // まだインスタンス生成もシリアライズもしていないマスタであるかを確認する
    protected static void CreateInstance()
    {
        // Only the first call creates the instance, through T's parameterless constructor required
        // by the new() constraint, and sets s_IsCreate for ClearDic and the accessors; later calls
        // keep the instance but still reset the state so a new load can begin.
        if (s_Instance == null)
        {
            s_Instance = System.Activator.CreateInstance< T>() as MasterBase< T>; // 本物のインスタンスを生成する
            s_IsCreate = true;
        }

        s_Instance.m_uState = (uint)eState.NONE;
    }

    protected abstract string makeFullPath(string fileName);
    protected abstract bool onParse(string strJson);

    public static bool IsFileExist(string fileName)
    {
        // Builds the same path as Create, so s_Instance must already exist; after Release this
        // needs a new Create first.
        string path = Util.GetDownloadDataPath() + "master/" + s_Instance.makeFullPath(fileName) + ".json";

        return FileManager.IsFileExists(path);
    }

    // 生成と同時に初期化も行う
    public static void Create(MasterLoadManager.eMasterType masterType, string fileName, bool isAsync = false, Action onFailed = null)
    {
        CreateInstance();

        string path = Util.GetDownloadDataPath() + "master/" + s_Instance.makeFullPath(fileName) + ".json";
        // When the file is absent nothing is loaded and the state stays NONE, so IsReadComplete
        // and IsError both return false and any previously loaded records remain in m_Dic.
        if (!FileManager.IsFileExists(path))
        {
            if (onFailed != null)
            {
                onFailed();	// 個別の失敗時処理（ダウンロードシーンでDLしてから読む場合にDL開始）
            }
            return;
        }

        if (s_Instance.m_uState == (uint)eState.NONE)
        {
            // Marks the load as started before the coroutine runs; the result bits are added later
            // by onReadResource.
            s_Instance.m_uState = (uint)eState.FILE_LOADING;

            s_Instance.m_FileName = Util.GetFileName(path);

            // Old records are dropped and an empty dictionary created before loading, so Get
            // returns default(T) until the callback has parsed the new file.
            ClearDic();

            s_Instance.m_Dic = new Dictionary< string, T>();

            // filePath lacks the "master/" prefix and ".json" suffix used for the existence check;
            // it is given to ResourceLoad.LoadMaster together with onReadResource as the callback,
            // on a coroutine of the ResourceManager singleton.
            string filePath = s_Instance.makeFullPath(fileName);

            // 解析
            SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(ResourceLoad.LoadMaster((uint)masterType, filePath, onReadResource));
        }
    }

    public static void CreateFromResources(string path)
    {
        CreateInstance();

        if (s_Instance.m_uState == (uint)eState.NONE)
        {
            s_Instance.m_FileName = Util.GetFileName(path);

            ClearDic();

            s_Instance.m_Dic = new Dictionary< string, T>();

            // Runs synchronously, so on return the state already holds FILE_LOAD_COMPLETE or
            // ERROR_INVALID_DATA; exceptions from onParse are not caught here, unlike in
            // onReadResource.
            string json = Resources.Load<TextAsset>(path).text;
            // Success needs onParse to return true and at least one record, so a well-formed but
            // empty array counts as invalid data.
            if (s_Instance.onParse(json) && GetCount() > 0)
            {
                s_Instance.m_uState = (uint)eState.FILE_LOAD_COMPLETE;
            }
            else
            {
                Util.SetBit(ref s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA);
            }
        }
    }


    static object LoadMaster(string name)
    {
        string str = string.Empty;

        // FileManager.Read hands the file to the lambda, which copies its whole text into str
        // before it is deserialized below.
        FileManager.Read(Path.Combine(Util.GetDownloadDataPath(), "master/" + name), (FileIO.IFileReader br) =>
        {
            str = br.ReadToEnd();
        }, null, null, false);

        object obj = MiniJSON.Json.Deserialize(str);
        return obj;
    }

    public static void Release()
    {
        // ClearDic has to run before s_Instance and s_IsCreate are reset, since it checks both;
        // afterwards every accessor reports no data until the master is created again.
        ClearDic();
        s_Instance = null;
        s_IsCreate = false;
    }

    protected static void ClearDic()
    {
        // Guarded by s_IsCreate, so a call before the first CreateInstance or after Release does
        // nothing.
        if (s_IsCreate && s_Instance.m_Dic != null)
        {
            s_Instance.m_Dic.Clear();
            s_Instance.m_Dic = null;
        }
    }

    protected void Init(object obj)
    {
        // Stores the row on the shared singleton rather than on this record because GetValue is
        // static and reads from s_Instance; a value that is not a Dictionary<string, object> is
        // stored as null.
        s_Instance.m_HashTable = obj as Dictionary< string, object>;
    }


    /// <summary>
    /// Reads from the row most recently passed to Init, so the calls for one record must follow its
    /// Init and finish before the next record's Init.
    /// </summary>
    public static TValue GetValue<TValue>(string keyName)
    {
        // A missing key gives default(TValue), for example 0 or null, rather than throwing.
        if (s_Instance.m_HashTable.ContainsKey(keyName))
        {
            return DataGetter.GetDictData(s_Instance.m_HashTable, keyName, default(TValue));
        }
        else
        {
            return default(TValue);
        }
    }

    public static T Get(string key)
    {
        // An unloaded master and an unknown key both give default(T), which is null for the
        // class-type masters here; keys are ids as decimal text, e.g. "1001".
        if (!IsEnableData()) return default(T);

        T ret;
        if (!s_Instance.m_Dic.TryGetValue(key, out ret))
        {
            return default(T);
        }

        return ret;
    }

    public static T[] ToArray()
    {
        if (!IsEnableData()) return null;

        // Returns a new array on each call, and null rather than an empty array when nothing is
        // loaded.
        return s_Instance.m_Dic.Values.ToArray();
    }

    public static List<T> ToList()
    {
        if (!IsEnableData()) return null;

        return s_Instance.m_Dic.Values.ToList();
    }

    public static bool ContainsKey(string key)
    {
        if (!IsEnableData()) return false;

        return s_Instance.m_Dic.ContainsKey(key);
    }

    public static int GetCount()
    {
        if (!IsEnableData()) return 0;
        return s_Instance.m_Dic.Count;
    }

    // データが有効かを確認する
    public static bool IsEnableData()
    {
        // A master that loaded zero records counts as not enabled, matching the load callbacks,
        // which flag an empty result as ERROR_INVALID_DATA.
        if (s_IsCreate && s_Instance.m_Dic != null)
        {
            return s_Instance.m_Dic.Count > 0;
        }

        return false;
    }

    // 読む込み終わっているかを確認する
    public static bool IsReadComplete()
    {
        if (s_IsCreate)
        {
            // Tests only the FILE_LOAD_COMPLETE bit; after a failed load this stays false and
            // IsError becomes true.
            return Util.IsBit(s_Instance.m_uState, (uint)eState.FILE_LOAD_COMPLETE);
        }

        return false;
    }

    public static bool IsError()
    {
        if (s_IsCreate)
        {
            return Util.IsBit(s_Instance.m_uState, (uint)eState.ERROR_CHECK);
        }

        return false;
    }

    public static void onRead(FileIO.IFileReader reader)
    {
        try
        {
            // Parses the reader's full text; a false return from onParse and an empty result both
            // count as invalid data.
            string strJson = reader.ReadToEnd();
            if (!s_Instance.onParse(strJson) || GetCount() <= 0)
            {
                Util.SetBit(ref s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA);
            }
        }
        catch (Exception except)
        {
            Debug.LogException(except); // このLogExceptionは不明なエラーがキャッチされると単体で出力される

            Util.SetBit(ref s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA);

            throw except; // Sceneで受けてDialogを出す
        }
        finally
        {
            // エラーがあれば、ClearDic()
            if (Util.IsBit(s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA))
            {
                // finally also runs after the rethrow above, so a failed load is logged and its
                // records cleared before the exception reaches the scene.
                Debug.LogError(s_Instance.m_FileName + "は無効なデータです！");
                ClearDic();
            }
            else
            {
                // Reached only when no invalid-data bit is set, so one call never sets both
                // FILE_LOAD_COMPLETE and ERROR_INVALID_DATA.
                Util.SetBit(ref s_Instance.m_uState, (uint)eState.FILE_LOAD_COMPLETE);
            }
        }
    }

    private static void onFaild(FileIO.eError error)
    {
        // Maps the FileIO error to one eState bit: FILE_NOT_FOUND and FILE_PATH_IS_OVER_LENGTH get
        // their own bits and any other error sets ERROR_ETC, and each of these makes IsError true.
        switch (error)
        {
            case FileIO.eError.FILE_NOT_FOUND:
                Util.SetBit(ref s_Instance.m_uState, (uint)eState.ERROR_FILE_NONE);
                break;

            case FileIO.eError.FILE_PATH_IS_OVER_LENGTH:
                Util.SetBit(ref s_Instance.m_uState, (uint)eState.ERROR_FILE_PATH_IS_OVER_LENGTH);
                break;

            default:
                Util.SetBit(ref s_Instance.m_uState, (uint)eState.ERROR_ETC);
                break;
        }
    }

    public static void onReadResource(ulong uKey, ResourceObj obj, string strJson)
    {
        try
        {
            // Same handling as onRead, but the JSON arrives as a string from the
            // ResourceLoad.LoadMaster coroutine started by Create.
            if (!s_Instance.onParse(strJson) || GetCount() <= 0)
            {
                Util.SetBit(ref s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA);
            }
        }
        catch (Exception except)
        {
            Debug.LogException(except); // このLogExceptionは不明なエラーがキャッチされると単体で出力される

            Util.SetBit(ref s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA);

            throw except; // Sceneで受けてDialogを出す
        }
        finally
        {
            // エラーがあれば、ClearDic()
            if (Util.IsBit(s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA))
            {
                Debug.LogError(s_Instance.m_FileName + "は無効なデータです！");
                ClearDic();
            }
            else
            {
                Util.SetBit(ref s_Instance.m_uState, (uint)eState.FILE_LOAD_COMPLETE);
            }
        }
    }

    protected List<int> GetCodes(string column)
    {
        List<int> list = new List<int>();

        if (!string.IsNullOrEmpty(column))
        {
            // Splits on commas, drops empty pieces and skips any piece that is not an integer:
            // "1,,2,x, 3" gives [1, 2, 3], since Int32.TryParse accepts surrounding spaces, and
            // null or "" gives an empty list.
            string[] values = column.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string value in values)
            {
                int code = 0;
                if (Int32.TryParse(value, out code))
                {
                    list.Add(code);
                }
            }
        }

        return list;
    }
}
