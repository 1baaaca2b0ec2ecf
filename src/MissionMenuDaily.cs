/*
 * Drives the daily mission screen: it requests the mission list, creates one row per mission from
 * a prefab, and lets the player claim rewards one at a time or all claimable ones at once. Every
 * successful claim replaces missionList with the response and rebuilds all rows before the
 * caller's follow-up runs. The collective button's on/off state shows whether any row can be
 * claimed, and it is worked out again on each rebuild. The request helpers return a WaitWhile on a
 * local flag that both the success and the failure callbacks clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionMenuDaily : MissionMenuBase {
    enum eReceiveType {
        Individual = 1,
        Collectively = 2
    }

    /// <summary>
    /// Line prefix for each reward, followed by a localized count suffix; for example, the name Gem
    /// with a count of 5 gives a line break, then "Gem  5", then the suffix.
    /// </summary>
    private const string POPUP_REWARD_FORMAT = "\r\n{0}  {1}";

    [Header("--任務項目路徑物件")]
    [SerializeField]
    RectTransform m_ItemRoot;

    [Header("--任務項目prefab")]
    [SerializeField]
    MissionItemDaily m_ItemPrefab;

    [Header("--切換全部領取按鈕用")]
    [SerializeField]
    SwitchObject m_AllGetButtonSwith;

    /// <summary>
    /// Rows created by CreateItemList; the field is null until the first successful list load.
    /// </summary>
    MissionItemDaily[] m_MissionItems;
    
    Data_DailyMissionList missionList { get; set; }
    
    void Start() {
        
    }

    public override void Init(Dictionary<string, object> hash) {
        base.Init(hash);
        
        CommonUI.ShowTitle(CommonUI.eMenuArea.Other, GlobalText.GetText(eTextFileId.Menu, "mission_daily_menu_title"));
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
        CommonUI.ShowHome();

        // With a cardStatus entry, the request and the row building are skipped and the screen
        // only fades in, keeping any rows that already exist.
        if (hash.ContainsKey("cardStatus"))
        {
            ScreenManager.FadeIn(null);

        }
        else
        {
            StartCoroutine(InitCoroutine());
        }
    }

    public void OnClickGetCollectively() {
        // When nothing can be claimed, no request is sent and only a different sound plays.
        if (CanGetAll()) {
            SoundManager.PlaySE(2);
            // Sends detail ID 0 with the Collectively type, so no single mission is named.
            ReqReceiveReward(0, eReceiveType.Collectively, GetRewardCollectively);
        }
        else {
            SoundManager.PlaySE(3);
        }
    }

    IEnumerator InitCoroutine() {
        yield return ReqMissionList();
        // If the first request fails, missionList stays null and no rows are built, but the screen
        // still fades in.
        if (missionList != null) {
            CreateItemList();
        }
        ScreenManager.FadeIn(null);
    }

    CustomYieldInstruction ReqMissionList() {
        bool wait = true;
        Hashtable request = new Hashtable();
        request["userID"] = Global.UserId;
        Api.Request("mission/dailyMissionList", request, (object result) => {
            OnSuccessMissionList(result);
            wait = false;
        }, 
        () => {
            wait = false;
            return null;
        });
        return new WaitWhile(() => { return wait; });
    }

    void OnSuccessMissionList(object result) {
        missionList = new Data_DailyMissionList(result);
    }

    CustomYieldInstruction ReqReceiveReward(uint missionDetailID, eReceiveType receiveType, System.Action onFinish) {
        bool wait = true;
        Hashtable request = new Hashtable();
        request["userID"] = Global.UserId;
        request["receiveType"] = (int)receiveType;
        request["mstDailyMissionDetailID"] = missionDetailID;
        // Raised for the duration of the request; both callbacks lower it.
        ScreenManager.touchGuardEnable = true;
        Api.Request("mission/receiveDailyMissionReward", request, (object result) => {
            // The list and the rows are rebuilt before onFinish, so any follow-up reads the new
            // rows.
            OnSuccessReceiveReward(result);
            if (onFinish != null) { onFinish(); }
            wait = false;
            ScreenManager.touchGuardEnable = false;
        }, 
        () => {
            ScreenManager.touchGuardEnable = false;
            wait = false;
            return null;
        });
        return new WaitWhile(() => { return wait; });
    }

    void OnSuccessReceiveReward(object result) {
        missionList = new Data_DailyMissionList(result);
        CreateItemList();
    }

    void CreateItemList() {
        // Old rows are destroyed before new ones are made, so rows do not pile up across rebuilds.
        if (m_MissionItems != null) {
            for (int i = 0; i < m_MissionItems.Length; i++) {
                Destroy(m_MissionItems[i].gameObject);
            }
        }

        m_MissionItems = new MissionItemDaily[missionList.dailyMissionDetailList.Count];
        for (int i = 0; i < m_MissionItems.Length; i++) {
            MissionItemDaily item = Instantiate(m_ItemPrefab);
            item.transform.SetParent(m_ItemRoot);
            // Local position and scale are reset after parenting, so each row starts at the root's
            // origin at unit scale.
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.Init(missionList.dailyMissionDetailList[i], OnClickGetReward);
            m_MissionItems[i] = item;
        }

        // Worked out again after every rebuild, so the collective button matches the fresh data.
        m_AllGetButtonSwith.isOn = CanGetAll();
    }

    void OnClickGetReward(MissionItemDaily item) {
        SoundManager.PlaySE(2);
        ReqReceiveReward(item.missionData.mst_daily_mission_detail_id, eReceiveType.Individual, () => {
            // item is the row that was clicked, captured before the rebuild.
            item.OnGetReward();
            ShowGetRewardPopup(missionList.message, null);
        });
    }

    void GetRewardCollectively() {
        string rewardListMessage = string.Empty;
        // The rows here were rebuilt from the claim response, so canGetReward reflects the
        // server's state after the claim.
        for (int i = 0; i < m_MissionItems.Length; i++) {
            if (m_MissionItems[i].canGetReward) {
                rewardListMessage += string.Format(POPUP_REWARD_FORMAT + GlobalText.GetText(eTextFileId.Menu, "common_item_count_ko"), m_MissionItems[i].itemName, m_MissionItems[i].itemNum);
                m_MissionItems[i].OnGetReward();
            }
        }

        PopupManager.ShowMessage(GlobalText.GetText(eTextFileId.Menu, "mission_complete_title"), missionList.message, (c) => {
            c();
        });
    }

    bool CanGetAll() {
        // Returns true as soon as one row is Cleared; an empty list gives false.
        for (int i = 0; i < m_MissionItems.Length; i++) {
            if (m_MissionItems[i].canGetReward) {
                return true;
            }
        }
        return false;
    }
}
