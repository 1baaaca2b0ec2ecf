/*
 * Builds the mission result panel from a fixed number of mission rows and a list of reward items.
 * The row count is BattleConfig.s_READONLY_MISSON_MAX; each row gets mission text for the battle's
 * area and its clear state from the result. The reward items come from the mission rewards. Disp
 * later plays each row's clear icon and then runs the tutorial step. Reward icons load through
 * Global.GetRewardData; their callbacks record resource keys, which the tap handler unloads before
 * handing control on through the next-tap callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class BattleResultMission : BattleResultBase
{
    /// <summary>
    /// Used index by index with m_Texts; the loop runs over this array's length, so m_Texts needs
    /// at least as many entries.
    /// </summary>
    static readonly string[] TXT_KEYS =
    {
        "result_mission_title_achive",
        "result_mission_title_reward",
        "result_mission_info",    
    };
    [SerializeField]
    private BattleResultMissionItem m_MissionItemPref;
    [SerializeField]
    private Transform m_MissionListParent;
    [SerializeField]
    private Transform m_RewardListParent;
    [SerializeField]
    private UtilScrollRectSe m_ScrollSe;
    [SerializeField]
    private Text[] m_Texts;
    private BattleResultMissionItem[] m_MissionItemList;
    private List<RewardItem> m_RewardItemList;
    private List<ulong> resourceKeyList;

    public override void Initialize(Api_battle_Result battleResult, Action nextTapCallback, BattleResultManager btlResultMgr)
    {
        base.Initialize(battleResult, nextTapCallback, btlResultMgr);

        resourceKeyList = new List<ulong>();

        //ミッション情報
        Data_BTResult_MissionInfo userInfo = battleResult.btr_missonInfo;
        // Rows are created for the full maximum no matter how many missions the area defines.
        m_MissionItemList = new BattleResultMissionItem[BattleConfig.s_READONLY_MISSON_MAX];
        //生成
        for (int i = 0; i < BattleConfig.s_READONLY_MISSON_MAX; ++i)
        {
            BattleResultMissionItem missionItem = Instantiate(m_MissionItemPref);
            UtilBattle.AttachObject(missionItem.gameObject, m_MissionListParent);
            m_MissionItemList[i] = missionItem;
        }

        //したが結果画面表示の場合こっちにいる
        if (battleResult.areaID != 0)
        {
            // 新イベント・通常を問わず設定可能なミッションの取得.
            var missionList = MasterAreaMission.GetMissionList(battleResult.areaID);

            //member_missonidは0~2の値、indexで回す
            for (int i = 0; i < m_MissionItemList.Length; i++)
            {
                // For each row with missions present, the text comes from missionList[i] only if
                // that mission exists; the clear state always comes from achievements[i], so
                // achievements needs s_READONLY_MISSON_MAX entries. Example: 2 missions with a
                // maximum of 3 gives row 2 empty text but still the state achievements[2].
                if (missionList != null && missionList.Count > 0)
                {
                    string word = string.Empty;

                    // ミッションの数に合わせてメッセージを作成.
                    if (missionList.Count > i)
                    {
                        word = SenkokuUtil.GetAreaMissionText(missionList[i]);
                    }

                    m_MissionItemList[i].Initialize((BattleConfig.eMissionClearType)userInfo.achievements[i], word);
                }
                else
                {
                    // The area has no missions, so every row is NotClear with blank text; an
                    // areaID of 0 gives the same result in the branch below.
                    m_MissionItemList[i].Initialize(BattleConfig.eMissionClearType.NotClear, string.Empty);
                }
            }
        }
        else
        {
            //したが結果画面表示の場合ここはこない
            for (int j = 0; j < m_MissionItemList.Length; j++)
            {
                m_MissionItemList[j].Initialize(BattleConfig.eMissionClearType.NotClear, string.Empty);
            }
        }


        //報酬情報
        m_RewardItemList = new List<RewardItem>();

        for (int i = 0; i < userInfo.rewardInfos.Count; ++i)
        {
            RewardItem rewardItem = BattleDataFactory.Instance.CreateRewardItem(m_RewardListParent, Vector3.zero);
            SetRewardData(rewardItem, userInfo.rewardInfos[i]);
            m_RewardItemList.Add(rewardItem);
        }
        // With no rewards the scroll sound is switched off.
        if (userInfo.rewardInfos.Count == 0)
        {
            m_ScrollSe.ActiveSe = false;
        }

        for (int i = 0, count = TXT_KEYS.Length; i < count; ++i)
        {
            m_Texts[i].text = GlobalText.GetText(TXT_KEYS[i]);
        }

    }

    /// <summary>
    /// The callback may run after this returns; it fills the given item and records the key for
    /// unloading on tap.
    /// </summary>
    void SetRewardData(RewardItem item, Data_RewardData rewardInfos)
    {
        Global.GetRewardData((Configuration.eRewardType)rewardInfos.reward_type, rewardInfos.reward_type_value, (name, key, spr) =>
        {
            item.Init(spr, rewardInfos.reward_count, (Configuration.eRewardType)rewardInfos.reward_type, rewardInfos.reward_type_value);
            resourceKeyList.Add(key);
        });
    }

    public override void Disp()
    {
        base.Disp();
        for (int i = 0; i < BattleConfig.s_READONLY_MISSON_MAX; ++i)
        {
            m_MissionItemList[i].DispMissonIcon();
        }

        // Runs after every row has set its icon state.
        TutorialManager.TutorialProcessRun();
    }

    public override void UpdateResult()
    {
        base.UpdateResult();
    }

    protected override void OnTapAction()
    {
        // Releases every reward icon recorded so far before handing control on.
        for (int i = 0; i < resourceKeyList.Count; i++)
        {
            ResourceLoad.Unload(resourceKeyList[i]);
        }
        m_NextTapCallback();
    }
}
