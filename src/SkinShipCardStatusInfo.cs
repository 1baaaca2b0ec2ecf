/*
 * Fills a card status panel's labels from a Data_CardParam. Init sets the level, limit-break, stat
 * and skill text. It also looks up the master card record, and only when that record is found does
 * it set the skill name, experience label and gauge through UserRankSet.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップ画面内のスキン衣装データがないカードの右側に表示するカードの説明文サークル
/// </summary>
public class SkinShipCardStatusInfo : MonoBehaviour
{
    [SerializeField]
    private Text m_NowLevelLbl;
    [SerializeField]
    private Text m_LimitBreakLbl;
    [SerializeField]
    private Text m_LimitBreakMaxLbl;
    [SerializeField]
    private Text m_ExpLbl;
    [SerializeField]
    private TestGauge m_ExpGauge;
    [SerializeField]
    private Text m_HPLbl;
    [SerializeField]
    private Text m_AtackLbl;
    [SerializeField]
    private Text m_DefenceLbl;
    [SerializeField]
    private Text m_SpeedLbl;
    [SerializeField]
    private Text m_SkillNameLbl;
    [SerializeField]
    private Text m_SkillInfoLbl;
    [SerializeField]
    private Text m_SpecialSkillInfoLbl;

    /// <summary>
    /// Rich text shrinks the max level, so level 35 of 50 shows
    /// "35/&lt;size=24&gt;50&lt;/size&gt;".
    /// </summary>
    private const string LEVEL_LBL_FORMAT = "{0}/<size=24>{1}</size>";
    private const string LIMIT_BREAK_LBL_FORMAT = "{0}/";
    private const string EXP_LBL_FORMAT = "{0} / {1}";
    private const string HYPHN_FORMAT = "-";
    
    public void Init(Data_CardParam paramData)
    {
        MasterCardData cardData = MasterBase<MasterCardData>.Get(paramData.MstCardId.ToString());
        m_NowLevelLbl.text = string.Format(LEVEL_LBL_FORMAT, paramData.Level, paramData.MaxLevel);
        m_LimitBreakLbl.text = string.Format(LIMIT_BREAK_LBL_FORMAT, paramData.LimitBreakNum );
        m_LimitBreakMaxLbl.text = paramData.MaxLimitBreakNum.ToString();

        if (cardData != null)
        {

            UserRankSet(paramData, cardData);

            m_SkillNameLbl.text = cardData.CardSkillName;
        }
        m_HPLbl.text = paramData.Hp.ToString();
        m_AtackLbl.text = paramData.Atk.ToString();
        m_DefenceLbl.text = paramData.Def.ToString();
        m_SpeedLbl.text = paramData.Spd.ToString();
        m_SpecialSkillInfoLbl.text = paramData.specialSkillInfo;
        // The special-skill label is hidden when its text is null or empty.
        m_SpecialSkillInfoLbl.gameObject.SetActive(!string.IsNullOrEmpty(paramData.specialSkillInfo));
        m_SkillInfoLbl.text = paramData.SkillInfo;

    }

    /// <summary>
    /// 経験値ラベルの設定
    /// </summary>
    private void UserRankSet(Data_CardParam paramData,
                              MasterCardData mstCard)
    {
        string strExp = string.Empty;
        // At max level, the span used is GetMaxExp(L) − GetMaxExp(L−1) and the label shows "-" as
        // the target. Otherwise beforeLevelExp holds GetMaxExp(L+1), and the gained value is Exp −
        // GetMaxExp(L). For example, if GetMaxExp(10)=1000, GetMaxExp(11)=1500 and Exp=1200, level
        // 10 shows "200 / 500" and the gauge gets 200 of 500.
        uint nextLevelExp = Global.GetMaxExp((uint)paramData.Level, (uint)mstCard.CardRare);
        uint beforeLevelExp = 0;
        uint nextLevelNecessaryExp = 0;
        uint alreadyGetExp = 0;

        if (paramData.Level == paramData.MaxLevel)
        {
            beforeLevelExp = Global.GetMaxExp((uint)paramData.Level - 1, (uint)mstCard.CardRare);
            nextLevelNecessaryExp = nextLevelExp - beforeLevelExp;
            alreadyGetExp = (uint)paramData.Exp - beforeLevelExp;

            // "#,0" adds group separators, so 12345 prints as "12,345" in cultures that use
            // commas.
            strExp = string.Format(EXP_LBL_FORMAT, alreadyGetExp.ToString("#,0"), HYPHN_FORMAT );

        }
        else
        {
            beforeLevelExp = Global.GetMaxExp((uint)paramData.Level + 1, (uint)mstCard.CardRare);
            nextLevelNecessaryExp = beforeLevelExp - nextLevelExp;
            alreadyGetExp = (uint)paramData.Exp - nextLevelExp;

            strExp = string.Format(EXP_LBL_FORMAT, alreadyGetExp.ToString("#,0"), nextLevelNecessaryExp.ToString("#,0"));
        }

        m_ExpGauge.Init(alreadyGetExp, nextLevelNecessaryExp);
        m_ExpLbl.text = strExp;
    }
}
