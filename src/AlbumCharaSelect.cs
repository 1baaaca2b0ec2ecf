/*
 * Loads the album list, filters it with the character filter and hands the result to
 * AlbumCharaRoll. A filter press refilters and reinitializes the roll, a character press opens the
 * card select menu for the current entry, and leaving the menu deletes the album cache so the next
 * visit requests it again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class AlbumCharaSelect : BaseMenu
{
    [Header("--捲動武將功能")]
    [SerializeField] private AlbumCharaRoll m_CharaRoll;
    private List<Data_AlbumCharaParam> m_LastList = null;

    public void OnClickFilter()
    {
        // 選択SE
        SoundManager.PlaySE(2u);

        PopupManager.ShowPopupCharaFilter((yes) =>
        {
            if (!yes || AlbumRequester.GetCache() == null)
            {
                return;
            }

            var charaList = PopupCharaFilter.Filtering(albumList,
                (Data_AlbumCharaParam a) => { return a.mstCharaID; });

            m_LastList = charaList;

            // Touches stay blocked until the roll reports it is done; for an empty list Init calls
            // back at once, so the guard lifts immediately.
            ScreenManager.touchGuardEnable = true;

            m_CharaRoll.Init(charaList, () => { ScreenManager.touchGuardEnable = false; });
        });
    }

    public void OnClickChara()
    {
        // Only proceeds when the last list has entries, since GetNowCharaParam indexes into it.
        if (m_LastList.IsNullOrEmpty())
        {
            return;
        }

        // 選択SE
        SoundManager.PlaySE(2u);

        Dictionary<string, object> hash = new Dictionary<string, object>();
        hash.Add("albumListIndex", m_CharaRoll.GetNowCharaParam().index);

        ScreenManager.FadeOut(() => { UnitySceneManager.LoadMenu(eMenu.AlbumCharaCardSelect, hash); });
    }

    public override void Init(Dictionary<string, object> hash)
    {
        base.Init(hash);

        CommonUI.ShowTitle(CommonUI.eMenuArea.Other, GlobalText.GetText(eTextFileId.Menu, "album_menu_title", string.Empty));
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);

        CommonUI.ShowHome();

        StartCoroutine(InitCoroutine());
    }

    private IEnumerator InitCoroutine()
    {
        yield return AlbumRequester.GetCacheOrRunAPI();

        // A null cache after the request means it failed; the screen still fades in but the roll
        // is left uninitialized.
        if (AlbumRequester.GetCache() == null)
        {
            ScreenManager.FadeIn();
            yield break;
        }

        m_LastList = PopupCharaFilter.Filtering(albumList,
            (Data_AlbumCharaParam a) => { return a.mstCharaID; });

        yield return m_CharaRoll.Init(m_LastList);

        ScreenManager.FadeIn();
    }

    private List<Data_AlbumCharaParam> albumList
    {
        // Throws if the cache is null, so callers check GetCache first.
        get { return AlbumRequester.GetCache().albumList; }
    }

    protected override void OnBack()
    {
        base.OnBack();
        OnMoveTop();
    }

    protected override void OnMoveTop()
    {
        AlbumRequester.DeleteCache();
        base.OnMoveTop();
    }
}
