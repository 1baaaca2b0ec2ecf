/*
 * Shows the cards of one album entry and opens the card status screen for the card the player
 * taps. Init sets the title and buttons, then picks the entry by index from the album cache and
 * fills the card list, which fades the screen in when done. When UnitySceneManager.GetMenuLog(1)
 * reports eMenu.CardStatus, the cache is fetched, or the API is run, before the list is filled. A
 * tap looks up the player's card number for that card, requests "album/detail", keeps the returned
 * evolution flag, and loads CardStatus with this menu as its back target. Back fades out and loads
 * AlbumCharaSelect.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AlbumCharaCardSelect : BaseMenu
{
    [Header("--卡片清單管理")]
    [SerializeField] private CharaCardList m_CharaCardList;  // 武將清單面板

    /// <summary>
    /// Static, so the chosen entry survives reloading this menu; Init passes the current value as
    /// the fallback when the hash has no "albumListIndex".
    /// </summary>
    private static int m_AlbumListIndex = 0;                 // 目前顯示武將 ( 進入的武將 )
 
    /// <summary>
    /// Reset to false in Init, set from each "album/detail" response, and forwarded to CardStatus
    /// as "haveEvolutionFlg".
    /// </summary>
    private bool m_HaveEvolutionFlg;                        // 進化

    /// <summary>
    /// 卡片圖鑑資料
    /// </summary>
    Data_AlbumCharaParam albumCharaParam
    {
        // Reads the cache on every access rather than holding a copy, so m_AlbumListIndex must
        // stay within albumList.
        get { return AlbumRequester.GetCache().albumList[m_AlbumListIndex]; }
    }

    /// <summary>
    /// menu初始化
    /// </summary>
    public override void Init(Dictionary<string, object> hash)
    {
        base.Init(hash);

        m_HaveEvolutionFlg = false;

        // 設定標題
        CommonUI.ShowTitle(CommonUI.eMenuArea.Other, GlobalText.GetText(eTextFileId.Menu, "album_menu_title"));

        // 選單列設定
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
        CommonUI.ShowHome();

        // 武將個體LIST列表管理 初始化
        m_AlbumListIndex = DataGetter.GetDicValue<int>(hash, "albumListIndex", m_AlbumListIndex);

        // Both callbacks fade in, so the screen becomes visible whether the cache call reaches its
        // first or its second callback.
        if (UnitySceneManager.GetMenuLog(1) == eMenu.CardStatus)
        {
            AlbumRequester.GetCacheOrRunAPI( (album) =>
            {
                m_CharaCardList.InitAlbum(albumCharaParam, OnShowCardDetail ,()=> ScreenManager.FadeIn());
            }, () => ScreenManager.FadeIn());
        }
        else
        {

            m_CharaCardList.InitAlbum(albumCharaParam, OnShowCardDetail, () => ScreenManager.FadeIn());
        }
    }

    protected override void OnBack()
    {
        base.OnBack();

        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadMenu(eMenu.AlbumCharaSelect, null);
        });
    }

    /// <summary>
    /// 武將卡片按鈕
    /// </summary>
    private void OnShowCardDetail(CardInfo item)
    {
        // A card id of 0 ends the handler before any sound or request.
        if (item.cardId == 0) { return; }

        SoundManager.PlaySE(2);

        // The lambda runs only after ReqCardDetail has stored m_HaveEvolutionFlg, so the hash
        // below carries the flag from this same response.
        ReqCardDetail(item.cardId, (param) =>
        {
            Dictionary<string, object> hash = new Dictionary<string, object>();
            hash.Add("cardParam", param);
            hash.Add("mstCardId", item.cardId);
            hash.Add("albumFlag", item.isAlbum ? 1 : 0);
            hash.Add("back_menu", eMenu.AlbumCharaCardSelect);
            hash.Add("haveEvolutionFlg", m_HaveEvolutionFlg);
            ScreenManager.FadeOut(() =>
            {
                UnitySceneManager.LoadMenu(eMenu.CardStatus, hash);
            });
        });
    }

    /// <summary>
    /// 個體LIST（單一武將）
    /// </summary>
    void ReqCardDetail(uint cardID, Action<Data_CardParam> onSuccess)
    {
        Hashtable param = new Hashtable();
        param["userID"] = Global.UserId;

        // 選武將卡片
        uint cardNo = 0;
        // Takes the cardNo of the first owned card whose mstCardID matches; if none matches,
        // cardNo stays 0 and 0 is sent to the server.
        for (int i = 0; i < albumCharaParam.userCardList.Count; i++)
        {
            if (cardID == albumCharaParam.userCardList[i].mstCardID)
            {
                cardNo = albumCharaParam.userCardList[i].cardNo;
                break;
            }
        }

        param["cardNo"] = cardNo;

        // Touch input is blocked while the request is in flight and unblocked at the start of the
        // result callback.
        ScreenManager.touchGuardEnable = true; // タッチガード有効
        Api.Request("album/detail", param, (result) =>
        {
            ScreenManager.touchGuardEnable = false; // タッチガード無効

            DataBase db = new DataBase(result);
            Data_CardParam cardData = new Data_CardParam(db.getValue<object>("UserCardData"));
            // Any nonzero haveEvolutionFlg counts as true.
            m_HaveEvolutionFlg = db.getValue<int>("haveEvolutionFlg") == 0 ? false : true;

            if (onSuccess != null) onSuccess(cardData);
        });
    }
}
