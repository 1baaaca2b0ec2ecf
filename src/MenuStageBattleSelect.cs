/*
 * Runs the stage battle selection menu. It fetches a quest list from the server and shows it
 * through BattleSelectGroup, then takes the user through a support-user popup and a troop popup
 * before it asks the server to generate a battle and loads the Battle scene. dispType records
 * which of the three steps is showing, and OnBack goes back one step at a time. Init takes one of
 * four entry paths: first tutorial, return from enhancement ("cardStatus"), return from unit edit
 * ("unitedit"), or a fresh entry that reads "type" and "area_id". For Event lists a UniRx timer
 * refetches the list while the stage list is showing, and every generator response is checked for
 * an unfinished battle before the scene loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UniRx;
using Adjust = com.adjust.sdk.Adjust;
using AdjustEvent = com.adjust.sdk.AdjustEvent;
using Firebase.Analytics;

public class MenuStageBattleSelect : BaseMenu
{
    /// <summary>
    /// Polling period in seconds for Event quest lists, passed to callQuestListApiPerSeconds from
    /// Init and from OnApplicationPause on resume.
    /// </summary>
    private const int CONST_INTERVAL_UPDATE_QUEST_LIST = 60;
    [SerializeField]
    BattleSelectGroup m_BattleSelectGroup;
    [SerializeField]
    PopupTroopSelect m_PopupTroopSelect;
	
    [Header("--強襲的頭目出現中按鈕")]
    [SerializeField]
    private GameObject m_RaidButton;

    [SerializeField]
    private UtilScrollRectSe m_ScrollSe;

    [SerializeField]
    GameObject m_FirstQuestButton = null;
    [SerializeField]
    GameObject m_GoBattleButton = null;
    [SerializeField]
    ScrollRect m_ScrollRect = null;

    enum eDispType
    {
        SelectStage,		// ステージ選択
        SelectHelp,			// ヘルプ選択
        SelectTroop,		// 部隊編成
    }

    /// <summary>
    /// Current step of the selection flow. OnBack, the polling timer and OnApplicationPause all
    /// branch on it, so each step change has to update it.
    /// </summary>
    eDispType dispType = eDispType.SelectStage;

    Data_BattleQuest m_SelectQuest;			// 選択中のクエスト
    Data_BattleArea m_SelectArea;			// 選択中のエリア
    Data_BattleHelpUser m_SelectSupport;	// 設定中のサポートユーザ
    int m_SelectDeckNum;
    int m_SelectAreaNum;
    PopupHelpSelect m_heloPop;

    private Configuration.eBattleType m_eBattleType = Configuration.eBattleType.Normal; 
    private Configuration.eEventType m_MstEventType = 0;

    /// <summary>
    /// Limit on consecutive unfinished-battle replies in CheckBattleReturn; GoBattle resets the
    /// count to zero for each new request.
    /// </summary>
    int CHECK_BATTLE_RETURN_MAX = 5;
    int m_CheckBattleReturnCnt = 0;
    private uint m_OldAreaNum = 0;
    /// <summary>
    /// Static, so it carries over to the next instance of this menu. GoBattle sets it when the
    /// chosen area is the last area of the last quest, and GetOldBannerNum then ignores area_id and
    /// opens the last banner.
    /// </summary>
    private static bool s_IsLatestAfter = false;

    /// <summary> 復帰確認のためのRequest後に戻るメニュー。 </summary>
    private eMenu m_BackMenu = eMenu.MenuBattleSelect;
    /// <summary>
    /// Passed with m_BackMenu to LoadMenu when backing out of the stage step; it defaults to null
    /// when the hash has no "back_data".
    /// </summary>
    private Dictionary<string, object> m_BackData;

    /// <summary>
    /// Handle of the polling subscription; null when no timer runs, so pause and re-subscribe can
    /// dispose it without risk.
    /// </summary>
    private System.IDisposable m_SubscriberQuestListIntervalUpdate = null;

    /// <summary>所持クエストリスト。Generate時はこれを使用する。</summary>
    private List<Data_BattleQuest> m_questList = new List<Data_BattleQuest>();

    public MenuStageBattleSelect()
    {
    }

    /// <summary>
    /// The help popup comes from PopupManager rather than being set in this component's fields by
    /// the editor, so it is destroyed here with the menu when one exists.
    /// </summary>
    void OnDestroy()
    {
        if (m_heloPop != null)
        {
            Destroy(m_heloPop.gameObject);
        }
    }


    public override void Init(Dictionary<string, object> hash)
    {
        base.Init(hash);
        CommonUI.Show(CommonUI.eMenuType.Battle);

        CommonUI.HideTerop();
        CommonUI.ShowHome();

        // Tutorial entry always uses a Normal stage list and the tutorial endpoint, whatever the
        // hash holds.
        if (TutorialManager.IsFirstTutorial)
        {
            m_eBattleType = Configuration.eBattleType.Normal;
            dispType = eDispType.SelectStage;

            Api.Request("tutorial/questList", null, (result) =>
            {
                StartCoroutine(ApiSucsess(result));
            }, null);
        }
        else if (hash.ContainsKey("cardStatus"))
        {
            //強化から戻ってきた
            ScreenManager.FadeIn(() =>
            {
                ScreenManager.touchGuardEnable = false;
            });

            // Coming back from enhancement with "helpTransition" in backData re-shows the help
            // popup that was open before leaving.
            if (hash.ContainsKey("backData"))
            {
                Dictionary<string, object> backData = (Dictionary<string, object>)hash["backData"];
                if (backData.ContainsKey("helpTransition"))
                {
                    m_heloPop.gameObject.SetActive(true);
                }
            }
        }
        else if (hash.ContainsKey("unitedit"))
        {
            //編成から戻ってきた
            m_PopupTroopSelect.Init(m_SelectAreaNum, m_SelectArea, Global.cardDeckList, m_SelectSupport, OnGoBattle, () =>
            {
                m_heloPop.gameObject.SetActive(true);
            }, OnGoUnitEdit, OnAutoEdit, () =>
            {
                m_PopupTroopSelect.Disp();
            }, m_eBattleType == Configuration.eBattleType.Event);

            // The troop popup above is rebuilt from the current Global.cardDeckList, so deck edits
            // made in unit edit show when the fade ends.
            ScreenManager.FadeIn(() =>
            {
                ScreenManager.touchGuardEnable = false;
            });
        }
        else
        {
            // Fresh entry: the troop popup starts hidden, and a missing "type" falls back to
            // Normal.
            m_PopupTroopSelect.gameObject.SetActive(false);
            m_eBattleType = DataGetter.GetDicValue<Configuration.eBattleType>(hash, "type", Configuration.eBattleType.Normal);
            // Area the user last played; GetOldBannerNum turns it into the banner index that opens
            // first. 0 means none.
            m_OldAreaNum = DataGetter.GetDicValue<uint>(hash, "area_id", 0);
            dispType = eDispType.SelectStage;

            if (m_eBattleType == Configuration.eBattleType.Special)
            {
                // Special lists lock the back key for the second tutorial step, which ApiSucsess
                // runs after fade-in.
                TutorialManager.SeccondTutorialBackKeyLock(TutorialManager.eSecondProgress.BattleSpecialQuest);
            }

            Hashtable postData = new Hashtable();
            postData["questListType"] = (int)m_eBattleType;
            Api.Request("battle/questList", postData, (object result) => {
                StartCoroutine(ApiSucsess(result));
            }, null);

            // Only Event lists are polled, because their quests can expire while the screen is
            // open.
            if (m_eBattleType == Configuration.eBattleType.Event)
            {
                callQuestListApiPerSeconds(CONST_INTERVAL_UPDATE_QUEST_LIST);
            }
        }

        // Scroll sound stays off while the list is built; the FadeIn callback in ApiSucsess turns
        // it back on.
        m_ScrollSe.ActiveSe = false;

        switch (m_eBattleType)
        {
            case Configuration.eBattleType.Normal:
            case Configuration.eBattleType.Event:
                CommonUI.ShowTitle(CommonUI.eMenuArea.Battle, "選擇戰鬥");
                break;
            case Configuration.eBattleType.Special:
                CommonUI.ShowTitle(CommonUI.eMenuArea.Battle, "選擇戰鬥");
                break;
        }
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);

        // Without "back_menu" the back key leads to MenuBattleSelect.
        m_BackMenu = DataGetter.GetDicValue<eMenu>(hash, "back_menu", eMenu.MenuBattleSelect);
        m_BackData = DataGetter.GetDicValue< Dictionary<string, object> >(hash, "back_data", null);
    }
    
    IEnumerator ApiSucsess(object result)
    {
        // Handles the first quest-list response: it filters expired quests, then either redirects
        // to an event menu, shows an error, or builds the list and fades in.
        var data = new DataBase(result);

        // Quests with no time limit are kept; a timed quest is kept only when GetRemainingMinutes
        // is above zero.
        m_questList = data.CreateList<Data_BattleQuest>("questList").Where(questData => 
        {
            return !questData.HasRemainingSeconds() || questData.GetRemainingMinutes() > 0;
        }).ToList();
		
        var appearBossFlg = data.getBool("appearBossFlg");
		
        m_RaidButton.SetActive(appearBossFlg);

        m_MstEventType = data.getValue<Configuration.eEventType>("questType");
        // An "eventID" in the reply sends the user straight to the Coop or UnionBattle menu; any
        // other eventType loads no menu and builds no list.
        if (data.Contains("eventID"))
        {
            var eventID = data.getValue<uint>("eventID");
            var eventType = data.getValue<int>("eventType");
            Dictionary<string, object> hash = new Dictionary<string, object>();
            hash.Add("id", eventID);
            switch (eventType)
            {
                case (int)Configuration.eEventType.Coop:
                    UnitySceneManager.LoadMenu(eMenu.MenuCoopMain, hash);
                    break;
                case (int)Configuration.eEventType.UnionBattle:
                    hash.Add("back_menu", eMenu.MenuBattleSelect);
                    UnitySceneManager.LoadMenu(eMenu.UnionBattleMainMenu, hash);
                    break;

            }
        }
        else if (m_questList == null || m_questList.Count == 0)
        {
            ScreenManager.touchGuardEnable = false;

            PopupManager.ShowMessage("注意", "無此任務，\n請重新進入。", (Action action) =>
            {
                UnitySceneManager.LoadMenu(eMenu.MainMenu);
                action();
            });
        }
        else
        {
            m_BattleSelectGroup.Init(OnSelectQuest, m_questList, OnSelectAreaDetail);
            yield return null;
            // InitOpenStage runs a frame after Init and receives the banner index from
            // GetOldBannerNum.
            yield return StartCoroutine(m_BattleSelectGroup.InitOpenStage(GetOldBannerNum(m_OldAreaNum)));

            ScreenManager.FadeIn(() =>
            {
                m_ScrollSe.ActiveSe = true;

                if (TutorialManager.IsFirstTutorial)
                {
                    // The tutorial points at the first quest button and locks scrolling so the
                    // list cannot move away from it.
                    TutorialManager.TutorialProcessRun(m_FirstQuestButton);
                    m_ScrollRect.enabled = false;
                }

                if (m_eBattleType == Configuration.eBattleType.Special)
                {
                    TutorialManager.SeccondTutorialRun(TutorialManager.eSecondProgress.BattleSpecialQuest);
                }
            });
        }
    }
    
    public void OnSelectQuest(int questNum, int areaNum)
    {
        if (TutorialManager.IsFirstTutorial)
        {
            TutorialManager.TutorialProcessRun(m_FirstQuestButton);
        }
        // questNum indexes m_questList and areaNum indexes that quest's areaList, both as given by
        // BattleSelectGroup.
        m_SelectQuest = m_questList[questNum];
        m_SelectArea = m_SelectQuest.areaList[areaNum];
        m_SelectAreaNum = areaNum;
        dispType = eDispType.SelectHelp;
        m_BattleSelectGroup.gameObject.SetActive(false);
        // The help popup reference is kept so later steps can re-show it, and OnBack, OnMoveTop or
        // the battle transition can close it.
        m_heloPop = PopupManager.ShowPopupHelpSelect((int)m_MstEventType, OnSelectSupport, OnBack);
    }

    public void OnSelectSupport(Data_BattleHelpUser help)
    {
        m_SelectSupport = help;
        dispType = eDispType.SelectTroop;
        // During the first tutorial a null back action is pushed, so the back key cannot leave the
        // troop step.
        InputManager.BackKeyEventPush(TutorialManager.IsFirstTutorial ? null : new Action(OnBack));
        m_PopupTroopSelect.gameObject.SetActive(true);
        m_PopupTroopSelect.Init(m_SelectAreaNum, m_SelectArea, Global.cardDeckList, m_SelectSupport, OnGoBattle, () =>
        {
            m_heloPop.gameObject.SetActive(true);
        }, OnGoUnitEdit, OnAutoEdit, () =>
        {
            // Unlocks the back key before re-showing the troop popup, in case an earlier step
            // locked it.
            InputManager.BackKeyEventLock(false);
            m_PopupTroopSelect.Disp();
        }, m_eBattleType == Configuration.eBattleType.Event);
        if (TutorialManager.IsFirstTutorial)
        {
            TutorialManager.TutorialProcessRun(m_GoBattleButton);
        }
    }

    public void OnGoBattle(int num)
    {
        ScreenManager.touchGuardEnable = true;
        // The touch guard stays on until the scene changes or a later callback lifts it, which
        // blocks repeated taps while the request runs.
        GoBattle(num);
    }

    void GoBattle(int num)
    {
        m_SelectDeckNum = num;

        // 戦闘だけ専用のボイスを差し替える
        SoundManager.UninstallStoryVoice();
        // Swaps in the battle voice set before the request; the name is built from a fixed suffix.
        SoundManager.InstallStoryVoice(string.Format("ElnotecBV_{0}", "00"));
        SoundManager.SetVolume();

        m_CheckBattleReturnCnt = 0;

        Hashtable hash = new Hashtable();
        hash["userID"] = Global.UserId;
        hash["areaID"] = m_SelectArea.areaID;
        // Server deck IDs are 1-based: deck index 0 is sent as deckID 1.
        hash["deckID"] = m_SelectDeckNum + 1;
        hash["helpUserID"] = m_SelectSupport.userID;
        hash["helpCardID"] = m_SelectSupport.mstCardID;
        // Fills mstCardID1 up to mstCardID{DECK_CARD_MAX} and pads empty slots with 0; a 3-card
        // deck sends mstCardID4 onward as 0.
        for (int i = 0; i < Configuration.DECK_CARD_MAX; ++i)
        {
            uint mstCardId = (Global.cardDeckList[m_SelectDeckNum].masterCardIDs.Count > i) ? Global.cardDeckList[m_SelectDeckNum].masterCardIDs[i] : 0;
            hash["mstCardID" + (i + 1)] = mstCardId;
        }
        hash["questListType"] = (int)m_eBattleType;

        // Compares with the final area of the final quest in the current list; an empty list or a
        // quest without areas would throw here.
        MenuStageBattleSelect.s_IsLatestAfter = (m_questList[m_questList.Count - 1].areaList[m_questList[m_questList.Count - 1].areaList.Count - 1].areaID) == m_SelectArea.areaID;

        Api.Request(TutorialManager.IsFirstTutorial ? "tutorial/battleGenerator" : "battle/generator", hash, (object result) =>
        {
            StartCoroutine(BattleAPISucsess(result));
        });
    }

    IEnumerator BattleAPISucsess(object result)
    {
        bool isBattleReturn = CheckBattleReturn(result);

        if (isBattleReturn == false)
        {
            // Past the cap CheckBattleReturn also returns false, so this check stops here and
            // skips the analytics.
            if (m_CheckBattleReturnCnt > CHECK_BATTLE_RETURN_MAX)
            {
                yield break;
            }

            TutorialManager.TutorialProcessRun();

            // Extra BP is used first. If use_ap is 10 and extra BP is 4, UserBp drops by 6 and
            // extra BP becomes 0. If both are 10, the else branch runs, UserBp drops by 0 and
            // extra BP becomes 0.
            if (!Global.isEmptyUserData && m_SelectArea.use_ap > 0)
            {
                if (Global.UserAdditionalBp > m_SelectArea.use_ap)
                {
                    Global.UserAdditionalBp = (short)(Global.UserAdditionalBp - m_SelectArea.use_ap);
                }
                else
                {
                    Global.UserBp = (short)(Global.UserBp - (m_SelectArea.use_ap - Global.UserAdditionalBp));
                    Global.UserAdditionalBp = 0;
                }
                CommonUI.AddBP(-m_SelectArea.use_ap, 0.5f);
            }

            // The go-battle voice uses the character of the first card in the chosen deck, so that
            // deck must have at least one card.
            MasterCardData mstCard = MasterBase<MasterCardData>.Get(Global.cardDeckList[m_SelectDeckNum].masterCardIDs[0].ToString());
            UtilBattle.PlayVoice(BattleConfig.eBattleVoiceType.GoBattle, mstCard.CharaId);
            // Leaves time for the voice to start before the fade-out.
            yield return new WaitForSeconds(0.8f);
            
            var dic = new Dictionary<string, object>();
            dic.Add("battleData", result);
            dic.Add("areaID", m_SelectArea.areaID);

            ScreenManager.FadeOut(() =>
            {
                CommonUI.Hide();
                UnitySceneManager.LoadScene(eScene.Battle, dic);
            });

			if(m_heloPop != null) {
				Destroy(m_heloPop.gameObject);
			}
		}

        // Reached for normal starts and for restart replies alike, so the stage event is tracked
        // for each.
        AppsFlyerManager.SetTrackRichEvent(AppsFlyerManager.eTrackEvent.af_stage_archieved, m_SelectArea.areaID.ToString());

        #region ADITION EVENT
        AdjustEvent adjustEvent = new AdjustEvent(TextConst.GetAdjustEventToken("stage_archieved"));
        adjustEvent.addPartnerParameter("area_id", m_SelectArea.areaID.ToString());
        Adjust.trackEvent(adjustEvent);
        FirebaseAnalytics.LogEvent("stage_archieved", "area_id", m_SelectArea.areaID.ToString());
        #endregion
    }

    /// <summary>
    /// A nonzero "battleComeBackID" means the server reports a battle to resume. The counter rises
    /// on each such reply, and on the sixth in a row (cap 5) it returns false without showing the
    /// restart prompt.
    /// </summary>
    bool CheckBattleReturn(object result)
    {
        bool isBattleReturn = false;
        DataBase data = new DataBase(result);
        uint battleComeBackID = data.getValue<uint>("battleComeBackID");
        if (battleComeBackID != 0)
        {
            isBattleReturn = true;
            m_CheckBattleReturnCnt++;
            if (m_CheckBattleReturnCnt > CHECK_BATTLE_RETURN_MAX)
            {
                return false;
            }

            // The restart prompt reports the user's choice through BattleReturn.
            SenkokuUtil.ConfBattleRestart(battleComeBackID, BattleReturn);
        }

        return isBattleReturn;
    }

    void BattleReturn(uint battleComeBackID, object result)
    {
        // A Normal resume feeds the new result back into BattleAPISucsess, which checks it again
        // and may prompt once more.
        if (battleComeBackID == (uint)Configuration.eBattleReturnType.Normal)
        {
            StartCoroutine(BattleAPISucsess(result)); 
            return;
        }

        string dicParamName = string.Empty;
        // PvP and Coop resumes pass their data to the Battle scene under their own keys instead of
        // "battleData".
        switch ((Configuration.eBattleReturnType)battleComeBackID)
        {
            case Configuration.eBattleReturnType.PvP:
                dicParamName = "pvpBattleData";
                break;

            case Configuration.eBattleReturnType.Coop:
                dicParamName = "coopBattleData";
                break;
        }

        var dic = new Dictionary<string, object>();
        dic.Add(dicParamName, result);
        

        ScreenManager.FadeOut(() =>
        {
            CommonUI.Hide();
            UnitySceneManager.LoadScene(eScene.Battle, dic);
        });

        if (m_heloPop != null)
        {
            Destroy(m_heloPop.gameObject);
        }
    }

    protected override void OnBack()
    {
        // Each case moves back exactly one step: troop to help, help to stage, stage out of this
        // menu.
        switch (dispType)
        {
            case eDispType.SelectStage:
                // Input is locked during the fade so no second back press or tap starts another
                // transition.
                InputManager.BackKeyEventLock(true);
                ScreenManager.touchGuardEnable = true;
                ScreenManager.FadeOut(() =>
                {
                    UnitySceneManager.LoadMenu(m_BackMenu, m_BackData);
                });
                
                break;
            case eDispType.SelectHelp:
                m_BattleSelectGroup.gameObject.SetActive(true);
                dispType = eDispType.SelectStage;
                if (m_heloPop != null)
                {
                    // The popup closes itself, and the reference is cleared so later null checks
                    // skip it.
                    m_heloPop.OnBack();
                    m_heloPop = null;
                };
                break;
            case eDispType.SelectTroop:
                // dispType returns to SelectHelp, but the help popup is not re-shown here.
                m_PopupTroopSelect.gameObject.SetActive(false);
                m_PopupTroopSelect.Hide();
                dispType = eDispType.SelectHelp;
                break;
        }
    }

    protected override void OnMoveTop()
    {
        base.OnMoveTop();
        // Leaving to the top menu has to destroy the help popup as well.
        if (m_heloPop != null)
        {
            Destroy(m_heloPop.gameObject);
        }
    }

    public void OnClickRaidButton()
    {
        SoundManager.PlaySE(2);

        ScreenManager.touchGuardEnable = true;
        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadMenu(eMenu.MenuCoopRaid);
        });
    }

    public void OnSelectAreaDetail(int questNum, int areaNum)
    {
        // Shows details only, yet it also overwrites m_SelectQuest and m_SelectArea, which
        // GoBattle reads; m_SelectAreaNum is left unchanged.
        this.m_SelectQuest = this.m_questList[questNum];
        this.m_SelectArea = this.m_SelectQuest.areaList[areaNum];
        PopupManager.ShowPopupAreaDetail(this.m_SelectArea);
    }

    public void OnGoUnitEdit()
    {
        SoundManager.PlaySE(2);
        ScreenManager.touchGuardEnable = true;

        var hash = new Dictionary<string, object>();
        hash.Add("back_menu", (int)eMenu.MenuStageBattleSelect);
        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadMenu(eMenu.UnitEdit, hash, false);
        });
    }

    public void OnAutoEdit(int deckIndex)
    {
        Debug.Log("OnAutoEdit");
        // The chosen cards come back through OnAutoEditEnd, which only logs them; the deck index
        // passed in is not read.
        PopupManager.ShowPopupAutoUnitEdit(OnAutoEditEnd);
    }

    public void OnAutoEditEnd(List<Data_CardParam> cards)
    {
        Debug.Log("OnAutoEditEnd : " + cards);
    }

    private int GetOldBannerNum(uint _araeID)
    {
        // Defaults to the last quest; with 3 quests this is 2. The callers run only with a
        // non-empty list.
        int num = this.m_questList.Count - 1;

        if (
		    !s_IsLatestAfter && 
		    _araeID != 0
	    ) {
            // The break leaves the area loop only, so later quests are still scanned and the last
            // quest containing the area wins. When nothing matches, the default stays.
            for (int i = 0; i < this.m_questList.Count; i++)
            {
                for (int j = 0; j < this.m_questList[i].areaList.Count; j++)
                {
                    var area = this.m_questList[i].areaList[j];
                    bool isMatch = area.areaID == _araeID;
                    if (isMatch)
                    {
                        num = i;
                        break;
                    }
                }
            }
        }
		
        return num;
    }

    /// <summary>
    /// アプリケーション・ポーズのイベント通知
    /// </summary>
    /// <param name="pauseStatus"></param>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Pausing stops polling only while the stage list shows; resuming refetches at once and
        // restarts the timer, but only for Event lists outside the first tutorial.
        if (pauseStatus)
        {
            if (m_SubscriberQuestListIntervalUpdate != null && this.dispType == eDispType.SelectStage)
            {
                m_SubscriberQuestListIntervalUpdate.Dispose();
                m_SubscriberQuestListIntervalUpdate = null;
            }
        }
        else
        {
            if (TutorialManager.IsFirstTutorial == true || m_eBattleType != Configuration.eBattleType.Event)
            {
                return;
            }

            if (this.dispType != eDispType.SelectStage)
            {
                return;
            }

            callQuestListApi();
            callQuestListApiPerSeconds(CONST_INTERVAL_UPDATE_QUEST_LIST);
        }
    }

    private void callQuestListApi()
    {
        Hashtable postData = new Hashtable();
        postData["questListType"] = (int)m_eBattleType;
        Api.Request("battle/questList", postData, (object result) =>
        {
            // Existing banners are removed before the refreshed list rebuilds them.
            m_BattleSelectGroup.DestroyItems();
            StartCoroutine(ApiSucsessForQuestListUpdate(result));
        }, null);
    }

    private void callQuestListApiPerSeconds(int interval)
    {
        // Disposing the old subscription first ensures only one timer calls the API at a time.
        if (m_SubscriberQuestListIntervalUpdate != null)
        {
            m_SubscriberQuestListIntervalUpdate.Dispose();
        }

        m_SubscriberQuestListIntervalUpdate = 
        Observable
        .Interval(TimeSpan.FromSeconds(interval))
        .Subscribe(_ => 
        {
            // Ticks during the help or troop steps are skipped so the list is not rebuilt under
            // open popups.
            if (this.dispType != eDispType.SelectStage)
            {
                return;
            }

            callQuestListApi();
        })
        .AddTo(this);
    }

    IEnumerator ApiSucsessForQuestListUpdate(object result)
    {
        // Same filtering and rebuild as ApiSucsess, but it does not redirect to event menus or run
        // fade-in and tutorial steps. It reopens the banner picked from m_OldAreaNum.
        var data = new DataBase(result);

        m_questList = data.CreateList<Data_BattleQuest>("questList").Where(questData => 
        {
            return !questData.HasRemainingSeconds() || questData.GetRemainingMinutes() > 0;
        }).ToList();

        var appearBossFlg = data.getBool("appearBossFlg");

        m_RaidButton.SetActive(appearBossFlg);

        m_MstEventType = data.getValue<Configuration.eEventType>("questType");
        if (m_questList == null || m_questList.Count == 0)
        {
            ScreenManager.touchGuardEnable = false;

            PopupManager.ShowMessage("注意", "無此任務，\n請重新進入。", (Action action) =>
            {
                UnitySceneManager.LoadMenu(eMenu.MainMenu);
                action();
            });
        } 
        else
        {
            m_BattleSelectGroup.Init(OnSelectQuest, m_questList, OnSelectAreaDetail);
            yield return null;
            yield return StartCoroutine(m_BattleSelectGroup.InitOpenStage(GetOldBannerNum(m_OldAreaNum)));
        }
    }
}
