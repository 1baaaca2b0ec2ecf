/*
 * Shows the player's experience and rewards after a battle, stepping through phases on each update
 * and tap. Initialize reads level and experience from the result and sets the gauge to the
 * progress within the current level. It also fills the level-up panel when the level changed,
 * creates wave reward items and, if area rewards exist, a hidden area reward window with its
 * popup. While in GetEXP, UpdateResult moves the pending gain into the gauge at a frame-scaled
 * rate and rolls over levels through LevelUp. Taps skip the animation, close the level-up panel,
 * show and hide the area reward, then unload resources and call the next-tap callback. Level
 * thresholds come from cumulative totals in MasterUserLevelData.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;

public class BattleResultReward : BattleResultBase
{
    /// <summary>
    /// Phases in order of progress; GetReward is set only when the player starts at max level,
    /// which skips the gain animation.
    /// </summary>
    enum eResultType
    {
        GetEXP,
        LevelUp,
        GetReward,
        GetAreaReward,
        End,
    }

    private const string TXT_KEY_CAMMAFORMAT = "result_reward_cammaformat";
    const int CONST_UP_LEVEL = 1;
    const float TAP_IMAGE_POSY_DEF = -258f;	// タップテキスト:Y座標デフォルト.
    const float TAP_IMAGE_POSY_LVUP = -273f;	// タップテキスト:Y座標レベルアップ.
    /// <summary>
    /// Indexed in parallel with m_Texts; the loop runs over m_Texts.Length, so this array needs at
    /// least that many keys.
    /// </summary>
    static readonly string[] TXT_KEYS =
    {
        "result_reward_title_user",
        "result_reward_getexp",
        "common_symbol_slash",
        "result_reward_title_reward",
    };
    [SerializeField]
    private GameObject m_UserInfoWindow;
    [SerializeField]
    private GameObject m_RewardWindow;
    [SerializeField]
    Text m_UserLvText;
    [SerializeField]
    Text m_GetExpText;
    [SerializeField]
    Text m_UserNowExpText;
    [SerializeField]
    Text m_UserNextExpText;
    [SerializeField]
    TestGauge m_ExpGauge;
    [SerializeField]
    BattleResultLevelUp m_ResultLvUp;

    [Header("特效prefab")]
    [SerializeField]
    private GameObject m_UserlevelEffPref;
    [SerializeField]
    private GameObject m_RankupEffPref;
    [SerializeField]
    private GameObject m_RankupMoonEffPref;

    [Header("設置特效用的父物件")]
    [SerializeField]
    private Transform m_LvTrans;
    [SerializeField]
    private Transform m_RankUpTrans;
    [SerializeField]
    private Transform m_RankUpMoonTrans;
    [SerializeField]
    Transform m_RewardListParent;
    List<RewardItem> m_RewardItemList;
    [SerializeField]
    private BattleResultAreaReward m_StageRewardPref;
    [SerializeField]
    private BattleResultAreaRewardPopup m_StageRewardPopupPref;

    [SerializeField]
    private UtilScrollRectSe m_ScrollSe;
    
    [SerializeField]
    private Text[] m_Texts;
    List<ulong> resourceKeyList;

    /// <summary>
    /// Experience inside the current level, compared against m_MaxExp, the size of that level's
    /// span.
    /// </summary>
    private uint m_NowExp;
    private uint m_MaxExp;
    /// <summary>
    /// Gain not yet moved into the gauge; it shrinks as UpdateResult adds to m_NowExp.
    /// </summary>
    private uint m_GetExp;
    private uint m_UserLv;
    private uint m_MaxLv;
    private eResultType m_ResultType;
    /// <summary>
    /// Set when a level is crossed during the animation; once the gain runs out it selects the
    /// LevelUp phase.
    /// </summary>
    private bool m_LevelupFlag;
    protected GameObject m_UserlevelEff;
    protected GameObject m_RankupEff;
    protected GameObject m_RankupMoonEff;
    private BattleResultAreaReward m_StageRewardObj;
    private BattleResultAreaRewardPopup m_StageRewardPopup;
    /// <summary>
    /// Gain per second during the animation, multiplied by Time.deltaTime each frame.
    /// </summary>
    private float m_fTimeAddExp;
    /// <summary>
    /// May be null; the stage reward show and hide steps check it before toggling the tap button.
    /// </summary>
    private BattleResultManager m_BtlResultMgr;
    public RectTransform RctTapImage { get; set; }
    private string m_CammaFormat;

    public override void Initialize(Api_battle_Result battleResult, Action nextTapCallback, BattleResultManager btlResultMgr)
    {
        base.Initialize(battleResult, nextTapCallback, btlResultMgr);
        m_BtlResultMgr = btlResultMgr;

        //ユーザー情報
        Data_BTResult_UserInfo userInfo = battleResult.btr_userInfo;
        //報酬情報
        List<Data_RewardData> waveRewardData = battleResult.btr_waveRewards;
        List<Data_RewardData> stageRewardData = battleResult.btr_areaRewards;

        m_UserLv = userInfo.beforeLevel;
        m_GetExp = userInfo.exp;
        m_MaxLv = userInfo.maxLevel;

        // At max level the gauge is drawn full: both values equal the last level span. For
        // example, totals of 9000 at max and 8000 at max-1 give 1000/1000, and the gain is not
        // animated.
        if (m_UserLv == m_MaxLv)
        {
            m_ResultType = eResultType.GetReward;
            m_MaxExp = m_NowExp = GetLevelTotalExp(m_MaxLv) - GetLevelTotalExp(m_MaxLv - 1);
        }
        else
        {
            m_ResultType = eResultType.GetEXP;
            uint curr = GetLevelTotalExp(m_UserLv);
            //次のレベルに上がるには、次のレベルに対応したレベルテーブルが必要
            uint next = GetLevelTotalExp(m_UserLv + 1);

            // Totals are cumulative. Example: curr 1000, next 1500 and beforeExp 1200 give a span
            // of 500 and progress of 200.
            m_MaxExp = next - curr;                         //必要経験値
            m_NowExp = userInfo.beforeExp - curr;
            // Spreads the whole gain over s_READONLY_UP_EXP_TIME; a gain of 300 over 3 gives 100
            // per second.
            m_fTimeAddExp = m_GetExp / BattleConfig.s_READONLY_UP_EXP_TIME;

            // m_NowExp is unsigned, so this only matches zero; the gauge sound starts here only
            // when the level already has progress.
            if (m_NowExp <= 0)
            {
                m_NowExp = 0;
            }
            else
            {
                SoundManager.PlaySE((uint)BattleConfig.eSeNo.ExpGaugeUp, true);
            }
        }

        m_CammaFormat = GlobalText.GetText(TXT_KEY_CAMMAFORMAT);
        m_UserLvText.text = m_UserLv.ToString();
        m_GetExpText.text = "+" + String.Format(m_CammaFormat, m_GetExp);
        UpdateExpText();
        m_ExpGauge.Init(m_NowExp, m_MaxExp);

        m_LevelupFlag = false;
        // The level-up panel is filled only when the level changed; ResultLevelUpPopup shows it
        // later.
        if (userInfo.afterLevel != userInfo.beforeLevel)
        {
            m_ResultLvUp.Init(userInfo.afterLevel, userInfo.beforeMaxAp, userInfo.afterMaxAp, userInfo.beforeMaxFollow, userInfo.afterMaxFollow, userInfo.levelUpRewardCount);
        }

        //生成report_reward
        m_RewardItemList = new List<RewardItem>();
        resourceKeyList = new List<ulong>();
        // A null or empty wave reward list switches off the scroll sound.
        if (waveRewardData != null)
        {
            for (int i = 0; i < waveRewardData.Count; ++i)
            {
                RewardItem rewardItem = BattleDataFactory.Instance.CreateRewardItem(m_RewardListParent, Vector3.zero);
                SetRewardData(rewardItem, waveRewardData[i]);
                m_RewardItemList.Add(rewardItem);
            }

            if (waveRewardData.Count == 0)
            {
                m_ScrollSe.ActiveSe = false;
            }
        }
        else
        {
            m_ScrollSe.ActiveSe = false;
        }

        if (m_UserlevelEffPref != null)
        {
            m_UserlevelEff = Instantiate(m_UserlevelEffPref);
            UtilBattle.AttachObject(m_UserlevelEff, m_LvTrans);
            // The level effect stays hidden until the first level-up in UpdateResult; the rank-up
            // effects are attached without being hidden.
            m_UserlevelEff.SetActive(false);
        }

        if (m_RankupEffPref != null)
        {
            m_RankupEff = Instantiate(m_RankupEffPref);
            UtilBattle.AttachObject(m_RankupEff, m_RankUpTrans);
        }

        if (m_RankupMoonEffPref != null)
        {
            m_RankupMoonEff = Instantiate(m_RankupMoonEffPref);
            UtilBattle.AttachObject(m_RankupMoonEff, m_RankUpMoonTrans);
        }

        m_StageRewardObj = null;
        // The area reward window exists only when area rewards are non-null; whether
        // m_StageRewardObj is null decides every later branch that goes through GetAreaReward. The
        // popup is given OnTap as its callback.
        if (stageRewardData != null)
        {
            m_StageRewardObj = Instantiate(m_StageRewardPref);
            UtilBattle.AttachObject(m_StageRewardObj.gameObject, transform);
            m_StageRewardObj.Hide();

            m_StageRewardPopup = Instantiate(m_StageRewardPopupPref);
            m_StageRewardPopup.Init(stageRewardData, OnTap);
            UtilBattle.AttachObject(m_StageRewardPopup.gameObject, m_StageRewardObj.ObjParent);
        }

        for (int i = 0, count = m_Texts.Length; i < count; ++i)
        {
            m_Texts[i].text = GlobalText.GetText(TXT_KEYS[i]);
        }
    }

    /// <summary>
    /// The callback may run later; it fills the item and records the key that GoNextResult unloads.
    /// </summary>
    void SetRewardData(RewardItem item, Data_RewardData waveRewards)
    {
        Global.GetRewardData((Configuration.eRewardType)waveRewards.reward_type, waveRewards.reward_type_value, (name, key, spr) =>
        {
            item.Init(spr, waveRewards.reward_count, (Configuration.eRewardType)waveRewards.reward_type, waveRewards.reward_type_value);
            resourceKeyList.Add(key);
        });
    }

    public override void UpdateResult()
    {
        base.UpdateResult();

        if (m_ResultType == eResultType.GetEXP)
        {
            //数字を補完して見せる

            uint GetExpTemp = (uint)(m_fTimeAddExp * Time.deltaTime);
            // Truncating to whole units can give 0 on short frames or slow rates, so at least 1 is
            // added to keep the gauge moving. For example, 100 per second at deltaTime 0.005 gives
            // 0.5, then 0, then 1.
            if (GetExpTemp == 0)
            {
                GetExpTemp = 1;
            }

            // The last step takes only what remains, so the unsigned m_GetExp never wraps below
            // zero.
            if (m_GetExp >= GetExpTemp)
            {
                m_NowExp += GetExpTemp;
                m_GetExp -= GetExpTemp;
            }
            else
            {
                m_NowExp += m_GetExp;
                m_GetExp = 0;
            }

            // At most one level is crossed per frame; UpdateNextLevel carries the surplus into the
            // next span, and the phase stays GetEXP so the rest of the gain keeps flowing on later
            // frames.
            if (m_NowExp >= m_MaxExp && m_UserLv < m_MaxLv)
            {
                m_LevelupFlag = true;

                if (m_UserlevelEff != null)
                {
                    m_UserlevelEff.SetActive(true);
                }
                // レベルアップ音を鳴らすためにレベルアップが発生した場合にflag を上げる.
                SoundManager.PlaySE((uint)BattleConfig.eSeNo.UserLvUp);
                LevelUp();
            }
            else if (m_GetExp <= 0)
            {
                SoundManager.StopSEGroup((uint)BattleConfig.eSeNo.ExpGaugeUp);

                // With the gain spent, a seen level-up opens the panel and no area reward ends the
                // phase. Otherwise the phase stays GetEXP, and the next tap finds no gain left,
                // sets End and then shows the area reward.
                if (m_LevelupFlag)
                {
                    m_ResultType = eResultType.LevelUp;
                    ResultLevelUpPopup();
                }
                else if(m_StageRewardObj == null)
                {
                    m_ResultType = eResultType.End;
                }
            }

            // Runs on every GetEXP frame, including the frame that changes the phase.
            UpdateExpGuage();
        }
    }

    /// <summary>
    /// Order matters: m_UserLv rises first so UpdateNextLevel computes the new level's span, after
    /// subtracting the old span. Example: span 500 and progress 620 leave 120 against the new span,
    /// then the gauge restarts with those values.
    /// </summary>
    void LevelUp()
    {
        m_UserLv++;
        UpdateUserLv();
        UpdateNextLevel();
        m_ExpGauge.Init(m_NowExp, m_MaxExp);
    }

    void UpdateNextLevel()
    {
        //現在レベルが上がってから再計算する
        m_NowExp -= m_MaxExp;

        // Reaching max level drops the remaining gain and rate and fills the gauge with the last
        // level span, replacing the carried-over progress.
        if (m_UserLv == m_MaxLv)
        {
            m_GetExp = 0;
            m_fTimeAddExp = 0;

            m_MaxExp = m_NowExp = GetLevelTotalExp(m_MaxLv) - GetLevelTotalExp(m_MaxLv - 1);
        }
        else
        {
            uint curr = GetLevelTotalExp(m_UserLv);
            //次のレベルに上がるには、次のレベルに対応したレベルテーブルが必要
            uint next = GetLevelTotalExp(m_UserLv + 1);
            //ゲージ用.
            m_MaxExp = next - curr;                         //必要経験値
        }
    }

    void UpdateExpGuage()
    {
        m_ExpGauge.SetValue(m_NowExp);
        UpdateExpText();
    }

    void UpdateUserLv()
    {
        m_UserLvText.text = m_UserLv.ToString();
    }

    /// <summary>
    /// Advances the phase on each tap; several branches end with GoNextResult, which leaves this
    /// screen.
    /// </summary>
    protected override void OnTapAction()
    {
        switch (m_ResultType)
        {
            case eResultType.GetEXP:
                // End is set first; the level-up loop and the flag below may replace it.
                m_ResultType = eResultType.End;

                // When already at max level the tap only sets End, and the next tap leaves the
                // screen.
                if (m_UserLv != m_MaxLv)
                {
                    SoundManager.StopSEGroup((uint)BattleConfig.eSeNo.ExpGaugeUp);
                    m_NowExp += m_GetExp;
                    m_GetExp = 0;
                    // Adds all remaining gain at once and levels up repeatedly. Example: spans of
                    // 500, progress 300 and 900 remaining give 1200, then 700, then 200 across two
                    // levels. The loop must stop at max level, because there UpdateNextLevel keeps
                    // the gauge full and the condition would stay true.
                    while (m_NowExp >= m_MaxExp)
                    {
                        m_ResultType = eResultType.LevelUp;
                        LevelUp();
                        if (m_UserLv == m_MaxLv)
                        {
                            break;
                        }
                    }
                    // A level-up already seen during the animation still opens the panel, even
                    // when this tap crosses no level.
                    if(m_LevelupFlag)
                    {
                        m_ResultType = eResultType.LevelUp;
                    }
                    if (m_ResultType == eResultType.LevelUp)
                    {
                        ResultLevelUpPopup();
                    }
                    else if (m_StageRewardObj != null)
                    {
                        DispStageReward();
                    }
                    UpdateExpGuage();
                }
                break;
            // Closing the level-up panel moves the tap image back to its default height before
            // going on.
            case eResultType.LevelUp:
                //表示しているレベルアップウィンドウを消す.
                RctTapImage.localPosition = new Vector3(RctTapImage.localPosition.x, TAP_IMAGE_POSY_DEF, RctTapImage.localPosition.z);
                m_ResultLvUp.hide();
                if (m_StageRewardObj != null)
                {
                    DispStageReward();
                }
                else
                {
                    m_ResultType = eResultType.End;
                    GoNextResult();
                }
                break;
            // Reached only when the player started at max level.
            case eResultType.GetReward:
                if (m_StageRewardObj != null)
                {
                    DispStageReward();
                }
                else
                {
                    m_ResultType = eResultType.End;
                    GoNextResult();
                }
                break;
            // Set by DispStageReward; hiding the window restores the manager's tap button before
            // leaving.
            case eResultType.GetAreaReward:
                HideStageReward();
                m_ResultType = eResultType.End;
                GoNextResult();
                break;
            case eResultType.End:
                GoNextResult();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stops the gauge sound in case a tap cut the animation short, then releases every recorded
    /// reward icon.
    /// </summary>
    void GoNextResult()
    {
        SoundManager.StopSEGroup((uint)BattleConfig.eSeNo.ExpGaugeUp);

        for (int i = 0; i < resourceKeyList.Count; i++)
        {
            ResourceLoad.Unload(resourceKeyList[i]);
        }

        m_NextTapCallback();
    }

    /// <summary>
    /// Returns the cumulative experience for a level by searching a fresh list of the table on
    /// every call; a level not in the table gives 0, so a span computed against it equals the other
    /// total.
    /// </summary>
    uint GetLevelTotalExp(uint level)
    {
        var levels = MasterUserLevelData.ToList();
        var data = levels.Find(x => x.UserLevel == level);

        if (data != null)
        {
            return (data.TotalExp);
        }
        else
        {
            return (0);
        }
    }

    /// <summary>
    /// Hides the user and reward windows and lowers the tap image to the level-up position while
    /// the panel shows.
    /// </summary>
    void ResultLevelUpPopup()
    {
        m_UserInfoWindow.SetActive(false);
        m_RewardWindow.SetActive(false);
        RctTapImage.localPosition = new Vector3(RctTapImage.localPosition.x, TAP_IMAGE_POSY_LVUP, RctTapImage.localPosition.z);
        m_ResultLvUp.disp();
        SoundManager.PlaySE((uint)BattleConfig.eSeNo.UserLvUp);
    }

    /// <summary>
    /// While the area reward window is up, the manager's tap button and its text are turned off;
    /// HideStageReward turns them back on.
    /// </summary>
    void DispStageReward()
    {
        m_ResultType = eResultType.GetAreaReward;
        m_StageRewardObj.Disp();
        if (m_BtlResultMgr != null)
        {
            m_BtlResultMgr.SetTapButtonTextActive(false);
            m_BtlResultMgr.SetTapButtonActive(false);
        }
    }

    void HideStageReward()
    {
        m_StageRewardObj.Hide();
        if (m_BtlResultMgr != null)
        {
            m_BtlResultMgr.SetTapButtonTextActive(true);
            m_BtlResultMgr.SetTapButtonActive(true);
        }
    }

    /// <summary>
    /// At max level there is no next threshold, so the next field shows a dash.
    /// </summary>
    void UpdateExpText()
    {
        if (m_UserLv == m_MaxLv)
        {
            m_UserNowExpText.text = String.Format(m_CammaFormat, m_NowExp);
            m_UserNextExpText.text = "-";
        }
        else
        {
            m_UserNowExpText.text = String.Format(m_CammaFormat, m_NowExp);
            m_UserNextExpText.text = String.Format(m_CammaFormat, m_MaxExp);
        }
    }
}
