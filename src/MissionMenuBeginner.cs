/*
 * Drives the beginner mission screen: it requests the mission list, fills a fixed set of rows
 * found under m_ItemRoot, and shows a completion button once every row is claimed. A claim goes
 * through ReqReceiveReward, whose success handler replaces missionList with the response and sets
 * up every row again before the caller's follow-up runs. Both request helpers return a WaitWhile
 * that polls a local flag, and either the success or the failure callback clears it, so coroutines
 * can yield on them. The touch guard is raised while a claim request runs and lowered on both
 * outcomes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionMenuBeginner : MissionMenuBase {
    /// <summary>
    /// Sent as missionReceiveType: Simple goes with one row's detail ID, and Complete goes with ID
    /// 0 for the all-clear reward.
    /// </summary>
    enum eRewardType {
        Simple = 1,
        Complete = 2
    }

    [Header("--任務項目路徑物件")]
    [SerializeField]
    RectTransform m_ItemRoot;

    [Header("--完成獎勵按鈕")]
    [SerializeField]
    Button m_CompRewardButton;

    [Header("--背景圖像")]
    [SerializeField]
    Image m_BGImage;

    /// <summary>
    /// The rows come from the scene hierarchy and are not instantiated; on load only the first
    /// min(rows, details) rows are filled.
    /// </summary>
    MissionItemBeginner[] m_MissionItems;

    Data_BeginnerMissionList missionList { get; set; }

    void Start() {
        m_CompRewardButton.onClick.AddListener(OnClickCompReward);
    }
    
    public override void Init(Dictionary<string, object> hash) {
        base.Init(hash);

        CommonUI.ShowTitle(CommonUI.eMenuArea.Other, GlobalText.GetText(eTextFileId.Menu, "mission_beginner_menu_title"));
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
        CommonUI.HideHome();

        StartCoroutine(InitCoroutine());
    }
    
    IEnumerator InitCoroutine() {
        yield return ReqMissionList();
        // Null means the list request failed before any success, so the screen is only faded in.
        if (missionList == null)
        {
            ScreenManager.FadeIn(() => { });
            yield break;
        }

        // The background is downloaded only while no sprite is set, so running Init again reuses
        // the existing sprite.
        if (m_BGImage.sprite == null)
        {
            yield return Api.DLWebTexture(missionList.beginnerMission.background_image, (Texture2D t) =>
            {
                Sprite sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
                m_BGImage.sprite = sprite;
            });
        }

        if (m_MissionItems == null)
        {
            m_MissionItems = m_ItemRoot.GetComponentsInChildren<MissionItemBeginner>();
        }

        for (int i = 0; i < m_MissionItems.Length && i < missionList.beginnerMissionDetailList.Count; i++) {
            // Yielding on each Init loads the rewards one row at a time, and the stamp is then
            // shown still for rows already claimed.
            yield return m_MissionItems[i].Init(missionList.beginnerMissionDetailList[i], OnClickGetReward);
            m_MissionItems[i].SetStampEnable(m_MissionItems[i].isGotReward);        
        }

        // Runs after all rows are set, so the completion button matches their isGotReward flags
        // before the screen appears.
        CheckMissionCompeted();
        ScreenManager.FadeIn(() =>
        {
            TutorialManager.BeginnerMissionTutorial();
        });
    }
    
    CustomYieldInstruction ReqMissionList() {
        bool wait = true;
        Hashtable request = new Hashtable();
        request["userID"] = Global.UserId;
        Api.Request("mission/beginnerMissionList", request, (object result) => {
            OnSuccessMissionList(result);
            wait = false;
        }, 
        () => {
            wait = false;
            return null;
        });
        // Finishes when either callback clears wait; after a failure, missionList keeps its
        // previous value.
        return new WaitWhile(() => { return wait; });
    }

    void OnSuccessMissionList(object result) {
        missionList = new Data_BeginnerMissionList(result);
    }

    CustomYieldInstruction ReqReceiveReward(uint missionDetailID, eRewardType receiveType, System.Action onFinish) {
        bool wait = true;
        Hashtable request = new Hashtable();
        request["userID"] = Global.UserId;
        request["missionReceiveType"] = (int)receiveType;
        request["mstBeginnerMissionDetailID"] = missionDetailID;
        // The touch guard blocks input until the request finishes, and both callbacks lower it.
        ScreenManager.touchGuardEnable = true;
        Api.Request("mission/receiveBeginnerMissionReward", request, (object result) => {
            OnSuccessReceiveReward(result);
            ScreenManager.touchGuardEnable = false;
            // onFinish runs after OnSuccessReceiveReward, so it sees the refreshed missionList and
            // rows.
            if (onFinish != null) { onFinish(); }
            wait = false;
        }, 
        () => {
            ScreenManager.touchGuardEnable = false;
            wait = false;
            return null;
        });
        return new WaitWhile(() => { return wait; });
    }

    void OnSuccessReceiveReward(object result) {
        missionList = new Data_BeginnerMissionList(result);
        for (int i = 0; i < m_MissionItems.Length; i++) {
            // Sets up each row again from the response without yielding and without resetting
            // stamps, so rows the server marks as received hide their button at once.
            m_MissionItems[i].Init(missionList.beginnerMissionDetailList[i], OnClickGetReward);
        }
    }

    void CheckMissionCompeted()
    {
        for (int i = 0; i < m_MissionItems.Length; i++)
        {
            // Any unclaimed row hides the button; with no rows the loop is skipped and the button
            // shows.
            if (!m_MissionItems[i].isGotReward)
            {
                m_CompRewardButton.gameObject.SetActive(false);
                return;
            }
        }
        m_CompRewardButton.gameObject.SetActive(true);
    }

    void OnClickGetReward(MissionItemBeginner item) {
        SoundManager.PlaySE(2);
        ReqReceiveReward(item.missionData.mst_beginner_mission_detail_id, eRewardType.Simple, () => {
            ShowGetRewardPopup(missionList.message, () => {
                // Logging, the row's stamp and the completion check all wait until the reward
                // popup is closed.
                Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_mission", "mission_detail_id", item.missionData.mst_beginner_mission_detail_id.ToString());
                item.OnGetReward();
                CheckMissionCompeted();
            });
        });
    }

    void OnClickCompReward() {
        SoundManager.PlaySE(2);

        // These analytics events fire before the request is sent, whatever its result.
        Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_mission_complete");
        var parameters = new Dictionary<string, object>();
        parameters["achievement"] = "daily_mission";
        Facebook.Unity.FB.LogAppEvent("fb_mobile_achievement_unlocked", 0, parameters);

        ReqReceiveReward(0, eRewardType.Complete, () => {
            // The final popup appears only if the response marks the whole beginner mission as
            // received, and closing it leaves the screen through OnBack.
            if(missionList.beginnerMission.beginner_mission_receive_type == eMissionState.RewardReceived) {
                PopupManager.ShowMessage(GlobalText.GetText(eTextFileId.Menu, "mission_all_complete_title"), missionList.message, (c) => {
                    c();
                }).onEndCloseEvent += 
                (_) => {
                    OnBack();
                };
            }
        });
    }
}
