/*
 * Fills a gacha result screen with the details of one obtained card. Init starts a coroutine that
 * first waits for the card info module to build the card. It then hides the optional panels and
 * writes the name, level, limit-break, stat, type icon and skill labels. Next it switches the
 * single or multi button group by result type and reveals one extra panel chosen by the card's
 * result category. For a max-limit-break card it loads the converted item's sprite and keeps its
 * key in fields, so ResourceRelease can unload it later. endCallback runs only after all of this,
 * including that sprite load.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// ガチャ結果画面
/// Game Main UI内
/// </summary>
public class GachaResultStatus : MonoBehaviour
{
    #region SerializeFields
    [SerializeField]
    private Transform m_CardInfoRoot;

    [SerializeField]
    private Text m_CardNameLbl;

    [SerializeField]
    private Text m_LevelLbl;

    [SerializeField]
    private GameObject m_UpLevelObj;

    [SerializeField]
    private Text m_UpLevelLbl;

    [SerializeField]
    private Text m_LimitBreakCountLbl;

    [SerializeField]
    private Text m_MaxLimitBreakCountLbl;

    [SerializeField]
    private Image m_TypeIcon;

    [SerializeField]
    private Text m_HpLbl;

    [SerializeField]
    private Text m_AtackLbl;

    [SerializeField]
    private Text m_DeffenceLbl;

    [SerializeField]
    private Text m_SpeedLbl;

    [SerializeField]
    private Text m_SkillNameLbl;

    [SerializeField]
    private Text m_SkillContentLbl;

    [SerializeField]
    private Text m_SpecialSkillContentLbl;

    [SerializeField]
    private GameObject m_SingleBtnGroup;

    [SerializeField]
    private GameObject m_SingleOneMoreButton;

    [SerializeField]
    private GameObject m_MultiBtnGroup;

    [SerializeField]
    private GameObject m_NewIcon;

    [SerializeField]
    private Text m_ResultLimitBreakLbl;

    [SerializeField]
    private GameObject m_LimitBreakObj;

    [SerializeField]
    private Text m_CardCountLbl;

    [SerializeField]
    private GameObject m_ConvertItemObj;

    [SerializeField]
    private Text m_ConvertItemNameLbl;

    [SerializeField]
    private Text m_ConvertItemCountPlusLbl;
    [SerializeField]
    private Image m_ConvertIcon;
    /// <summary>
    /// Sprite for the converted item, set by the load callback in the max-limit-break path;
    /// ResourceRelease uses it to tell whether anything was loaded.
    /// </summary>
    private Sprite m_ConvertItemResource;
    /// <summary>
    /// Cache key returned by the same load callback and passed to ResourceLoad.Unload in
    /// ResourceRelease.
    /// </summary>
    private ulong m_ConvertItemResourceKey;

    /// <summary>表示するカラータイプのアイコンを格納したUIAtlas</summary>
    [SerializeField]
    private UnityUIAtlas m_CommonUIAtlas;
    
    /// <summary>カード情報生成モジュール</summary>
    [SerializeField]
    private CardInfo m_CardInfo;

    #endregion // SerializeFields

    /// <summary>カラータイプアイコン名フォーマット</summary>
    private const string COLOR_TYPE_ICON_NAME_FORMAT = "com_icon_attribute_{0}";

    /// <summary>＋表示フォーマット</summary>
    private const string PLUS_FORMAT = "+{0}";

    /// <summary>表示フォーマット</summary>
    private const string LEVEL_FORMAT = "{0}/<size=26>{1}</size>";

    /// <summary>レベルアップ表示フォーマット</summary>
    private const string LEVEL_UP_FORMAT = " <color=#ff3c3cff><size=20>(+{0})</size></color>";

    #region Public Method

    /// <summary>
    /// ガチャで入手したカードのステータスを表示する。
    /// </summary>
    /// <param name="gachaCardParam">ガチャで入手したカード情報</param>
    /// <param name="resultType">ガチャ結果タイプ</param>
    /// <param name="limimtBreakMaxLevel">限界突破でレベルが上がる場合の最大レベル</param>
    /// <param name="maxLimitBreakCount">限界回数</param>
    /// <param name="endCallback">初期化終了時に行うコールバック</param>
    public void Init(Data_CardParam gachaCardParam, GachaResult.eGachaResultType resultType, int limimtBreakMaxLevel = 0, int maxLimitBreakCount = 0, System.Action endCallback = null)
    {
        // The work runs as a coroutine on this component, so the labels are filled and endCallback
        // fires over later frames, not by the time Init returns.
        StartCoroutine(this.InitCoroutine(gachaCardParam, resultType, limimtBreakMaxLevel, maxLimitBreakCount, endCallback));
    }

    /// <summary>
    /// ガチャで入手したカードのステータスを表示する。
    /// </summary>
    /// <param name="gachaCardParam">ガチャで入手したカード情報</param>
    /// <param name="resultType">ガチャ結果タイプ</param>
    /// <param name="limimtBreakMaxLevel">限界突破でレベルが上がる場合の最大レベル</param>
    /// <param name="endCallback">初期化終了時に行うコールバック</param>
    /// <param name="maxLimitBreakCount">限界回数</param>
    private IEnumerator InitCoroutine(Data_CardParam gachaCardParam, GachaResult.eGachaResultType resultType, int limimtBreakMaxLevel = 0, int maxLimitBreakCount = 0, System.Action endCallback = null)
    {
        // The card visual is built first; every label below is written only after this finishes.
        yield return this.m_CardInfo.InitSetCoroutine(gachaCardParam.MstCardId, gachaCardParam.EvolutionState);

        // Hides the New, limit-break, convert-item and level-up objects so a reused screen shows
        // none of the previous card's extras; the switch below turns on at most one of them again.
        this.UIReset();

        // May be null; ParameterSet then skips the name, type icon and skill name.
        MasterCardData mstCard = MasterBase<MasterCardData>.Get(gachaCardParam.MstCardId.ToString());
        // Must run before the switch, because the LimitBreak case appends to the level text that
        // ParameterSet writes.
        this.ParameterSet(mstCard, gachaCardParam);
        // SkillLayoutを調整
        SetSkillLayout(gachaCardParam);
        // ガチャボタンの設定処理
        this.ChengeGachaBtn(resultType);
        // GetCardType is compared with the int values of Data_GachaList.eGachaResultType; any
        // other value leaves every extra panel hidden.
        switch( gachaCardParam.GetCardType )
        {
            case (int)Data_GachaList.eGachaResultType.New:
                m_NewIcon.SetActive( true );
                break;
            case (int)Data_GachaList.eGachaResultType.LimitBreak:
                m_LimitBreakObj.SetActive( true );
                m_ResultLimitBreakLbl.text = string.Format( GlobalText.GetText(GlobalTextID.STATUS_GETCARD_COUNT), gachaCardParam.LimitBreakNum );
                // Appends a red suffix to the level label, e.g. Level 30, MaxLevel 40 and
                // limimtBreakMaxLevel 10 give "30/<size=26>40</size>
                // <color=#ff3c3cff><size=20>(+10)</size></color>".
                m_LevelLbl.text += string.Format(LEVEL_UP_FORMAT, limimtBreakMaxLevel);
                break;
            case (int)Data_GachaList.eGachaResultType.MaxLimitBreak:
                if( mstCard != null )
                {
                    // Only the first entry of SaleItemList is read, so this case needs at least
                    // one sale item.
                    uint itemMstId = gachaCardParam.SaleItemList[0].MstItemId;
                    int itemCount = gachaCardParam.SaleItemList[0].ItemCount;
                    MasterItemData mstItemData = MasterBase<MasterItemData>.Get(itemMstId.ToString());
                    if( mstItemData != null )
                    {
                        m_ConvertItemNameLbl.text = mstItemData.ItemName;
                        // For an item count of 5 this shows "+5".
                        m_ConvertItemCountPlusLbl.text = string.Format( PLUS_FORMAT , itemCount );
                    }
                    // 限界回数表示
                    this.m_CardCountLbl.text = string.Format( GlobalText.GetText(GlobalTextID.STATUS_GETCARD_COUNT), maxLimitBreakCount );

                    // アイテム画像取得
                    yield return StartCoroutine(ResourceLoad.LoadItemTexture(itemMstId, (key, resObj, obj) => { m_ConvertItemResource = obj; m_ConvertItemResourceKey = key; }));
                    // By this point the load coroutine has finished and its callback has stored
                    // the sprite in m_ConvertItemResource.
                    m_ConvertIcon.SetSprite(m_ConvertItemResource);
                    m_ConvertItemObj.SetActive( true );
                }
                break;
        }

        // Called last, after any item sprite load, so the caller sees a fully filled screen.
        if( endCallback != null )
        {
            endCallback();
        }
    }

    /// <summary>
    /// 表示UIを初期化
    /// </summary>
    private void UIReset()
    {
        this.m_LimitBreakObj.SetActive( false );
        this.m_ConvertItemObj.SetActive( false );
        this.m_UpLevelObj.SetActive( false );
        this.m_NewIcon.SetActive( false );
    }

    /// <summary>
    /// ガチャで入手したカードのステータスを表示する。
    /// </summary>
    private void ParameterSet(MasterCardData _mstCardData, Data_CardParam _gachaCardParam)
    {
        // ステータス表示
        if (_mstCardData != null)
        {
            string cardName = string.Empty;
            // 名前
            {
                cardName = _mstCardData.GetFullName();
            }
            // Only reached with master data; without it the name, type icon and skill name keep
            // whatever text they had before.
            m_CardNameLbl.text = cardName;
        }
        // LV
        m_LevelLbl.text = string.Format(LEVEL_FORMAT, _gachaCardParam.Level, _gachaCardParam.MaxLevel);
        // SP
        this.m_LimitBreakCountLbl.text = _gachaCardParam.LimitBreakNum.ToString() + GlobalTextID.SLASH_FORMAT;
        // Current and maximum counts go in two labels; the current one gets
        // GlobalTextID.SLASH_FORMAT appended as it stands, not looked up through GlobalText.
        this.m_MaxLimitBreakCountLbl.text = _gachaCardParam.MaxLimitBreakNum.ToString();
        // HP
        m_HpLbl.text = _gachaCardParam.Hp.ToString();
        // Atack Power
        m_AtackLbl.text = _gachaCardParam.Atk.ToString();
        // Deffence Power
        m_DeffenceLbl.text = _gachaCardParam.Def.ToString();
        // Speed
        m_SpeedLbl.text = _gachaCardParam.Spd.ToString();
        // タイプアイコン
        if (_mstCardData != null)
        {
            string colorName = SenkokuUtil.GetCardTypeName(_mstCardData.CardType);
            // The sprite name is built from the card type name, e.g. a type name X gives
            // "com_icon_attribute_X" in the common atlas.
            this.m_TypeIcon.SetSprite(this.m_CommonUIAtlas.GetSprite(string.Format(COLOR_TYPE_ICON_NAME_FORMAT, colorName)));
        }

        // スキル名 
        // 	演出用にMasterCard直接参照のままにしている
        if (_mstCardData != null)
        {
            m_SkillNameLbl.text = _mstCardData.CardSkillName;
        }
        m_SkillContentLbl.text = _gachaCardParam.SkillInfo;
    }

    /// <summary>
    /// ガチャ回数に応じてボタンの表示モード変更
    /// </summary>
    private void ChengeGachaBtn(GachaResult.eGachaResultType _resultType)
    {
        // Result types other than SingleResult and MultiResult leave both button groups as they
        // were.
        switch (_resultType)
        {
            case GachaResult.eGachaResultType.SingleResult:
                m_SingleBtnGroup.SetActive(true);
                m_MultiBtnGroup.SetActive(false);
                break;
            case GachaResult.eGachaResultType.MultiResult:
                m_SingleBtnGroup.SetActive(false);
                m_MultiBtnGroup.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// 特殊スキルの有無で特殊スキル表示を切り替え、スキル内容を設定する。
    /// </summary>
    private void SetSkillLayout(Data_CardParam _gachaCardParam)
    {
        m_SpecialSkillContentLbl.text = _gachaCardParam.specialSkillInfo;
        // The special skill label is shown only when specialSkillInfo is neither null nor empty.
        m_SpecialSkillContentLbl.gameObject.SetActive(!string.IsNullOrEmpty(_gachaCardParam.specialSkillInfo));
        m_SkillContentLbl.text = _gachaCardParam.SkillInfo;
    }

    /// <summary>
    /// Unloads the converted item sprite only when one was loaded, which happens only in the
    /// max-limit-break path.
    /// </summary>
    public void ResourceRelease()
    {
        if (m_ConvertItemResource != null)
        {
            ResourceLoad.Unload(m_ConvertItemResourceKey);
        }
    }

    #endregion // Public Method

    /// <summary>1枚ガチャの「もう一度ガチャを引く」ボタンの表示切替</summary>
    public void SetOneMoreButton(bool isActive)
    {
        // Toggles just the one-more button inside the single group; it is separate from the group
        // switching in ChengeGachaBtn.
        this.m_SingleOneMoreButton.SetActive(isActive);
    }
}
