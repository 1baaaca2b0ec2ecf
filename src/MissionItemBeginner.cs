/*
 * Shows one row of the beginner mission list. Init fills the row's text and state from a mission
 * record and loads the reward's name and sprite, and the get button passes the row to the menu's
 * callback. Two flags derived from receive_type drive the display, and OnGetReward sets the
 * received flag locally and plays the completion stamp. The resource key from the reward load is
 * kept so that OnDestroy can release it.
 */
using UnityEngine;
using UnityEngine.UI;
using static Configuration;

public class MissionItemBeginner : MonoBehaviour {
    [Header("--任務內容")]
    [SerializeField]
    Text m_MissionDescription;

    [Header("--獎勵名稱")]
    [SerializeField]
    Text m_RewardName;

    [Header("--獎勵數量")]
    [SerializeField]
    Text m_RewardNum;

    [Header("--獎勵圖像")]
    [SerializeField]
    Image m_RewardImage;

    [Header("--不可選擇的圖像")]
    [SerializeField]
    GameObject m_Grayout;

    [Header("--領取按鈕")]
    [SerializeField]
    Button m_GetButton;

    [Header("--結束")]
    [SerializeField]
    UIEasing m_StampAnime;

    public Data_BeginnerMissionData missionData { get; private set; }
    public bool isCleared { get; private set; }
    public bool isGotReward { get; private set; }

    /// <summary>
    /// Set by Init, which swaps a null callback for a no-op so the button listener does not call
    /// null after Init.
    /// </summary>
    System.Action<MissionItemBeginner>  m_OnClick;
    /// <summary>
    /// Key returned with the reward sprite and released in OnDestroy.
    /// </summary>
    ulong m_ThumResKey;

	void Start()
    {
        m_GetButton.onClick.AddListener(() => 
        {
            m_OnClick(this);
        });
    }

    void OnDestroy()
    {
        ResourceLoad.Unload(m_ThumResKey);
    }

    /// <summary>
    /// Returns the reward loader's yield instruction, so the menu can yield on it and set up rows
    /// one after another.
    /// </summary>
    public YieldInstruction Init(Data_BeginnerMissionData _missionData, System.Action<MissionItemBeginner> _onClick) {
        missionData = _missionData;
        m_OnClick = _onClick ?? ((_) => {});

        m_MissionDescription.text = missionData.mission_name;
        isGotReward = missionData.receive_type == eMissionState.RewardReceived;
        // A received reward counts as cleared too, so the row is grayed out both when it can be
        // claimed and after it is claimed.
        isCleared = (missionData.receive_type == eMissionState.Cleared) || isGotReward;
        UpdateShowState();

        // For example, a reward_count of 3 shows "×3".
        m_RewardNum.text = "×" + missionData.rewardData.reward_count.ToString();
        return Global.GetRewardData((eRewardType)missionData.rewardData.reward_type, missionData.rewardData.reward_type_value, (name, key, sprite) => {
            m_RewardName.text = name;
            m_RewardImage.sprite = sprite;
            m_ThumResKey = key;
        });
    }

    public void SetStampEnable(bool enable) {
        m_StampAnime.gameObject.SetActive(enable);
        if (enable) {
            // Jumps to the last frame without playing, so a reward claimed earlier shows a still
            // stamp with no sound.
            m_StampAnime.SetAnimeProgress(m_StampAnime.length-1);
        } else {
            m_StampAnime.Reset();
        }
    }

    public void OnGetReward() {
        isGotReward = true;
        UpdateShowState();
        PlayStamp();
    }

    void UpdateShowState() {
        // The button shows only in the state where the mission is cleared but not yet claimed.
        m_GetButton.gameObject.SetActive(isCleared && !isGotReward);
        m_Grayout.SetActive(isCleared);
    }

    CustomYieldInstruction PlayStamp() {
        m_StampAnime.gameObject.SetActive(true);
        m_StampAnime.Reset();
        // Reset before Play restarts the stamp from its first frame.
        m_StampAnime.Play(() => { SoundManager.PlaySE(14); });
        return m_StampAnime.WaitForStop();
    }
}
