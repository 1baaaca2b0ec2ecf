/*
 * Runs a first-play tutorial as a singleton state machine keyed by a six-digit progress code, and
 * shows one-time hint popups for later features. Scenes and menus call TutorialProcessRun, often
 * passing button GameObjects or a fade flag, and TutorialProcess dispatches on the stored code to
 * a step method. A typical step shows a text popup, highlights a button with a particle effect and
 * a high-sorting Canvas, and swaps the button's click handler so that a tap advances the code
 * through SetFirstProgress. SetFirstProgress fires analytics on each change and reports codes
 * ending in 01, plus End, to the server. For those codes the local value changes only when the
 * server answers; every other code is stored at once. Steps usually store the next code before
 * loading the next scene, so the call from the new scene lands on the following step.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System;
using Facebook.Unity;
using com.adjust.sdk;

/// <summary>
/// Gets Instance and isInstance from SingletonMonoBehaviour. Most static entry points check
/// isInstance first, so when Init creates no manager they return a default value instead of acting.
/// </summary>
public class TutorialManager : SingletonMonoBehaviour<TutorialManager>
{
    /// <summary>
    /// Passed as "file_name" to the movie menu that OPMovie opens.
    /// </summary>
    private static readonly string OP_MOVIE_NAME = "op.usm";
    /// <summary>
    /// Used as the Canvas sortingOrder in SetObjectTouch, with overrideSorting on, so a highlighted
    /// button is drawn and hit-tested above canvases that have a lower order.
    /// </summary>
    private static readonly int TOUCH_OBJ_DEPTH = 190; //最前面に持ってくるためにデカくしてみた

    /// <summary>
    /// Prefab that ButtonEmphasis clones as a child of each highlighted button. Only one clone
    /// exists at a time, tracked in m_EmphasisButton.
    /// </summary>
    [Header("--強調按鈕的特效")]
    [SerializeField]
    private GameObject m_ButtonAnimParticle;
    /// <summary>
    /// Instantiated by DateDLMenu each time the download menu is rebuilt.
    /// </summary>
    [Header("--DL畫面prefab")]
    [SerializeField]
    private DownloadMenu m_DownloadMenuPrefab = null;

    /// <summary>
    /// Plain storage behind SelectUnionID. Nothing else in this class reads or writes it.
    /// </summary>
    private uint    m_SelectUnionID;
    /// <summary>
    /// Stored as a raw int and cast to eFirstProgress for dispatch, so a code with no enum member
    /// reaches the default branch of TutorialProcess. SetFirstProgress raises it on the server path
    /// and assigns it directly on the local path.
    /// </summary>
    private int     m_eFirstProgress;               // チュートリアル進行度
    /// <summary>
    /// Indexed by eSecondProgress. A true entry means that hint was shown and the server
    /// acknowledged it in SetSeccondProgress.
    /// </summary>
    private bool[]  m_eSeccondProgress;             // チュートリアル説明表示内容
    /// <summary>
    /// Once true, both beginner-mission entry points return early. Only BeginnerMissionEndTutorial
    /// sets it, apart from the Init value.
    /// </summary>
    private bool    m_BeginnerMission;              // 初心者ミッション説明済み
    /// <summary>
    /// One flag per eBattleProgress member; the array has exactly two slots. BattleStartOK replaces
    /// it with a fresh array, so each battle hint can appear once per tutorial battle.
    /// </summary>
    private bool[]  m_eBattleProgress = new bool[2];// バトルチュートリアル用

    /// <summary>
    /// The live effect clone. ButtonEmphasis destroys the previous one before it makes a new one,
    /// and several steps destroy it after a tap.
    /// </summary>
    private GameObject m_EmphasisButton;             // 強調ボタン
    /// <summary>
    /// The object last passed to CommonButtonSet. Later steps call DestroyObjectTouch on it to take
    /// away the touch Canvas they added.
    /// </summary>
    private GameObject m_EmphasisButtonOriginal;     // 強調ボタン元

    // DL画面関連
    private bool            m_IsBackDLEnd;     // DLが終了した
    /// <summary>
    /// m_IsBackDLEnd turns true from the DownloadMenu end callback, and DLEndWait polls it.
    /// m_DLMenu lives from DateDLMenu until DLEndWait destroys it and sets it back to null.
    /// </summary>
    private DownloadMenu    m_DLMenu;     // DLメニュー

    // ヘッダー用
    private int m_KeyNum = 0;
    /// <summary>
    /// Cached header values that HeaderUpdate pushes to CommonUI. They are refreshed from the
    /// "stone" and "userItemDataList" fields of userHeader and mainStoryList responses.
    /// </summary>
    private int m_StoneNum = 0;
    /// <summary>
    /// These start at 20/20 and change only when a userHeader response supplies user_max_bp and
    /// user_bp.
    /// </summary>
    private int maxbp = 20;
    private int nowbp = 20;

    /// <summary>
    /// BeginnerMissionTutorial passes MISSION_PROGRESS - 1 (98) to SetSeccondProgress, which sends
    /// tutorialNo 99. The success branch there compares against this same 99, so that call never
    /// writes into the hint array or runs its callback.
    /// </summary>
    private static readonly int MISSION_PROGRESS = 99;
    /// <summary>
    /// Used as the text key prefix for the beginner-mission popup, giving keys such as
    /// "beginner_mission_Title" and "beginner_mission_1".
    /// </summary>
    private static readonly string MISSION_PROGRESS_NAME = "beginner_mission";

    //*******************************************************
    // チュートリアル用バトル進行度
    //*******************************************************
    public enum eBattleProgress
    {
        /// <summary>
        /// The member name is the text key prefix in TutorialBattleDesc, and the value is the index
        /// into m_eBattleProgress, which has only two slots.
        /// </summary>
        AreaReward = 0,     // レアリティリワード
        Recovery,           // 回復アイテム

    }

    //*******************************************************
    // チュートリアル進行度
    //*******************************************************
    public enum eFirstProgress
    {
        /// <summary>
        /// Each value is sent to the server as the tutorial progress, and each member name is the
        /// key prefix of the popup text for that step. Renumbering a member changes what is stored;
        /// renaming it changes which text is loaded. Codes ending in 01 are reported to the server,
        /// while the others are kept only on the client.
        /// </summary>
        PrologueADV      = 101001, //プロローグ-ADV
        PrologueADVEnd   = 101002, //プロローグ-ADV修了
        OPMovie          = 102001, //オープニングムービー
        OPMovieEnd       = 102002, //オープニンググムービー修了
        DateDL           = 103001, //DL
        DLEnd            = 103002, //チュートリアル説明[DL完了]
        UnionSelectStart = 201001, //チュートリアル説明[アライアンス選択]
        UnionSelectDesc  = 201002, //チュートリアル説明[アライアンス選択]
        UnionSelect      = 201003, //アライアンス選択

        GachaResult      = 202001, //ガチャ演出
        GachaResultMenu  = 202002, //ガチャ画面

        Story_0_1_Start  = 203001, //STORY 0-1 開始
        Story_0_1_Run    = 203002, //STORY 0-1 再生
        Story_0_1_End    = 204001, //STORY 0-1 終了

        DateDL2          = 205001, //DL
        DLEnd2           = 205002, //チュートリアル説明[DL完了]

        SkinshipMenuStart       = 301001,   //軍団員面談開始
        SkinshipMenuStartDesc   = 301002,   //軍団員面談説明
        SkinshipCardSelectStart = 302001,   //軍団員面談カード選択開始
        SkinshipCardSelect      = 302002,   //軍団員面談カード選択
        SkinshipCardSelectOK    = 302003,   //軍団員面談カード選択OK
        SkinshipCardMap         = 302004,   //軍団員面談カードマップ
        SkinshipItemTransfer    = 302005,   //軍団員面談魔法石ボタン
        SkinshipItemTransferBef_1 = 302006, //軍団員面談魔法石変換説明-1
        SkinshipItemTransferAft_4 = 302013, //軍団員面談魔法石変換説明-8
        SkinshipItemTransferEnd   = 302014, //軍団員面談魔法石ボタン後
        SkinshipADVStart = 303001,          //軍団員面談ADV開始
        SkinshipADVRun   = 303002,          //軍団員面談ADV実行
        SkinshipADVEnd   = 304001,          //軍団員面談ADV終了
        SkinshipResult   = 305001,          //軍団員面談結果
        SkinshipResultMapDesc = 305002,     //軍団員面談結果
        BattleTypeSelect = 402001,          //バトル選択
        BattleTypeSelectDesc = 402002,      //バトル選択説明
        BattleStageSelect =    403001,      //キャンペーン選択
        BattleStageSelectDesc= 403002,      //キャンペーン選択
        BattleStageSelectOK =  403003,      //キャンペーン確認後
        BattleSupportSelect=   403004,      //サポート編成
        BattleStartWait =      403005,      //バトル開始前
        BattleStartOK     =    403006,      //バトル開始前修了
        BattleStart =          404001,      //バトル開始
        BattleRun =            404002,      //バトル実行
        BattleEnd =            405001,      //バトル終了
        BattleResultLevelUp =  405002,      //バトル結果[レベルアップ]
        BattleResultMission =  405003,      //バトル結果[デイリーミッション]
        BattleResultEnd =      405004,      //バトル結果[終了]
        StoryTypeSelect  =     502001,      //ストーリー選択
        StoryTypeSelectDesc =  502002,      //ストーリー選択説明
        StoryArmySelect =      503001,      //軍選択
        StoryArmySelectDesc =  503002,      //軍選択説明
        StoryChapterSelectDesc=503003,      //章選択説明
        StoryChapterSelect =   503004,      //章選択
        StoryChapterOpen  =    503005,      //章選択後
        StoryChapterUnlock =   503006,      //章解放演出前
        StoryChapterUnlockAft= 503007,      //章解放演出後

        CreditStart        =   601001,      //エピローグ（クレジット表示）開始
        CreditDesc         =   601002,      //エピローグ説明（10秒後にオプション可能になる）
        CreditOptionBtActive = 601003,      //エピローグ　オプションボタンアクティブ
        CreditMenuDesc     =   601004,      //エピローグオプション説明
        CreditEnd          =   601005,      //エピローグ終了

        ReviewMenuStart     =  701001,      //レビュー開始
        ReviewMenuDesc      =  701002,      //レビュー説明(ゲーム開始）

        End                 =  999999,      //チュートリアル終了
    }

    //*******************************************************
    // 二回目以降のチュートリアル
    //*******************************************************
    public enum eSecondProgress
    {
        /// <summary>
        /// Each value is an index into m_eSeccondProgress and is sent to the server as tutorialNo =
        /// value + 1; for example, BattlePvP (4) is sent as 5. The member name is the popup text
        /// key, and Max is the length of a locally created flag array.
        /// </summary>
        SkinshipAwaking = 0, //ワザマエ魔法インポート

        SkinshipSeparation = 1,//魔法復元
        BattleLoss = 2,     //バトル敗戦
        BattleSpecialQuest = 3,//特殊クエスト
        BattlePvP = 4,      //対人戦
        StoryCorrelation = 5,//ストーリー相関図
        GachaArmy = 6,      //ガチャ_アライアンス部
        EditUnit = 7,       //部隊編成
        EventRaid = 8,      //イベント_レイド
        Friend = 9,         //フレンド
        UnionBattle = 10,   //アライアンスバトル
        RaidLoser = 11,     //レイド＿復刻を含めた開催中以外

        Max,
    }

    //*******************************************************
    // 強調ボタンタイプ(サイズ)
    //*******************************************************
    private enum eButtonType
    { 
        /// <summary>
        /// ButtonEmphasis maps these sizes to effect scales of 1, 1.5 and 2.
        /// </summary>
        Small,  // 小さい
        Middle, // 中くらい
        Big,    // 大きい
    }




    //--------------
    // TouchGuard
    //--------------
    // タップイベント表示状態
    private bool TutorialTouchGuard
    {
        // Write-only property that forwards to the global ScreenManager flag, so the guard stays
        // in place across scene loads until it is cleared.
        set { ScreenManager.tutorialTouchGuardEnable = value; }
    }

    /// <summary>
    /// Runs at most once: OnTouchTouchGuard invokes it and then clears it.
    /// </summary>
    private Action m_GuardTouchAction = null;

    //--------------
    // ゲッターセッター
    //--------------
    // 選ばれたアライアンスのアライアンスIDを取る
    public uint SelectUnionID
    {
        get { return m_SelectUnionID; }
        set { m_SelectUnionID = value; }
    }

    /*
     *  @brief オブジェクト初期化
     */
    private void Awake()
    {
        // isInstance is read before base.Awake so the object is pinned with DontDestroyOnLoad only
        // when this Awake is the one that made an instance exist. The pin matters because nearly
        // every step loads a new scene while the progress must carry over.
        var prevInstance = isInstance;
        // 継承元
        base.Awake();
        if (!prevInstance && isInstance)
        {
            DontDestroyOnLoad(this);
        }   
    }

    /*
     *  @brief 初期化(インスタンス)
     *  @param[in] _first  最初のチュートリアル
     *  @param[in] _seccond　更新のチュートリアル
     *  @param[in] _beginnweMisson　ビギナーミッションを説明したか
     */
    public static void Init(int _first, bool[] _seccond, bool _beginnweMisson)
    {
        // A null hint array counts as "all hints seen". Any false entry marks later hints as still
        // pending.
        var seccondTutorial = true;
        if (_seccond != null)
        {
            for (var i = 0; i < _seccond.Length; i++)
            {
                if (_seccond[i] == false)
                {
                    seccondTutorial = false;
                }
            }
        }

        // The manager is created unless the first tutorial is finished and every hint is seen. For
        // example, _first = 999999 with an all-true array creates nothing, so isInstance stays
        // false and the static queries return their defaults.
        if (_first != (int)TutorialManager.eFirstProgress.End || !seccondTutorial)
        {
            // Instantiating an active object runs its Awake at once, so Instance can be used on
            // the next line.
            Instantiate(Resources.Load("MenuPrefabs/TutorialManager"));
            Instance.InitSetProgress(_first, _seccond, _beginnweMisson);
        }
    }


    /*
     *  @brief 初期化
     */
    public void InitSetProgress(int _first, bool[] _seccond, bool _beginnweMisson)
    {
        m_eFirstProgress    = _first;   // チュートリアル進行度
        m_eSeccondProgress  = _seccond; // 説明
        m_BeginnerMission   = _beginnweMisson;

        // With no hint data from the server, every hint starts unseen: a new array of
        // eSecondProgress.Max (12) false entries.
        if(m_eSeccondProgress == null)
        {
            // 説明初期化
            m_eSeccondProgress = new bool[(int)eSecondProgress.Max];
        }

    }

    //*******************************************
    // SECTION：チュートリアル進行
    //*******************************************

    // シーン呼び出し用関数
    public static void TutorialProcessRun()
    {
        // A null argument reaches TutorialProcess as an object[] that is null, which steps test
        // with IsNullOrEmpty or a null check.
        TutorialProcessRun(null);
    }
    public static void TutorialProcessRun(params object[] _objects)
    {
        if (isInstance)
        {
            // Does nothing when no manager exists, so scenes can call this unconditionally.
            Instance.TutorialProcess(_objects);
        }
    }

    // 引数なし版
    public void TutorialProcess()
    {
        TutorialProcess(null);
    }

    // チュートリアル進行処理
    public void TutorialProcess(params object[] _objects)
    {
        // Dispatches on the current code only. A step that must move on stores the next code
        // itself and either calls TutorialProcessRun again or waits for the next scene to call it.
        switch((eFirstProgress)m_eFirstProgress)
        {
            // Both prologue codes and OPMovie route to OPMovie; which branch runs there depends
            // only on the first object passed in.
            case eFirstProgress.PrologueADV:
                // ------
                // ********* プロローグ　　
                // ------
                OPMovie(_objects);

                break;
            case eFirstProgress.PrologueADVEnd:
                // ------
                // ********* プロローグ終了
                // ------
                OPMovie(_objects);
                break;

            case eFirstProgress.OPMovie:
                // ------
                // ********* オープニングムービー
                // ------
                OPMovie(_objects);

                break;
            case eFirstProgress.OPMovieEnd:
                // ------
                // ********* オープニングムービー終了
                // ------
                OPMovieEnd();
                break;

            // _objects[0], if present, must parse as a bool. True shows the download popup again;
            // false or absent waits on the download menu.
            case eFirstProgress.DateDL:

                // ------
                // ********* DL
                // ------
                DateDL1(_objects);
                 
                break;
            case eFirstProgress.UnionSelectStart:
                // ------
                // ********* チュートリアル説明[アライアンス]
                // ------
                UnionSelectStart();

                break;
            // 103002 is stored locally by DLEndWait, which then calls TutorialProcessRun so this
            // case runs right away.
            case eFirstProgress.DLEnd:
                // ------
                // ********* DL完了
                // ------
                DLEnd1();
                break;
            case eFirstProgress.UnionSelect:
                // ------
                // ********* アライアンス選択
                // ------
                UnionSelect(_objects);

                break;
            case eFirstProgress.UnionSelectDesc:
                // ------
                // ********* アライアンス選択
                // ------
                UnionSelectDesc();

                break;
            case eFirstProgress.GachaResult:

                // ------
                // ********* ガチャ演出
                // ------
                GachaResult(_objects);
                break;
            case eFirstProgress.GachaResultMenu:

                // ------
                // ********* ガチャ画面→ストーリー説明へ
                // ------
                GachaResultMenu(_objects);
                break;
            case eFirstProgress.Story_0_1_Start:

                // ------
                // ********* STORY0-1開始
                // ------
                Story_0_1_Start();
                break;
            case eFirstProgress.Story_0_1_Run:

                // ------
                // ********* STORY0-1実行
                // ------
                Story_0_1_Run();
                break;
            case eFirstProgress.Story_0_1_End:

                // ------
                // ********* STORY0-1終了
                // ------
                Story_0_1_End();
                break;
            case eFirstProgress.DateDL2:

                // ------
                // ********* DL
                // ------
                DateDL2(_objects);

                break;
            case eFirstProgress.DLEnd2:
                // ------
                // ********* DL完了
                // ------
                DLEnd2();
                break;
            case eFirstProgress.SkinshipMenuStart:
                // ------
                // ********* 軍団員面談カード選択
                // ------
                SkinshipMenuStart();

                break;
            case eFirstProgress.SkinshipMenuStartDesc:
                // ------
                // ********* 軍団員面談カード選択
                // ------
                SkinshipMenuStartDesc(_objects);
                break;
            case eFirstProgress.SkinshipCardSelectStart:
                // ------
                // ********* 軍団員面談カード選択
                // ------
                SkinshipCardSelectStart();
                break;
            case eFirstProgress.SkinshipCardSelect:
                // ------
                // ********* 軍団員面談カード選択
                // ------
                SkinshipCardSelect(_objects);

                break;
            case eFirstProgress.SkinshipCardSelectOK:

                // ------
                // ********* 軍団員面談カード選択
                // ------
                SkinshipCardSelectOK();
                break;
            // The step methods from here on index _objects without checks, so the calling scene
            // must pass the objects each step expects.
            case eFirstProgress.SkinshipCardMap:
                // ------
                // ********* カードの詳細説明(左にある五角形をを長押しする)
                // ------
                SkinshipCardMap(_objects);
                break;
            case eFirstProgress.SkinshipItemTransfer:
                // ------
                // ********* 魔法石ボタン説明
                // ------
                SkinshipItemTransfer(_objects);
                break;
            case eFirstProgress.SkinshipItemTransferBef_1:
                // ------
                // ********* 魔法石ボタン説明
                // ------
                SkinshipItemTransferBef(_objects);
                break;
            case eFirstProgress.SkinshipItemTransferAft_4:
                // ------
                // ********* 秘伝書を押すと魔法石になる説明
                // ------
                SkinshipItemTransferAft(_objects);

                break;
            case eFirstProgress.SkinshipItemTransferEnd:

                // ------
                // ********* 残りの進度を0で更新する
                // ------
                SkinshipItemTransferEnd(_objects);
                break;
            case eFirstProgress.SkinshipADVStart:
                // ------
                // ********* ADV開始
                // ------
                SkinshipADVStart();

                break;
            case eFirstProgress.SkinshipADVRun: 

                // ------
                // ********* ADV実行
                // ------
                SkinshipADVRun();
                break;
            case eFirstProgress.SkinshipADVEnd:  

                // ------
                // ********* ADV終了
                // ------
                SkinshipADVEnd();

                break;
            case eFirstProgress.SkinshipResult:
                // ------
                // ********* 軍団員面談結果画面
                // ------
                SkinshipResult();
                break;
            case eFirstProgress.SkinshipResultMapDesc:
                // ------
                // ********* 軍団員面談結果説明
                // ------
                SkinshipResultMapDesc();

                break;
            case eFirstProgress.BattleTypeSelect:
                // ------
                // ********* バトル選択
                // ------
                BattleTypeSelect(_objects);

                break;
            case eFirstProgress.BattleTypeSelectDesc:
                // ------
                // ********* バトル選択説明
                // ------
                BattleTypeSelectDesc(_objects);
                break;
            case eFirstProgress.BattleStageSelect:

                // ------
                // ********* バトルステージ選択
                // ------
                BattleStageSelect();

                break;
            case eFirstProgress.BattleStageSelectDesc:

                // ------
                // ********* バトルステージ選択画面
                // ------
                BattleStageSelectDesc(_objects);

                break;
            case eFirstProgress.BattleStageSelectOK:

                // ------
                // ********* バトルステージ決定
                // ------
                BattleStageSelectOK(_objects);

                break;
            case eFirstProgress.BattleSupportSelect:

                // ------
                // ********* サポート編成
                // ------
                BattleSupportSelect(_objects);

                break;
            case eFirstProgress.BattleStartWait:

                // ------
                // ********* バトル開始前
                // ------
                BattleStartWait(_objects);

                break;
            case eFirstProgress.BattleStartOK:
                // ------
                // ********* バトル開始前
                // ------
                BattleStartOK();
                break;
            case eFirstProgress.BattleStart:
                // ------
                // ********* バトル開始
                // ------
                BattleStart();

                break;
            case eFirstProgress.BattleRun:
                // ------
                // ********* バトル実行
                // ------
                BattleRun();

                break;
            case eFirstProgress.BattleEnd:
                // ------
                // ********* バトル終了
                // ------
                BattleEnd();
                break;

            case eFirstProgress.BattleResultLevelUp:
                // ------
                // ********* バトル結果レベルアップ
                // ------
                BattleResultLevelUp();

                break;

            case eFirstProgress.BattleResultMission:
                // ------
                // ********* バトル結果デイリーミッション
                // ------
                BattleResultMission();
                break;

            case eFirstProgress.BattleResultEnd:
                // ------
                // ********* バトル結果終了
                // ------
                BattleResultEnd();
                break;

            case eFirstProgress.StoryTypeSelect:
                // ------
                // ********* ストーリー選択
                // ------
                StoryTypeSelect(_objects);

                break;

            case eFirstProgress.StoryTypeSelectDesc:
                // ------
                // ********* ストーリー選択説明
                // ------
                StoryTypeSelectDesc(_objects);
                break;
            case eFirstProgress.StoryArmySelect:
                // ------
                // ********* 軍選択
                // ------
                StoryArmySelect();
                break;
            case eFirstProgress.StoryArmySelectDesc:
                // ------
                // ********* 軍選択説明
                // ------
                StoryArmySelectDesc(_objects);

                break;
            case eFirstProgress.StoryChapterSelectDesc:
                StoryChapterSelectDesc(_objects);
                break;
            case eFirstProgress.StoryChapterSelect:
                StoryChapterSelect(_objects);
                break;
            case eFirstProgress.StoryChapterOpen:
                StoryChapterOpen(_objects);
                break;
            case eFirstProgress.StoryChapterUnlock:
                StoryChapterUnlock();
                break;
            case eFirstProgress.StoryChapterUnlockAft:
                StoryChapterUnlockAft();
                break;
            case eFirstProgress.CreditStart:
                CreditStart();
                break;
            case eFirstProgress.CreditDesc:
                CreditDesc(_objects);
                break;
            case eFirstProgress.CreditOptionBtActive:
                CreditOptionBtActive(_objects);
                break;
            case eFirstProgress.CreditMenuDesc:
                CreditMenuDesc(_objects);
                break;
            case eFirstProgress.CreditEnd:
                CreditEnd();
                break;
            case eFirstProgress.ReviewMenuStart:
                ReviewMenuStart();
                break;
            case eFirstProgress.ReviewMenuDesc:
                ReviewMenuDesc();
                break;
            // The finished state is a deliberate no-op, so late calls from scenes are ignored.
            case eFirstProgress.End:
                break;
            default:
                // Reached by any stored int with no matching enum member.
                SBDebugManager.LogError("不正なチュートリアル進行度:" + m_eFirstProgress);
                break;
        }
    }
    //----------------------------------------------------------------------------      
    // SECTION：説明系
    //----------------------------------------------------------------------------   
    /*
     *  @brief ポップアップ表示
     */
    private void ShowPopupDescription(System.Action callback = null)
    {
        // The current code's enum name is the text key. When the code is UnionSelect, for example,
        // the title is "UnionSelect_Title" and the body is "UnionSelect_1", "UnionSelect_2", and
        // so on. Callers that store the next code before calling this therefore show the next
        // step's text.
        string strProgress = ((eFirstProgress)m_eFirstProgress).ToString();
        PopupManager.ShowDescription(GetFirstTitle(strProgress), callback, GetFirstText(strProgress));
    }
    private void ShowPopupDescription(string _prog, System.Action callback = null)
    {
        // Same as above, but takes the key prefix explicitly. Hint popups and the beginner-mission
        // popup use this overload.
        string strProgress = _prog;
        PopupManager.ShowDescription(GetFirstTitle(strProgress), callback, GetFirstText(strProgress));
    }

    // タッチガードの表示
    public void ShowTouchGuard()
    {
        TutorialTouchGuard = true;
    }

    // タッチガードオフ（デバック用
    public void HideTouchGuard()
    {
        TutorialTouchGuard = false;
    }


    //----------------------------------------------------------------------------      
    // SECTION：共通ボタン制御
    //----------------------------------------------------------------------------   
    /*
     *  @brief 共通ボタンの強調セット
     */
    private void CommonButtonSet(object _obj, Transform _parent = null, eButtonType _type = eButtonType.Small)
    {
        // _obj must be a GameObject. Any other value becomes null here and fails in ButtonEmphasis
        // when it reads _obj.transform.
        GameObject emphasisTarget = _obj as GameObject;

        // お知らせ用に元になるボタンを保存しておく
        m_EmphasisButtonOriginal = emphasisTarget;
        
        //① _objの中に、ボタンを強調するパーティクルを追加
        ButtonEmphasis(emphasisTarget, _parent, _type);

        //② _obj をタッチ出来るように、デプスを弄ったりする
        SetObjectTouch(emphasisTarget);
    }
    
    /*
     *  @brief ボタンを強調
     */
    private void ButtonEmphasis(GameObject _obj, Transform _parent, eButtonType _type)
    {
        // 既に親子関係で強調ボタンがついていたら削除
        if (null != m_EmphasisButton)
        {
            // Only one highlight effect is kept, so highlighting a new button removes the effect
            // from the previous one.
            Destroy(m_EmphasisButton);
        }

        // 強調エフェクトを掛ける対象のオブジェクトの子に配置させる
        m_EmphasisButton = Instantiate(m_ButtonAnimParticle, _obj.transform, true);

        // The clone is parented with worldPositionStays true, so it keeps its world transform.
        // Resetting the local scale and position here centres it on the target at unit scale
        // before EffectGroup applies the size.
        m_EmphasisButton.transform.localScale = Vector3.one;
        m_EmphasisButton.transform.localPosition = Vector3.zero;

        // エフェクトグループ取得
        EffectGroup effectGroup = m_EmphasisButton.AddComponent<EffectGroup>();
        // Small, Middle and Big become effect scales of 1, 1.5 and 2. No other values exist, so
        // the default branch leaves the size untouched.
        switch (_type)
        {
            case eButtonType.Small:
                effectGroup.SetSize(1f);
                break;
            case eButtonType.Middle:
                effectGroup.SetSize(1.5f);
                break;
            case eButtonType.Big:
                effectGroup.SetSize(2f);
                break;
            default:
                break;
        }

        // The effect plays only after the size is set.
        effectGroup.Play(true);
    }

    /*
     *  @brief オブジェクトを触れるようにデプスを最前面に
     */
    public void SetObjectTouch(GameObject _obj)
    {
        // キャンバス追加(追加済みなら取得
        var canvas = _obj.GetComponent<Canvas>();
        // Reuses an existing Canvas, so an object that already had one keeps it with its order
        // overridden.
        if (canvas == null)
        {
            canvas = _obj.AddComponent<Canvas>();
        }
        // タッチ判定追加
        _obj.AddComponent<GraphicRaycaster>();
        // デプス変更
        canvas.overrideSorting = true;
        // A GraphicRaycaster is needed because a nested Canvas with overrideSorting receives
        // pointer events only through its own raycaster. The high order lets the button be tapped
        // while the rest of the screen sits under the touch guard.
        canvas.sortingOrder = TOUCH_OBJ_DEPTH;
        
    }
    
    /*
     *  @brief オブジェクトを触れない状態にする
     */
    private void DestroyObjectTouch(object _obj)
    {
        // Null or non-GameObject arguments are ignored. Steps can therefore pass
        // m_EmphasisButtonOriginal before anything was highlighted.
        if(_obj == null)
        {
            return;
        }

        var obj = _obj as GameObject;

        // A failed cast also lands here, for example when a caller passes a component instead of
        // its GameObject.
        if (obj == null)
        {
            return;
        }

        var graphicRayTask = obj.GetComponent<GraphicRaycaster>();
        // Removing both components undoes SetObjectTouch. Destroy takes effect at the end of the
        // frame, so the button stays touchable until then.
        if (graphicRayTask)
        {
            Destroy(obj.GetComponent<GraphicRaycaster>());
        }

        var canvas = obj.GetComponent<Canvas>();
        if (canvas)
        {
            Destroy(obj.GetComponent<Canvas>());
        }
    }

    /*
     *  @brief 対象をタッチしたとき
     */
    private IEnumerator SetClickEvent(object _obj, System.Action _clickEvent)
    {
        
        // Any MenuButtonContents and Button are removed so that the button's normal behaviour
        // cannot run alongside the tutorial action.
        GameObject obj = _obj as GameObject;

        if (null != obj.GetComponent<MenuButtonContents>())
        {
            Destroy(obj.GetComponent<MenuButtonContents>());
        }
        if(null != obj.GetComponent<Button>())
        {
            Destroy(obj.GetComponent<Button>());
        }
        // Destroy is deferred to the end of the frame, so the coroutine waits one frame. Otherwise
        // the new Button would be added while the old one still existed.
        yield return null;

        // The button that results has exactly one listener, the tutorial action, so tapping it
        // advances the tutorial rather than opening the usual screen.
        Button button = obj.AddComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => {
            _clickEvent();
        });
    }

    private string GetFirstTitle(string _title)
    {
        // The title key is the prefix plus "_Title".
        return GlobalText.GetText(_title + "_Title");
    }

    private string[] GetFirstText(string _message)
    {
        // Collects body pages "<key>_1", "<key>_2", and so on until GlobalText returns null or
        // empty. A key with no "_1" entry gives an empty array.
        List<string> returnList = new List<string>();

        string firstText = _message + "_";
        int i = 1;
        while (true)
        {
            string next = GlobalText.GetText(firstText + i);
            if (string.IsNullOrEmpty(next))
            {
                break;
            }
            returnList.Add(next);
            i++;
        }

        return returnList.ToArray();
    }

    public static string GetTutorialPathCombine(string file)
    {
        // Gives "Tutorial" joined to file with the platform path separator.
        return System.IO.Path.Combine("Tutorial", file);
    }

    public bool IsBattleCheck(eBattleProgress _prog)
    {
        // _prog must be a member of eBattleProgress, since the array has only two slots.
        return m_eBattleProgress[(int)_prog];
    }

    /*
     *  @brief バトル説明表示
     */
    public void TutorialBattleDesc(eBattleProgress _prog)
    {
        // Each battle hint shows only while its flag is false. The flag is set before the popup
        // opens, so a second call made while the popup is open does nothing.
        if(!m_eBattleProgress[(int)_prog])
        {
            m_eBattleProgress[(int)_prog] = true;

            ShowTouchGuard();
            string strBattleProgress = _prog.ToString();
            // The touch guard blocks other input until the popup closes, and HideTouchGuard runs
            // as its close callback.
            PopupManager.ShowDescription(GetFirstTitle(strBattleProgress), new System.Action(HideTouchGuard), GetFirstText(strBattleProgress));
        }
    }

    //-------------------------------------------
    // SECTION : 二回目以降のチュートリアル
    //------------------------------------------

    /*
     *  @brief 二回目以降のチュートリアル
     *  $param _prog：　進行度
     *  $param callback：　説明の後に実行する処理
     *  $param isBackKeyLock：　チュートリアル中にバックキーを押せないように制御する
     */
    public static bool SeccondTutorialRun(eSecondProgress _prog, System.Action _callback = null, bool isBackKeyLock = false)
    {
        // Hints never show while no manager exists or while the first tutorial is still running,
        // and the caller gets false in both cases.
        if (!isInstance || IsFirstTutorial)
            return false;
        return Instance.SeccondRun(_prog, _callback, isBackKeyLock);
    }

    /*
     *  @brief 二回目以降のチュートリアル
     *  $param _prog：　進行度
     *  $param callback：　説明の後に実行する処理
     *  $param isBackKeyLock：　チュートリアル中にバックキーを押せないように制御する
     */
    private bool SeccondRun(eSecondProgress _prog, System.Action _callback, bool isBackKeyLock)
    {
        // もし、進行度が0だった場合
        if (m_eSeccondProgress[(int)_prog] == false)
        {
            // タッチガードを出す
            ShowTouchGuard();

            // The popup uses the hint's enum name as its text key, for example "BattlePvP_Title".
            ShowPopupDescription(_prog.ToString(), () =>
            {
                // 説明が終わったら、実行するものがある場合は実行して終わる
                if (isBackKeyLock)
                {
                    // The back key is locked only after the popup closes, and only when the caller
                    // asked for the lock.
                    InputManager.BackKeyEventLock(isBackKeyLock);
                }


                // The hint counts as seen only after the server accepts it. The caller's action
                // and the guard removal wait for that success.
                SetSeccondProgress((int)_prog, () =>
                {
                    if (null != _callback)
                    {
                        _callback();
                    }

                    HideTouchGuard();
                });
            });

            // True means a popup was shown now and the caller's action will run later. False means
            // nothing was shown and the caller's action was not run.
            return true;
        }

        return false;
    }

    /*
     *  @brief ヘッダーのアイテム情報セット
     */
    private void HeaderUpdate()
    {
        // Sends the cached counts to the header. Gacha points and the magic quartz value are
        // always shown as 0 here.
        CommonUI.SetStoneNum(m_StoneNum);
        CommonUI.SetKeyNum(m_KeyNum);
        // BP over the cap is shown separately. For example, nowbp 25 with maxbp 20 passes (20, 20,
        // 5, 20); nowbp 12 passes (12, 20, 0, 20).
        CommonUI.SetBP(Mathf.Min(nowbp, maxbp), maxbp, Mathf.Max(nowbp - maxbp, 0), maxbp);
        CommonUI.SetGachaPointNum(0);
        CommonUI.SetMagicQuartz1(0);
    }

    /*
     *  @brief タッチガードタッチイベント
     */
    public void OnTouchTouchGuard()
    {
        // The stored action runs once and is then cleared, so repeated taps on the guard do
        // nothing further.
        if(m_GuardTouchAction != null)
        {
            m_GuardTouchAction();
            m_GuardTouchAction = null;
        }
    }

    /*
     *  @brief ダウンロードの説明を出す
     */
    private void ShowPopupDLDesc(System.Action _callback)
    {
        // Shows the shared download-start popup for a normal download and runs _callback when it
        // finishes.
        PopupManager.PopupDLStart(_callback, DownloadManager.DLType.Normal);
    }

    /*
     *  @brief ダウンロード開始
     */
    private void DateDL(int _type, eMenu _nextMenu, Dictionary<string, object> _nextData, object[] _objects )
    {
        // _objects[0] must print as "True" or "False", because bool.Parse throws on anything else.
        // A null or empty array means no fade.
        bool isFade = false;
        if(!_objects.IsNullOrEmpty())
        {
            isFade = bool.Parse(_objects[0].ToString());
        }

        // 次のシーンに送るパラメータを作る
        if (_nextData == null)
        {
            _nextData = new Dictionary<string, object>();
        }

        // Builds the Download scene parameters. "passHash" carries _nextData, with "open_menu"
        // set, so the download scene knows where to go afterwards.
        Action loadAction = () =>
        {
            Dictionary<string, object> dicData = new Dictionary<string, object>();
            dicData["nextScene"] = eScene.MainMenu;
            dicData["dlType"] = _type;
            dicData["tipsType"] = DownloadMenu.eTipsType.Chara;

            // Written into _nextData inside the action, so it overrides any "open_menu" the caller
            // supplied.
            _nextData["open_menu"] = _nextMenu;

            dicData["passHash"] = _nextData;

            UnitySceneManager.LoadScene(eScene.Download, dicData, true);
        };

        // With the flag set, the scene loads after the fade-out finishes; without it, the scene
        // loads at once.
        if(isFade)
        {
            ScreenManager.FadeOut(loadAction);
        }
        else
        {
            loadAction();
        }
    }

    /*
     *  @brief ダウンロードメニューを作る
     */
    private void DateDLMenu(System.Action initEnd)
    {
        // Reset before each rebuild so DLEndWait waits for this menu's own end callback.
        m_IsBackDLEnd = false;

        // メニュー生成
        m_DLMenu = Instantiate(m_DownloadMenuPrefab);
        UnitySceneManager.SetObjParentRoot(m_DLMenu.gameObject);
        // Starts hidden; DLEndWait shows it only if the download has not ended yet.
        m_DLMenu.Hide();
        // The first callback records the end of the download. The second runs after the menu has
        // initialised, starts the Short2 download and then reports back through initEnd.
        m_DLMenu.Init(() =>
        {
            // 終了時
            m_IsBackDLEnd = true;
        }, () =>
        {
            // 初期化終了
            m_DLMenu.StartDL(DownloadManager.DLType.Short2);
            initEnd();
        }, DownloadMenu.eTipsType.Chara);
    }



    //----------------------------------------------------------------------------      
    // SECTION : OP_MOVIE
    //----------------------------------------------------------------------------   
    /*
     *  @brief OPムービー
     */
    private void OPMovie(params object[] _objects)
    {
        // A true first argument means the app resumed here. It only fades back to an empty main
        // menu and returns without changing the progress.
        if (!_objects.IsNullOrEmpty() && bool.Parse(_objects[0].ToString()))
        {
            // フェードして戻る（一旦DLメニューによせる
            ScreenManager.FadeOut(() =>
            {
                var voiceParams = new System.Collections.Generic.Dictionary<string, object>();
                voiceParams.Add("open_menu", eMenu.MenuEmpty);
                voiceParams.Add("bgm_play", false);
                UnitySceneManager.LoadScene(eScene.MainMenu, voiceParams, false);
            });
            // Returning here leaves the code unchanged, so the next call from the main menu
            // reaches OPMovie again.
            return;
        }

        // ------
        // ムービーを再生する
        // ------
        // 先にシーケンスを進めて、プレイヤーが強制終了しても大体再生扱いにする
        SetFirstProgress(eFirstProgress.OPMovieEnd, null, true);
        
        // The download starts before the movie, while the menu is hidden, so the two overlap; the
        // movie menu opens only after the download menu has initialised.
        DateDLMenu(() =>
        {
            // ムービーシーン呼びだし
            var param = new Dictionary<string, object>();
            param["next_menu"] = eMenu.MenuEmpty;
            param["file_name"] = OP_MOVIE_NAME;

            // After the movie, the flow goes to an empty menu, and the next TutorialProcessRun
            // finds OPMovieEnd stored.
            UnitySceneManager.LoadMenu(eMenu.MenuMovie, param, true);
        });
    }

    /*
     *  @brief オープニングムービーが終了した
     */
    private void OPMovieEnd()
    {
        // DateDL (103001) ends in 01, so it is sent to the server, and the re-dispatch waits for
        // the server's answer.
        SetFirstProgress(eFirstProgress.DateDL, () =>
        {
            // 次に進む
            TutorialProcessRun();
        }, true);
    }

    /*
     *  @brief ダウンロード開始
     */
    private void DateDL1(params object[] _objects)
    {
        // A true flag shows the download popup and reloads the main menu. Otherwise DLEndWait
        // waits on the download menu OPMovie built.
        bool isDL = (!_objects.IsNullOrEmpty() && bool.Parse(_objects[0].ToString()));

        if(isDL)
        {
            // DL再開をするとムービーシーンを作るので、それを無理やり消すためにDLメニューシーンを作る
            PopupManager.PopupDLStart(() => 
            {
            
                ScreenManager.FadeOut(() => 
                {
                    var voiceParams = new System.Collections.Generic.Dictionary<string, object>();
                    voiceParams.Add("open_menu", eMenu.MenuEmpty);
                    voiceParams.Add("bgm_play", false);
                    UnitySceneManager.LoadScene(eScene.MainMenu, voiceParams, false);
                });
        
            }, DownloadManager.DLType.Normal);
        }
        else
        {
            // The coroutine runs on this persistent object, so a scene change does not stop it.
            StartCoroutine(DLEndWait());
        }
    }

    /*
     *  @brief DLMenuが終わるか確認する
     */
    private IEnumerator DLEndWait()
    {
        // The menu is missing if it was already destroyed or never built. It is rebuilt here,
        // which also starts the download again.
        if (m_DLMenu == null)
        {
            // ダウンロードメニューを作る
            var initend = false;
            DateDLMenu(() => initend = true);
            yield return new WaitUntil(() => initend == true);
        }
        // バックキーを押して終わった場合の挙動も用意
        if (!m_IsBackDLEnd)
        {
            // Clears open menus and shows the download menu, but only while the download is still
            // running. If it has already ended, the screen goes straight to the wait below.
            UnitySceneManager.DestroyAllMenu();
            m_DLMenu.Show();
            yield return ScreenManager.FadeIn();
        }

        // Waits for the DownloadMenu end callback, which sets m_IsBackDLEnd.
        yield return new WaitUntil(() => m_IsBackDLEnd);

        // Fades out only if the screen is not already faded, so a second fade-out is never
        // requested.
        if (ScreenManager.fadeState != ScreenManager.eFadeStatus.FinishFadeOut)
        {
            // DLメニューを呼び出した場合はフェードしていないので...
            yield return ScreenManager.FadeOut();
        }

        // 明示的に破棄するイメージで（Destroyはフレーム終了時なので
        Destroy(m_DLMenu.gameObject);
        // Cleared so a later DLEndWait rebuilds the menu instead of using a destroyed one.
        m_DLMenu = null;

        // 残りの進行状況を進める
        SetFirstProgress(eFirstProgress.DLEnd);
        // DLEnd (103002) is stored locally at once, so this dispatch runs DLEnd1 right away.
        TutorialProcessRun();

    }

    /*
     *  @brief ダウンロード終了後
     */
    private void DLEnd1()
    {
        // UnionSelectStart ends in 01, so the next dispatch waits for the server.
        SetFirstProgress(eFirstProgress.UnionSelectStart, () =>
        {
            TutorialProcessRun();
        });
    }

    //----------------------------------------------------------------------------      
    // SECTION : 最初のアライアンス
    //----------------------------------------------------------------------------   
    /*
     *  @brief 最初のアライアンス選択
     */
    private void UnionSelectStart()
    {
        // メニュー表示
        SetFirstProgress(eFirstProgress.UnionSelectDesc);
        // UnionSelectDesc is stored first, so the union-select menu's own TutorialProcessRun call
        // reaches UnionSelectDesc.
        System.Action action = () => {
            Dictionary<string, object> dicData = new Dictionary<string, object>();
            dicData["open_menu"] = eMenu.MenuUnionSelect;
            dicData["type"] = (int)MenuUnionSelect.eSelectType.FirstSelect;
            dicData["bgm_play"] = false;
            UnitySceneManager.LoadScene(eScene.MainMenu, dicData, true);
        };

        // Loads at once if the screen is already faded out; otherwise it fades out first.
        if(ScreenManager.fadeState == ScreenManager.eFadeStatus.FinishFadeOut)
        {
            action();
        }
        else
        {
            ScreenManager.FadeOut(()=> 
            {
                action();
            });
        }
    }

    /*
     *  @brief 最初のアライアンス選択
     */
    private void UnionSelectDesc()
    {
        // The code moves to UnionSelect before the popup, so ShowPopupDescription in
        // MasterReadWait shows the UnionSelect text, and the union menu's next call goes to
        // UnionSelect.
        SetFirstProgress(eFirstProgress.UnionSelect);
        // 3つ以上の説明があるので読み込んでおく
        StartCoroutine(MasterReadWait());
    }

    private IEnumerator MasterReadWait()
    {
        // The loading indicator count is raised while the union master data loads and lowered once
        // it is ready, polling every frame.
        ScreenManager.LoadingAddCount();
        while (!MasterBase<MasterUnionData>.IsReadComplete()) { yield return null; }
        ScreenManager.LoadingSubCount();
        // Shows the popup only after the master data is ready.
        ShowPopupDescription();
    }

    /*
     *  @brief 最初のアライアンス選択
     */
    private void UnionSelect(object[] _obj)
    {
        // _obj[0] is the chosen union id as text. It must exist in the union master data, because
        // its UnionName is read without a null check.
        var unionId = _obj[0].ToString();
        PopupManager.ShowPopupUnionSelect(MasterBase<MasterUnionData>.Get(unionId).UnionName, GlobalText.GetText(GlobalTextID.POP_TUTORIAL_UINONSELECT_MESSAGE), () =>
        {
            // 次進行度をセット
            SetFirstProgress(eFirstProgress.GachaResult, () => 
            {
                // The union id is passed on so that GachaResult can send it. GachaResult is stored
                // locally (reqest false), so this dispatch runs at once.
                TutorialProcessRun(new object[] { unionId });
            }, false);
        }, 0);
    }

    //----------------------------------------------------------------------------      
    // SECTION : ガチャ演出
    //----------------------------------------------------------------------------   
    /*
     *  @brief ガチャ進行
     */
    private void GachaResult(object[] _obj)
    {
        // GachaResultMenu is stored before the request, so the gacha result screen's
        // TutorialProcessRun call lands on GachaResultMenu.
        SetFirstProgress(eFirstProgress.GachaResultMenu);
        HeaderUpdate();
        // 保存予定のアライアンス
        string strSelect = (null != _obj ? _obj[0].ToString() : "0");
        // A null argument or text that cannot be parsed sends union 0. int.TryParse writes 0 on
        // failure.
        int select = 0;
        int.TryParse(strSelect, out select);

        // API
        System.Collections.Hashtable paramTable = new System.Collections.Hashtable();
        paramTable["mstUnionID"] = select;

        //ガチャ情報を受け取る
        Api.Request("tutorial/gachaExec", paramTable, (object result) =>
        {
            // 遡ってデータを保存
            Data_GachaResultList resultList = new Data_GachaResultList(result);

            // 値を辞書にする
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // The parsed gacha result is handed to the gacha animation menu under
            // "gachaResultList".
            dic["gachaResultList"] = resultList;

            // 遷移(演出
            ScreenManager.FadeOut(() =>
            {
                HideTouchGuard();
                // The guard is removed just before the animation menu loads, so the player can
                // interact with it.
                UnitySceneManager.LoadMenu(eMenu.GachaResultAnimation, dic, true);
            });
        }, () => null);
    }

    //----------------------------------------------------------------------------      
    // SECTION : ガチャ画面説明
    //----------------------------------------------------------------------------   
    /*
     *  @brief ガチャ画面で説明
     */
    private void GachaResultMenu(object[] _obj)
    {
        // ボタンにエフェクトを貼り付ける
        CommonButtonSet(_obj[0], null, eButtonType.Small);

        // タッチガードを掛ける
        ShowTouchGuard();

        // _obj[0] is the button on the gacha result screen. Its normal handler is replaced, so
        // tapping it plays sound effect 2, shows the GachaResultMenu text and then stores
        // Story_0_1_Start.
        StartCoroutine(SetClickEvent(_obj[0], () =>
        {
            SoundManager.PlaySE(2u, false);


            // OKを押したら説明
            ShowPopupDescription(() =>
        {
                // 次進行度をセット
                SetFirstProgress(eFirstProgress.Story_0_1_Start, () =>
            {
                // Story_0_1_Start is stored locally (reqest false), so this dispatch runs at once.
                TutorialProcessRun();
                }, false);
            });
        }));
    }

    //----------------------------------------------------------------------------      
    // SECTION : STORY0-1
    //----------------------------------------------------------------------------   
    /*
     *  @brief ストーリー0-1の開始
     */
    private void Story_0_1_Start()
    {
        // SCENEを0-1に送る
        ScreenManager.FadeOut(() =>
        {
            // API
            System.Collections.Hashtable paramTable = new System.Collections.Hashtable();
            // The server picks the story from the client's master data version.
            paramTable["masterVersion"] = Global.master_version;
            Api.Request("tutorial/selectMainStory", paramTable, (object result) =>
            {
                // Story_0_1_Run is stored when the response arrives, so the story scene's
                // TutorialProcessRun call reaches Story_0_1_Run.
                SetFirstProgress(eFirstProgress.Story_0_1_Run, null, true);
                DataBase dataBase = new DataBase(result);
                Dictionary<string, object> paramDic = new Dictionary<string, object>();
                paramDic.Add("story_name", dataBase.getValue<string>("scriptName"));
                paramDic.Add("back_menu", eMenu.MenuEmpty);
                paramDic.Add("first_rewards", dataBase.CreateList<Data_RewardData>("rewardDataList"));
                paramDic.Add("type", StoryScene.eStory_Type.MAIN);
                paramDic.Add("story_id", dataBase.getValue<uint>("chapter_id"));
                paramDic.Add("id", dataBase.getValue<uint>("mst_union_id"));

                var back_param = new Dictionary<string, object>();
                back_param.Add("bgm_play", false);
                paramDic.Add("back_data", back_param);

                // The guard comes off before the story scene loads, whichever of the two paths
                // below is taken.
                HideTouchGuard();
                // ボイスファイルの更新判定
                Data_DownloadList voiceList = new Data_DownloadList(dataBase.getValue<System.Object>("voiceDownloadData"));
                // If the voice files for the story need an update, the flow goes through the
                // download scene with the same story parameters; otherwise it loads the story
                // scene directly.
                VoiceMangeUtil.CheckFilesUpdate(voiceList, (bool isUpdate) =>
                    {
                        if (isUpdate)
                        {
                            VoiceMangeUtil.MoveDLScene(voiceList, eScene.Story, paramDic);
                        }
                        else
                        {
                            UnitySceneManager.LoadScene(eScene.Story, paramDic, true);
                        }
                    });
            }, () => null);
        });
    }

    /*
     *  @brief ストーリー0-1実行
     */
    private void Story_0_1_Run()
    {
        // 先に進めて置く
        SetFirstProgress(eFirstProgress.Story_0_1_End);
    }

    /*
     *  @brief ストーリー0-1の終了
     */
    private void Story_0_1_End()
    {
        // 先に進めて置く
        SetFirstProgress(eFirstProgress.DateDL2, () =>
        {
            // DateDL2 ends in 01, so the dispatch runs only after the server accepts it.
            // Story_0_1_Run reaches this step by storing Story_0_1_End (204001), which is also
            // sent to the server.
            TutorialProcessRun();
        });
    }

    //----------------------------------------------------------------------------      
    // SECTION : DL説明
    //----------------------------------------------------------------------------   
    /*
     *  @brief ダウンロード開始
     */
    private void DateDL2(object[] _obj)
    {
        // 先に進度を進める
        SetFirstProgress(eFirstProgress.DLEnd2);

        // DLEnd2 is stored before the download scene loads. The Short3 download then returns to
        // MainMenu, whose TutorialProcessRun call reaches DLEnd2.
        DateDL((int)DownloadManager.DLType.Short3, eMenu.MainMenu, null, _obj);
    }

    /*
     *  @brief ダウンロード終了後
     */
    private void DLEnd2()
    {
        // SkinshipMenuStart (301001) is sent to the server, and the next line stores 301002
        // locally at once. The server callback raises the local value only when it is higher, so
        // the stored code stays at SkinshipMenuStartDesc.
        SetFirstProgress(eFirstProgress.SkinshipMenuStart);
        SetFirstProgress(eFirstProgress.SkinshipMenuStartDesc);
    }
    //----------------------------------------------------------------------------      
    // SECTION : スキンシップ説明
    //----------------------------------------------------------------------------   
    /*
     *  @brief スキンシップチュートリアル開始
     */
    private void SkinshipMenuStart()
    {
        // Fades out, stores the next code and reloads the main menu, whose TutorialProcessRun call
        // then reaches SkinshipMenuStartDesc.
        ScreenManager.FadeOut(() =>
        {
            SetFirstProgress(eFirstProgress.SkinshipMenuStartDesc);

            Dictionary<string, object> dicData = new Dictionary<string, object>();
            dicData["open_menu"] = eMenu.MainMenu;
            UnitySceneManager.LoadScene(eScene.MainMenu, dicData, false);
        });
    }

    /*
     *  @brief スキンシップ開始
     */
    private void SkinshipMenuStartDesc(object[] _obj)
    {
        // The popup, the highlight and the guard are all applied in this call, so the highlight is
        // already in place while the popup is open.
        ShowPopupDescription();
        // ボタンにエフェクトを貼り付ける
        CommonButtonSet(_obj[0], null, eButtonType.Middle);

        // タッチガードを掛ける
        ShowTouchGuard();

        // Tapping the highlighted button removes its touch Canvas and then reports
        // SkinshipCardSelectStart. The dispatch runs after the server answers.
        StartCoroutine(SetClickEvent(_obj[0], () =>
        {
            SoundManager.PlaySE(2u, false);

            // 古い説明消す
            DestroyObjectTouch(m_EmphasisButtonOriginal);

            // 先に次の説明を進行
            SetFirstProgress(eFirstProgress.SkinshipCardSelectStart, () =>
            {
                TutorialProcessRun();
            }, true);
        }));
        
    }
    /*
     *  @brief スキンシップカード選択開始
     */
    private void SkinshipCardSelectStart()
    {
        // ヘッダーアイテムの更新
        HeaderUpdate();

        // 古い説明消す
        DestroyObjectTouch(m_EmphasisButtonOriginal);

        // 説明を進行して置く
        SetFirstProgress(eFirstProgress.SkinshipCardSelect, null, true);

        // The card select screen opens in skinship mode. Its TutorialProcessRun call reaches
        // SkinshipCardSelect, which is stored locally just above.
        Dictionary<string, object> hash = new Dictionary<string, object>();
        hash["open_menu"] = eMenu.CardSelectBase;
        hash["type"] = CardSelectBase.eType.SkinShip;
        // Loads without a fade-in flag after fading out, as the other main-menu steps do.
        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadScene(eScene.MainMenu, hash, false);
        });
    }
    /*
     *  @brief スキンシップカード選択
     */
    private void SkinshipCardSelect(object[] _obj)
    {
        // The guard stays on for the whole card sequence. SkinshipItemTransferBef is the first
        // step that removes it.
        ShowTouchGuard();

        // The card is highlighted only after the popup closes, and the code moves to
        // SkinshipCardSelectOK at the same moment. The card screen's next call then removes the
        // highlight.
        ShowPopupDescription(() =>
        {
            // 先に進度を進めて置く
            SetFirstProgress(eFirstProgress.SkinshipCardSelectOK);

            // ボタンを強調
            CommonButtonSet(_obj[0], null, eButtonType.Big);
        });
    }

    /*
     *  @brief スキンシップカード選択をした
     */
    private void SkinshipCardSelectOK()
    {
        // 古い説明消す
        DestroyObjectTouch(m_EmphasisButtonOriginal);

        // 先に進度を進めて置く
        SetFirstProgress(eFirstProgress.SkinshipCardMap);
    }

    /*
     *  @brief カードの詳細説明
     */
    private void SkinshipCardMap(object[] _obj)
    {
        // After the popup, the code moves to SkinshipItemTransfer and _obj[0] is highlighted at
        // Middle size.
        ShowPopupDescription(() =>
        {
            // 先に進度を進めて置く
            SetFirstProgress(eFirstProgress.SkinshipItemTransfer);

            // ボタンを強調
            CommonButtonSet(_obj[0], null, eButtonType.Middle);
        });
    }

    /*
     *  @brief パフォーマンスアイコンの説明
     */
    private void SkinshipItemTransfer(object[] _obj)
    {
        // After the popup, the code moves to SkinshipItemTransferBef_1 and _obj[0] is highlighted
        // at Big size, ready for the press handled in SkinshipItemTransferBef.
        ShowPopupDescription(() =>
        {
            // 先に進度を進めて置く
            SetFirstProgress(eFirstProgress.SkinshipItemTransferBef_1);

            // ボタンを強調
            CommonButtonSet(_obj[0], null, eButtonType.Big);
        });
    }

    /*
     *  @brief 魔法石変換説明前
     */
    private void SkinshipItemTransferBef(object[] _obj)
    {
        // タッチガードを切る
        HideTouchGuard();

        // 先に進度を進めて置く
        SetFirstProgress(eFirstProgress.SkinshipItemTransferAft_4);

        // ボタンが押されたので消す
        Destroy(m_EmphasisButton.gameObject);
        // Expects _obj[0] to be the pressed button and _obj[1] a GameObject with a Button, which
        // is disabled. m_EmphasisButton must still exist, because the line above reads its
        // gameObject.
        DestroyObjectTouch(_obj[0]);
        (_obj[1] as GameObject).GetComponent<Button>().enabled = false;
    }

    /*
     *  @brief 魔法石変換説明
     */
    private void SkinshipItemTransferAft(object[] _obj)
    {
        // _obj[0] is a count as text, compared against Global.MagicQuartz1Count. _obj[1] and
        // _obj[2] are the buttons handled by the two branches.
        int setHave = int.Parse(_obj[0].ToString());

        // タッチガードを掛ける
        ShowTouchGuard();

        // Reaching or passing the required count moves on to SkinshipItemTransferEnd and
        // highlights _obj[2]. With a count of 3 and a required count of 5, for example, the else
        // branch runs instead.
        if (setHave >= Global.MagicQuartz1Count)
        {
            // 先に進度を進めて置く
            DestroyObjectTouch(_obj[1]);

            // ボタン説明
            SetFirstProgress(eFirstProgress.SkinshipItemTransferEnd);
            CommonButtonSet(_obj[2], null, eButtonType.Middle);
        }
        else
        {
            // Falls back to SkinshipItemTransferBef_1, so the next press repeats the previous
            // step.
            SetFirstProgress(eFirstProgress.SkinshipItemTransferBef_1);
            //テクスト表示
            PopupManager.ShowMessage(GlobalText.GetText(GlobalTextID.SKINSHIPITEMTRANSFER_EFFOR_TITLE), GlobalText.GetText(GlobalTextID.SKINSHIPITEMTRANSFER_EFFOR), (end) => {
                // ウインドウ表示
                end();
                {
                    // The message's close callback runs end() first, then highlights _obj[1] again
                    // and plays sound effect 2.
                    CommonButtonSet(_obj[1], null, eButtonType.Big);
                }
                SoundManager.PlaySE(2u, false);
            });
        }
    }
    /*
     *  @brief 魔法石変換説明終了
     */
    private void SkinshipItemTransferEnd(object[] _obj)
    {
        // OKを押したので破棄
        DestroyObjectTouch(_obj[0]);
        // Passing the m_EmphasisButton GameObject itself removes the whole effect clone.
        Destroy(m_EmphasisButton);

        // 残りの進行状況を降りる
        SetFirstProgress(eFirstProgress.SkinshipADVStart, () => 
        {
            // SkinshipADVStart (303001) is sent to the server. Only after it is accepted is
            // SkinshipADVRun stored and the guard removed.
            SetFirstProgress(eFirstProgress.SkinshipADVRun, null, true);
            HideTouchGuard();
        });

        // 魔法石の値を変更しておく
        Global.SetSkinshipStone();
        // These two lines run at once, without waiting for the server answer above.
        Global.CommonUIHeaderMagicQuartzUpdate();
    }

    /*
     *  @brief ADV開始
     */
    private void SkinshipADVStart()
    {
        // SkinshipADVRun is stored locally before the request, so the story scene's call reaches
        // SkinshipADVRun.
        SetFirstProgress(eFirstProgress.SkinshipADVRun);

        // スキンシップを実行する
        SkinshipReqest((Data_SkinShipResult resultData, Data_CardParam cardData) =>
        {
            // The result and card data are handed to SkinShipCardStatusMenu before the story
            // loads, so the card status menu set as "back_menu" can show them afterwards.
            SkinShipCardStatusMenu.SetSkinShipResultData(true, cardData, resultData);

            // スキンシップシーンを呼びだす
            Dictionary<string, object> hash = new Dictionary<string, object>();
            hash.Add("story_name", resultData.ScenarioScriptId);
            hash.Add("type", StoryScene.eStory_Type.SKINSHIP);
            hash.Add("back_menu", eMenu.SkinShipCardStatus);
            // The scenario to play comes from the server result's ScenarioScriptId.
            ScreenManager.FadeOut(() =>
            {
                UnitySceneManager.LoadScene(eScene.Story, hash, true);
            });
        });
    }

    /*
     *  @brief スキンシップAPI実行
     */
    private void SkinshipReqest(Action<Data_SkinShipResult, Data_CardParam> callback)
    {
        // API
        System.Collections.Hashtable paramTable = new System.Collections.Hashtable();
        // Every field is sent as 0; the tutorial endpoint returns the result on its own.
        paramTable["userCardID"] = 0;
        paramTable["mstCardID"] = 0;
        paramTable["skinshipPoint1"] = 0;
        paramTable["skinshipPoint2"] = 0;
        paramTable["skinshipPoint3"] = 0;
        paramTable["skinshipPoint4"] = 0;

        Api.Request("tutorial/skinshipProcess", paramTable, (object result) =>
        {
            Data_SkinShipResult resultData = new Data_SkinShipResult(result);
            // Looks up the master card by the id in the result. If the lookup fails, a fixed
            // master card id is used instead, so cardData always has base stats.
            MasterCardData card = MasterBase<MasterCardData>.Get(resultData.CardParamData.MstCardId.ToString());

            if (card == null)
            {
                card = MasterBase<MasterCardData>.Get("1011001");
            }

            // The card parameters are built from the master card's base Hp, Atk, Def and Spd, with
            // 1 as the first argument.
            Data_CardParam cardData = new Data_CardParam(1, card.Hp, card.Atk, card.Def, card.Spd);

            callback(resultData, cardData);

            // The header refreshes after the callback runs.
            HeaderUpdate();
        }, () => null, true);
    }


    /*
     *  @brief ADV実行
     */
    private void SkinshipADVRun()
    {
        // SkinshipResult (305001) is sent to the server, and SkinshipResultMapDesc is stored once
        // the server accepts it.
        HeaderUpdate();
        SetFirstProgress(eFirstProgress.SkinshipResult, () => {
            //先に次の案内を実行する
            SetFirstProgress(eFirstProgress.SkinshipResultMapDesc);
        }, true);
    }

    /*
     *  @brief ADV終了
     */
    private void SkinshipADVEnd()
    {
        // 先に進行度を上げておく
        SetFirstProgress(eFirstProgress.SkinshipResult);

        // 次のシンカに移動
        TutorialProcessRun();
    }
    /*
     *  @brief スキンシップ結果
     */
    private void SkinshipResult()
    {
        // Sends the skinship request again, then stores SkinshipResultMapDesc and reopens the card
        // status menu with the new result.
        SkinshipReqest((Data_SkinShipResult resultData, Data_CardParam cardData) =>
        {
            // 先に次の案内を実行する
            SetFirstProgress(eFirstProgress.SkinshipResultMapDesc);

            // カードの成長処理
            SkinShipCardStatusMenu.SetSkinShipResultData(true, cardData, resultData);



            //カードグロース画面に戻る
            Dictionary<string, object> hash = new Dictionary<string, object>();
            hash["open_menu"] = eMenu.SkinShipCardStatus;

            // Loads the main menu with the card status menu open; that menu's call reaches
            // SkinshipResultMapDesc.
            ScreenManager.FadeOut(() => { UnitySceneManager.LoadScene(eScene.MainMenu, hash, true); });
        });
    }

    /*
     *  @brief スキンシップ結果案内
     */
    private void SkinshipResultMapDesc()
    {
        // The guard stays on until BattleTypeSelect's menu is set up.
        ShowTouchGuard();
        // After the popup closes, BattleTypeSelect (402001) is sent to the server. Only after it
        // is accepted does the screen fade to an empty menu, whose call reaches BattleTypeSelect.
        ShowPopupDescription(() =>
        {
            // バトル最初の進行度を進めて置く(staminaチュートリアルの始まり)
            SetFirstProgress(eFirstProgress.BattleTypeSelect, () =>
            {
                ScreenManager.FadeOut(() =>
                {
                    // No parameters are passed, so the next scene starts the battle steps with the
                    // freshly stored code.
                    UnitySceneManager.LoadMenu(eMenu.MenuEmpty, null, true);
                });
            }, true);
        });
    }

    //----------------------------------------------------------------------------      
    // SECTION : バトルチュートリアル
    //----------------------------------------------------------------------------   
    /*
     *  @brief バトル選択
     */
    private void BattleTypeSelect(object[] obj)
    {
        // The guard is set here and, in the steps shown, comes off only in
        // BattleResultLevelUpCoro, after the battle.
        ShowTouchGuard();
        HeaderUpdate();
        
        // Stores BattleTypeSelectDesc and opens the battle selection menu, which calls back into
        // BattleTypeSelectDesc.
        System.Action action = () =>
        {
            // 先にメニューを表示して、説明を掛ける
            SetFirstProgress(eFirstProgress.BattleTypeSelectDesc);

            Dictionary<string, object> dicData = new Dictionary<string, object>();
            dicData["open_menu"] = eMenu.MenuBattleSelect;
            UnitySceneManager.LoadScene(eScene.MainMenu, dicData, false);
        };

        // A true first argument fades out before loading; anything else loads at once. bool.Parse
        // throws if the argument is not "True" or "False".
        if (!obj.IsNullOrEmpty() && bool.Parse(obj[0].ToString()))
        {
            ScreenManager.FadeOut(() =>
            {
                action();
            });
        }
        else
        {
            action();
        }
    }

    /*
     *  @brief バトル選択説明
     */
    private void BattleTypeSelectDesc(object[] _obj)
    {
        //------
        // キャンペーンボタンを再生とタッチ出来るようにする
        //------
        StartCoroutine(SetClickEvent(_obj[0], () =>
        {
            // _obj[0] is the campaign button. Tapping it plays sound effect 2, removes the
            // highlight's touch Canvas and reports BattleStageSelect.
            SoundManager.PlaySE(2u, false);

            // 古い説明消す
            DestroyObjectTouch(m_EmphasisButtonOriginal);

            // 先に次の説明を進行
            SetFirstProgress(eFirstProgress.BattleStageSelect, () =>
            {
                // The re-dispatch waits for the server because BattleStageSelect ends in 01.
                TutorialProcessRun();
            }, true);
        }));


        // The click handler is installed before the popup opens, and the highlight is added only
        // after the popup closes.
        ShowPopupDescription(()=> 
        {
            // ボタンを強調
            CommonButtonSet(_obj[0], null, eButtonType.Big);
        });
    }
    /*
     *  @brief バトルステージ選択
     */
    private void BattleStageSelect()
    {
        // メニュー表示
        ShowTouchGuard();

        // After the fade-out, BattleStageSelectDesc is stored and the stage selection menu loads.
        // Its call reaches BattleStageSelectDesc.
        ScreenManager.FadeOut(() =>
        {
            // 説明を進める
            SetFirstProgress(eFirstProgress.BattleStageSelectDesc, null, true);

            Dictionary<string, object> dicData = new Dictionary<string, object>();
            dicData["open_menu"] = eMenu.MenuStageBattleSelect;
            UnitySceneManager.LoadScene(eScene.MainMenu, dicData, false);
        });
    }

    /*
     *  @brief バトルステージ説明
     */
    private void BattleStageSelectDesc(object[] _obj)
    {
        // After the popup, _obj[0] is highlighted and the code moves to BattleStageSelectOK. The
        // stage menu's next call then runs BattleStageSelectOK.
        ShowPopupDescription(() => 
        {
            // 説明を処理
            CommonButtonSet(_obj[0], null, eButtonType.Middle);
            // Stored after the highlight is set, so a TutorialProcessRun call made while the popup
            // is still open runs this step again.
            SetFirstProgress(eFirstProgress.BattleStageSelectOK);
        });
    }

    /*
     *  @brief バトルステージOK
     */
    private void BattleStageSelectOK(object[] _obj)
    {
        // 進度を進めて置く
        SetFirstProgress(eFirstProgress.BattleSupportSelect);

        // OKを押したので破棄
        DestroyObjectTouch(_obj[0]);
        // Removes the effect clone as well as the touch Canvas on _obj[0].
        Destroy(m_EmphasisButton);
    }

    /*
     *  @brief バトルサポート選択説明
     */
    private void BattleSupportSelect(object[] _obj)
    {
        // Same pattern as BattleStageSelectDesc: after the popup, highlight _obj[0] and move to
        // BattleStartWait.
        ShowPopupDescription(() =>
        {
            // 説明を処理
            CommonButtonSet(_obj[0], null, eButtonType.Middle);
            SetFirstProgress(eFirstProgress.BattleStartWait);
        });
    }

    /*
     *  @brief バトル開始前説明
     */
    private void BattleStartWait(object[] _obj)
    {
        // Same pattern again, moving to BattleStartOK.
        ShowPopupDescription(() =>
        {
            // 説明を処理
            CommonButtonSet(_obj[0], null, eButtonType.Middle);
            SetFirstProgress(eFirstProgress.BattleStartOK);
        });
    }

    /*
     *  @brief バトル開始前
     */
    private void BattleStartOK()
    {
        // Clears both battle hint flags so that TutorialBattleDesc shows them in the coming
        // tutorial battle.
        m_eBattleProgress = new bool[2];
        // BattleStart (404001) is sent to the server. BattleRun is stored only after the server
        // accepts it.
        SetFirstProgress(eFirstProgress.BattleStart, () => 
        {
            // 先に次の進行度を実行しておく
            SetFirstProgress(eFirstProgress.BattleRun);
        }, true);
    }

    /*
     *  @brief バトル開始
     */
    private void BattleStart()
    {
        // 先に次の進行度を実行しておく
        SetFirstProgress(eFirstProgress.BattleRun);

        // API
        System.Collections.Hashtable paramTable = new System.Collections.Hashtable();
        // Every field is sent as 0; the tutorial battleGenerator endpoint supplies the battle.
        paramTable["areaID" ] = 0;
        paramTable["deckID" ] = 0;
        paramTable["mstCardID1"] = 0;
        paramTable["mstCardID2"] = 0;
        paramTable["mstCardID3"] = 0;
        paramTable["mstCardID4"] = 0;
        paramTable["mstCardID5"] = 0;
        paramTable["helpUserID"] = 0;
        paramTable["helpCardID"] = 0;

        // The raw response goes to the battle scene as "battleData". BattleRun was already stored
        // before the request.
        Api.Request("tutorial/battleGenerator", paramTable, (object result) =>
        {
            // データを残して置く
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["battleData"] = result;

            // areaID is passed as a uint with value 0.
            uint areaId = 0;
            dic["areaID"] = areaId;
            ShowTouchGuard();
            ScreenManager.FadeOut(() =>
            {
                // The common header is hidden before the battle scene loads.
                CommonUI.Hide();

                // ロード
                UnitySceneManager.LoadScene(eScene.Battle, dic, true);
            });
        }, () => null);
    }

    /*
     *  @brief バトル実行
     */
    private void BattleRun()
    {
        // ゲームに移行する間に、次の進行度を実行しておく
        SetFirstProgress(eFirstProgress.BattleEnd);



        // BattleEnd (405001) is sent to the server, and this line then stores 405002 locally at
        // once. The server callback raises the value only when it is higher, so
        // BattleResultLevelUp stays stored.
        SetFirstProgress(eFirstProgress.BattleResultLevelUp);
    }

    /*
     *  @brief バトル終了
     */
    private void BattleEnd()
    {
        // ゲームに移行する間に、次の進行度を実行しておく
        SetFirstProgress(eFirstProgress.BattleRun);

        // Requests the tutorial battle result with no parameters and passes it to the battle scene
        // as "resultData".
        Api.Request("tutorial/battleResult", null, (object result) =>
        {
            // データを残して置く
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["resultData"] = result;

            ScreenManager.FadeOut(() =>
            {
                CommonUI.Hide();

                // ロード
                UnitySceneManager.LoadScene(eScene.Battle, dic, true);
                // The guard goes on and the BGM stops right after the scene load is requested,
                // inside the same fade-out callback.
                ShowTouchGuard();
                // BGM停止
                SoundManager.StopBGM();
            });
        }, () => null);
    }

    /*
     *  @brief バトルリザルトレベルアップ
     */
    private void BattleResultLevelUp()
    {
        // The guard blocks taps during the 1.5 second wait before the popup.
        ShowTouchGuard();
        StartCoroutine(BattleResultLevelUpCoro());
    }
    private IEnumerator BattleResultLevelUpCoro()
    {
        // Waits before showing the level-up text.
        yield return new WaitForSeconds(1.5f);

        // After the popup, BattleResultMission is stored locally and the guard comes off.
        ShowPopupDescription(() =>
        {
            // 先に進行度を進めて置く
            SetFirstProgress(eFirstProgress.BattleResultMission);
            HideTouchGuard();
        });
    }

    /*
     *  @brief バトルリザルトデイリーミッション
     */
    private void BattleResultMission()
    {
        // Same pattern as the level-up step, storing BattleResultEnd afterwards.
        ShowTouchGuard();
        StartCoroutine(BattleResultMissionCoro());
    }
    private IEnumerator BattleResultMissionCoro()
    {
        // Waits 1.5 seconds before the mission text.
        yield return new WaitForSeconds(1.5f);

        // After the popup, BattleResultEnd is stored locally and the guard comes off.
        ShowPopupDescription(() =>
        {
            // 先に進行度を進めて置く
            SetFirstProgress(eFirstProgress.BattleResultEnd);
            HideTouchGuard();
        });
    }

    /*
     *  @brief バトルリザルト終了
     */
    private void BattleResultEnd()
    {
        // ストーリー進行度を上げて置く
        SetFirstProgress(eFirstProgress.StoryTypeSelect, () =>
        {
            // StoryTypeSelect ends in 01, so this dispatch waits for the server.
            TutorialProcessRun();
        });
    }
    //----------------------------------------------------------------------------      
    // SECTION : ストーリー
    //----------------------------------------------------------------------------   
    /*
     *  @brief ストーリー
     */
    private void StoryTypeSelect(object[] obj)
    {
        // The guard stays on through the story menus until later steps remove it.
        ShowTouchGuard();
        
        System.Action action = () =>
        {
            // 先に次の案内を実行する
            SetFirstProgress(eFirstProgress.StoryTypeSelectDesc);

            Dictionary<string, object> dicData = new Dictionary<string, object>();
            dicData["open_menu"] = eMenu.StoryMenuSelect;
            UnitySceneManager.LoadScene(eScene.MainMenu, dicData, false);
        };

        // Same fade rule as BattleTypeSelect: a true first argument fades out before loading the
        // story selection menu.
        if (!obj.IsNullOrEmpty() && bool.Parse(obj[0].ToString()))
        {
            ScreenManager.FadeOut(()=> {
                action();
            });
        }
        else
        {
            action();
        }
    }

    /*
     *  @brief ストーリー選択
     */
    private void StoryTypeSelectDesc(object[] _obj)
    {
        //--------
        // ヘッダーを更新して置く
        //--------
        Api.Request("tutorial/userHeader", null, (object result) =>
        {
            // The header refresh runs alongside the click setup below and does not block it.
            DataBase resultDB = new DataBase(result);
            List<Data_UserItem> itemList = resultDB.CreateList<Data_UserItem>("userItemDataList");

            Global.SetItemListData(itemList);

            //ヘッダー進行度を上げておく
            m_KeyNum = Global.KeyCount;
            // Stone and BP come from the response, while the key count is read from Global after
            // SetItemListData has stored the item list.
            m_StoneNum = resultDB.getValue<int>("stone");
            maxbp = resultDB.getValue<int>("user_max_bp");
            nowbp = resultDB.getValue<int>("user_bp");

            HeaderUpdate();
        }, null, false);


        // _obj[0] is the story button. Tapping it plays sound effect 2, removes its touch Canvas
        // and reports StoryArmySelect (503001), re-dispatching after the server answers.
        StartCoroutine(SetClickEvent(_obj[0], () =>
        {
            SoundManager.PlaySE(2u, false);

            // 古い説明消す
            DestroyObjectTouch(m_EmphasisButtonOriginal);
            
            

            SetFirstProgress(eFirstProgress.StoryArmySelect, () =>
            {
                TutorialProcessRun();
            });
        }));

        // The button is highlighted at Big size once the popup closes.
        ShowPopupDescription(() =>
        {
            // 説明を処理
            CommonButtonSet(_obj[0], null, eButtonType.Big);
        });



    }

    /*
     *  @brief 軍選択
     */
    private void StoryArmySelect()
    {
        // 先に次の案内を実行する
        SetFirstProgress(eFirstProgress.StoryArmySelectDesc);

        // メインストーリーの進行度を持ってくる
        Api.Request("tutorial/mainStoryList", null, (object result) =>
        {
            // タッチガードを掛ける
            ShowTouchGuard();

            // ストーリーデータ保存しておく
            Global.storyList = new Data_StoryList(result);

            // アイテム情報をためとく
            DataBase resultDB = new DataBase(result);
            // Updates the item list and the key and stone counts from this response. maxbp and
            // nowbp are not read here, so the header keeps its earlier BP values.
            List<Data_UserItem> itemList = resultDB.CreateList<Data_UserItem>("userItemDataList");

            Global.SetItemListData(itemList);

            m_KeyNum = Global.KeyCount;
            m_StoneNum = resultDB.getValue<int>("stone");

            // The header is refreshed before the fade so the new counts are already shown when the
            // army menu opens.
            HeaderUpdate();

            //次のメニュー
            ScreenManager.FadeOut(()=> {
                // Opens the army selection menu, whose TutorialProcessRun call reaches
                // StoryArmySelectDesc.
                Dictionary<string, object> data = new Dictionary<string, object>();
                data["open_menu"] = eMenu.ArmySelect;
                UnitySceneManager.LoadScene(eScene.MainMenu, data, true);
            });


        } , () => null);
    }

    /*
     *  @brief 軍選択説明
     */
    private void StoryArmySelectDesc(object[] _obj)
    {
        // The army button is highlighted after the popup, with its own transform as parent.
        // StoryChapterSelectDesc is stored straight away, before the popup closes.
        ShowPopupDescription(()=> {
            // 説明を処理
            CommonButtonSet(_obj[0], (_obj[0] as GameObject).transform, eButtonType.Middle);
        });


        // 先に次の案内を実行する
        SetFirstProgress(eFirstProgress.StoryChapterSelectDesc);
    }

    /*
     *  @brief　章選択説明
     */
    private void StoryChapterSelectDesc(object[] _obj)
    {
        // Same pattern for the chapter button, at Small size. StoryChapterSelect is stored before
        // the popup closes.
        ShowPopupDescription(() =>
        {
            // 説明を処理
            CommonButtonSet(_obj[0], (_obj[0] as GameObject).transform, eButtonType.Small);
        });
        // 先に次の案内を実行する
        SetFirstProgress(eFirstProgress.StoryChapterSelect);
    }
    /*
     *  @brief 章選択
     */
    private void StoryChapterSelect(object[] _obj)
    {
        // OKを押したので破棄
        SetFirstProgress(eFirstProgress.StoryChapterOpen);
        // Removes the chapter highlight once it is pressed and moves on to StoryChapterOpen.
        DestroyObjectTouch(_obj[0]);
        Destroy(m_EmphasisButton);
    }

    /*
     *  @brief 章選択後
     */
    private void StoryChapterOpen(object[] _obj)
    {
        // 進度を進めて置く
        CommonButtonSet(_obj[0], null, eButtonType.Small);
        // Highlights _obj[0] at once, with no popup, and stores StoryChapterUnlock.
        SetFirstProgress(eFirstProgress.StoryChapterUnlock);
    }

    /*
     *  @brief 章解放
     */
    private void StoryChapterUnlock()
    {
        // OKを押したので破棄
        DestroyObjectTouch(m_EmphasisButtonOriginal);

        // The header key count is set to 0 right after the unlock, without a request to the
        // server.
        SetFirstProgress(eFirstProgress.StoryChapterUnlockAft);

        // 鍵の数を減らして置く
        CommonUI.SetKeyNum(0);
    }

    /*
     *  @brief 章解放
     */
    private void StoryChapterUnlockAft()
    {
        // 説明
        StartCoroutine(StoryChapterUnlockAftCoru());
    }
    private IEnumerator StoryChapterUnlockAftCoru()
    {
        // Waits one second before the explanation.
        yield return new WaitForSeconds(1.0f);

        ShowPopupDescription(() =>
        {
            // CreditStart ends in 01, so this dispatch waits for the server.
            SetFirstProgress(eFirstProgress.CreditStart, () =>
            {
                TutorialProcessRun();
            });
        });
    }
    //----------------------------------------------------------------------------      
    // SECTION : エピローグ
    //----------------------------------------------------------------------------   
    /*
     *  @brief チュートリアル終了（以降はクレジット
     */
    private void CreditStart()
    {
        // 進度を進めて置く
        ShowTouchGuard();

        // ホームに戻す
        ScreenManager.FadeOut(() => {


            // Stores CreditDesc inside the fade callback, just before the main menu reloads, so
            // the main menu's call reaches CreditDesc.
            SetFirstProgress(eFirstProgress.CreditDesc);

            Dictionary<string, object> dicData = new Dictionary<string, object>();
            dicData["open_menu"] = eMenu.MainMenu;
            UnitySceneManager.LoadScene(eScene.MainMenu, dicData, false);
        });
    }

    /*
     *  @brief クレジットの説明
     */
    private void CreditDesc(object[] _obj)
    {
        // The next code is stored only when the popup closes, but the button is highlighted and
        // guarded at once.
        ShowPopupDescription(()=> 
        {
            // 説明を処理
            SetFirstProgress(eFirstProgress.CreditOptionBtActive);
        });
    
        // _obj[0] must be a GameObject; it is highlighted at Middle size straight away.
        CommonButtonSet(_obj[0], null, eButtonType.Middle);

        // タッチガードを掛ける
        ShowTouchGuard();
    }

    /*
     *  @brief オプションが開かれた
     */
    public void CreditOptionOpen()
    {
        // Public hook: removes the touch Canvas from the last highlighted button.
        DestroyObjectTouch(m_EmphasisButtonOriginal);
    }

    /*
     *  @brief クレジットの説明
     */
    private void CreditOptionBtActive(object[] _obj)
    {
        // _obj[0] is handed to the coroutine, which highlights it after a short wait and a popup.
        StartCoroutine(CreditOptionBtActiveCoru(_obj[0]));
    }
    private IEnumerator CreditOptionBtActiveCoru(object _obj)
    {
        // 誤操作防止用に少し待つ

        yield return new WaitForSeconds(0.5f);

        // After the popup, _obj is highlighted and CreditMenuDesc is stored locally.
        ShowPopupDescription(()=> 
        {
            // 説明を処理
            CommonButtonSet(_obj, null, eButtonType.Middle);
            SetFirstProgress(eFirstProgress.CreditMenuDesc);
        });
    }

    /*
     *  @brief クレジットオプション
     */
    private void CreditMenuDesc(object[] _obj)
    {
        // _obj[0] must be a GameObject. A failed cast passes null, which SetObjectTouch then
        // dereferences.
        StartCoroutine(CreditMenuWait(_obj[0] as GameObject));
    }

    private IEnumerator CreditMenuWait(GameObject _obj)
    {
        // The object stays tappable for three seconds. Its raycaster is then disabled, and
        // CreditEnd is stored and dispatched at once.
        SetObjectTouch(_obj);
        // 数秒開いて置く
        yield return new WaitForSeconds(3f);
        // タッチを出来ないようにする
        _obj.GetComponent<GraphicRaycaster>().enabled = false;

        // 次の進行へ
        SetFirstProgress(eFirstProgress.CreditEnd, () =>
        {
            // 次に進む
            TutorialProcessRun();
        });
    }

    /*
     *  @brief クレジット終了
     */
    private void CreditEnd()
    {
        // ReviewMenuStart ends in 01, so the re-dispatch waits for the server.
        ShowPopupDescription(() => 
        {
            // レビュー開始のボタンを表示
            SetFirstProgress(eFirstProgress.ReviewMenuStart, () =>
            {
            
                TutorialProcessRun();
            });
        });

    }

    /*
     *  @brief レビュー
     */
    private void ReviewMenuStart()
    {
        // The guard comes on before the fade and stays on until ReviewMenuDesc finishes.
        ShowTouchGuard();
        ScreenManager.FadeOut(()=> {
            // ReviewMenuDesc is stored just before the main menu loads, so the main menu's call
            // reaches it.
            SetFirstProgress(eFirstProgress.ReviewMenuDesc);

            Dictionary<string, object> dicData = new Dictionary<string, object>();
            dicData["open_menu"] = eMenu.MainMenu;
            UnitySceneManager.LoadScene(eScene.MainMenu, dicData, false);
        });

    }

    /// <summary>
    /// Final step. After the popup, End is sent to the server, and once the server accepts it a
    /// user login runs and the tutorial guard comes off.
    /// </summary>
    private void ReviewMenuDesc()
    {
        ShowPopupDescription(()=> 
        {
            // Sets ScreenManager.touchGuardEnable, a different flag from the tutorial guard that
            // HideTouchGuard clears.
            ScreenManager.touchGuardEnable = true;
            // 終了の進行度を持ってくる
            SetFirstProgress(eFirstProgress.End, () => 
            {
                // ログインを走らせる
                UserLogin.OnUserLogin(null);
                HideTouchGuard();
            });
        });
    }

    //----------------------------------------------------------------------------      
    // SECTION：　ヘッダー情報更新
    //----------------------------------------------------------------------------   
    /*
     *  @brief ストーリーヘッダーでのAPI
     */
    public void UpdateHeaderAPI()
    {

        //--------
        // ヘッダーを更新して置く
        //--------
        Api.Request("tutorial/userHeader", null, (object result) =>
        {
            // Refreshes the item list, key and stone counts, and BP from the userHeader endpoint,
            // then pushes them to the header.
            DataBase resultDB = new DataBase(result);
            List<Data_UserItem> itemList = resultDB.CreateList<Data_UserItem>("userItemDataList");

            Global.SetItemListData(itemList);

            //ヘッダー進行度を上げておく
            m_KeyNum = Global.KeyCount;
            m_StoneNum = resultDB.getValue<int>("stone");
            maxbp = resultDB.getValue<int>("user_max_bp");
            nowbp = resultDB.getValue<int>("user_bp");

            HeaderUpdate();
        }, null);
    }

    //----------------------------------------------------------------------------      
    // SECTION：その他
    //----------------------------------------------------------------------------     
    #region Enum外部関数（隠し）
    /*
     *  @brief  指定の進行状況であるか
     */
    public static bool IsBetweenProgress(eFirstProgress _progress, eFirstProgress _progress2)
    {
        // Both bounds are exclusive. IsBetweenProgress(BattleStart, BattleEnd), for example, is
        // true only while the stored code is 404002.
        if (!isInstance)
            return false;
        return Instance.m_eFirstProgress > (int)_progress && Instance.m_eFirstProgress < (int)_progress2;
    }

    /*
     *  @brief  指定の進行状況であるか
     */
    public static bool IsFirstProgress(eFirstProgress _progress)
    {
        // Exact match on the stored code; false when no manager exists.
        if (!isInstance)
            return false;
        return Instance.m_eFirstProgress == (int)_progress;
    }
    #endregion

    //----------
    // アクセサ
    //----------

    public eFirstProgress FirstProgress { get { return (eFirstProgress)m_eFirstProgress; } }

    #region　進行度取得
    //--------------
    // 進行度を更新する
    //--------------
    /*
     *  @brief 進行度の設定
     */
    public CustomYieldInstruction SetFirstProgress(eFirstProgress _progress, System.Action callback = null, bool reqest = true)
    {
        // newProg is the numeric code used for analytics, for the "01" test and for the server
        // request.
        int newProg = (int)_progress;

        // Analytics fire only when the code changes. The event carries the new code as text, for
        // example "403001".
        if(m_eFirstProgress != newProg)
        {
            // ADJUSTとAPPSFLYERを送る
            AppsFlyerManager.SetTrackRichEvent(AppsFlyerManager.eTrackEvent.af_tutorial, newProg.ToString());
            AdjustEvent adj = new AdjustEvent(TextConst.GetAdjustEventToken("tutorial"));
            adj.addPartnerParameter("progress", newProg.ToString());
            Adjust.trackEvent(adj);
            Firebase.Analytics.FirebaseAnalytics.LogEvent("tutorial", "progress", newProg.ToString());
        }

        // End also fires the completion events, whether or not the code changed.
        if (_progress == eFirstProgress.End)
        {
            // 終了時は違う
            AppsFlyerManager.SetTrackEvent(AppsFlyerManager.eTrackEvent.af_tutorial_end);
            Firebase.Analytics.FirebaseAnalytics.LogEvent("tutorial_complete");
            AdjustEvent adj = new AdjustEvent(TextConst.GetAdjustEventToken("tutorial_complete"));
            Adjust.trackEvent(adj);
            Firebase.Analytics.FirebaseAnalytics.LogEvent("tutorial_complete");

            // FBに送る
            FB.LogAppEvent(AppEventName.CompletedTutorial);
        }

        // APIに投げるのは01で終わる時のみ
        bool req = newProg.ToString().EndsWith("01") || _progress == eFirstProgress.End;

        // The server is called only for codes ending in 01, or for End, and only when reqest is
        // true. For example, 403001 is sent, while 403002 and any code passed with reqest false
        // are stored locally.
        if(req && reqest)
        {
            // Set by the success callback and read by the WaitUntil returned below, which lets a
            // coroutine yield until the server confirms.
            bool wait = false;
            System.Collections.Hashtable paramTable = new System.Collections.Hashtable();
            paramTable["progress"] = newProg;
            // On this path the local code and the callback both wait for the server. A
            // TutorialProcessRun call made before the answer still dispatches on the previous
            // code.
            Api.Request("tutorial/progress", paramTable, (object obj)=> 
            {
                wait = true;
                // 進捗の数値を進める
                if (m_eFirstProgress < newProg)
                {
                    // Only raises the code. If a higher code was stored locally in the meantime,
                    // for example 301002 after 301001 was sent, the higher code stays.
                    m_eFirstProgress = newProg;
                }

                if (callback != null)
                {
                    callback();
                }
            } ,()=> 
            {
                // APIのエラーはエラーに飛ばされ、次の動作へ
                wait = false;
                // On failure the callback is not run and the code is not changed. The returned
                // WaitUntil completes only after a success.
                return null;
            }, false);
            // Callers that ignore the return value go on at once; the code and callback change
            // later.
            return new WaitUntil(() => wait == true);
        }

        // APIに投げない
        m_eFirstProgress = newProg;
        // On the local path the code is replaced outright, even with a lower value, and the
        // callback runs before this method returns.
        if (callback != null)
        {
            callback();
        }
        // Null means nothing to wait for, because the change has already happened.
        return null;
    }
    #endregion
    #region 二回目以降のチュートリアル処理
    // 二回目以降のチュートリアルをreadで持ってきてる場合のみ機能する
    public static bool IsSeccondProgress(eSecondProgress _prog)
    {
        // With no manager every hint counts as seen, so callers such as SeccondTutorialBackKeyLock
        // leave the back key unlocked.
        if (!isInstance)
            return true;
        // While the first tutorial is running this returns false. _prog must be within the length
        // of the flag array.
        return IsFirstTutorial == false && Instance.m_eSeccondProgress[(int)_prog];
    }

    /*
     *  @brief 二回目以降の説明
     *  @brief _prog 進行度
     */
    public void SetSeccondProgress(int _prog,System.Action _success)
    {
        // The server numbers hints from 1, so index 0 is sent as tutorialNo 1.
        System.Collections.Hashtable paramTable = new System.Collections.Hashtable();
        paramTable["tutorialNo"] = (_prog + 1);
        Api.Request("tutorial/dialogProgress", paramTable, (object result) =>
        {
            // チュートリアルが終わったら
            if (_prog + 1 != TutorialManager.MISSION_PROGRESS)
            {
                // The flag is set and _success runs only after the server accepts. _success must
                // be non-null on this path because it is called without a check.
                m_eSeccondProgress[_prog] = true;
                _success();
            }
        }, () => null);
    }

    /*
     *  @brief
     *  二回目以降の説明（バックキーチェック
     */
    public static void SeccondTutorialBackKeyLock(eSecondProgress prog)
    {
        // Locks the back key while the hint is still unseen and unlocks it once the hint is seen.
        InputManager.BackKeyEventLock(!IsSeccondProgress(prog));
    }

    #endregion
    #region インスタンスが不要な処理群
    /*
     *  @brief 初回チュートリアルかどうか
     */
    public static bool IsFirstTutorial
    {
        // True from the first step until End is stored. False when no manager exists: Init leaves
        // it out only when the first tutorial has ended and every later hint is seen.
        get { return isInstance && IsFirstProgress(eFirstProgress.End) == false; }
    }

    /*
     *  @brief 初心者ミッション作成時に呼び出されるのでウィンドウ表示
     */
    public static void BeginnerMissionTutorial()
    {
        // Returns early when there is no manager or the beginner mission was already explained.
        if (!isInstance || isInstance && Instance.m_BeginnerMission)
            return;

        Instance.ShowTouchGuard();
        Instance.ShowPopupDescription(MISSION_PROGRESS_NAME, () =>
        {
            // Sends tutorialNo 99 with a null success callback; SetSeccondProgress skips its
            // success branch for this number.
            Instance.SetSeccondProgress(MISSION_PROGRESS - 1, null);
            Instance.HideTouchGuard();
        });
    }

    /*
     *  @brief 初心者ミッションから戻ってきた場合に呼び出されるのでウィンドウ表示
     */
    public static bool BeginnerMissionEndTutorial()
    {
        // true tells the caller that nothing happened here, either because no manager exists or
        // because this already ran.
        if (!isInstance || isInstance && Instance.m_BeginnerMission)
            return true;

        ScreenManager.FadeOut(() => {
            Dictionary<string, object> _nextData = new Dictionary<string, object>();
            // Loads the Download scene with the Short4 download type and character tips.
            _nextData["dlType"] = (int)DownloadManager.DLType.Short4;
            _nextData["tipsType"] = DownloadMenu.eTipsType.Chara;
            UnitySceneManager.LoadScene(eScene.Download, _nextData, true);
        });

        // Set at once, before the fade finishes, so a repeat call made during the transition
        // returns true.
        Instance.m_BeginnerMission = true;
        return false;
    }
    #endregion

    #region チュートリアルが失敗した場合の保険システム
    /*
     *  @brief チュートリアルのAPIを全部呼び出す
     */
    private void CallTutorialGachaApi(Action callback)
    {
        System.Collections.Hashtable paramTable = new System.Collections.Hashtable();
        // Random.Range with int arguments excludes the upper bound, so the union id sent is
        // between 1 and 5.
        paramTable["mstUnionID"] = UnityEngine.Random.Range(1, 6);
        //ガチャ情報を受け取る
        Api.Request("tutorial/gachaExec", paramTable, (object _) =>
        {
            callback();
        }, null);
    }
    /*
     *  @brief メインストーリー開始API
     */
    private void CallTutorialSelectMainStoryApi(Action callback)
    {
        System.Collections.Hashtable paramTable = new System.Collections.Hashtable();
        paramTable["masterVersion"] = Global.master_version;
        Api.Request("tutorial/selectMainStory", paramTable, (object _) =>
        {
            callback();
        }, null);
    }
    /*
     *  @brief クエストリストAPI
     */
    private void CallTutorialQuestListApi(Action callback)
    {
        Api.Request("tutorial/questList", null, (object _) =>
        {
            callback();
        }, null);
    }
    /*
     *  @brief バトル開始API
     */
    private void CallTutorialBattleStartApi(Action callback)
    {
        // API
        System.Collections.Hashtable paramTable = new System.Collections.Hashtable();
        paramTable["areaID"] = 0;
        paramTable["deckID"] = 0;
        paramTable["mstCardID1"] = 0;
        paramTable["mstCardID2"] = 0;
        paramTable["mstCardID3"] = 0;
        paramTable["mstCardID4"] = 0;
        paramTable["mstCardID5"] = 0;
        paramTable["helpUserID"] = 0;
        paramTable["helpCardID"] = 0;

        Api.Request("tutorial/battleGenerator", paramTable, (object _) =>
        {
            callback();
        }, null);
    }
    /*
     *  @brief バトルリザルトAPI
     */
    private void CallTutorialBattleResultApi(Action callback)
    {
        Api.Request("tutorial/battleResult", null, (object _) =>
        {
            callback();
        }, null);
    }

    /*
     *  @brief 進度0からチュートリアルのAPIを呼び出す
     */
    public void CallTutorialApi(Action callback)
    {
        // Calls the tutorial endpoints one after another: gacha, main story, quest list, battle
        // generation, battle result. Each starts only after the previous one succeeds, and no
        // error callback is given.
        CallTutorialGachaApi(() => 
        {
            CallTutorialSelectMainStoryApi(() =>
            {
                CallTutorialQuestListApi(() => 
                {
                    CallTutorialBattleStartApi(() =>
                    {
                        CallTutorialBattleResultApi(() => 
                        {
                            // Finally sends End to the server, and the caller's callback runs once
                            // the server accepts it.
                            SetFirstProgress(eFirstProgress.End, callback);
                        });
                    });
                });
            });
        });
    }
    #endregion
}
