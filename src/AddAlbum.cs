/*
 * Asks the user, through a popup, whether to register cards in the album, and if they agree sends
 * the card IDs to the server. The IDs and finish callback live in static fields so the popup's
 * callback can reach them, so a second call before the popup answers replaces what the first one
 * stored. The server's reply is not read; the callback only learns whether the request succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// カード追加時、アルバム登録の確認を行いたい場所では本クラスを使ってください
/// </summary>
public class AddAlbum
{
    private static List<uint> m_AddIds = new List<uint>();
    /// <summary>
    /// Kept across calls: a null onFinish on a later call leaves the earlier callback in place.
    /// </summary>
    private static Action<bool> m_OnFinishClallback = null;

    /// <summary>
    /// アルバム登録処理を実行する
    /// </summary>
    public static IEnumerator AddAlbumCoroutine(string cardNames, List<uint> addIDs, Action<bool> onFinish)
    {
        m_AddIds = new List<uint>();
        m_AddIds = addIDs;
        if (onFinish != null)
        {
            m_OnFinishClallback = onFinish;
        }
        yield return PopupManager.ShowPopupAddAlbum(cardNames, AddAlbumCallback);
    }

    /// <summary>
    /// アルバム登録のコールバック
    /// アルバム登録をはい :  アルバム登録を追加する
    /// </summary>
    private static void AddAlbumCallback(bool isSelect)
    {
        // Declining sends nothing and never calls the finish callback.
        if (isSelect)
        {
            ReqAddAlbum(m_AddIds, m_OnFinishClallback);
        }
    }

    /// <summary>
    /// アルバム登録リクエストを送る
    /// 成功時はtrueを、失敗時はfalseをonFinishに返す
    /// </summary>
    private static void ReqAddAlbum(List<uint> addIDs, Action<bool> onFinish)
    {
        var datas = new Hashtable();
        datas["userID"] = Global.UserId;

        string[] ids = new string[addIDs.Count];
        for (int i = 0; i < addIDs.Count; i++)
        {
            ids[i] = addIDs[i].ToString();
        }
        // For example, IDs 12 and 305 become "12,305".
        string cardIDs = string.Join(",", ids);
        datas["mstCardIDs"] = cardIDs;
        
        // Input stays blocked while the request runs, and each of the two handlers unblocks it
        // before reporting.
        ScreenManager.touchGuardEnable = true;
        Api.Request("album/addAlbum", datas,
            r =>
            {
                ScreenManager.touchGuardEnable = false;
                if (onFinish != null)
                {
                    // Success reports true without reading the response r.
                    onFinish(true);
                }
            },( ) =>
            {
                ScreenManager.touchGuardEnable = false;
                if (onFinish != null)
                {
                    onFinish(false);
                }
                return null;
            }
        );
    }

    /// <summary>
    /// アルバム登録のリクエスト成功時に、ユーザーのカード一覧を更新する
    /// </summary>
    private static void OnSuccessAddAlbum(object result)
    {
        if (result != null)
        {
            // A null result leaves the user's card list unchanged.
            var data = new DataBase(result);

            Global.userCardList = data.CreateList<Data_CardParam>("userCardDataList");
        }
    }
}
