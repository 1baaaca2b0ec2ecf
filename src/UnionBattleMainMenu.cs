/*
 * Runs the top screen of a union battle event. Init starts InitCoroutine, which may hand control
 * to a story scene or to the union select menu; otherwise it requests the event's top data and
 * builds the screen from the reply. Story scenes started here return to this menu with back data,
 * so InitCoroutine runs again on each return. Server data is held in m_UnionBattleMenuData and
 * read through the three properties, so those properties and the Is… checks need the top request
 * to have succeeded first. Each loaded sprite's resource key goes into m_ResourceKeyList, and
 * OnDestroy unloads those keys. Most button handlers raise the touch guard and fade out before
 * loading another menu, passing the event id along.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 軍勢対戦メイン画面.
/// </summary>
public class UnionBattleMainMenu : BaseMenu
{
    /// <summary>
    /// 同盟イベント種類
    /// </summary>
    private enum eUnionSelectEventType
    {
        /// <summary>前半イベント</summary>
        UNION_SELECT_FIRST_HALF = 1,

        /// <summary>後半イベント</summary>
        UNION_SELECT_SECOND_HALF = 2,

        /// <summary>常設イベント</summary>
        FOREVER_EVENT = 3,
    }

    /// <summary>
    /// 対戦ボタンの表示状態
    /// </summary>
    private enum eEventBattleBtnDispType
    {
        /// <summary>開催前</summary>
        NotStart = 0,

        /// <summary>開催中</summary>
        Start    = 1,

        /// <summary>特別</summary>
        Special  = 2,
    }

    /// <summary>サブカード名フォーマット</summary>
    private static readonly string SUB_CARD_NAME_FORMAT = "[{0}]\n{1}";

    /// <summary>
    /// Made visible only when a union is selected (ChangeUnionSelectedUI) and switched on only when
    /// the user has joined (EventPeriodTypeUIChange).
    /// </summary>
    [Header("--活動劇情按鈕切換物件")]
    [SerializeField]
    private SwitchObject m_EventStoryBtnSwitch = null;
    /// <summary>
    /// Its isOn follows IsJoinEvent.
    /// </summary>
    [Header("--軍勢排名獎勵按鈕切換物件")]
    [SerializeField]
    private SwitchObject m_UnionRankingRewardBtnSwitch = null;
    /// <summary>
    /// Its isOn follows IsJoinEvent.
    /// </summary>
    [Header("--排名按鈕切換物件")]
    [SerializeField]
    private SwitchObject m_RankingBtnSwitch = null;
    /// <summary>
    /// Its isOn follows IsJoinEvent.
    /// </summary>
    [Header("--獎勵一覽按鈕切換物件")]
    [SerializeField]
    private SwitchObject m_RewardListBtnSwitch = null;
    /// <summary>
    /// Indexed by eEventBattleBtnDispType and set near the end of the joined branch of
    /// GetUnionBattleTopDataSuccess.
    /// </summary>
    [Header("--活動戰鬥按鈕切換物件")]
    [SerializeField]
    private SwitchMultiObject m_EventBattleBtnMultiSwitch = null;
    /// <summary>
    /// Visible only when a union is selected; its isOn follows IsEventStart.
    /// </summary>
    [Header("--切換Banner物件")]
    [SerializeField]
    private SwitchObject m_BannerSwitch = null;
    /// <summary>
    /// Shown only before a union is selected; the reverse of m_EventRuleBtnObj.
    /// </summary>
    [Header("--軍勢選擇按鈕物件")]
    [SerializeField]
    private GameObject m_UnionSelectBtnObj = null;
    /// <summary>
    /// Shown only before a union is selected.
    /// </summary>
    [Header("--軍勢選擇前活動規則按鈕物件")]
    [SerializeField]
    private GameObject m_BeforeTopEventRuleBtnObj = null;
    /// <summary>
    /// Shown only after a union is selected.
    /// </summary>
    [Header("--活動規則按鈕物件")]
    [SerializeField]
    private GameObject m_EventRuleBtnObj = null;
    /// <summary>
    /// Gets its sprite from GachaBannerImg, which is loaded only while IsEventStart is true.
    /// </summary>
    [Header("--Banner圖像")]
    [SerializeField]
    private Image m_BannerImg = null;
    /// <summary>
    /// Loaded on each successful top fetch that gets this far, before any other part of the screen
    /// is built.
    /// </summary>
    [Header("--主視覺圖像")]
    [SerializeField]
    private Image m_KeyVisualImg = null;
    [Header("--舉辦時間標籤")]
    [SerializeField]
    private Text m_EventPeriodLbl = null;
    /// <summary>
    /// Set from EventUserData.ReceiveRewardFlg, and only when the user has joined.
    /// </summary>
    [Header("--獎勵一覽未領取徽章")]
    [SerializeField]
    private GameObject m_RewardListReceiveBadge = null;
    /// <summary>
    /// Set from EventUnionData.ReceiveRankingRewardFlg, and only when the user has joined.
    /// </summary>
    [Header("--軍勢排名獎勵未領取徽章")]
    [SerializeField]
    private GameObject m_UnionRankingRewardReceiveBadge = null;
    /// <summary>
    /// Paused at init. Resumed only when the battle button switches to the Special state.
    /// </summary>
    [Header("--閃爍用物件")]
    [SerializeField]
    private UtilImageBlink m_ImgBlink = null;
    /// <summary>
    /// Active when the union ranking list is empty, hidden otherwise.
    /// </summary>
    [Header("--軍勢排名統計中用文字")]
    [SerializeField]
    private GameObject m_UnionRankingWaitingTextObj = null;
    /// <summary>
    /// Cloned once per ranking row under m_UnionRankingItemRootTra.
    /// </summary>
    [Header("--軍勢排名道具prefab")]
    [SerializeField]
    private UnionBattleRankingItem m_UnionRankingItemPrefab = null;
    /// <summary>
    /// Any existing children are destroyed before new ranking rows are created.
    /// </summary>
    [Header("--軍勢排名道具配置父位置")]
    [SerializeField]
    private Transform m_UnionRankingItemRootTra = null;
    /// <summary>
    /// Its isOn follows IsJoinEvent.
    /// </summary>
    [Header("--主推軍勢情報切換開關")]
    [SerializeField]
    private SwitchObject m_UserUnionDataSwitch = null;
    /// <summary>
    /// Filled with the selected union's name through a format string.
    /// </summary>
    [Header("--主推軍勢貢獻度標籤")]
    [SerializeField]
    private Text m_UserUnionNameLbl = null;
    /// <summary>
    /// Shows EventUnionData.UnionPoint.
    /// </summary>
    [SerializeField, Header("--主推軍勢點數標籤")]
    private Text m_UserUnionPointLbl = null;
    /// <summary>
    /// Source atlas for m_CrestImg, looked up by the selected union id.
    /// </summary>
    [Header("--家紋圖表")]
    [SerializeField]
    private UnityUIAtlas m_CrestAtlas = null;
    /// <summary>
    /// Sprite comes from the atlas; colour is tinted with Global.ArmyColor for the same union id.
    /// </summary>
    [Header("--家紋圖像")]
    [SerializeField]
    private Image m_CrestImg = null;
    /// <summary>
    /// Filled with EventUserData.Rank.
    /// </summary>
    [Header("--個人排名順位標籤")]
    [SerializeField]
    private Text m_UserRankingLbl = null;
    /// <summary>
    /// Its isOn follows IsJoinEvent.
    /// </summary>
    [SerializeField, Header("--下一個獎勵切換開關")]
    private SwitchObject m_NextRewardSwitch = null;
    /// <summary>
    /// Set only for the BEFORE and AFTER edition types; any other value leaves the text unchanged.
    /// </summary>
    [Header("--期間標題")]
    [SerializeField]
    private Text m_PeriodTypeLbl = null;
    /// <summary>
    /// Shows EventUserData.PeriodPoint.
    /// </summary>
    [Header("--個人排名獲得點數")]
    [SerializeField]
    private Text m_UserRaningGetPointLbl = null;
    /// <summary>
    /// Shows EventUserData.NextRewardPoint.
    /// </summary>
    [Header("--個人排名下一階點數")]
    [SerializeField]
    private Text m_UserRaningNextPointLbl = null;
    /// <summary>
    /// This object is itself activated or hidden, and it is also the template that Instantiate
    /// clones for the next-reward display.
    /// </summary>
    [Header("--獎勵道具prefab")]
    [SerializeField]
    private RewardItem m_RewardItemPrefab = null;
    /// <summary>
    /// Parent of the cloned next-reward item.
    /// </summary>
    [Header("--獎勵道具配置父位置")]
    [SerializeField]
    private Transform m_RewardParentTra = null;
    /// <summary>
    /// Shown only when a union is selected.
    /// </summary>
    [Header("--軍勢排名父物件")]
    [SerializeField]
    private GameObject m_UnionRankingRootObj = null;
    /// <summary>
    /// Shown only when a union is selected.
    /// </summary>
    [Header("--個人獎勵父物件")]
    [SerializeField]
    private GameObject m_UserRewardRootObj = null;

    /// <summary>戻る画面.</summary>
    private eMenu m_BackMenu;

    /// <summary>イベントメニューData.</summary>
    private Data_UnionBattleMenu m_UnionBattleMenuData = null;

    /// <summary>リソースキーリスト</summary>
    private List<ulong> m_ResourceKeyList = new List<ulong>();

    /// <summary>
    /// イベント情報データ取得
    /// </summary>
    public Data_UnionBattleMenuInfo EventInfoData { get { return m_UnionBattleMenuData.UnionBattleMenuInfo; } }

    /// <summary>
    /// 軍勢対戦期間ユーザデータ取得
    /// </summary>
    public Data_UnionBattleMenuUserData EventUserData { get { return m_UnionBattleMenuData.UnionBattleMenuUserData; } }

    /// <summary>
    /// 軍勢対戦期間同盟データ取得
    /// </summary>
    public Data_UnionBattleMenuUnionData EventUnionData { get { return m_UnionBattleMenuData.UnionBattleMenuUnionData; } }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="hash">パラメータ</param>
    public override void Init(Dictionary<string, object> hash)
    {
        // Base init runs first, then the rest of setup continues in a coroutine so it can wait for
        // server calls and resource loads.
        base.Init(hash);

        // コルーチン開始.
        StartCoroutine(InitCoroutine(hash));
    }

    /// <summary>
    /// 初期化コルーチン
    /// </summary>
    /// <param name="hash">パラメータ</param>
    private IEnumerator InitCoroutine(Dictionary<string, object> hash)
    {
        // Falls back to MainMenu when no back menu is given. OnBack returns to this value.
        m_BackMenu = DataGetter.GetDicValue(hash, "back_menu", eMenu.MainMenu);

        // チュートリアル終了までバックボタンロック.
        TutorialManager.SeccondTutorialBackKeyLock(TutorialManager.eSecondProgress.UnionBattle);

        // Keeps the blink stopped unless the Special battle state resumes it later.
        m_ImgBlink.Pause();

        // These three keys are the ones EventADVPlaying writes into the story scene's back data,
        // so this branch handles a return from one of those scripts. Back data built by
        // StoryAPISuccess has only id and bgm_play, so it skips this branch.
        if (hash.ContainsKey("event_script_list") &&
            hash.ContainsKey("event_status") &&
            hash.ContainsKey("edition_type"))
        {
            List<string> scriptList = new List<string>();
            scriptList = (List<string>)hash["event_script_list"];
            // The casts expect the value types EventADVPlaying stores, and they throw if the value
            // types differ.
            Data_UnionBattleMenu.eEventStatus eventStatus = (Data_UnionBattleMenu.eEventStatus)hash["event_status"];
            Data_UnionBattleMenuUserData.eEditionType editionType = (Data_UnionBattleMenuUserData.eEditionType)hash["edition_type"];
            uint eventId = DataGetter.GetDicValue<uint>(hash, "id");

            // イベントADV再生.
            if (scriptList.Count != 0)
            {
                // Plays the next script and leaves this screen. Each return from Story re-enters
                // here with a list one shorter. With three scripts, the screen makes three round
                // trips and then reaches the else branch.
                EventADVPlaying(scriptList, eventStatus, eventId, editionType);
                yield break;
            }
            else
            {
                // Runs once all scripts are used up. A forever event reports its finish status and
                // then goes straight to union select without building this screen.
                if (eventStatus == Data_UnionBattleMenu.eEventStatus.STATUS_FOREVER_EVENT)
                {
                    bool isDoneForeverEvent = false;

                    // The coroutine stays suspended until the request's success callback sets the
                    // flag; the bool passed to the callback is not read.
                    EventStatusUpdateAPI(eventId, (int)Data_UnionBattleMenu.eEventStatus.STATUS_FOREVER_EVENT_FINISH, (isDone) => isDoneForeverEvent = true);

                    yield return new WaitUntil(() => isDoneForeverEvent == true);

                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic["mst_event_id"] = eventId;
                    // The union select menu always gets FOREVER_EVENT here, whatever the period
                    // type is.
                    dic["event_type"] = (int)eUnionSelectEventType.FOREVER_EVENT;

                    // The guard is not lowered here, because a new menu replaces this one.
                    ScreenManager.touchGuardEnable = true;

                    // If the screen is already faded out (as when returning from a story), the
                    // menu loads at once; otherwise it loads after a fade-out. The same pattern
                    // appears in other places below.
                    if (ScreenManager.fadeState == ScreenManager.eFadeStatus.FinishFadeOut)
                    {
                        UnitySceneManager.LoadMenu(eMenu.MenuUnionSelect, dic, true);
                    }
                    else
                    {
                        ScreenManager.FadeOut(() =>
                        {
                            UnitySceneManager.LoadMenu(eMenu.MenuUnionSelect, dic, true);
                        });
                    }
                    yield break;
                }
                else if (eventStatus == Data_UnionBattleMenu.eEventStatus.STATUS_THANKS_EVENT)
                {
                    bool isDoneThanksEvent = false;

                    // A thanks event reports its finish status and then falls through to the
                    // normal top-data request below.
                    EventStatusUpdateAPI(eventId, (int)Data_UnionBattleMenu.eEventStatus.STATUS_THANKS_EVENT_FINISH, (isDone) => isDoneThanksEvent = true);

                    yield return new WaitUntil(() => isDoneThanksEvent == true);
                }
            }
        }

        // When cardStatus is present, no top request is made and m_UnionBattleMenuData stays null.
        // The screen only fades in and releases touch.
        if (hash.ContainsKey("cardStatus"))
        {
            ScreenManager.FadeIn(() =>{
                ScreenManager.touchGuardEnable = false;
            });
        }
        else
        {
            Hashtable p = new Hashtable();
            p["userID"] = Global.UserId;
            // The event id sent to the server is the id read from the parameters. Every back data
            // built in this class sets it, so a return from any of those screens refetches the
            // same event.
            p["mstEventSupporterID"] = DataGetter.GetDicValue<uint>(hash, "id");
            Api.Request("eventSupporter/top", p, (result) =>
            {
                // The reply is handled in a coroutine because building the screen waits on
                // resource loads.
                StartCoroutine(GetUnionBattleTopDataSuccess(result));
            }, GetUnionBattleTopDataFaild);
        }
    }

    /// <summary>
    /// イベントステータス更新
    /// </summary>
    /// <param name="eventId">イベントID</param>
    /// <param name="status">イベントステータス</param>
    /// <param name="callback">コールバック</param>
    private void EventStatusUpdateAPI(uint eventId, int status, System.Action<bool> callback = null)
    {
        // Reports a new status for the event. The callback runs only from the request's success
        // handler and always gets true; no failure handler is passed.
        Hashtable p = new Hashtable();
        p["userID"] = Global.UserId;
        p["mstEventSupporterID"] = eventId;
        p["status"] = status;
        Api.Request("eventSupporter/statusUpdate", p, (result) =>
        {
            if(callback != null)
                callback(true);
        });
    }

    /// <summary>
    /// イベントADV再生処理
    /// </summary>
    private void EventADVPlaying(List<string> scriptList, Data_UnionBattleMenu.eEventStatus eventStatus, uint eventId, Data_UnionBattleMenuUserData.eEditionType editionType)
    {
        // An empty list does nothing: no scene load and no fade.
        if (scriptList.Count != 0)
        {
            Dictionary<string, object> data   = new Dictionary<string, object>();

            Dictionary<string, object> backData = new Dictionary<string, object>();

            // Takes the first script and removes it from the same list object. That list is stored
            // in the back data, so the caller's list shrinks too. For example, [a, b] plays a and
            // sends [b] back.
            data["story_name"] = scriptList[0];
            data["type"]       = StoryScene.eStory_Type.OTHER;
            // Returning to this menu makes InitCoroutine find the three keys below and continue
            // with the rest of the list.
            data["back_menu"]  = eMenu.UnionBattleMainMenu;

            scriptList.RemoveAt(0);

            backData["event_script_list"] = scriptList;
            backData["event_status"] = eventStatus;
            backData["edition_type"] = editionType;
            backData["id"] = eventId;
            backData["bgm_play"] = false;
            data["back_data"]  = backData;

            if (ScreenManager.fadeState == ScreenManager.eFadeStatus.FinishFadeOut)
            {
                UnitySceneManager.LoadScene(eScene.Story, data, false);
            }
            else
            {
                ScreenManager.FadeOut(() =>
                {
                    UnitySceneManager.LoadScene(eScene.Story, data, false);
                });
            }
        }
    }

    /// <summary>
    /// OPEDストーリ処理
    /// </summary>
    private void OPAndEDStoryPlay(uint storyId)
    {
        // Asks the server for the event story and its resources. Only the success path goes on, to
        // StoryAPISuccess.
        Hashtable p = new Hashtable();
        p["mstEventStoryID"] = storyId;
        p["masterVersion"] = Global.master_version;

        Api.Request("story/selectEvent", p, (result) =>
        {
            StoryAPISuccess(result);
        });
    }

    /// <summary>
    /// 成功コールバック
    /// </summary>
    /// <param name="result">取得データ</param>
    private void StoryAPISuccess(object result)
    {
        // Wraps the reply to read the clear rewards, the script name and the voice download list.
        DataBase resultData = new DataBase(result);

        List<Data_RewardData> clearReward = resultData.CreateList<Data_RewardData>("rewardDataList");

        string script = resultData.getValue<string>("scriptName");

        Data_DownloadList voiceList = new Data_DownloadList(resultData.getValue<object>("voiceDownloadData"));

        Dictionary<string, object> data = new Dictionary<string, object>();
        data["story_name"] = script;
        data["first_rewards"] = clearReward;
        data["back_menu"] = eMenu.UnionBattleMainMenu;
        data["type"] = StoryScene.eStory_Type.EVENT;
        // The story id comes from the top data. The event id is placed both in the story data and
        // in the back data, so returning refetches this event.
        data["story_id"] = m_UnionBattleMenuData.MstStoryId;
        data["id"] = EventInfoData.MstEventUnionBattleId;

        Dictionary<string, object> backData = new Dictionary<string, object>();
        backData["id"] = EventInfoData.MstEventUnionBattleId;
        backData["bgm_play"] = false;
        data["back_data"] = backData;

        // Before entering Story, checks whether the voice files need updating. If they do, it
        // routes through the download scene, which is given Story and the same data; otherwise it
        // loads Story directly.
        System.Action loadScene = () => {
            VoiceMangeUtil.CheckFilesUpdate(voiceList, (isUpdate) =>
            {
                if (isUpdate)
                {
                    VoiceMangeUtil.MoveDLScene(voiceList, eScene.Story, data);
                }
                else
                {
                    UnitySceneManager.LoadScene(eScene.Story, data, true);
                }
            });
        };

        // Loads at once if already faded out; otherwise loads after fading out.
        if (ScreenManager.fadeState == ScreenManager.eFadeStatus.FinishFadeOut)
        {
            loadScene();
        }
        else
        {
            ScreenManager.FadeOut(() => {
                loadScene();
            });
        }
    }

    /// <summary>
    /// TOPデータ取得成功
    /// </summary>
    /// <param name="result">取得データ</param>
    private IEnumerator GetUnionBattleTopDataSuccess(object result)
    {
        // A null result skips all setup, but the BGM, common UI and fade-in at the end still run.
        if (result != null)
        {
            m_UnionBattleMenuData = new Data_UnionBattleMenu(result);
            if (m_UnionBattleMenuData != null)
            {
                // A non-zero story id plays the opening or ending story before anything else. The
                // screen is built only on a later pass, after Story returns here.
                if (m_UnionBattleMenuData.MstStoryId != 0)
                {
                    OPAndEDStoryPlay(m_UnionBattleMenuData.MstStoryId);
                    yield break;
                }
                // 常設イベントまたは感謝イベントの場合はADV再生
                else if (IsForeverEvent() || IsThanksEvent())
                {
                    // Forever and thanks events play their scripts first. The menu data's own list
                    // is passed in, so EventADVPlaying shortens it by one.
                    if (m_UnionBattleMenuData.EventScriptList.Count != 0)
                    {
                        EventADVPlaying(m_UnionBattleMenuData.EventScriptList, m_UnionBattleMenuData.EventStatus, EventInfoData.MstEventUnionBattleId, EventUserData.EditionType);
                        yield break;
                    }
                }

                // 常設イベント終了時は軍勢選択へ遷移
                if (IsForeverEventFinish())
                {
                    // Same move to union select as the forever-event branch in InitCoroutine,
                    // triggered here by a finished status coming from the server.
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic["mst_event_id"] = EventInfoData.MstEventUnionBattleId;
                    dic["event_type"] = (int)eUnionSelectEventType.FOREVER_EVENT;

                    ScreenManager.touchGuardEnable = true;

                    if (ScreenManager.fadeState == ScreenManager.eFadeStatus.FinishFadeOut)
                    {
                        UnitySceneManager.LoadMenu(eMenu.MenuUnionSelect, dic, true);
                    }
                    else
                    {
                        ScreenManager.FadeOut(() =>
                        {
                            UnitySceneManager.LoadMenu(eMenu.MenuUnionSelect, dic, true);
                        });
                    }
                    yield break;
                }

                m_EventPeriodLbl.text = EventInfoData.EventTime;

                //Reset resource key list
                m_ResourceKeyList = new List<ulong>();

                // The coroutine waits for the key visual. Its key is recorded so OnDestroy can
                // unload it.
                yield return StartCoroutine(ResourceLoad.LoadUnionBattleKeyVisualTexture(EventInfoData.MainImage, (key, resObj, obj) =>
                {
                    m_KeyVisualImg.SetSprite(obj);
                    m_ResourceKeyList.Add(key);
                }));

                // The banner is loaded only while the status is in the running range.
                if (IsEventStart())
                {
                    yield return StartCoroutine(ResourceLoad.LoadBannerTexture(EventInfoData.GachaBannerImg, (key, resObj, obj) =>
                    {
                        m_BannerImg.SetSprite(obj);
                        m_ResourceKeyList.Add(key);
                    }));
                }

                // 軍勢選択状態によってUIの表示を変える
                ChangeUnionSelectedUI();

                // Selected means the server's display type is TOP. Joined is tested separately
                // through SelectUnionId, so a TOP screen with id 0 shows the ranking but skips the
                // personal parts.
                if (IsUnionSelected())
                {
                    // Must run after ChangeUnionSelectedUI, which controls visibility; this sets
                    // the on/off state of those switches.
                    EventPeriodTypeUIChange();

                    if (IsJoinEvent())
                    {
                        m_UnionRankingRewardReceiveBadge.SetActive(EventUnionData.ReceiveRankingRewardFlg);
                        m_RewardListReceiveBadge.SetActive(EventUserData.ReceiveRewardFlg);

                        // The master lookup uses the union id as a string key. If no entry is
                        // found, the crest and union labels keep their previous content.
                        MasterUnionData mstUnionData = MasterBase<MasterUnionData>.Get(EventUnionData.SelectUnionId.ToString());
                        if (mstUnionData != null)
                        {
                            m_CrestImg.SetSprite(Global.GetFamilyCrestSprite(m_CrestAtlas, EventUnionData.SelectUnionId), true);
                            m_CrestImg.color = Global.ArmyColor(EventUnionData.SelectUnionId);
                            m_UserUnionNameLbl.text = string.Format(GlobalText.GetText(GlobalTextID.UNION_BATTLE_TOP_UNION_CONTRIBUTE_FORMAT, "{0}個人貢獻度："), mstUnionData.UnionName);
                            // The union's point total is written into the COMMON_ITEM_COUNT_PT
                            // format.
                            m_UserUnionPointLbl.text = string.Format(GlobalText.GetText(GlobalTextID.COMMON_ITEM_COUNT_PT, string.Empty), EventUnionData.UnionPoint);
                        }

                        // Labels the current half of the event; any other edition type leaves the
                        // label unchanged.
                        switch (EventUserData.EditionType)
                        {
                            case Data_UnionBattleMenuUserData.eEditionType.BEFORE:
                                m_PeriodTypeLbl.text = GlobalText.GetText(GlobalTextID.UNION_BATTLE_TOP_BEFORE_PERIOD, "（前半）");
                                break;
                            case Data_UnionBattleMenuUserData.eEditionType.AFTER:
                                m_PeriodTypeLbl.text = GlobalText.GetText(GlobalTextID.UNION_BATTLE_TOP_AFTER_PERIOD, "（後半）");
                                break;
                        }

                        // Both point labels share the same format, filled with the period's earned
                        // points and the next threshold.
                        m_UserRaningGetPointLbl.text = string.Format(GlobalText.GetText(GlobalTextID.COMMON_ITEM_COUNT_PT, string.Empty), EventUserData.PeriodPoint);
                        m_UserRaningNextPointLbl.text = string.Format(GlobalText.GetText(GlobalTextID.COMMON_ITEM_COUNT_PT, string.Empty), EventUserData.NextRewardPoint);

                        // A next-present value of 0 means there is no next reward, so the template
                        // is hidden and nothing is cloned.
                        if (EventUserData.NextPresentValue != 0)
                        {
                            // The template is activated before cloning so the clone starts active.
                            // The clone keeps its local layout under m_RewardParentTra.
                            m_RewardItemPrefab.gameObject.SetActive(true);
                            RewardItem prefab = Instantiate(m_RewardItemPrefab, m_RewardParentTra, false);
                            // Waits for the reward's name, resource key and sprite, then
                            // initialises the clone from them.
                            yield return Global.GetRewardData((Configuration.eRewardType)EventUserData.NextPresentType, EventUserData.NextPresentValue, (name, ukey, sp) =>
                            {
                                // For card rewards, the clone gets a handler that calls
                                // Global.OnLongThumnailClick with this menu as the return point;
                                // other reward types use the short Init.
                                if (EventUserData.NextPresentType == (int)Configuration.eRewardType.Card)
                                {
                                    MasterCardData mstCard = MasterBase<MasterCardData>.Get(EventUserData.NextPresentValue.ToString());
                                    name = string.IsNullOrEmpty(mstCard.CardNickName) ? mstCard.CardName : string.Format(SUB_CARD_NAME_FORMAT, mstCard.CardNickName, mstCard.CardName);
                                    prefab.Init(sp, (int)EventUserData.NextPresentCount, (Configuration.eRewardType)EventUserData.NextPresentType, EventUserData.NextPresentValue, 0, ((mstCardId, cardUserId) =>
                                    {
                                        Global.OnLongThumnailClick(mstCardId, cardUserId, eMenu.UnionBattleMainMenu);
                                    }), 1);
                                }
                                else
                                {
                                    prefab.Init(sp, (int)EventUserData.NextPresentCount, (Configuration.eRewardType)EventUserData.NextPresentType, EventUserData.NextPresentValue);
                                }
                                // Recorded so OnDestroy unloads the reward sprite.
                                m_ResourceKeyList.Add(ukey);
                            });
                        }
                        else
                        {
                            m_RewardItemPrefab.gameObject.SetActive(false);
                        }
                    }

                    // This runs whether or not the user has joined.
                    if (EventUnionData.RankingDataList.Count == 0)
                    {
                        m_UnionRankingWaitingTextObj.SetActive(true);
                    }
                    else
                    {
                        m_UnionRankingWaitingTextObj.SetActive(false);

                        // 1つでも子供がいたらオブジェクトを削除
                        if (m_UnionRankingItemRootTra.childCount != 0)
                        {
                            // Object.Destroy takes effect at the end of the frame, so childCount
                            // does not shrink while the loop runs and every child is removed.
                            for (int i = 0; i < m_UnionRankingItemRootTra.childCount; ++i)
                            {
                                Object.Destroy(m_UnionRankingItemRootTra.GetChild(i).gameObject);
                            }
                        }

                        // Given the prefab, the row count and the parent, so new rows match
                        // RankingDataList index for index.
                        ItemObjectList<UnionBattleRankingItem> list = new ItemObjectList<UnionBattleRankingItem>(m_UnionRankingItemPrefab, EventUnionData.RankingDataList.Count, m_UnionRankingItemRootTra);
                        for (int i = 0; i < list.Count; ++i)
                        {
                            // A row whose union has no master entry is left without Init.
                            MasterUnionData mstUnionData = MasterBase<MasterUnionData>.Get(EventUnionData.RankingDataList[i].UnionId.ToString());
                            if (mstUnionData != null)
                            {
                                list[i].Init(EventUnionData.RankingDataList[i].Rank, mstUnionData.UnionName, EventUnionData.RankingDataList[i].Point);
                            }
                        }
                    }

                    // Writes the user's rank into the ranking format.
                    m_UserRankingLbl.text = string.Format(GlobalText.GetText(GlobalTextID.UNION_BATTLE_TOP_USER_RANKING_FORMAT, "{0}<size=36>名</size>"), EventUserData.Rank);

                    // 対戦先に同盟が指定されているなら特別な表示をする
                    if (IsEventStart())
                    {
                        // Special state starts the blink. The Start and NotStart states leave it
                        // paused from init.
                        if (EventUserData.IsOtherUnionAtack)
                        {
                            m_EventBattleBtnMultiSwitch.Switch((int)eEventBattleBtnDispType.Special);
                            m_ImgBlink.Resume();
                        }
                        else
                        {
                            m_EventBattleBtnMultiSwitch.Switch((int)eEventBattleBtnDispType.Start);
                        }
                    }
                    else
                    {
                        // Any status outside the running range shows the not-started button.
                        m_EventBattleBtnMultiSwitch.Switch((int)eEventBattleBtnDispType.NotStart);
                    }
                }
                else
                {
                    //未参加のときはイベントルールを表示する
                    uint battleId = EventInfoData.MstEventUnionBattleId;
                    // If the union battle tutorial step is not done, it runs first; the rule popup
                    // opens and the event id is recorded only in its completion callback.
                    if (!TutorialManager.IsSeccondProgress(TutorialManager.eSecondProgress.UnionBattle))
                    {
                        TutorialManager.SeccondTutorialRun(TutorialManager.eSecondProgress.UnionBattle, () =>
                        {
                            PopupManager.ShowPopupEventRule(EventInfoData.RuleImgList);
                            EventRuleInitialDisplayRecorder.SetEventId(ePlayerPrefsKey.UnionBattleEventID, battleId);
                        }, true);
                    }
                    else if (!EventRuleInitialDisplayRecorder.CheckEventId(ePlayerPrefsKey.UnionBattleEventID, battleId) && m_UnionBattleMenuData.UnionBattlePeriodCheck())
                    {
                        // Otherwise the rules show at most once per event id, and only when
                        // UnionBattlePeriodCheck passes. Touch is released first so the popup can
                        // be used before the fade-in ends.
                        ScreenManager.touchGuardEnable = false;
                        PopupManager.ShowPopupEventRule(EventInfoData.RuleImgList);
                        EventRuleInitialDisplayRecorder.SetEventId(ePlayerPrefsKey.UnionBattleEventID, battleId);
                    }
                }

            }
        }

        // Reached on every path that does not leave the screen, including a null result.
        SoundManager.PlayBGM(Configuration.eBGMNo.MainMenu);
        CommonUIInitialize();
        // Touch stays blocked until the fade-in finishes.
        ScreenManager.FadeIn(() => { ScreenManager.touchGuardEnable = false; });
    }

    /// <summary>
    /// 軍勢選択状態のUIを表示する
    /// </summary>
    private void ChangeUnionSelectedUI()
    {
        // One bool drives two mutually exclusive sets: the select and pre-rule buttons before
        // selection, and everything else after it.
        bool isUnionSelected = IsUnionSelected();

        m_UnionSelectBtnObj.SetActive(!isUnionSelected);
        m_BeforeTopEventRuleBtnObj.SetActive(!isUnionSelected);

        // 軍勢選択状態によってUIの表示を変える
        m_EventRuleBtnObj.SetActive(isUnionSelected);
        m_BannerSwitch.gameObject.SetActive(isUnionSelected);
        m_EventStoryBtnSwitch.gameObject.SetActive(isUnionSelected);
        m_EventBattleBtnMultiSwitch.gameObject.SetActive(isUnionSelected);
        m_UnionRankingRootObj.gameObject.SetActive(isUnionSelected);
        // Covers the personal reward area. Its inner content is filled only for joined users.
        m_UserRewardRootObj.gameObject.SetActive(isUnionSelected);
    }

    /// <summary>
    /// TOPデータ取得失敗
    /// </summary>
    private IEnumerator GetUnionBattleTopDataFaild()
    {
        // Only waits one frame; it builds no UI and does not fade in.
        yield return null;
    }

    /// <summary>
    /// イベント開催中か
    /// </summary>
    /// <returns>true : イベント開催中, false : イベント開催中ではない</returns>
    private bool IsEventStart()
    {
        // Checks the raw status value against an inclusive range. 10 and 40 count as running; 9
        // and 41 do not.
        return 10 <= (int)m_UnionBattleMenuData.EventStatus && (int)m_UnionBattleMenuData.EventStatus <= 40;
    }

    /// <summary>
    /// 軍勢選択状態か
    /// </summary>
    /// <returns>true : 軍勢選択状態 flase : 軍勢未選択状態</returns>
    private bool IsUnionSelected()
    {
        // Reads the server's display type, not SelectUnionId.
        return m_UnionBattleMenuData.DispType == Data_UnionBattleMenu.eDispType.TOP;
    }

    /// <summary>
    /// イベントに参加しているかどうか
    /// </summary>
    /// <returns>true : 参加 false : 不参加</returns>
    private bool IsJoinEvent()
    {
        // A SelectUnionId of 0 means no union has been joined.
        return EventUnionData.SelectUnionId != 0;
    }

    /// <summary>常設イベント中かの判定.</summary>
    /// <returns>判定結果.</returns>
    private bool IsForeverEvent()
    {
        return m_UnionBattleMenuData.EventStatus == Data_UnionBattleMenu.eEventStatus.STATUS_FOREVER_EVENT;
    }

    /// <summary>感謝イベント中かの判定.</summary>
    /// <returns>判定結果.</returns>
    private bool IsThanksEvent()
    {
        return m_UnionBattleMenuData.EventStatus == Data_UnionBattleMenu.eEventStatus.STATUS_THANKS_EVENT;
    }

    /// <summary>常設イベント終了かの判定.</summary>
    /// <returns>判定結果.</returns>
    private bool IsForeverEventFinish()
    {
        return m_UnionBattleMenuData.EventStatus == Data_UnionBattleMenu.eEventStatus.STATUS_FOREVER_EVENT_FINISH;
    }

    /// <summary>
    /// 期間内中と期間外中で表示するものが異なるのでそれを変更する
    /// </summary>
    private void EventPeriodTypeUIChange()
    {
        // Join state controls the content switches; only the banner depends on the running period.
        bool isPeriodIn = IsEventStart();
        bool isJoin = IsJoinEvent();

        m_EventStoryBtnSwitch.isOn = isJoin;
        m_UnionRankingRewardBtnSwitch.isOn = isJoin;
        m_RankingBtnSwitch.isOn = isJoin;
        m_RewardListBtnSwitch.isOn = isJoin;
        // 主推軍勢データ
        m_UserUnionDataSwitch.isOn = isJoin;
        m_NextRewardSwitch.isOn = isJoin;

        // The banner object itself is visible only when a union is selected
        // (ChangeUnionSelectedUI).
        m_BannerSwitch.isOn = isPeriodIn;
    }

    /// <summary>
    /// 共通UI初期化
    /// </summary>
    private void CommonUIInitialize()
    {
        //共通UI設定
        CommonUI.ShowTitle(CommonUI.eMenuArea.Battle, GlobalText.GetText(GlobalTextID.UNION_BATTLE_TITLE, "活動"));
        // Sets the shared header for this screen: battle area, button layout A, and the home
        // button.
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
        CommonUI.ShowHome();
    }

    /// <summary>
    /// 軍勢イベント対戦ボタン
    /// </summary>
    public void OnEventBattle()
    {
        // Every button handler starts with the same sound effect.
        SoundManager.PlaySE(2u, false);

        Dictionary<string, object> backMenuData = new Dictionary<string, object>();
        // The id in the back data lets the battle select menu return here and refetch this event.
        backMenuData.Add("id", EventInfoData.MstEventUnionBattleId);

        Dictionary<string, object> data = new Dictionary<string, object>();
        data["type"] = Configuration.eBattleType.Event;
        data["back_menu"] = eMenu.UnionBattleMainMenu;
        data["back_data"] = backMenuData;

        ScreenManager.touchGuardEnable = true;

        // Unlike InitCoroutine, the handlers always fade out without checking the fade state.
        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadMenu(eMenu.MenuStageBattleSelect, data, true);
        });
    }

    /// <summary>
    /// 軍勢選択ボタン
    /// </summary>
    public void OnUnionSelect()
    {
        SoundManager.PlaySE(2u, false);

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["mst_event_id"] = EventInfoData.MstEventUnionBattleId;
        // The event type comes from the server's period type here. The automatic transitions
        // always send FOREVER_EVENT instead.
        dic["event_type"] = (int)m_UnionBattleMenuData.EventPeriodType;

        ScreenManager.touchGuardEnable = true;

        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadMenu(eMenu.MenuUnionSelect, dic, true);
        });
    }

    /// <summary>
    /// 軍勢イベント,章一覧ボタン
    /// </summary>
    public void OnEventStory()
    {
        SoundManager.PlaySE(2u, false);

        Dictionary<string, object> data = new Dictionary<string, object>();
        // Passed as a uint literal, while the union select menu receives int event types.
        data["event_type"] = 4u;
        data["mst_event_id"] = EventInfoData.MstEventUnionBattleId;
        data["back_eventpage"] = true;

        ScreenManager.touchGuardEnable = true;

        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadMenu(eMenu.MenuEventStorySelect, data, true);
        });
    }

    /// <summary>
    /// 軍勢イベント/ポップアップボタン
    /// </summary>
    public void OnEventRule()
    {
        SoundManager.PlaySE(2u, false);
        // Opens the popup over this screen; no fade and no touch guard.
        PopupManager.ShowPopupEventRule(EventInfoData.RuleImgList);
    }

    /// <summary>
    /// 獲得一覧ボタン
    /// </summary>
    public void OnRewardList()
    {
        SoundManager.PlaySE(2u, false);

        Dictionary<string, object> data = new Dictionary<string, object>();
        // The reward list gets only the event id.
        data["id"] = EventInfoData.MstEventUnionBattleId;

        ScreenManager.touchGuardEnable = true;

        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadMenu(eMenu.UnionBattleRewardList, data, true);
        });
    }

    /// <summary>
    /// 軍勢排名獎勵
    /// </summary>
    public void OnUnionRankingReward()
    {
        SoundManager.PlaySE(2u, false);

        Dictionary<string, object> data = new Dictionary<string, object>();
        // The union reward list gets only the event id.
        data["id"] = EventInfoData.MstEventUnionBattleId;

        ScreenManager.touchGuardEnable = true;

        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadMenu(eMenu.UnionBattleUnionRewardList, data, true);
        });
    }

    /// <summary>
    /// ユーザランキングボタン
    /// </summary>
    public void OnUserRanking()
    {
        SoundManager.PlaySE(2u, false);

        Dictionary<string, object> data = new Dictionary<string, object>();
        data["id"] = EventInfoData.MstEventUnionBattleId;
        // The ranking menu is told which ranking type to show, along with the event id.
        data["type"] = MenuRanking.eRankingType.UnionBattle;

        ScreenManager.touchGuardEnable = true;

        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadMenu(eMenu.MenuRanking, data, true);
        });
    }

    /// <summary>
    /// バナーボタン
    /// </summary>
    public void OnBanner()
    {
        SoundManager.PlaySE(2u, false);

        Dictionary<string, object> data = new Dictionary<string, object>();
        // The gacha menu gets the display id from the top data, not the event id.
        data["gachaDisplayId"] = EventInfoData.GachaBannerDisplayId;

        ScreenManager.touchGuardEnable = true;

        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadMenu(eMenu.GachaMenu, data, true);
        });
    }

    /// <summary>
    /// 戻るボタン処理
    /// </summary>
    protected override void OnBack()
    {
        // Base handling runs first, then the fade and the load.
        base.OnBack();

        ScreenManager.touchGuardEnable = true;
        ScreenManager.FadeOut(() =>
        {
            // The menu given in back_menu at init is loaded with no parameters.
            UnitySceneManager.LoadMenu(m_BackMenu, null, true);
        });
    }

    /// <summary> 消滅時.</summary>
    private void OnDestroy()
    {
        // Unloads each key recorded during loading: the key visual, the banner and the next-reward
        // sprite.
        if (m_ResourceKeyList != null)
        {
            for (int i = 0; i < m_ResourceKeyList.Count; i++)
            {
                ResourceLoad.Unload(m_ResourceKeyList[i]);
            }
        }
    }
}
