/*
 * Shows one row of the daily mission list. Init stores the mission record, shows its description
 * and progress, and loads the reward's name and sprite into a label and a RewardItem. The get
 * button passes the row back to the menu, which sends the claim request. The claim state is read
 * from missionData.receive_type each time and is not stored, so OnGetReward only redraws from
 * whatever missionData holds. Card rewards also get a callback that passes the card IDs to
 * Global.OnLongThumnailClick.
 */
using UnityEngine;
using UnityEngine.UI;
using static Configuration;

public class MissionItemDaily : MonoBehaviour {
    [Header("--任務內容")]
    [SerializeField]
    Text m_MissionDescription;

    [Header("--獎勵文字")]
    [SerializeField]
    Text m_RewardText;

    [Header("--顯示獎勵用")]
    [SerializeField]
    RewardItem m_RewardItem;

    [Header("--領取按鈕")]
    [SerializeField]
    Button m_GetButton;

    [Header("--切換領取按鈕用")]
    [SerializeField]
    SwitchMultiObject m_GetButtonSwitch;

    [Header("--達成率數值")]
    [SerializeField]
    Text m_ProgressNum;

    [Header("--達成進度條")]
    [SerializeField]
    UIGauge m_ProgressGauge;

    public Data_DailyMissionData missionData { get; private set; }
    /// <summary>
    /// True only in the Cleared state, meaning finished but not yet claimed; the collective claim
    /// uses it to choose rows.
    /// </summary>
    public bool canGetReward { get { return (missionData.receive_type == eMissionState.Cleared); } }
    /// <summary>
    /// Assigned inside the reward loader callback, so it stays null until that callback runs.
    /// </summary>
    public string itemName { get; private set; }
    public int itemNum { get { return missionData.rewardData.reward_count; } }
    System.Action<MissionItemDaily> m_OnClick;
    ulong m_ThumResKey;

    void Start() {
        m_GetButton.onClick.AddListener(() => {
            m_OnClick(this);
        });
    }

    void OnDestroy() {
        ResourceLoad.Unload(m_ThumResKey);
    }

    public void Init(Data_DailyMissionData _missionData, System.Action<MissionItemDaily> _onClick) {
        missionData = _missionData;
        m_OnClick = _onClick ?? ((_) => {});

        m_MissionDescription.text = missionData.mission_name;
        
        UpdateShowState();

        eRewardType rewardType = (eRewardType)missionData.rewardData.reward_type;
        Global.GetRewardData(rewardType, missionData.rewardData.reward_type_value, (name, key, sprite) => {
            itemName = name;
            // For example, the name Gem with a count of 5 gives "Gem×5".
            m_RewardText.text = string.Format("{0}×{1}", itemName, missionData.rewardData.reward_count);
            m_RewardItem.Init(sprite, missionData.rewardData.reward_count, rewardType, missionData.rewardData.reward_type_value);
            m_ThumResKey = key;

            // Card rewards are set up again with a thumbnail callback that names
            // eMenu.MissionDaily; other reward types keep the plain setup.
            if (missionData.rewardData.reward_type == (int)eRewardType.Card) {
                m_RewardItem.Init(sprite, missionData.rewardData.reward_count, rewardType, missionData.rewardData.reward_type_value, 0, (mstCardId, cardUserId) => {
                    Global.OnLongThumnailClick(mstCardId, cardUserId, eMenu.MissionDaily);
                }, 1);
            }
            else {
                m_RewardItem.Init(sprite, missionData.rewardData.reward_count, rewardType, missionData.rewardData.reward_type_value);
            }
        });
    }

    /// <summary>
    /// Changes no state itself and only redraws from missionData, so the shown claim state changes
    /// only after missionData's receive_type has changed.
    /// </summary>
    public void OnGetReward() {
        UpdateShowState();
    }

	void UpdateShowState() {
        // For example, a count of 3 with a maxCount of 5 fills the gauge to 0.6; a maxCount of 0
        // gives a non-finite value through float division.
        m_ProgressGauge.amount = (float)missionData.count / (float)missionData.maxCount;        
        m_ProgressNum.text = string.Format(GlobalText.GetText(eTextFileId.Menu, "mission_percent_complete") + ":{0}/{1}", missionData.count, missionData.maxCount);
        // The child index is receive_type minus one, so a state whose integer value is 2 shows
        // child 1.
        m_GetButtonSwitch.Switch((int)missionData.receive_type - 1);
    }
}
