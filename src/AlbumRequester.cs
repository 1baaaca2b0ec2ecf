/*
 * Holds the album list from the album/albumList API in a static cache shared by all callers.
 * RunAPI requests it and returns a wait that ends on success or failure, GetCacheOrRunAPI skips
 * the request when cached, and DeleteCache clears it.
 */
using System;
using System.Collections;
using UnityEngine;

public class AlbumRequester {

    private static Data_AlbumList s_Cache;

    /// <summary>
    /// 図鑑の立ち絵リクエスト
    /// </summary>
    public static CustomYieldInstruction RunAPI(
        Action<Data_AlbumList> onSuccess = null,
        Action onFailed = null)
    {
        // Cleared by either callback so the WaitWhile ends; on failure the cache keeps its
        // previous value.
        bool wait = true;

        Hashtable tbl = new Hashtable();
        tbl["userID"] = Global.UserId;
        Api.Request("album/albumList", tbl,
            (object result) =>
            {
                s_Cache = new Data_AlbumList(result);
                wait = false;

                if (onSuccess != null)
                {
                    onSuccess(s_Cache);
                }
            },
            () =>
            {
                wait = false;

                if (onFailed != null)
                {
                    onFailed();
                }
                return null;
            }
        );

        return new WaitWhile(() => wait);
    }

    /// <summary>
    /// 図鑑情報キャッシュを取得
    /// </summary>
    public static Data_AlbumList GetCache()
    {
        return s_Cache;
    }

    /// <summary>
    /// 図鑑情報キャッシュ済みならそっちを返す、キャッシュ無いならAPIリクエストを飛ばして取得する
    /// </summary>
    public static CustomYieldInstruction GetCacheOrRunAPI(
        Action<Data_AlbumList> onSuccess = null,
        Action onFailed = null)
    {
        // A cached list calls onSuccess synchronously and returns null, which a yielding coroutine
        // treats as a one-frame wait.
        if (s_Cache != null)
        {
            if (onSuccess != null)
            {
                onSuccess(s_Cache);
            }
            return null;
        }
        return RunAPI(onSuccess, onFailed);
    }
    /// <summary>
    /// 外部からキャッシュを削除したければ呼ぶ
    /// </summary>
    public static void DeleteCache()
    {
        s_Cache = null;
    }

}
