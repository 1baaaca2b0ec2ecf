/*
 * Shows a card's personal map panel: the total personal value, the story button, and the evolution
 * and story taps. InitCommon stores the card and the evolution callback shared by Init and
 * InitUpdate; Init shows the map as it is, while InitUpdate also passes the before parameters so a
 * later MapUpdateCoroutine can animate the change. Map work, skipping and closing the category
 * window are forwarded to PersonalMapMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// パーソナルマップ
/// </summary>
public class SkinShipPersonalMapInfo : MonoBehaviour
{
    //////////////////////////////////////////////////////////////////
    #region parameters
    //////////////////////////////////////////////////////////////////

    [SerializeField]
    private GameObject m_CardStoryBtn;
    [SerializeField]
    private PersonalMapMenu m_PersonalMapMenu;
    [SerializeField]
    private Text m_PersonalTotalScoreLbl;
    [SerializeField]
    private Text m_PersonalTotalScorePointLbl;

    /// <summary>
    /// Kept for OnStorySelect, which passes it to story select.
    /// </summary>
    private Data_CardParam m_CardParam = null;
    /// <summary>
    /// Invoked by OnEvolution; set on every Init and InitUpdate.
    /// </summary>
    private System.Action m_EvolutionBtnCallback = null;

    /// <summary>パーソナル値合計表示用小数点フォーマット</summary>
    private const string PERIOD_FORMAT = ".";

    #endregion
    //////////////////////////////////////////////////////////////////
    #region endregion
    //////////////////////////////////////////////////////////////////
    
    /// <summary>
    /// 共通の初期化
    /// </summary>
    private void InitCommon(Data_CardParam cardParam, System.Action evolutionCallback)
    {
        m_CardParam = cardParam;
        m_EvolutionBtnCallback = evolutionCallback;

        // The story button is hidden when the card has no stories.
        if (cardParam.max_story_count == 0)
        {
            m_CardStoryBtn.SetActive(false);
        }
        else
        {
            m_CardStoryBtn.SetActive(true);
        }

        // パーソナル値合計
        m_PersonalTotalScoreLbl.text = Mathf.FloorToInt(cardParam.PersonalValueTotal).ToString() + PERIOD_FORMAT;
        // The integer part goes on the first label with a trailing "." and the fraction, rounded
        // to two places away from zero and times 10, goes on the second; e.g. 45.25 gives "45."
        // and 2.5 followed by PERCENT_FORMAT.
        m_PersonalTotalScorePointLbl.text = (System.Math.Round(cardParam.PersonalValueTotal - (int)cardParam.PersonalValueTotal, 2, System.MidpointRounding.AwayFromZero) * 10) + GlobalTextID.PERCENT_FORMAT;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="cardParam">カードパラメータ</param>
    public void Init(Data_CardParam cardParam, System.Action evolutionCallback, System.Action<bool> categoryWindowCloseCallback)
    {
        InitCommon(cardParam, evolutionCallback);

        m_PersonalMapMenu.Init(cardParam, categoryWindowCloseCallback);
    }

    /// <summary>
    /// アップデートから初期化
    /// </summary>
    /// <param name="cardParam">カードパラメータ</param>
    /// <param name="beforeCardParam">変更前のパラメータ</param>
    /// <param name="evolutionCallback">覚醒ボタンコールバック</param>
    /// <param name="categoryWindowCloseCallback">カテゴリーウインドウが閉じたときのコールバック</param>
    public void InitUpdate(Data_CardParam cardParam, Data_CardParam beforeCardParam, System.Action evolutionCallback, System.Action<bool> categoryWindowCloseCallback)
    {
        InitCommon(cardParam, evolutionCallback);

        // Unlike Init, this also passes the before parameters so UpdateStart can animate from
        // them.
        m_PersonalMapMenu.InitUpdate(cardParam, beforeCardParam, categoryWindowCloseCallback);
    }

    /// <summary>
    /// マップ演出開始
    /// </summary>
    /// <param name="cardParam">カードパラメータ</param>
    /// <param name="endCallback">アニメ終了コールバック</param>
    /// <returns></returns>
    public IEnumerator MapUpdateCoroutine(Data_CardParam cardParam, System.Action endCallback = null)
    {
        // Started on this component and returning at once, so the caller's coroutine ends
        // immediately and completion is signalled only through endCallback.
        StartCoroutine(m_PersonalMapMenu.UpdateStart(cardParam, endCallback));
        yield break;
    }

    /// <summary>
    /// マップ演出スキップ処理
    /// </summary>
    public void MapUpdateStop()
    {
        m_PersonalMapMenu.MapUpdateSkip();
    }

    /// <summary>
    /// カテゴリウインドウを閉じる処理
    /// </summary>
    public void MapCategoryWindowClose()
    {
        m_PersonalMapMenu.CategoryWindowClose();
    }

    /// <summary>
    /// 覚醒ボタンタップ時
    /// </summary>
    public void OnEvolution()
    {
        SoundManager.PlaySE(2);

        // With no callback set, the tap only plays the sound.
        if (m_EvolutionBtnCallback != null)
        {
            m_EvolutionBtnCallback();
        }
    }

    /// <summary>
    /// カードストーリー一覧ボタンタップ時
    /// </summary>
    public void OnStory()
    {
        SoundManager.PlaySE(2);
        OnStorySelect();
    }

    /// <summary>
    /// 選択されたカードパラメータの情報を渡してカードストーリー一覧に遷移する処理
    /// </summary>
    private void OnStorySelect()
    {
        Dictionary<string, object> hash = new Dictionary<string, object>();

        hash.Add("selected_card_param", m_CardParam);
        // Story select returns to the card status menu.
        hash.Add("back_menu", eMenu.SkinShipCardStatus);

        // フェードアウト
        ScreenManager.FadeOut(()=>
        {
           // カードストーリー選択メニューへ
           UnitySceneManager.LoadMenu(eMenu.MenuCardStorySelect, hash);
        });
    }

    #endregion
}
