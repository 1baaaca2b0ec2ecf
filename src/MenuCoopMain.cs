/*
 * Runs the co-op raid event's main screen. Init either only fades in, when the hash carries
 * "cardStatus", or requests "eventRaid/top" for the raid id and parses the reply into m_Data,
 * which every later step reads. APISuccess then either runs the event-raid tutorial or checks for
 * a pending story. DisplayInit fills in the texts, reward item, background, banner and buttons
 * before fading in. StoryCheck may leave for the Story scene instead, passing back_data so that
 * the story can come back here with the same raid id. Resource keys gathered while loading are
 * unloaded in OnDestroy, and OnTouchButton sends each button index to a popup or another menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// コープメインメニュー.
/// </summary>
public class MenuCoopMain : BaseMenu
{
    /// <summary>ボタンの種類.</summary>
    private enum eButton : int
    {
        /// <summary>
        /// These values are the integers that buttons pass to OnTouchButton, so reordering them
        /// changes which button opens which screen; Home has no case there and falls to the default
        /// log.
        /// </summary>
        Rule,           // ルール。
        Story,          // ストーリー。
        Quest,          // クエスト。
        Boss,           // ボス。
        RankingReward,  // ランキング報酬。
        PersonReward,   // 個人報酬。
        PersonRanking,  // ランキング。
        Home,           // Home.
        Banner,         // バナー
        AllReward       // All-player rewards (MenuCoopAllReward, a menu nothing else opens; it reads this menu's data).
    }

    [Header("--活動主要圖像")]
    [SerializeField] private Image m_BG = null;

    [Header("--個人排名類")]
    [SerializeField] private Text m_RankingText = null;
    /// <summary>
    /// Shown or hidden from userPoint.receiveRankingRewardFlg each time DisplayInit runs.
    /// </summary>
    [SerializeField] private GameObject m_RankingRewardIcon = null;

    [Header("--獎勵類")]
    [SerializeField] private Text m_PersonPointText = null;
    [SerializeField] private Text m_PersonNextPointText = null;
    [SerializeField] private Text m_PersonRewardNameText = null;
    [SerializeField] private GameObject m_PersonRewardIcon = null;
    /// <summary>
    /// Parent of the single reward item built by DisplayInit; its old children are destroyed before
    /// a new item is added.
    /// </summary>
    [SerializeField] private Transform m_PersonRewardParent = null;
    [SerializeField] private RewardItem m_RewardPrefab = null;
    
    [Header("--活動時間")]
    [SerializeField] private Text m_EventPeriodText = null;

    [Header("--Banner資訊")]
    [SerializeField] private Image m_BannerImage = null;

    [Header("--頭目按鈕")]
    [SerializeField] private GameObject m_BossButton = null;

    [Header("--任務按鈕")]
    [SerializeField] private Button m_QuestButton = null;
    [Header("--任務按鈕")]
    [SerializeField] private Sprite[] m_QuestButtonSprites = { };

    [Header("--劇情按鈕")]
    [SerializeField] private Button m_StoryButton = null;
    [Header("--劇情按鈕")]
    [SerializeField] private Text m_StoryButtonText = null;
    /// <summary>
    /// Index 0 is used when open_event_story_flg is set and index 1 when it is not, so at least two
    /// entries are needed.
    /// </summary>
    [Header("--劇情按鈕")]
    [SerializeField] private Sprite[] m_StoryButtonSprites = { };

    // コープデータ.
    private Data_CoopMenu m_Data;

    // リソースキー.
    private List<ulong> m_uKey = new List<ulong>();

    //_ポイントキー
    private const string POINT_KEY_24 = "coop_point_24";
    /// <summary>
    /// POINT_KEY_36 is looked up with the fallback format "{0}&lt;size=36&gt;pt&lt;/size&gt;",
    /// while POINT_KEY_24 is looked up with no fallback.
    /// </summary>
    private const string POINT_KEY_36 = "coop_point_36";
    // ランクキー.
    private const string RANK_KEY = "coop_main_ranking_rank";
    // 集計テキスト.
    private const string AGGREGATION_KEY = "coop_ranking_non_user";
    // タイトルキー.
    private const string TITLE_KEY = "coop_title";

    // event募集テキスト.
    private const string ALERT_EVENT_KEY = "coop_alert_event_message";
    // gacha募集テキスト.
    private const string ALERT_GACHA_KEY = "coop_alert_gacha_message";
    // 募集ポップアップ.
    private const string ALERT_POPUP_TITLE_KEY = "common_alert";

    // 「×」.
    private const string CROSS_KEY = "common_symbol_cross";

    // 「サブカード名」.
    private const string SUB_CARD_NAME_FORMAT = "[{0}]\n{1}";
    /// <summary>
    /// 画面が削除される際に開放.
    /// </summary>
    private void OnDestroy()
    {
        // Releases every resource key collected by DisplayInit (reward icon, background, banner),
        // so those assets stay loaded for as long as this menu exists.
        for ( int i = 0; i < m_uKey.Count; i++ )
        {
            ResourceLoad.Unload( m_uKey[i] );
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public override void Init( Dictionary<string, object> hash )
    {
        base.Init( hash );
        // The back key stays locked while loading; it is unlocked after the tutorial ends, or on
        // the normal path when the rule popup was already shown for this event.
        InputManager.BackKeyEventLock( true );
        // With "cardStatus" present, no request is made: the screen only fades in and drops the
        // touch guard, and m_Data is not filled on this path.
        if ( hash.ContainsKey ( "cardStatus" ) )
        {
            ScreenManager.FadeIn(
                () =>
                {
                    ScreenManager.touchGuardEnable = false;
                }
            );
        }
        else
        {
            //APIでコープデータをとってくる.
            Hashtable param = new Hashtable();
            // A missing "id" key sends 0 as the raid id.
            param["mstEventRaidID"] = DataGetter.GetDicValue<int>( hash, "id", 0 );
            // The success callback starts the APISuccess coroutine rather than parsing inline.
            Api.Request(
                "eventRaid/top",
                param,
                ( object result ) => { StartCoroutine( APISuccess( result ) ); }
            );
        }

        // The header layout, title and home button are set at once, before the request returns.
        CommonUI.SetButtonLayout( CommonUI.eButtonLayout.LayoutD );
        CommonUI.ShowTitle( CommonUI.eMenuArea.Battle,
                             GlobalText.GetText ( TITLE_KEY ) );
        CommonUI.ShowHome();
    }

    /// <summary>
    /// APIチューターより成功時の処理.
    /// </summary>
    private IEnumerator APISuccess( object _result )
    {
        // Waits one frame before building the data.
        yield return null;
        // m_Data is the shared state read by StoryCheck, DisplayInit, OnTouchButton and
        // IsEventSession.
        m_Data = new Data_CoopMenu( _result );

        //_コープイベント　スタート時のみ
        if ( m_Data.eventRaidData.eventPeriodType == EventRaidData.eEventPeriodType.Start
            && TutorialManager.IsSeccondProgress( TutorialManager.eSecondProgress.EventRaid ) == false )
        {
            // Tutorial path, taken during the Start period when the EventRaid tutorial is not yet
            // done. The screen is drawn first, then the tutorial runs. Only when it finishes is
            // the back key unlocked and StoryCheck called, with no continuation.
            StartCoroutine ( DisplayInit
                (
                    delegate()
                    { TutorialManager.SeccondTutorialRun( TutorialManager.eSecondProgress.EventRaid,
                                                        delegate ()
                                                        {
                                                            InputManager.BackKeyEventLock( false );
                                                            StoryCheck( null );
                                                        }, true );
                    }
                )
             );
        }
        else
        {
            // The id is captured here so that the rule-popup callback checks and records this
            // raid's id.
            uint eventId = this.m_Data.eventRaidData.mst_event_raid_id;
            // Normal path: StoryCheck runs first. Its callback draws the screen only when there is
            // neither a story id nor a script name; otherwise the scene changes.
            StoryCheck( delegate()
                { StartCoroutine( DisplayInit
                    (
                        delegate()
                        {
                            // The rule popup is handled once per event id. If the stored id
                            // differs, the popup opens (only while EventRaidPeriodCheck passes)
                            // and the id is saved, so later visits to the same event take the else
                            // branch.
                            if ( EventRuleInitialDisplayRecorder.CheckEventId( ePlayerPrefsKey.EventID, eventId ) == false )
                            {
                                if ( this.m_Data.eventRaidData.EventRaidPeriodCheck() )
                                {
                                    PopupManager.ShowPopupEventRule( this.m_Data.eventRaidData.rule_image );
                                }
                                EventRuleInitialDisplayRecorder.SetEventId( ePlayerPrefsKey.EventID, eventId );
                            }
                            else 
                            {
                                InputManager.BackKeyEventLock( false );
                            }
                        }
                    ) );
                }
            );
            
        }
    }


    /// <summary>
    /// ストーリーチェック（ロード時に利用）.
    /// </summary>
    private void StoryCheck( Action _end )
    {
        // A non-zero storyID means an event story is waiting. The story API is called and the
        // scene changes, so _end is never invoked on this branch.
        if ( this.m_Data.userPoint.storyID != 0 )
        {
            Hashtable param = new Hashtable();
            param["mstEventStoryID"] = this.m_Data.userPoint.storyID;
            param["masterVersion"] = Global.master_version;
            // The back key is locked again while the story request is pending.
            InputManager.BackKeyEventLock( true );
            Api.Request( "story/selectEvent",
                param,
                ( object result ) => { StoryAPISuccess( result ); },
                () =>
                {
                    //何かしらのエラーで次のシーンに進めない時などはタッチガードを外して戻れるようにする１回だけ
                    ScreenManager.touchGuardEnable = false;
                    return null;
                }
            );
        }
        else if ( string.IsNullOrEmpty( m_Data.scriptName ) == false )
        {
            // With no story id but a script name, the script plays as an OTHER-type story.
            // back_data carries the raid id under "id", the same key Init reads on return.
            Dictionary<string, object> hash = new Dictionary<string, object>();
            hash["story_name"] = m_Data.scriptName;
            hash["back_menu"]  = eMenu.MenuCoopMain;
            //_戻る時にパラメーターが必要
            Dictionary<string, object> backData = new Dictionary<string, object>();
            backData[ "id" ] = m_Data.eventRaidData.mst_event_raid_id;
            hash[ "back_data" ] = backData;
            hash["type"] = StoryScene.eStory_Type.OTHER;

            // If the fade-out has already finished, the scene loads at once; otherwise the scene
            // load waits for a fade-out, so the scene is never switched on a visible screen.
            if ( ScreenManager.fadeState == ScreenManager.eFadeStatus.FinishFadeOut )
            {
                UnitySceneManager.LoadScene( eScene.Story, hash, false );
            }
            else
            {
                ScreenManager.FadeOut
                (
                    () =>
                    {
                        UnitySceneManager.LoadScene( eScene.Story, hash, false );
                    }
                );
            }
        }
        else
        {
           // The caller's continuation runs only when no story is pending.
           if ( _end != null ) { _end(); }
        }
    }

    /// <summary>
    /// ストーリー情報をとって来た時の処理.
    /// </summary>
    private void StoryAPISuccess( object result )
    {
        // Reads the first-time rewards, the script name and the voice download list from the story
        // reply.
        DataBase apiData = new DataBase( result );

        List<Data_RewardData> rewards = apiData.CreateList<Data_RewardData>( "rewardDataList", null );
        string scriptName = apiData.getValue<string>( "scriptName" );
        Data_DownloadList voiceList = new Data_DownloadList( apiData.getValue<object>( "voiceDownloadData" ) );

        Dictionary<string, object> hash = new Dictionary<string, object>();
        hash["story_name"] = scriptName;
        hash["first_rewards"] = rewards;
        hash["back_menu"]  = eMenu.MenuCoopMain;

        //_戻る時にパラメーターが必要
        Dictionary<string, object> backData = new Dictionary<string, object>();
        backData[ "id" ] = m_Data.eventRaidData.mst_event_raid_id;
        hash[ "back_data" ] = backData;

        // Uses the EVENT type with story_id and id, unlike the OTHER type that StoryCheck uses for
        // script-only stories.
        hash["type"] = StoryScene.eStory_Type.EVENT;
        hash["story_id"] = m_Data.userPoint.storyID;
        hash[ "id" ] = m_Data.eventRaidData.mst_event_raid_id;

        // loadScene checks the voice files first. If an update is needed it goes through the
        // download scene with the same hash; otherwise it loads the Story scene directly.
        Action loadScene = ()=>
            {
                VoiceMangeUtil.CheckFilesUpdate
                (
                    voiceList,
                    ( bool isUpdate ) =>
                    {
                        if (isUpdate == true)
                        {
                            VoiceMangeUtil.MoveDLScene( voiceList, eScene.Story, hash );
                        }
                        else
                        {
                            UnitySceneManager.LoadScene( eScene.Story, hash, true );
                        }
                    }
                );
            };

        // Same fade rule as StoryCheck: load now if the screen has already faded out.
        if ( ScreenManager.fadeState ==  ScreenManager.eFadeStatus.FinishFadeOut )
        {
            loadScene();
        }
        else
        {
            ScreenManager.FadeOut( () => { loadScene(); } );
        }
    }

    /// <summary>
    /// 初期表示.
    /// </summary>
    private IEnumerator DisplayInit( Action _end = null )
    {
        //個人ポイント.
        m_PersonPointText.text
            = string.Format ( GlobalText.GetText ( POINT_KEY_36, "{0}<size=36>pt</size>" ), Util.ThousandsSep ( m_Data.userPoint.point ) );

        // The {0} of this text receives the points still needed for the next reward, formatted by
        // ThousandsSep.
        m_PersonNextPointText.text
            = string.Format( GlobalText.GetText ( POINT_KEY_24 ),
                             Util.ThousandsSep ( m_Data.userPoint.nextRewardNecessaryPoint ) );

        // ランキング順位（集計タイプあり）.
        m_RankingText.text
            = m_Data.userPoint.aggregationFlg
            ? GlobalText.GetText( AGGREGATION_KEY )
            : string.Format
                ( 
                    GlobalText.GetText ( RANK_KEY ),
                    m_Data.userPoint.rank != 0
                    ? Util.ThousandsSep ( m_Data.userPoint.rank )
                    : "- "
                );

        // 活動期間.
        m_EventPeriodText.text = m_Data.eventRaidData.event_time;
        // 個人報酬アイコン.
        m_PersonRewardIcon.SetActive( m_Data.userPoint.receiveUserRewardFlg );
        // ランキング報酬アイコン.
        m_RankingRewardIcon.SetActive( m_Data.userPoint.receiveRankingRewardFlg );
        // コープBOSSボタン.
        m_BossButton.SetActive( m_Data.appearBossFlg );

        //_個人報酬
        if ( m_PersonRewardParent.childCount != 0 )
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // this loop and every child is visited.
            for ( int i = 0; i < m_PersonRewardParent.childCount; ++i )
            {
                Object.Destroy ( m_PersonRewardParent.GetChild ( i ).gameObject );
            }
        }

        // A presentValue of 0 means there is no next reward: the name is cleared and no item is
        // created.
        if( m_Data.userPoint.presentValue == 0 )
        {
            m_PersonRewardNameText.text = string.Empty;
        }
        else
        {
            // The item is created before the reward data loads, and the callback below fills it
            // in.
            RewardItem rewardIteam = Object.Instantiate ( m_RewardPrefab, m_PersonRewardParent );

            // Waits for the reward's name, sprite and resource key; the key is kept so that
            // OnDestroy can unload it.
            yield return Global.GetRewardData
            ( 
                ( Configuration.eRewardType )m_Data.userPoint.presentType,
                m_Data.userPoint.presentValue,
                delegate ( string _name, ulong ukey, Sprite sp )
                {
                    // For cards, the name becomes the card name, prefixed by the nickname when one
                    // exists, e.g. "[Nick]\nName". The item also gets a long-press handler that
                    // opens the card thumbnail view and returns to this menu.
                    if ( m_Data.userPoint.presentType == (int)Configuration.eRewardType.Card )
                    {
                        MasterCardData cardData = MasterCardData.Get ( m_Data.userPoint.presentValue.ToString () );
                        _name 
                            = string.IsNullOrEmpty ( cardData.CardNickName )
                            ? cardData.CardName
                            : string.Format ( SUB_CARD_NAME_FORMAT, cardData.CardNickName, cardData.CardName );

                        rewardIteam.Init
                        ( 
                            sp,
                            0,
                            (Configuration.eRewardType)m_Data.userPoint.presentType,
                            m_Data.userPoint.presentValue,
                            0,
                            delegate ( uint mstCardId, uint cardUserId )
                            {
                                Global.OnLongThumnailClick ( mstCardId,
                                                             cardUserId,
                                                             eMenu.MenuCoopMain );
                            },
                            1 
                        );
                    }
                    else
                    {
                        rewardIteam.Init
                        (
                            sp,
                            0,
                            (Configuration.eRewardType)m_Data.userPoint.presentType,
                            m_Data.userPoint.presentValue
                        );
                    }

                    // The name gains a second line: the cross symbol followed by presentCount
                    // formatted by ThousandsSep.
                    m_PersonRewardNameText.text = _name;
                    m_PersonRewardNameText.text += "\n" + GlobalText.GetText ( CROSS_KEY ) + Util.ThousandsSep ( m_Data.userPoint.presentCount );
                    m_uKey.Add ( ukey );
                }
            );
        }

        //_背景
        yield return StartCoroutine
        (
            ResourceLoad.LoadRaidKeyVisualTexture
            (
                m_Data.eventRaidData.background_image,
                ( ulong uKey, ResourceObj ojb, Sprite sp ) =>
                {
                    // SetNativeSize resizes the image to the loaded sprite's pixel size.
                    m_BG.sprite = sp;
                    m_BG.SetNativeSize();
                    m_uKey.Add( uKey );
                }
            )
        );

        //_バナー画像
        bool isEventSession = IsEventSession();
        // The banner loads only during the Start period; outside it the banner object is hidden
        // and no banner key is added.
        if ( isEventSession == true )
        {
            yield return StartCoroutine
            (
                ResourceLoad.LoadBannerTexture
                (
                    m_Data.eventRaidData.banner_image,
                    ( ulong ukey, ResourceObj obj, Sprite sp ) =>
                    {
                        m_BannerImage.sprite = sp;
                        m_uKey.Add( ukey );
                    }
                )
            );
        }
        m_BannerImage.gameObject.SetActive( isEventSession );

        //_クエストボタン
        m_QuestButton.image.SetSprite( isEventSession ? m_QuestButtonSprites[ 0 ]
                                                      : m_QuestButtonSprites[ 1 ],
                                          false );
        // Outside the event period the quest button shows the second sprite and its Button
        // component is disabled, so taps are ignored.
        m_QuestButton.enabled = isEventSession;

        //_ストーリーボタン
        m_StoryButton.enabled = m_Data.eventRaidData.open_event_story_flg;
        m_StoryButton.image.SetSprite( m_Data.eventRaidData.open_event_story_flg ? m_StoryButtonSprites[ 0 ]
                                                                                   : m_StoryButtonSprites[ 1 ],
                                          false );
        Color col = Color.white;
        // The story label's alpha is 1.0 when stories are open and 0.8 when they are closed.
        col.a = m_Data.eventRaidData.open_event_story_flg ? 1.0f : 0.8f;
        m_StoryButtonText.color = col;

        //_フェードイン
        ScreenManager.FadeIn( ()=>
            {
                // _end runs only after the fade-in completes, so the tutorial or rule popup starts
                // on a visible screen.
                if ( _end != null ) { _end(); }
            }
        );
    }

    /// <summary>
    /// ボタンタッチ.
    /// </summary>
    /// <param name="_num"> タッチされたボタン番号.</param>
    public void OnTouchButton( int _num )
    {
        // Every button plays the same sound effect before it is handled.
        SoundManager.PlaySE ( 2 );

        Dictionary<string, object> hash = new Dictionary<string, object>();

        // _num is cast to eButton; Home and any out-of-range value reach the default case, which
        // only logs.
        switch ( (eButton)_num )
        {
            // ルール.
            case eButton.Rule:
                PopupManager.ShowPopupEventRule( m_Data.eventRaidData.rule_image );
                break;

            // ストーリー.
            case eButton.Story:
                // Opens story selection for this co-op event, with back_eventpage set to true.
                hash["event_type"] = (uint)Configuration.eEventType.Coop;
                hash["mst_event_id"] = m_Data.eventRaidData.mst_event_raid_id;
                hash["back_eventpage"] = true;
                ScreenManager.touchGuardEnable = true;
                ScreenManager.FadeOut
                (
                    () => { UnitySceneManager.LoadMenu( eMenu.MenuEventStorySelect, hash, true ); }
                );
                break;

            // クエスト.
            case eButton.Quest:
                // back_menu and back_data let the battle select screen return here with the raid
                // id under "id", the key Init reads.
                Dictionary<string, object> backData = new Dictionary<string, object> ();
                backData.Add ( "id", m_Data.eventRaidData.mst_event_raid_id );

                hash["type"] = Configuration.eBattleType.Event;
                hash["back_menu"] = eMenu.MenuCoopMain;
                hash["back_data"] = backData;

                
                ScreenManager.touchGuardEnable = true;
                ScreenManager.FadeOut
                ( 
                    () => { UnitySceneManager.LoadMenu( eMenu.MenuStageBattleSelect, hash, true ); }
                );
                break;

            // ボス.
            case eButton.Boss:
                hash["id"] = m_Data.eventRaidData.mst_event_raid_id;
                // Boss is the only scene change in this switch that does not raise the touch guard
                // before fading out.
                ScreenManager.FadeOut
                ( 
                    () => { UnitySceneManager.LoadMenu( eMenu.MenuCoopRaid, hash ); }
                );
                break;

            // ランキング報酬 .
            case eButton.RankingReward:
                // RankingReward and PersonReward open the same reward menu and differ only in
                // achive_type.
                hash["id"] = m_Data.eventRaidData.mst_event_raid_id;
                hash["achive_type"] = MenuRewardListItem.eAchiveType.Ranking;
                ScreenManager.touchGuardEnable = true;
                ScreenManager.FadeOut
                ( 
                    () => { UnitySceneManager.LoadMenu( eMenu.MenuCoopReward, hash ); }
                );
                break;

            // 個人報酬.
            case eButton.PersonReward:
                hash["id"] = m_Data.eventRaidData.mst_event_raid_id;
                hash["achive_type"] = MenuRewardListItem.eAchiveType.Point;
                ScreenManager.touchGuardEnable = true;
                ScreenManager.FadeOut
                ( 
                    () => { UnitySceneManager.LoadMenu( eMenu.MenuCoopReward, hash ); }
                );
                break;

            // 個人ランキング.
            case eButton.PersonRanking:
                hash["id"] = m_Data.eventRaidData.mst_event_raid_id;
                hash["type"] = MenuRanking.eRankingType.Coop;
                ScreenManager.touchGuardEnable = true;
                ScreenManager.FadeOut
                ( 
                    () => { UnitySceneManager.LoadMenu( eMenu.MenuRanking, hash ); }
                );
                break;

            // バナー.
            case eButton.Banner:
                // Opens the gacha screen for the display id held in the raid data.
                hash["gachaDisplayId"] = m_Data.eventRaidData.mst_gacha_display_id;
                ScreenManager.touchGuardEnable = true;
                ScreenManager.FadeOut
                ( 
                    () => { UnitySceneManager.LoadMenu( eMenu.GachaMenu, hash, true ); }
                );
                break;

            // 全体報酬.
            case eButton.AllReward:
                // Passes the whole m_Data object instead of the raid id.
                hash["data"] = m_Data;
                ScreenManager.touchGuardEnable = true;
                ScreenManager.FadeOut
                ( 
                    () => { UnitySceneManager.LoadMenu( eMenu.MenuCoopAllReward, hash, true ); }
                );
                break;

            default:
               SBDebugManager.LogError ( "ID指定外" );
                break;
        }
    }

    /// <summary>
    /// Coop（イベント）が期間かどうか判定.
    /// </summary>
    private bool IsEventSession()
    {
        // Only the Start period counts as in session. It controls the banner and the quest button,
        // and together with tutorial progress it decides whether APISuccess runs the tutorial.
        return m_Data.eventRaidData.eventPeriodType == EventRaidData.eEventPeriodType.Start;
    }

    /// <summary>
    /// 戻る.
    /// </summary>
    protected override void OnBack()
    {
        // Goes back to the main menu behind a raised touch guard and a fade-out.
        base.OnBack();
        ScreenManager.touchGuardEnable = true;
        ScreenManager.FadeOut
        ( 
            () =>
            {
                UnitySceneManager.LoadMenu( eMenu.MainMenu, null, true );
            }
        );
    }

}
