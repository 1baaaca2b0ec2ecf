/*
 * Keeps one shared cache of loaded resources, keyed by a packed 64-bit flag, with a reference
 * count for each entry. Loads run as coroutines on the singleton. Each load chooses its source
 * from loadType: the Resources folder, encrypted downloaded files read through UnityWebRequest, or
 * internal files. A null value in s_Resources marks a load in flight, and other requests for the
 * same key poll until the entry is filled or removed. GetRes adds a reference and Release removes
 * one. When Release reports that the entry is gone, ResourceObj unloads the asset. The singleton
 * must have run Awake first, because that is where s_Resources is created.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;


public class ResourceManager : SingletonMonoBehaviour<ResourceManager>
{
    public enum LoadType
    {
        Resources,                  // Resourcesフォルダから全て取得（ビルド前確認用）
        Downloaded,                 // ダウンロードしてきたデータを使用
        AllInternalData,            // インストールデータ内のStreamingAssetsから全て取得
        ScenarioInternalData,       // インストールデータ内のStreamingAssetsから一部のみ取得
    }

    /// <summary>
    /// Pairs a loaded object with its reference count. A non-null object starts the count at 1, so
    /// the request that created the entry owns one reference. Decrement clamps at zero rather than
    /// going negative.
    /// </summary>
    protected class ResourceData
    {
        public ResourceData( ResourceObj res )
        {
            m_Res = res;
            if( m_Res != null ){
                Increment();
            }
        }
        public int m_nCount { get; private set; }       
        public ResourceObj m_Res { get; private set; }

        public void Increment()                         { m_nCount++; }
        public void Decrement()                         { if (--m_nCount < 0 ){ m_nCount = 0; } }
    }

    // ローカルで使っているデータ
    protected static Dictionary<ulong, ResourceData> s_Resources;
    /// <summary>
    /// The private setter means only this class can change it, and the shown code assigns it only
    /// in Awake, to Downloaded.
    /// </summary>
    public static LoadType loadType { get; private set; }

    /// <summary>
    /// Bytes per megabyte (1024 × 1024), used to convert the StatFs byte count in
    /// AvailableStorageMB.
    /// </summary>
    private static readonly int MEGA_BYTES = 1048576;

    /// <summary>
    /// isInstance is read before and after base.Awake, so setup runs only on the call that makes
    /// this object the singleton. A duplicate component therefore neither resets the cache nor
    /// subscribes to sceneLoaded a second time.
    /// </summary>
    private void Awake()
    {
        bool alreadyInstace = isInstance;

        base.Awake();

        if ( !alreadyInstace && isInstance )
        {
            GameObject.DontDestroyOnLoad( this );
            s_Resources = new Dictionary<ulong, ResourceData>();
            loadType = LoadType.Downloaded;

            // Every scene load then frees Unity assets that nothing references any more.
            SceneManager.sceneLoaded += UnloadUnusedAssets;
        }
    }

    private void UnloadUnusedAssets(Scene scenename, LoadSceneMode SceneMode)
    {
        // Only the current singleton instance triggers the unload.
        if(this == s_Instance)
        {
            Resources.UnloadUnusedAssets();
        }
    }
    /// <summary>
    /// Chooses the extension table from loadType. ScenarioInternalData uses the internal table only
    /// for Txt and the downloaded table otherwise. For example, AssetBundle gives ".unity3d" under
    /// Downloaded but ".prefab" under AllInternalData.
    /// </summary>
    private static string getExtension( eResFileType fileType )
    {
        switch( loadType )
        {
            case LoadType.Resources:
            case LoadType.Downloaded:           return getDownloadedExtension( fileType ); 
            case LoadType.AllInternalData:      return getInternalDataExtension( fileType );
            case LoadType.ScenarioInternalData: return fileType == eResFileType.Txt ? getInternalDataExtension( fileType ) : getDownloadedExtension( fileType );
            default:                            return string.Empty;
        }
    }

    private static string getDownloadedExtension( eResFileType fileType )
    {
        switch( fileType )
        {
            // Invalid logs an error and falls through to the empty string, as does any value not
            // listed.
            case eResFileType.Invalid:          SBDebugManager.LogError("file type invalid."); break;
            case eResFileType.Json:             return ".json";
            case eResFileType.AssetBundle:      return ".unity3d";
            case eResFileType.Png:              return ".png";
            case eResFileType.Tga:              return ".tga";
            case eResFileType.Txt:              return ".txt";
            case eResFileType.Wav:              return ".wav";
            case eResFileType.TextAsset:        return ".bytes";
            case eResFileType.Csv:              return ".csv";
        }
        return string.Empty;
    }

    private static string getInternalDataExtension( eResFileType fileType )
    {
        switch (fileType)
        {
            // As in the downloaded table, Invalid and unlisted values give an empty extension.
            case eResFileType.Invalid: SBDebugManager.LogError("file type invalid."); break;
            case eResFileType.Json: return ".json";
            case eResFileType.AssetBundle: return ".prefab";
            case eResFileType.Png: return ".png";
            case eResFileType.Tga: return ".tga";
            case eResFileType.Txt: return ".txt";
            case eResFileType.Wav: return ".wav";
            case eResFileType.TextAsset: return ".asset";
            case eResFileType.Csv: return ".csv";
        }
        return string.Empty;
    }

    /// <summary>
    /// Always reads from the Resources folder, whatever loadType is. The work runs on the
    /// singleton's coroutine, so a caller that yields on this waits until the callback has run.
    /// </summary>
    public static IEnumerator LoadFormResources( string path, ulong uKey, System.Action<ResourceObj> callback  )
    {
        yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine( load( path, uKey, null, true, callback ));
    }
    /// <summary>
    /// Uses the source that loadType selects; if loadType is Resources, this still reads from the
    /// Resources folder.
    /// </summary>
    public static IEnumerator LoadFormWWW( string path, ulong uKey, string dirPath, System.Action<ResourceObj> callback  )
    {
        yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine( load( path, uKey, dirPath, false, callback ));
    }

    public static IEnumerator LoadFormResources(List<ResourceRequestData> request_list, System.Action<List<ResourceObj>> callback)
    {
        yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(load(request_list, true, callback));
    }
    public static IEnumerator LoadFormWWW(List<ResourceRequestData> request_list, System.Action<List<ResourceObj>> callback)
    {
        yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(load(request_list, false, callback));
    }

    /// <summary>
    /// Starts one single-item load per request, one per frame. Every single load calls its callback
    /// exactly once, possibly with null, so the list eventually reaches the request count. Loads
    /// from the Resources folder finish inside StartCoroutine while others yield, so the list order
    /// can differ from the request order.
    /// </summary>
    private static IEnumerator load(List<ResourceRequestData> request_list, bool isResourcesFolder, System.Action<List<ResourceObj>> callback)
    {
        List<ResourceObj> resource_obj_list = new List<ResourceObj>();

        for (int i = 0; i < request_list.Count; i++)
        {
            var data = request_list[i];

            SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(load(data.m_strFileName, data.m_uKey, data.m_strFilePath, isResourcesFolder, (ResourceObj obj) =>
            {
                resource_obj_list.Add(obj);
            }));
            yield return null;
        }

        while (resource_obj_list.Count != request_list.Count)
        {
            yield return null;
        }

        // Without a callback nobody holds the results, so each one is released at once, which
        // drops the reference taken for it.
        if (callback != null)
        {
            callback(resource_obj_list);
        }
        else
        {
            for (int i = 0; i < resource_obj_list.Count; i++)
            {
                if (resource_obj_list[i] != null) { resource_obj_list[i].Release(); }
            }
        }
    }

    /// <summary>
    /// Loads one key or joins a load already in progress. The first request stores a null
    /// placeholder, loads, then stores the result or removes the placeholder. A later request polls
    /// until the key is filled, which takes a reference through GetRes, or until it disappears. If
    /// it disappears, that request restarts and loads the key itself. For example, if A starts
    /// loading key K and B arrives and polls, then when A fails and removes K, B breaks out,
    /// continues, and makes its own attempt.
    /// </summary>
    private static IEnumerator load( string path, ulong uKey, string dirPath, bool isResourcesFolder, System.Action<ResourceObj> callback  )
    {
        ResourceObj res = null;

        while( true )
        {
            if( !IsRequest( uKey ) )
            {
                // The placeholder is added before any yield, so concurrent requests for this key
                // go to the waiting branch.
                s_Resources.Add( uKey, null );

                string fileName = Util.GetFileName( path );
                // The resource type lives in bits 4–7 of the key and selects how the asset is
                // built.
                eResType resType = (eResType)ResourceObj.GetParseValue( uKey, ResourceObj.SHIFT_RESOURCE_TYPE );

                // LoadAll reads the whole dirPath folder. The other cases load dirPath + path, so
                // dirPath must end with a separator.
                if ( isResourcesFolder || loadType == LoadType.Resources)
                {
                    switch( resType )
                    {
                        case eResType.Resources_LoadAll:
                            UnityEngine.Object[] objects = UnityEngine.Resources.LoadAll(dirPath);
                            res = new ResourceArray(uKey, fileName, objects);
                            break;

                        // A missing TextAsset still yields a non-null ResourceOne with no payload.
                        // It is cached with count 1 and reports IsError.
                        case eResType.Txt:
                            path = dirPath + path;
                            var text_asset = UnityEngine.Resources.Load( path ) as TextAsset;
                            if( text_asset == null )
                            {
                                res = new ResourceOne(uKey, fileName, null);
                            }
                            else
                            {
                                res = new ResourceOne(uKey, fileName, text_asset.text);
                                break;
                            }
                            break;

                        case eResType.Sprite:
                            path = dirPath + path;
                            Sprite sprite = UnityEngine.Resources.Load<Sprite>(path);
                            res = new ResourceOne(uKey, fileName, sprite);
                            break;

                        default:
                            path = dirPath + path;
                            var o = UnityEngine.Resources.Load( path );
                            res = new ResourceOne( uKey, fileName, o );
                            break;
                    }
                }
                else if (loadType == LoadType.Downloaded)
                {
                    // The nested coroutine sets res through the callback before execution
                    // continues here.
                    yield return downloadedData(path, uKey, dirPath, resType, (ResourceObj result)=> { res= result; });
                }
                else if (loadType == LoadType.AllInternalData)
                {
                    yield return internalData(path, uKey, dirPath, resType, (ResourceObj result) => { res = result; });
                }
                else if( loadType == LoadType.ScenarioInternalData )
                {
                    // Each file is routed by Global.IsScenarioData: internal data when it returns
                    // true, the downloaded file otherwise.
                    if (Global.IsScenarioData(path, uKey))
                    {
                        yield return internalData(path, uKey, dirPath, resType, (ResourceObj result) => { res = result; });
                    }
                    else
                    {
                        yield return downloadedData(path, uKey, dirPath, resType, (ResourceObj result) => { res = result; });
                    }
                }
                // Replacing the placeholder with a ResourceData starts the count at 1 for this
                // caller; a null result removes the placeholder so waiting requests stop polling.
                if( res != null ){ s_Resources[uKey] = new ResourceData(res); }
                else             { s_Resources.Remove( uKey ); }
            }
            else
            {
                // GetRes increments the count when it succeeds, so a waiting caller also owns one
                // reference to release.
                while( true )
                {
                    if( !IsRequest( uKey ) ){ break; }
                    res = GetRes( uKey );
                    if( res != null )       { break; }
                    yield return null;
                }
                // The key was removed because the first load failed, so the outer loop runs again
                // and this request now takes the loading branch.
                if( res == null ){ continue; }
            }

            // Failures are only logged; the callback still receives the null or empty result.
            if( res == null )
            {              
                string logStr = string.Format("ResourceLoad Faild uKey={0} path={1}", uKey, path);
                SBDebugManager.LogError(logStr);
            }
            else if( res.IsError() )
            {
                string logStr = string.Format("ResourceLoad Faild uKey={0} path={1} resType={2}", uKey, path, res.GetResourceType() );
                SBDebugManager.LogError(logStr);
            }

            // The callback receives the one reference this request holds. Without a callback, that
            // reference is released immediately.
            if( callback != null )
            {
                callback( res );
                break;
            }
            else
            {
                if( res != null ){ res.Release(); }
                break;
            }
        }
    }

    private static IEnumerator downloadedData(string path, ulong uKey, string dirPath, eResType resType, System.Action<ResourceObj> callback)
    {
        ResourceObj resourceObject = null;

        eResGroupID resGroupID = (eResGroupID)ResourceObj.GetParseValue(uKey, ResourceObj.SHIFT_GROUP_ID);
        if (resGroupID == eResGroupID.Chara)
        {
            path += ".unity3d";
        }
        else
        {
            path += getExtension((eResFileType)ResourceObj.GetParseValue(uKey, ResourceObj.SHIFT_FILE_TYPE));
        }

        switch (resType)
        {
            case eResType.AssetBundle:
            case eResType.Texture2D:
            case eResType.Txt:
            case eResType.Sprite:
                {
                    // dirPath and path are joined by plain concatenation. The full URI, not the
                    // bare file name, becomes the ResourceOne's file name.
                    string file = "file://" + System.Uri.EscapeUriString(dirPath + path);

                    UnityWebRequest www = UnityWebRequest.Get(file);
                    yield return www.Send();

                    object wwwObject = null;
                    // On a request error wwwObject stays null, giving an empty ResourceOne
                    // (IsError) rather than a null result.
                    if (www != null && www.error == null)
                    {
                        switch (resType)
                        {
                            case eResType.AssetBundle:
                                {
                                    byte[] encryptData = www.downloadHandler.data;
                                    byte[] decryptedData = Util.DecryptAESByte(encryptData);

                                    var acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
                                    yield return acr;

                                    wwwObject = acr.assetBundle;

                                    // Iterator locals stay reachable until the coroutine ends, so
                                    // clearing them lets the byte arrays be collected sooner.
                                    encryptData = null;
                                    decryptedData = null;
                                }
                                break;

                            case eResType.Txt:
                                {
                                    byte[] encryptData = www.downloadHandler.data;
                                    byte[] decryptedData = Util.DecryptAESByte(encryptData);

                                    wwwObject = Encoding.UTF8.GetString(decryptedData);

                                    encryptData = null;
                                    decryptedData = null;
                                }
                                break;

                            case eResType.Texture2D:
                                {
                                    byte[] decryptedData = Util.DecryptAESByte(www.downloadHandler.data);
                                    // The 10×10 size is only initial, because LoadImage resizes
                                    // the texture to the decoded image. Apply(true, true) updates
                                    // mipmaps and drops the CPU-side copy, so the texture is no
                                    // longer readable.
                                    Texture2D texture = new Texture2D(10, 10, TextureFormat.RGBA32, false);
                                    texture.LoadImage(decryptedData);
                                    texture.Apply(true, true);

                                    wwwObject = texture;
                                }
                                break;

                            case eResType.Sprite:
                                {
                                    byte[] encryptData = www.downloadHandler.data;
                                    byte[] decryptedData = Util.DecryptAESByte(encryptData);
                                    Texture2D texture = new Texture2D(10, 10, TextureFormat.RGBA32, false);
                                    texture.LoadImage(decryptedData);
                                    texture.Apply(true, true);

                                    // The sprite covers the whole texture with a centred pivot.
                                    wwwObject = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

                                    encryptData = null;
                                    decryptedData = null;

                                }
                                break;

                        }
                    }


                    resourceObject = new ResourceOne(uKey, file, wwwObject);

                    www.Dispose();
                    www = null;
                }
                break;
        }

        callback(resourceObject);
    }

    /// <summary>
    /// Reads files from local storage. The path is built with Path.Combine and backslashes are
    /// turned into forward slashes. Textures and sprites are loaded through WWW without decryption.
    /// Text is read through FileManager.ReadCryptoNo. Any other resource type yields null.
    /// </summary>
    private static IEnumerator internalData(string path, ulong uKey, string dirPath, eResType resType, System.Action<ResourceObj> callback)
    {
        ResourceObj resourceObject = null;

        path += getExtension((eResFileType)ResourceObj.GetParseValue(uKey, ResourceObj.SHIFT_FILE_TYPE));

        string file = Path.Combine(dirPath, path).Replace("\\", "/");
        switch (resType)
        {
            case eResType.Texture2D:
            case eResType.Sprite:
                file = "file:///" + System.Uri.EscapeUriString(file);
                using (var www = new WWW(file))
                {
                    yield return www;

                    object wwwObject = null;
                    if (www != null && www.error == null)
                    {
                        switch (resType)
                        {
                            case eResType.Texture2D:
                                wwwObject = www.texture;
                                break;
                            case eResType.Sprite:
                                wwwObject = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
                                break;
                        }
                    }

                    resourceObject = new ResourceOne(uKey, file, wwwObject);
                }
                break;
    
            case eResType.Txt:
                // The flag is set inside the reader callback, and the loop polls it once per
                // frame. If the callback runs synchronously, the loop is skipped.
                bool loadEnd = false;
                FileManager.ReadCryptoNo(file,
                                         (FileIO.IFileReader br) =>
                                         {
                                             loadEnd = true;
                                             resourceObject = new ResourceOne(uKey, file, br.ReadToEnd());
                                         });
                while (!loadEnd)
                {
                    yield return null;
                }
                break;
        }
        callback(resourceObject);
    }

    /// <summary>
    /// Leaves the count unchanged, and returns null both for an absent key and for a pending
    /// placeholder.
    /// </summary>
    private static ResourceData GetResData( ulong uKey )
    {
        if(!isInstance ){ return null; }

        ResourceData res;
        if( s_Resources.TryGetValue( uKey, out res ))
        {
            return res;
        }
        return null;
    }
    /// <summary>
    /// Every non-null result adds a reference, so each call must be matched by one Release.
    /// </summary>
    public static ResourceObj GetRes( ulong uKey )
    {
        if( !isInstance ){ return null; }

        ResourceData res = GetResData( uKey );
        if( res != null && res.m_Res != null )
        {
            res.Increment();
            return res.m_Res;
        }
        return null;
    }

    /// <summary>
    /// The count includes placeholders for loads still in progress.
    /// </summary>
    public static int GetCount()
    {
        if( !isInstance ){ return 0; }
        return s_Resources.Count;
    }

    /// <summary>
    /// True both while a key is loading and after it has loaded.
    /// </summary>
    public static bool IsRequest( ulong uKey )
    {
        if( !isInstance ){ return false; }
        return s_Resources.ContainsKey( uKey );
    }

    /// <summary>
    /// Unlike IsRequest, false while only the placeholder exists.
    /// </summary>
    public static bool IsLoadCompleate( ulong uKey )
    {
        if( !IsRequest( uKey ) ){ return false; }
        ResourceData res = GetResData( uKey );
        return ( res != null && res.m_Res != null );
    }

    /// <summary>
    /// Returns true when the caller should unload the asset: the entry was removed, no entry
    /// exists, or there is no instance. It returns false while other references remain; isForce
    /// removes the entry regardless. For example, with count 2, the first call leaves 1 and returns
    /// false, and the second removes the entry and returns true.
    /// </summary>
    public static bool Release( ResourceObj res, bool isForce=false )
    {
        if( res == null ){ return false; }
        
        if( isInstance )
        {
            ResourceData info = GetResData( res.m_uFlg );
            if( info != null )
            {
                info.Decrement();
                if( info.m_nCount <= 0 || isForce )
                {
                    info = null;
                    s_Resources.Remove( res.m_uFlg );
                }
                else
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Takes a snapshot and clears the dictionary first. Each ReleaseForce then finds no entry,
    /// gets true from Release, and unloads its asset, and the dictionary is never modified during
    /// enumeration.
    /// </summary>
    public static void AllReleaseForce()
    {
        if(!isInstance){ return; }

        ResourceData[] resources = s_Resources.Values.ToArray();
        s_Resources.Clear();

        for( int i=0; i<resources.Length; ++i )
        {
            if( resources[i] != null && resources[i].m_Res != null )
            {
                resources[i].m_Res.ReleaseForce();
            }
        }
    }

    /// <summary>
    /// The C# compiler drops calls to this method unless CL_DEBUG is defined.
    /// </summary>
    [Conditional("CL_DEBUG")]
    public static void Log()
    {
        if( !isInstance ){ return; }

        ResourceData[] resources = s_Resources.Values.ToArray();
        for( int i=0; i<resources.Length; ++i )
        {
            string path = "null";
            string type = "null";
            string count = "null";

            if( resources[i] != null )
            {
                count = resources[i].m_nCount.ToString();
                if( resources[i].m_Res != null ){
                    path = resources[i].m_Res.m_FileName;
                    type = resources[i].m_Res.GetResourceType().ToString();
                }
            }

            string logStr = string.Format("path={0} type={1} count={2}", path, type, count );
            SBDebugManager.Log( logStr );
        }
    }

    /// <summary>
    /// A key that is already requested counts as present. Resources and AllInternalData are assumed
    /// present without a check. ScenarioInternalData checks fileName against scenario data first,
    /// then looks for the downloaded file at filePath.
    /// </summary>
    public static bool IsFileExists(ulong uKey, string dirPath, string filePath, string fileName)
    {
        if ( IsRequest(uKey) )
        {
            return true;
        }

        switch (loadType)
        {
            case LoadType.Resources:
                return true;

            case LoadType.Downloaded:
                return IsDownloadedFileExists(filePath, uKey, dirPath);

            case LoadType.AllInternalData:
                return true;

            case LoadType.ScenarioInternalData:
                {
                    return Global.IsScenarioData(fileName, uKey) || IsDownloadedFileExists(filePath, uKey, dirPath);
                }
        }
        return false;
    }

    public static bool IsDownloadedFileExists(string path, ulong uKey, string dirPath)
    {
        eResGroupID resGroupID = (eResGroupID)ResourceObj.GetParseValue(uKey, ResourceObj.SHIFT_GROUP_ID);
        if (resGroupID == eResGroupID.Chara)
        {
            path += ".unity3d";
        }
        else
        {
            path += getExtension((eResFileType)ResourceObj.GetParseValue(uKey, ResourceObj.SHIFT_FILE_TYPE));
        }
        string url = System.Uri.EscapeUriString(Path.Combine(dirPath, path));

        if (FileManager.IsFileExists(url))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing while DownloadMenu.IsInstance is true. Otherwise it collects, runs pending
    /// finalizers, and collects again to reclaim objects freed by finalizers, then unloads Unity
    /// assets that nothing references.
    /// </summary>
    public void DidReceiveMemoryWarning(string message)
    {
        if(DownloadMenu.IsInstance)
        {
            return;
        }

        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Queries Android's StatFs through JNI for the temporary cache path, so it needs an Android
    /// runtime. Both ints are widened before multiplying, so the product cannot overflow int. For
    /// example, 250000 blocks × 4096 bytes = 1,024,000,000 bytes, and integer division by 1,048,576
    /// gives 976 MB.
    /// </summary>
    public static long AvailableStorageMB
    {
        get
        {
            AndroidJavaObject statFs = new AndroidJavaObject("android.os.StatFs", Application.temporaryCachePath);

            int blockCount = statFs.Call<int>("getAvailableBlocks");
            int blockSize = statFs.Call<int>("getBlockSize");

            // 利用可能バイト数
            ulong avail = (ulong)blockCount * (ulong)blockSize;

            // 単位変換してMBにして返す
            return (long)(avail / (ulong)MEGA_BYTES);
        }
    }
}
