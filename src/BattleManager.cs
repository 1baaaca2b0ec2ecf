/*
 * Drives one battle as a per-frame state machine. Update calls BattleUpdate, which dispatches on
 * m_BattleMode to a ModeXxx handler. A handler either finishes its step in one call or starts a
 * coroutine, cut-in or server request whose callback later moves the mode on. The fights are
 * replayed from a precomputed log in Data_Battle handed in through InitBattleData: per wave,
 * resources are bound, enemies set up, and battle_log_list entries are turned into attack, heal,
 * skill and double-attack animations until an annihilation entry routes to win or lose handling.
 * Progress lives in the shared fields m_NowWaveNum, m_NowBattleLogCount and the sub-state
 * m_ModeState, and heal or continue responses splice new log data in through ReloadBattleData.
 * Results go to the server, are shown by the result manager, and the battle ends by releasing
 * loaded resources and loading the main menu scene, while the skip flag swaps timed effects for
 * instant ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// バトル全体処理を司る。
/// </summary>
public class BattleManager : SingletonMonoBehaviour<BattleManager>
{
	/// <summary>
	/// Scene objects assigned in the inspector; m_BattleMenu is already used by Init during Awake,
	/// so it has to be assigned before the object wakes, and the rest are used by later modes.
	/// </summary>
	[SerializeField]
	private BattleResultWaveEnd m_WaveEndObj;

    [SerializeField]
    private BattleUI m_BattleUIMgr;

    [SerializeField]
    private BattleResultManager m_ResultMgr;

    [SerializeField]
    private BattleBGControl m_BGCtr;

    [SerializeField]
    private BattleMoveEffect m_RootActionObj;

    [SerializeField]
    private BattleMoveEffect m_PlayerRootActionObj;

    [SerializeField]
    private BattleMoveEffect m_EnemyRootActionObj;

    [SerializeField]
    private BattleMenu m_BattleMenu;

    /// <summary>バトル後半の速度変化</summary>
    public static float masterDeltaTime
    {
        // Scales the frame delta by masterTimeRate only while a BattleManager instance exists,
        // otherwise it is the plain TimeManager delta. For example, a delta of 0.02 with a rate of
        // 1.5 gives 0.03.
        get { return (SingletonMonoBehaviour<BattleManager>.isInstance == true) ? (TimeManager.deltaTime * SingletonMonoBehaviour<BattleManager>.Instance.masterTimeRate) : TimeManager.deltaTime; }
    }
    /// <summary>バトル後半の速度変化</summary>
    public static float masterTimeScale
    {
        // Same rate exposed as a multiplier; it falls back to 1.0 when no instance exists, so code
        // multiplying by it keeps normal speed then.
        get { return (SingletonMonoBehaviour<BattleManager>.isInstance == true) ? SingletonMonoBehaviour<BattleManager>.Instance.masterTimeRate : 1.0f; }
    }

    /// <summary>バトル後半の経過時間割合 0～1</summary>
    private float m_masterTimeRate;

	/// <summary>
	/// Current top-level step of the battle flow; BattleUpdate dispatches on it every frame and it
	/// is normally written through ChangeBattleMode, though InitBattleResultData's callback writes
	/// it directly.
	/// </summary>
	private BattleManager.eMode m_BattleMode;

    //フロー処理用モード
    private BattleManager.eModeState m_ModeState;


	//処理内部パラメータ
    public enum eBattleType
    {
		StageBattle = 0,
        PvPBattle,
        CoopBattle,
    }
    /// <summary>
    /// Chosen in InitBattleData or InitBattleResultData; it decides which enemy manager is created,
    /// which resources are loaded, which presentation runs and which server endpoints are called.
    /// </summary>
    private BattleManager.eBattleType m_BattleType;
    private uint m_AreaId;
    private BattleCharaManager m_BtPlayerManager;
    private BattleCharaManager m_BtEnemyManager;

    //バトルデータ
    private Data_Battle m_battleData;

    //現在の進行するLOGデータ
    private List<Data_BattleDetail> m_Battle_log;

    /// <summary>
    /// Counts changes of battleTurn between consecutive log entries rather than entries;
    /// ModeMainLoop raises it, ModeWinEnd resets it per wave and CheckLastTurnLater compares it.
    /// </summary>
    private int m_NowTurn;
    /// <summary>
    /// Zero-based index into m_battleData.battle_wave; ModeWinEnd advances it, and the wave-indexed
    /// lists m_BgSprList, m_EnemySprList and m_EnemyAtkEffList are read with it.
    /// </summary>
    private int m_NowWaveNum;

    //バトルLOG回数カウント
    private int m_NowBattleLogCount;

    //回復拒否数配列
    private int[] m_RejectHealCountList;

    //bettleresultで使うAPIデータ
    private Api_battle_Result m_ResultData;

	//最終結果に表示するデータ
	private List<Data_RewardData> m_GetRewardData;
        
    //キャラクターモデル
	private StoryChara[] m_CharaObjList;//UN仕様が固まってきたらこれも変更
    /// <summary>
    /// Player-side resources indexed by the card's slot in userCardList; Init gives them zero
    /// length and _ModeLoadResource resizes them to s_READONLY_CHARA_MAX before filling them.
    /// </summary>
    private Sprite[] m_CharaThumSprList;
    private Sprite[] m_CharaCardSprList;
	private Sprite[] m_CardStandSprList;
    private GameObject[] m_CharaCardSkillEffList;
    private GameObject[] m_CharaAtkEffList;
    private GameObject[] m_CharaCrtAtkEffList;

    //敵キャラクター
    private List<Sprite[]> m_EnemySprList;
    /// <summary>
    /// One array per wave, appended in wave order by _ModeLoadResource for stage and co-op battles,
    /// so entry i belongs to battle_wave[i].
    /// </summary>
    private List<Sprite[]> m_EnemyThumSprList;

    /// <summary>
    /// Per wave, the loaded attack effect prefabs; slots with no enemy keep the default null.
    /// </summary>
    private List<GameObject[]> m_EnemyAtkEffList;  // 加工して格納
    /// <summary>
    /// Instances made from the current wave's prefabs by ModeCrateRessourceEveryTime and destroyed
    /// before the next wave's set is built; it holds one entry per enemy slot, null where the
    /// prefab was null.
    /// </summary>
    private List<GameObject> m_EnemyNowWaveAtkEffList;  // プレハブからインスタンス生成
    private List<GameObject[]> m_EnemyCrtAtkEffList;

    //PvP用敵キャラクター
    private StoryChara[] m_PvPEnemyCharaObjList;//UN仕様が固まってきたらこれも変更
    /// <summary>
    /// PvP opponent resources, filled only for PvPBattle from wave 0's pvp_enemy_card_data_list and
    /// indexed by that list's slots.
    /// </summary>
    private Sprite[] m_PvPEnemyCharaThumSprList;
    private Sprite[] m_PvPEnemyCardSprList;
    private Sprite[] m_PvPEnemyCardStandSprList;
    private GameObject[] m_PvPEnemyCardSkillEffList;
    private GameObject[] m_PvPEnemyAtkEffList;
    private GameObject[] m_PvPEnemyCrtAtkEffList;

    //背景オブジェクト
    private Sprite[] m_BgSprList;

    //リソースキー集合
    private List<ulong> m_CharaResKeyList;
    /// <summary>
    /// Keys handed back by the loaders, grouped by kind; AllReleaseResource passes every key in
    /// these five lists to ResourceLoad.Unload.
    /// </summary>
    private List<ulong> m_CharaCardResKeyList;
    private List<ulong> m_EnemyResKeyList;
    private List<ulong> m_EnemyThumResKeyList;
    private List<ulong> m_ResKeyList;

    //制御外パラメータ
    private BattleChara m_NowActChara;

	/// <summary>
	/// Handle of the load coroutine; it is non-null while _ModeLoadResource runs, which stops
	/// ModeLoadResource from launching it a second time.
	/// </summary>
	private Coroutine m_Coroutine;
    /// <summary>
    /// Handle of the wave-opening coroutine; ModeStart only starts one while this is null, and
    /// ModeStartEnd clears it.
    /// </summary>
    private Coroutine m_StartCoroutine;
	/// <summary>
	/// Handle of the wave-win or final-win coroutine; ModeWin begins a new win only while this is
	/// null.
	/// </summary>
	private Coroutine m_WinCoroutine;

	private bool m_IsHiSpeed; //倍速フラグ
	/// <summary>
	/// While true, BattleUpdate keeps re-running handlers within the same frame and most
	/// presentation steps take their instant variants.
	/// </summary>
	private bool m_IsSkip; //おまかせフラグ

    /// <summary>
    /// Completion flags of the three parallel next-wave effects (background scroll, win cut-in,
    /// player UI move); ModeGoNextWave leaves its Wait sub-state only when all three are set.
    /// </summary>
    private bool m_GoNextWaveBgFlag;
    private bool m_GoNextWaveTextFlag;
    private bool m_GoNextWaveMovePlayerFlag;
    /// <summary>
    /// Guards for ModeResult: resultInitEnd marks that result setup has begun, resultInit stays
    /// true until m_ResultMgr.Initialize has been called, and UpdateResult runs only once both are
    /// past.
    /// </summary>
    private bool resultInitEnd = false;
    private bool resultInit = false;

    /// <summary>
    /// Top-level battle steps. The usual order is Init, LoadResource, CreateResourceFirst, then per
    /// wave CreateRessourceEveryTime, Start and MainLoop, followed by Win (leading to GoNextWave or
    /// Result) or Lose (leading to Continue, Result or ReleaseResource). Wait does no work and
    /// holds the flow while a callback is due to pick the next mode.
    /// </summary>
    enum eMode
    {
        Init,
        LoadResource,
        CreateResourceFirst,
        CreateRessourceEveryTime,
        Start,
        MainLoop,
        TurnEndWait,
		Win,
		Lose,
        Continue,
		GoNextWave,
        Result,
        ReleaseResource,
        Coop,
        OtherUnionAttackAppeared,
        OtherUnionAttackExtension,

        //最終追加モード
        Wait,
        Max,
    }

    /// <summary>
    /// Sub-step used inside MainLoop, Win, GoNextWave, Coop and the other-union modes: Start does
    /// one-off setup, Wait idles until a callback or check sets End, and End advances. Handlers set
    /// it back to Start before handing over to a mode that reads it.
    /// </summary>
    enum eModeState
    {
        Start,
        Wait,
        End,
    }

    static Action atr, ats, att, atu;

    //////////////////////////////
    // 外部インスタンス参照用メソッド
    //////////////////////////////

    public bool IsSkip
    {
        get { return m_IsSkip; }
    }
    /// <summary>
    /// Multiplier read by masterDeltaTime and masterTimeScale; Init sets it to 1 and this class
    /// does not change it afterwards.
    /// </summary>
    public float masterTimeRate
    {
        get { return m_masterTimeRate; }
        set { m_masterTimeRate = value; }
    }
    public Data_BattleDetail GetBattleLog
    {
        // Entry of the current wave's log at m_NowBattleLogCount; valid only after
        // ModeCrateRessourceEveryTime has set m_Battle_log and while the index is inside the list.
        get { return m_Battle_log[m_NowBattleLogCount]; }
    }
    //アニメーション強制移動部オブジェクト参照
    public BattleMoveEffect RootActionObj //ゲッターだけ作成
    { get { return m_RootActionObj; } }
    public BattleMoveEffect PlayerRootActionObj //ゲッターだけ作成
    { get { return m_PlayerRootActionObj; } }
    public BattleMoveEffect EnemyRootActionObj //ゲッターだけ作成
    { get { return m_EnemyRootActionObj; } }

    /// <summary>
    /// Read straight from m_battleData, so these need InitBattleData to have run; ReloadBattleData
    /// refreshes both values from server responses.
    /// </summary>
    public uint RecoveryPoint //ゲッターだけ作成
    { get { return m_battleData.recoveryPoint; } }
    public uint MaxRecoveryPoint //ゲッターだけ作成
	{ get { return m_battleData.maxRecoveryPoint; } }

	public List<Data_RewardData> GetRewardData
	{
		get { return m_GetRewardData; }
	}

    public BattleUI BattleUIObj //ゲッターだけ作成
    { get { return m_BattleUIMgr; } }

    public BattleCharaManager GetPlayerCharaManager //プレイヤー
    { get { return m_BtPlayerManager; } }
    public BattleCharaManager GetEnemyCharaManager //敵
    { get { return m_BtEnemyManager; } }


    void Awake()
    {
        // isInstance is sampled before base.Awake so that Init runs only for the object that
        // became the singleton during this call, not for a duplicate or an already registered
        // instance.
        bool preIsInstance = isInstance;
        base.Awake();

        if (!preIsInstance && isInstance==true) //設定前(-依存スクリプトの)起動を抑制
        {
            Init();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Per-frame entry point; all battle progress is driven from here apart from coroutines and
        // callbacks.
        BattleUpdate();
    }


    /// <summary>
    /// Resets progress counters, flags and every resource list to empty so later code can iterate
    /// them without null checks; the mode starts at Init, which waits until InitBattleData supplies
    /// data.
    /// </summary>
    void Init()
    {
        //各データ初期化
        m_BtPlayerManager = null;
        m_BtEnemyManager = null;
        m_NowTurn = 0;
        m_NowWaveNum = 0;
        m_NowBattleLogCount = 0;

        m_masterTimeRate = 1f;
        m_ModeState = BattleManager.eModeState.Start;
        m_BattleType = BattleManager.eBattleType.StageBattle;

        m_ResultData = null;

        m_IsHiSpeed = false;
        m_IsSkip = false;

        m_BattleMenu.ChangeActive(false);

        m_Battle_log = null;

		ChangeBattleMode(eMode.Init);

        //keylist初期化
        m_CharaResKeyList = new List<ulong>();
        m_CharaCardResKeyList= new List<ulong>();
        m_EnemyResKeyList = new List<ulong>();
        m_EnemyThumResKeyList = new List<ulong>();
        m_ResKeyList = new List<ulong>();
        //配列
        m_CharaObjList = new StoryChara[0];
        m_CharaThumSprList = new Sprite[0];
        m_CharaCardSprList = new Sprite[0];
		m_CardStandSprList = new Sprite[0];
		m_CharaAtkEffList = new GameObject[0];
        m_CharaCrtAtkEffList = new GameObject[0];
        m_CharaCardSkillEffList = new GameObject[0];

        m_EnemySprList = new List<Sprite[]>();
        m_EnemyThumSprList = new List<Sprite[]>();

        m_EnemyNowWaveAtkEffList = new List<GameObject>();

        //配列
        m_PvPEnemyCharaObjList = new StoryChara[0];
        m_PvPEnemyCharaThumSprList = new Sprite[0];
        m_PvPEnemyCardSkillEffList = new GameObject[0];
        m_PvPEnemyAtkEffList = new GameObject[0];
        m_PvPEnemyCrtAtkEffList = new GameObject[0];
        m_PvPEnemyCardStandSprList = new Sprite[0];
        m_PvPEnemyCardSprList = new Sprite[0];

        // One refusal counter per slot, sized one less than s_READONLY_CHARA_MAX (for example 4
        // entries if that maximum were 5); UserRejectHeal only increments indices inside this
        // length, and APIResult and APIRetire send it as a comma-separated list.
        m_RejectHealCountList = new int[BattleConfig.s_READONLY_CHARA_MAX-1];

        m_BgSprList = new Sprite[0];

        //ウェーブ終了時の獲得アイテム一覧
        m_GetRewardData = new List<Data_RewardData>();
    }


    /////UPDATE/////

    void BattleUpdate()
    {
        // メニュー画面が開いているときはバトルの更新を止める
        if (m_BattleMenu.IsActiveMenu()) {
            // While the pause menu is open no handler runs, so mode, sub-state and counters stay
            // frozen; coroutines and callbacks are not held back by this.
            return;
        }
        
        // With m_IsSkip set, the same frame dispatches again after each handler returns, so a
        // chain of modes can run back to back. The loop exits only once code such as ModeLose,
        // ModeWinEnd, AllWin or Retire clears the flag, so with skip on each reached handler has
        // to make progress without waiting for a later frame.
        do
        {
            switch (m_BattleMode)
            {
                case BattleManager.eMode.Init:

                    ModeInit();

                    break;
                case BattleManager.eMode.LoadResource:

                    ModeLoadResource();

                    break;
                case BattleManager.eMode.CreateResourceFirst:

                    ModeCreateResourceFirst();

                    break;
                case BattleManager.eMode.CreateRessourceEveryTime:

                    ModeCrateRessourceEveryTime();

                    break;
                case BattleManager.eMode.Start:

                    ModeStart();

                    break;
                case BattleManager.eMode.MainLoop:

                    ModeMainLoop();

                    break;
                case BattleManager.eMode.Win:

                    ModeWin();

                    break;
                case BattleManager.eMode.Lose:

                    ModeLose();

                    break;
                case BattleManager.eMode.Continue:

                    ModeContinue();

                    break;
                case BattleManager.eMode.GoNextWave:

                    ModeGoNextWave();

                    break;
                case BattleManager.eMode.Result:

                    ModeResult();

                    break;
                case BattleManager.eMode.ReleaseResource:

                    ModeReleaseResource();

                    break;
                case BattleManager.eMode.Coop:

                    ModeCoopMenu();

                    break;
                case BattleManager.eMode.Wait:

                    ModeWait();

                    break;
                case BattleManager.eMode.OtherUnionAttackAppeared:

                    modeOtherUnionAttackAppeared();

                    break;
                case BattleManager.eMode.OtherUnionAttackExtension:

                    modeOtherUnionAttackExtension();

                    break;
                default:
                    break;
            }
        } while (m_IsSkip);
	}

	/// <summary>
	/// Hands in the battle data that ModeInit waits for. Stage and co-op battles both use
	/// BattleEnemyManager, PvP uses BattlePvPEnemyManager, and the player side is always
	/// BattlePlayerManager.
	/// </summary>
	public void InitBattleData(Data_Battle _databattle, uint areaID, eBattleType _battletype)
    {
        m_battleData = _databattle;
        m_BattleType = _battletype;
        m_AreaId = areaID;

        m_BtPlayerManager = new BattlePlayerManager();

        if (m_BattleType == eBattleType.StageBattle)
        {
            m_BtEnemyManager = new BattleEnemyManager();
        }
        else if (m_BattleType == eBattleType.PvPBattle)
        {
            m_BtEnemyManager = new BattlePvPEnemyManager();
        }
        else if (m_BattleType == eBattleType.CoopBattle)
        {
            m_BtEnemyManager = new BattleEnemyManager();
        }

        // The menu receives this manager and the type, so this call has to come after m_BattleType
        // is set.
        m_BattleMenu.Init(this,m_BattleType);
	}

    //双方敗北時
    public void InitBattleResultData(Api_battle_Result _dataResult, eBattleType _battletype)
    {
		// Reports a win to the result endpoint and, once the response has replaced m_ResultData,
		// jumps straight to Result, bypassing loading and all presentation modes.
		m_ResultData = _dataResult;
		m_BattleType = _battletype;

        // APIResult reads m_RejectHealCountList, so Init must already have run; Awake takes care
        // of that.
        APIResult(BattleConfig.eWinCd.Win,() =>
        {
            m_BattleMode = BattleManager.eMode.Result;
        });
	}

	/// <summary>
	/// Splices server data received after a heal or continue into the running battle. The new
	/// data's wave 0 stands for the current wave m_NowWaveNum, and the battleTurn of its first log
	/// entry has to already appear in the current wave's log.
	/// </summary>
	public void ReloadBattleData(Data_Battle _newBattleData)
	{
		UInt32 newBattleturn = _newBattleData.battle_wave[0].battle_log_list[0].battleTurn;
		
		// Example: current turns [1,1,2,3,3,4] and a new log starting at turn 3 give useListTopCnt
		// 3 and removeCnt 3, so entries from the first turn 3 onward are dropped and the new
		// entries appended after [1,1,2]. If the turn is absent, FindIndex returns -1 and
		// RemoveRange throws.
		int useListTopCnt = m_battleData.battle_wave[m_NowWaveNum].battle_log_list.FindIndex(data => data.battleTurn == newBattleturn);

		int removeCnt = m_battleData.battle_wave[m_NowWaveNum].battle_log_list.Count - useListTopCnt;

		m_battleData.battle_wave[m_NowWaveNum].battle_log_list.RemoveRange(useListTopCnt, removeCnt);
		m_battleData.battle_wave[m_NowWaveNum].battle_log_list.AddRange(_newBattleData.battle_wave[0].battle_log_list);

        // 現在の回復ポイント更新
        m_battleData.recoveryPoint = _newBattleData.recoveryPoint;
        m_battleData.maxRecoveryPoint = _newBattleData.maxRecoveryPoint;

        m_Battle_log = m_battleData.battle_wave[m_NowWaveNum].battle_log_list;


		m_battleData.battle_wave[m_NowWaveNum].reward_data_list = _newBattleData.battle_wave[0].reward_data_list;

		// Later waves are replaced one for one, new wave j going to old wave m_NowWaveNum + j; the
		// loop runs to the old wave count, so the new data needs at least as many waves after its
		// first one.
		for (int i = m_NowWaveNum+1, j=1; i < m_battleData.battle_wave.Count; i++,j++)
		{
			m_battleData.battle_wave[i] = _newBattleData.battle_wave[j];
		}

        // Heal points and all HPs are refreshed from the entry at the unchanged
        // m_NowBattleLogCount, so the screen matches the state the spliced log starts from.
        m_BattleUIMgr.SetHealPoint(m_battleData.recoveryPoint, m_battleData.maxRecoveryPoint);

        m_BtPlayerManager.SetAllCharaHPCalcState(m_Battle_log[m_NowBattleLogCount].userHPs);
        m_BtEnemyManager.SetAllCharaHPCalcState(m_Battle_log[m_NowBattleLogCount].enemyHPs);

		// ReloadMaxBattleNum runs last, after every wave has been replaced.
		m_battleData.ReloadMaxBattleNum();
    }

    /// <summary>
    /// データから数値代入のみ
    /// </summary>
    void ModeInit()
    {
        // Stays in Init doing nothing until InitBattleData has set m_battleData, so this component
        // can exist before its data arrives.
        if (m_battleData == null) return;

        m_NowWaveNum = 0;

        m_BattleUIMgr.Init(RecoveryPoint, MaxRecoveryPoint);
        // The voice set is installed only when CheckVoiceFileName does not already report it, and
        // any installed story voice is removed first.
        if (!SoundManager.CheckVoiceFileName(string.Format("ElnotecBV_{0}", "00")))
        {   // voiceが引かれていない一次対策
            SoundManager.UninstallStoryVoice();
            SoundManager.InstallStoryVoice(string.Format("ElnotecBV_{0}", "00"), null);
        }

        // バトル中のボリューム調整
        SoundManager.SetVolume();
        SoundManager.PlayBGM(m_battleData.battle_wave[0].bgm);

        // バックキー ポーズ
        InputManager.BackKeyEventPush(m_BattleMenu.OnMenu);
        // The back key opens the battle menu but stays locked until DirectingFirstStart unlocks it
        // after the opening.
        InputManager.BackKeyEventLock(true);

        ChangeBattleMode(eMode.LoadResource);
    }

    //リソースロード
    void ModeLoadResource()
    {
        //読み込みコルーチンが未実行
        if (m_Coroutine == null)
        {
            // Starting only while the handle is null keeps later frames in this mode from
            // launching the loader again; the coroutine itself moves the mode on.
            m_Coroutine = StartCoroutine(_ModeLoadResource());
        }
    }
     
    /// <summary>
    /// Loads every resource for all waves up front, one group at a time: each request increments
    /// loadcnt, its completion callback decrements it, and the coroutine yields frames until the
    /// count is back to zero before moving on. It finishes by switching to CreateResourceFirst.
    /// </summary>
    IEnumerator _ModeLoadResource()
    {
        int loadcnt = 0;

        // Fixed-size slot arrays; userCardList and the PvP card list index into them directly, so
        // neither list may be longer than s_READONLY_CHARA_MAX.
        m_CharaObjList = new StoryChara[BattleConfig.s_READONLY_CHARA_MAX];
        m_CharaThumSprList = new Sprite[BattleConfig.s_READONLY_CHARA_MAX];
        m_CharaCardSprList = new Sprite[BattleConfig.s_READONLY_CHARA_MAX];
		m_CardStandSprList = new Sprite[BattleConfig.s_READONLY_CHARA_MAX];
		m_CharaAtkEffList = new GameObject[BattleConfig.s_READONLY_CHARA_MAX];
        m_CharaCrtAtkEffList = new GameObject[BattleConfig.s_READONLY_CHARA_MAX];
        m_CharaCardSkillEffList = new GameObject[BattleConfig.s_READONLY_CHARA_MAX];

        m_EnemySprList = new List<Sprite[]>();
        m_EnemyThumSprList = new List<Sprite[]>();
        m_EnemyAtkEffList = new List<GameObject[]>();

        m_PvPEnemyCharaObjList = new StoryChara[BattleConfig.s_READONLY_CHARA_MAX];
        m_PvPEnemyCharaThumSprList = new Sprite[BattleConfig.s_READONLY_CHARA_MAX];
        m_PvPEnemyCardSkillEffList = new GameObject[BattleConfig.s_READONLY_CHARA_MAX];
        m_PvPEnemyAtkEffList = new GameObject[BattleConfig.s_READONLY_CHARA_MAX];
        m_PvPEnemyCrtAtkEffList = new GameObject[BattleConfig.s_READONLY_CHARA_MAX];
        m_PvPEnemyCardStandSprList = new Sprite[BattleConfig.s_READONLY_CHARA_MAX];
        m_PvPEnemyCardSprList = new Sprite[BattleConfig.s_READONLY_CHARA_MAX];

        // One background per wave, stored at the wave's index.
        m_BgSprList = new Sprite[m_battleData.battle_wave.Count];

        //キャラをすべてロード.
        for (int cnt = 0; cnt < m_battleData.userCardList.Count; cnt++)
        {
            Data_BattleUserCardDataList card_data = m_battleData.userCardList[cnt];
            // An empty card slot keeps null entries so slot numbers stay aligned with
            // userCardList; its attack effect entries keep their default null.
            if (card_data == null)
            {
                m_CharaObjList[cnt] = null;
                m_CharaThumSprList[cnt] = null;
                m_CharaCardSprList[cnt] = null;
				m_CardStandSprList[cnt] = null;
				m_CharaCardSkillEffList[cnt] = null;
            }
            else
            {
                //キャラ読み込み
                loadcnt++;
				LoadStoryChara(
                                card_data.mst_chara.CharaId,
                                card_data.mst_chara.CharaName,
								cnt,
								m_CharaObjList,
                                () =>
                                {
                                    loadcnt--;
                                });
                // The model load is awaited on its own before the thumbnail and card requests are
                // issued together.
                do
                {
                    yield return null;
                } while (loadcnt > 0);
				
				//キャラ顔アイコン読み込み
                loadcnt++;
                UtilBattle.LoadCharaThum(this, card_data.mst_card_id, cnt, m_CharaThumSprList, m_CharaResKeyList,
                    () =>
                    {
                        loadcnt--;
                    });

                //キャラカード立ち絵
                loadcnt++;
                UtilBattle.LoadCharaCard(this, card_data.mst_card_id, cnt, m_CharaCardSprList, m_CharaCardResKeyList,
                    () =>
                    {
                        loadcnt--;
                    });
                do
                {
                    yield return null;
                } while (loadcnt > 0);

				//カードデータによる立ち絵
				loadcnt++;
				UtilBattle.LoadCardStand(this, card_data.mst_card_id, cnt, m_CardStandSprList, m_CharaCardResKeyList,
					() =>
					{
						loadcnt--;
					});
				do
				{
					yield return null;
				} while (loadcnt > 0);


                //通常キャラエフェクト
                loadcnt++;
                UtilBattle.LoadAttackEffect(this, BattleConfig.eUnitType.Player, card_data.mst_card.AtkType, false, cnt, m_CharaAtkEffList, m_CharaCardResKeyList,
                    () =>
                    {
                        loadcnt--;
                    });

                //クリティカルキャラエフェクト
                loadcnt++;
                UtilBattle.LoadAttackEffect(this, BattleConfig.eUnitType.Player, card_data.mst_card.AtkType, true, cnt, m_CharaCrtAtkEffList, m_CharaCardResKeyList,
                    () =>
                    {
                        loadcnt--;
                    });

                //カードスキル
                loadcnt++;
                UtilBattle.LoadCardSkillEffect(this, card_data.mst_card.SkillEffectId, cnt, m_CharaCardSkillEffList, m_CharaResKeyList,
                    () =>
                    {
                        loadcnt--;
                    });
                do
                {
                    yield return null;
                } while (loadcnt > 0);
            }
        }

		//背景ロード
        for (int waveCnt=0; waveCnt<m_battleData.battle_wave.Count; waveCnt++)
		{
			// Each wave's background is awaited before that wave's enemies are requested.
			loadcnt++;
			UtilBattle.LoadBG(this, m_battleData.battle_wave[waveCnt].background, waveCnt, m_BgSprList, m_ResKeyList,
			() =>
			{
				loadcnt--;
			});
			do
			{
				yield return null;
			} while (loadcnt > 0);

            // 最大3ウェーブしかないが、まずはこの形式で取得
            // 最終ウェーブの設定時がウェーブ情報統合した敵情報格納場所かどーか
            if (m_BattleType == eBattleType.StageBattle)
            {
                // Stage battles build one sprite, thumbnail and effect array per wave, sized to
                // that wave's enemy list and appended so list index equals wave index.
                List<Data_BattleEnemyDataList> apear_enemy = m_battleData.battle_wave[waveCnt].enemy_data_list;

                Sprite[] sprs = new Sprite[apear_enemy.Count];
                Sprite[] thumSprs = new Sprite[apear_enemy.Count];

                GameObject[] atkEffList = new GameObject[apear_enemy.Count];

                for (int cnt = 0; cnt < apear_enemy.Count; cnt++)
                {
                    if (apear_enemy[cnt] != null)
                    {
                        //エネミー画像
                        loadcnt++;
                        UtilBattle.LoadEnemyChara(this, apear_enemy[cnt].enemy_image, cnt, sprs, m_EnemyResKeyList,
							()=>
							{
								loadcnt--;
							});

						//エネミーthum
						loadcnt++;
						UtilBattle.LoadEnemyCharaThum(this, apear_enemy[cnt].enemy_image, cnt, thumSprs, m_EnemyThumResKeyList,
							() =>
							{
								loadcnt--;
							});

						//エネミーエフェクトを何も設定しない場合 21 のモノを使用
						loadcnt++;
						// Every enemy is given the same effect type value regardless of its own
						// data.
						UtilBattle.LoadAttackEffect(this, BattleConfig.eUnitType.Enemy, 21u, false, cnt, atkEffList, m_EnemyResKeyList,
                            () =>
                            {
                                loadcnt--;
                            });
                    }
                    else
                    {
                        sprs[cnt] = null;
						thumSprs[cnt] = null;
					}
                    // Each slot's loads, or nothing for an empty slot, are awaited before the next
                    // slot is handled.
                    do
                    {
                        yield return null;
                    } while (loadcnt > 0);
				}

                m_EnemySprList.Add(sprs);
				m_EnemyThumSprList.Add(thumSprs);
                m_EnemyAtkEffList.Add(atkEffList);
            }
            else if (m_BattleType == eBattleType.PvPBattle)
            {
			    // PvP opponents come only from wave 0's pvp_enemy_card_data_list; each card's
			    // seven requests are issued together and then awaited.
			    for (int cnt=0; cnt<m_battleData.battle_wave[0].pvp_enemy_card_data_list.Count; cnt++)
			    {
				    Data_BattleUserCardDataList pvpEnemyCardData = m_battleData.battle_wave[0].pvp_enemy_card_data_list[cnt];
				    if (pvpEnemyCardData == null)
				    {
					    m_PvPEnemyCharaObjList[cnt] = null;
					    m_PvPEnemyCharaThumSprList[cnt] = null;
					    m_PvPEnemyCardStandSprList[cnt] = null;
					    m_PvPEnemyCardSprList[cnt] = null;
					    m_PvPEnemyAtkEffList[cnt] = null;
					    m_PvPEnemyCrtAtkEffList[cnt] = null;
					    m_PvPEnemyCardSkillEffList[cnt] = null;
				    }
				    else
				    {
					    //キャラ読み込み
					    loadcnt++;
					    LoadStoryChara(
									    pvpEnemyCardData.mst_chara.CharaId,
									    pvpEnemyCardData.mst_chara.CharaName,
									    cnt,
									    m_PvPEnemyCharaObjList,
									    () =>
									    {
										    loadcnt--;
									    });

					    //キャラ顔アイコン読み込み
					    loadcnt++;
					    UtilBattle.LoadCharaThum(this, pvpEnemyCardData.mst_card_id, cnt, m_PvPEnemyCharaThumSprList, m_EnemyThumResKeyList,
						    () =>
						    {
							    loadcnt--;
						    });

					    //キャラカード立ち絵
					    loadcnt++;
					    UtilBattle.LoadCharaCard(this, pvpEnemyCardData.mst_card_id, cnt, m_PvPEnemyCardSprList, m_EnemyResKeyList,
						    () =>
						    {
							    loadcnt--;
						    });

					    //キャラ攻撃エフェクト
					    loadcnt++;
					    UtilBattle.LoadAttackEffect(this, BattleConfig.eUnitType.PvPEnemy, pvpEnemyCardData.mst_card.AtkType, false, cnt, m_PvPEnemyAtkEffList, m_EnemyResKeyList,
						    () =>
						    {
							    loadcnt--;
						    });

					    //キャラクリティカル攻撃エフェクト
					    loadcnt++;
					    UtilBattle.LoadAttackEffect(this, BattleConfig.eUnitType.PvPEnemy, pvpEnemyCardData.mst_card.AtkType, true, cnt, m_PvPEnemyCrtAtkEffList, m_EnemyResKeyList,
						    () =>
						    {
							    loadcnt--;
						    });

					    //カードスキルエフェクト
					    loadcnt++;
					    UtilBattle.LoadPvPEnemyCardSkillEffect(this, pvpEnemyCardData.mst_card.SkillEffectId, cnt, m_PvPEnemyCardSkillEffList, m_EnemyResKeyList,
						    () =>
						    {
							    loadcnt--;
						    });

					    //カードデータによる立ち絵
					    loadcnt++;
					    UtilBattle.LoadCardStand(this, pvpEnemyCardData.mst_card_id, cnt, m_PvPEnemyCardStandSprList, m_EnemyThumResKeyList,
						    () =>
						    {
							    loadcnt--;
						    });
					    do
					    {
						    yield return null;
					    } while (loadcnt > 0);

				    }
			    }

            } else if (m_BattleType == eBattleType.CoopBattle)
            {
                // Co-op uses the same per-wave layout as stage battles but with raid boss images;
                // there is no wait per enemy here, so these loads are covered by the final wait
                // after the wave loop.
                List<Data_BattleEnemyDataList> apear_enemy = m_battleData.battle_wave[waveCnt].enemy_data_list;
                Sprite[] sprs = new Sprite[apear_enemy.Count];
                Sprite[] thumSprs = new Sprite[apear_enemy.Count];
                GameObject[] atkEffList = new GameObject[apear_enemy.Count];

                for (int cnt = 0; cnt < apear_enemy.Count; cnt++)
                {
                    if (apear_enemy[cnt] != null)
                    {
                        //エネミー画像
                        loadcnt++;
                        UtilBattle.LoadRaidBossChara(this, apear_enemy[cnt].raid_boss_image, cnt, sprs, m_EnemyResKeyList,
                            ()=>
                            {
                                loadcnt--;
                            });

                        //エネミーthum
                        loadcnt++;
                        UtilBattle.LoadRaidBossThum(this, apear_enemy[cnt].raid_boss_image, cnt, thumSprs, m_EnemyThumResKeyList,
                            () =>
                            {
                                loadcnt--;
                            });

                        //エネミーエフェクトを何も設定しない場合 21 のモノを使用
                        loadcnt++;
                        UtilBattle.LoadAttackEffect(this, BattleConfig.eUnitType.Enemy, 21u, false, cnt, atkEffList, m_EnemyResKeyList,
                            () =>
                            {
                                loadcnt--;
                            });
                    }
                    else
                    {
                        sprs[cnt] = null;
                        thumSprs[cnt] = null;
                    }
                }
                m_EnemySprList.Add(sprs);
                m_EnemyThumSprList.Add(thumSprs);
                m_EnemyAtkEffList.Add(atkEffList);
            }
		}
        // Catches any requests still outstanding, in particular the co-op enemy loads, before the
        // handle is cleared and the mode advances.
        do
        {
            yield return null;
        } while (loadcnt > 0);

        m_Coroutine = null;

        ChangeBattleMode(eMode.CreateResourceFirst);
    }

	/// <summary>
	/// Builds a story character from an attribute dictionary holding 'storage' and 'name', parented
	/// under this object; on creation it sets form 0 and face 0, stores the character at listIndex
	/// and calls endcallback, which the caller's load counter relies on being called once.
	/// </summary>
	void LoadStoryChara(uint fileName, string charaName, int listIndex, StoryChara[] charaList, Action endcallback)
	{
		//キャラ読み込み
		Dictionary<string, object> attr = new Dictionary<string, object>();
		attr.Add("storage", fileName);
		attr.Add("name", charaName);
		Scenario sc = new Scenario(string.Empty, attr);

		StoryChara.Create(sc, this.transform, (StoryChara chara) => 
		{
			chara.SetForm(0, false);
			chara.SetFace(0);
			charaList[listIndex] = chara;
			endcallback();
		});
	}


    //初期キャラ生成
    void ModeCreateResourceFirst()
    {
        // Builds the battle scene from the loaded resources in a single call; Wait is set first
        // and replaced by CreateRessourceEveryTime at the end.
        ChangeBattleMode(eMode.Wait);

		m_WaveEndObj.Initialize(null);
        //初期背景セット
        m_BGCtr.Init(m_BgSprList[0]);

        //playerCharaManager初期化
        List<BattleChara> charaList = new List<BattleChara>();

        for (int cnt = 0; cnt < m_battleData.userCardList.Count; cnt++)
        {
            Data_BattleUserCardDataList card_data = m_battleData.userCardList[cnt];
            //インスタンス生成
            BattlePlayer chara = SingletonMonoBehaviour<BattleDataFactory>.Instance.CreateBattlePlayerObj(BattleConfig.s_READONLY_TEST_PLAYER_CHARA_POSITION[cnt]);
			chara.Init(card_data, m_CharaObjList[cnt], null, m_CharaThumSprList[cnt], m_CharaAtkEffList[cnt], m_CharaCrtAtkEffList[cnt], m_CharaCardSkillEffList[cnt],m_CardStandSprList[cnt]);

            charaList.Add(chara);
        }

        m_BtPlayerManager.Init(charaList);

        // Slot 0 is the default acting character; DirectingAllWin later reads m_NowActChara for
        // the final win cut-in.
        m_NowActChara = m_BtPlayerManager.GetBattleChara(0);

        if (m_BattleType == eBattleType.StageBattle || m_BattleType == eBattleType.CoopBattle)
        {
            //初期化
            List<BattleChara> enemyList = new List<BattleChara>();
            // Stage and co-op create a full set of empty enemy slots here, which
            // ModeCrateRessourceEveryTime fills with each wave's enemies.
            for (int cnt = 0; cnt < BattleConfig.s_READONLY_CHARA_MAX; cnt++)
            {
                //インスタンス生成
                BattleEnemy enemy = SingletonMonoBehaviour<BattleDataFactory>.Instance.CreateBattleEnemyObj(BattleConfig.s_READONLY_TEST_ENEMY_CHARA_POSITION[cnt]);
                enemy.Init(null, null, null, null, null);

                enemyList.Add(enemy);
            }
            m_BtEnemyManager.Init(enemyList);
        }
        else if (m_BattleType == eBattleType.PvPBattle)
        {
            //初期化
            List<BattleChara> enemyList = new List<BattleChara>();
            // PvP enemies are created once from wave 0's cards, using the same slot indices as
            // during loading.
            for (int cnt = 0; cnt < m_battleData.battle_wave[0].pvp_enemy_card_data_list.Count; cnt++) {
			    Data_BattleUserCardDataList card_data = m_battleData.battle_wave[0].pvp_enemy_card_data_list[cnt];
			    //インスタンス生成
			    BattlePvPEnemy enemy = SingletonMonoBehaviour<BattleDataFactory>.Instance.CreateBattlePvPEnemyObj(BattleConfig.s_READONLY_TEST_ENEMY_CHARA_POSITION[cnt]);
			    enemy.Init(card_data, m_PvPEnemyCharaObjList[cnt], m_PvPEnemyCardSprList[cnt], m_PvPEnemyCharaThumSprList[cnt], m_PvPEnemyAtkEffList[cnt], m_PvPEnemyCrtAtkEffList[cnt], m_PvPEnemyCardSkillEffList[cnt], m_PvPEnemyCardStandSprList[cnt]);

                enemyList.Add(enemy);
            }
            m_BtEnemyManager.Init(enemyList);
        }

        string areaName = string.Empty;
        int nowWave = 0;
        int maxWave = 0;
        switch (m_BattleType) {
            case eBattleType.StageBattle: {
                    // The area master supplies the header name and wave total; when no record
                    // exists for m_AreaId the header shows an empty name and one wave.
                    MasterArea masterArea = MasterBase<MasterArea>.Get(m_AreaId.ToString());
                    if (masterArea != null) {
                        areaName = masterArea.area_name;
                        maxWave = masterArea.wave_count;
                    } else {
                        areaName = string.Empty;
                        maxWave = 1;
                    }
                    nowWave = (int)m_battleData.battle_wave[0].waveNo;
                } break;
            case eBattleType.PvPBattle: {
                    areaName = m_battleData.enemyUserName;
                    nowWave = 1;
                    maxWave = 1;
                } break;
            case eBattleType.CoopBattle: {
                    areaName = GlobalText.GetText(GlobalTextID.BATTLE_RAID_TITLE, "_強襲的頭目戰");
                    nowWave = 1;
                    maxWave = 1;
                }break;
        }
        m_BattleUIMgr.SetEenemyArmyInfo(areaName, nowWave, maxWave);

        //リソース生成モードへ
        ChangeBattleMode(eMode.CreateRessourceEveryTime);
    }

    //エネミーキャラやbgはもうないから後で違う部屋に立てる //UN運命の交差路
    //ウェーブリザルトのキャラクターとも被ってる
    void ModeCrateRessourceEveryTime()
    {
        //Wave終了ポップアップの最新リストを作成
		m_Battle_log = m_battleData.battle_wave[m_NowWaveNum].battle_log_list;

        // Per-wave setup: m_Battle_log now points at this wave's log, enemy slots are cleared, and
        // this wave's enemies and effects are bound. It runs for the first wave and after every
        // GoNextWave.
        m_BtEnemyManager.Reset();

        // 遭遇敵がいる時のみロード 空データに対してのエラー回避
        if (m_battleData.battle_wave[m_NowWaveNum].lotsID != (int)BattleConfig.eDirectingType.ItemOnly)
        {
            if (m_BattleType == eBattleType.StageBattle || m_BattleType == eBattleType.CoopBattle)
            {
                // Effect instances of the previous wave are destroyed before new ones are made, so
                // only one wave's instances exist at a time.
                if (m_EnemyNowWaveAtkEffList.Count != 0)
                {
                    for (int i = m_EnemyNowWaveAtkEffList.Count - 1; 0 <= i; i--)
                    {
                        GameObject.Destroy(m_EnemyNowWaveAtkEffList[i]);
                    }
                    m_EnemyNowWaveAtkEffList.Clear();
                }
                for (int i = 0; i < m_EnemyAtkEffList[m_NowWaveNum].Length; i++)
                {
                    GameObject atkEffIns = null;
                    // A null prefab still adds a null entry, keeping the instance list aligned
                    // with enemy slots; real instances start inactive.
                    if (m_EnemyAtkEffList[m_NowWaveNum][i] != null)
                    {
                        atkEffIns = MonoBehaviour.Instantiate( m_EnemyAtkEffList[m_NowWaveNum][i] );
                        atkEffIns.SetActive(false);
                    }
                    m_EnemyNowWaveAtkEffList.Add(atkEffIns);
                }
                ((BattleEnemyManager)m_BtEnemyManager).UpdateData(m_battleData.battle_wave[m_NowWaveNum].enemy_data_list, m_EnemySprList[m_NowWaveNum], m_EnemyThumSprList[m_NowWaveNum], m_EnemyNowWaveAtkEffList, m_EnemyNowWaveAtkEffList);
            }
        }


        int nowWave = 0;
        switch (m_BattleType) {
            case eBattleType.StageBattle: {
                    // Only stage battles show the wave's own waveNo; PvP and co-op always show 1.
                    nowWave = (int)m_battleData.battle_wave[m_NowWaveNum].waveNo;
                } break;
            case eBattleType.PvPBattle: {
                    nowWave = 1;
                } break;
            case eBattleType.CoopBattle: {
                    nowWave = 1;
                } break;
        }
        m_BattleUIMgr.SetNowWaveNo(nowWave);

        SoundManager.PlayBGM(m_battleData.battle_wave[m_NowWaveNum].bgm);

        ChangeBattleMode(eMode.Start);
    }

    /// <summary>
    /// Runs the wave opening. With skip on, any running opening coroutine is stopped and the
    /// instant setup runs at once; otherwise a coroutine is started once and ModeStartEnd is
    /// reached through callbacks.
    /// </summary>
    void ModeStart()
    {
        // おまかせ中
        if (m_IsSkip)
        {
            //開始演出 コルーチン終了
            if (m_StartCoroutine != null)
            {
                StopCoroutine(m_StartCoroutine);
                m_StartCoroutine = null;
            }

            // The instant setup calls ModeStartEnd itself, so MainLoop is reached within this
            // call.
            _SkipModeStart(ModeStartEnd);
        }
        else
        {
            if (m_StartCoroutine == null)
            {
                // １ウェーブ目の場合は初期演出を入れる
                if (m_NowWaveNum == 0)
                {
                    // Only the first wave gets the fade-in, unit skill cut-ins and UI slide; later
                    // waves go straight to the enemy entrance.
                    m_StartCoroutine = StartCoroutine(DirectingFirstStart(FirstStartEnd));
                }
                else
                {
                    FirstStartEnd();
                }
            }
        }
    }

    /// <summary>
    /// Continuation after the first-wave opening; skip is checked again because it may have been
    /// switched on while the opening ran.
    /// </summary>
    void FirstStartEnd()
    {
        // スキップ ※DirectingFirstStartがおまかせ中は即時終わってしまう
        if (m_IsSkip)
        {
            _SkipModeStart(ModeStartEnd);
        }
        else
        {
            m_StartCoroutine = StartCoroutine(_ModeStart(ModeStartEnd));
        }
    }

    /// <summary>
    /// Common end of every start path: the handle is cleared and MainLoop begins in Start so the
    /// first log entry is read.
    /// </summary>
    void ModeStartEnd()
    {
        //コルーチン参照解除
        m_StartCoroutine = null;

        m_ModeState = BattleManager.eModeState.Start;
        ChangeBattleMode(eMode.MainLoop);
    }

    /// <summary>
    /// Stops the opening coroutine and snaps the UI to its main layout; the handle is left set, so
    /// ModeStart's skip branch stops and clears it on its next call.
    /// </summary>
    void EndStartMove()
    {
        if (m_StartCoroutine != null)
        {
            StopCoroutine(m_StartCoroutine);
            m_BattleUIMgr.SetMainPosition();
        }
    }

    bool WaitSkipCheck()
    {
        return m_IsSkip;
    }

    //最初に開始する時はここから
    IEnumerator DirectingFirstStart(Action endCallback)
    {
        // First-wave opening: fade-in, half-second pause, player and enemy unit skill cut-ins, UI
        // slide unless PvP, then menu and back key are enabled. Each wait uses a counter or flag
        // changed by a callback, and frames are yielded until it clears.
        int waitCount = 0;

        if (m_NowWaveNum == 0)
        {
            Data_Battle_Wave firstWaveData = m_battleData.battle_wave[0];

            ScreenManager.touchGuardEnable = false;

            //遷移後のフェードイン
            bool isFade = false;
            // Only a fade already in progress is reversed; with no fade the loop below yields a
            // single frame.
            if (ScreenManager.IsFade())
            {
                isFade = true;
                ScreenManager.FadeIn(() =>
                {
                    isFade = false;
                });
            }
            do
            {
                yield return null;
            } while (isFade);

            yield return UtilBattle.CreateWaitForSeconds(0.5f);

            //ユニットスキル演出

            if (firstWaveData.unitskill_data_list.Count != 0)
			{
                // The player cut-in is awaited before the enemy one is started, so the two never
                // overlap.
                waitCount++;
                DirectingUnitSkill(m_battleData.userCardList, firstWaveData.unitskill_data_list, m_CharaCardSprList,
                    () =>
                    {
                        waitCount--;
                    });
                do
                {
                    yield return null;
                } while (waitCount > 0);
            }

            // Enemy unit skills take their cards from pvp_enemy_card_data_list and their images
            // from the PvP card sprites.
            if (firstWaveData.enemy_unitskill_data_list.Count != 0)
			{
                waitCount++;
                DirectingUnitSkill(firstWaveData.pvp_enemy_card_data_list, firstWaveData.enemy_unitskill_data_list, m_PvPEnemyCardSprList,
                    () =>
                    {
                        waitCount--;
                    });
                do
                {
                    yield return null;
                } while (waitCount > 0);
            }

            if (m_BattleType == eBattleType.PvPBattle)
            {
                //pvp中はスキップする。
            }
            else
            {
                //UIスライド演出
                m_BattleUIMgr.InitMove();

                waitCount++;

                Action end = () =>
                {
                    waitCount--;
                };

                do
                {
                    // SlideInPlayer is called every frame until its callback fires; with skip on
                    // the loop does not yield, so the call repeats within the frame until the
                    // slide reports done.
                    m_BattleUIMgr.SlideInPlayer(end, m_IsSkip);
                    if (!WaitSkipCheck())
                        yield return null;
                } while (waitCount > 0);
            }

            // The battle menu and back key become usable only after the opening has finished.
            m_BattleMenu.ChangeActive(true);

            // バックキー 有効
            InputManager.BackKeyEventLock(false);
        }
        
        //次の処理に移行
        endCallback();
    }

    //各UIが走る処理 //ここが動き終了神に次の行動設定する
    IEnumerator _ModeStart(Action endCallback)
    {
        //defaultだった場合演出スキップ
        if (!WaitSkipCheck())
        {
            // Wave entrance chosen by the wave's lotsID for stage and co-op, or the VS sequence
            // for PvP. Skip is re-checked between steps so switching it on mid-way drops the rest;
            // an unknown lotsID logs an error and the wave continues.
            if (m_BattleType == eBattleType.StageBattle || m_BattleType == eBattleType.CoopBattle)
            {
                if (!WaitSkipCheck())
                {
                    switch ((BattleConfig.eDirectingType)m_battleData.battle_wave[m_NowWaveNum].lotsID)
                    {
                        case BattleConfig.eDirectingType.Zako:
                            yield return StartCoroutine(DirectingEnemyAppearZako());
                            break;
                        case BattleConfig.eDirectingType.Boss:
                            yield return StartCoroutine(DirectingEnemyAppearBoss());
                            break;
                        case BattleConfig.eDirectingType.ItemOnly:
                            yield return StartCoroutine(DirectingGetItemOnly());
                            break;
                        default:
                            SBDebugManager.LogError("lotsID error");
                            break;
                    }
                }
            }
            else if (m_BattleType == eBattleType.PvPBattle)
            {
                yield return StartCoroutine(DirectiongPvPStart());
            }
            if (!WaitSkipCheck())
            {
                yield return UtilBattle.CreateWaitForSeconds(0.5f);
            }
        }

        // The callback runs on every path, skipped or not, so ModeStartEnd is always reached once
        // the coroutine ends.
        endCallback();
        yield break;
    }


    /// <summary>
    /// Instant counterpart of _ModeStart: same choice by battle type and lotsID, then the callback
    /// right away.
    /// </summary>
    void _SkipModeStart(Action endCallback)
    {
		if (m_BattleType == eBattleType.StageBattle || m_BattleType == eBattleType.CoopBattle)
        {
			switch ((BattleConfig.eDirectingType)m_battleData.battle_wave[m_NowWaveNum].lotsID)
			{
				case BattleConfig.eDirectingType.Zako:
					SkipDirectingEnemyAppearZako();
					break;
				case BattleConfig.eDirectingType.Boss:
					SkipDirectingEnemyAppearBoss();
					break;
				case BattleConfig.eDirectingType.ItemOnly:
					SkipDirectingGetItemOnly();
					break;
				default:
					SBDebugManager.LogError("lotsID error");
					break;
			}
        }
        else if (m_BattleType == eBattleType.PvPBattle)
        {
            SkipDirectiongPvPStart();
        }

        endCallback();
    }


    /// <summary>
    /// Starts the unit skill cut-in with a table of data. The loop walks
    /// s_READONLY_UNITSKILL_MAX_NUM slots of cardList, so the list needs at least that many
    /// entries; filled slots are counted into 'num', empty ones get eye position 0 and character id
    /// 0.
    /// </summary>
    void DirectingUnitSkill(List<Data_BattleUserCardDataList> cardList, List<Data_BattleUnitSkillDataList> unitSkillDataList, Sprite[] charaCardSprList, Action endCallback)
    {
        // ※カードの枚数分だけ表示

        int charaCnt = 0;
        float[] eyePosList = new float[BattleConfig.s_READONLY_UNITSKILL_MAX_NUM];
        UInt32[] mstCharaIdList = new UInt32[BattleConfig.s_READONLY_UNITSKILL_MAX_NUM];

        for (int i = 0; i < BattleConfig.s_READONLY_UNITSKILL_MAX_NUM; i++)
        {
            if (cardList[i] != null)
            {
                charaCnt++;
                eyePosList[i] = cardList[i].mst_card.CardEyePos;
                mstCharaIdList[i] = cardList[i].mst_chara.CharaId;
            }
            else
            {
                eyePosList[i] = 0f;
                mstCharaIdList[i] = 0;
            }
        }

		Hashtable ht = new Hashtable();

        ht.Add("num", charaCnt);
        
        ht.Add("charaCardList", charaCardSprList);
        
        //ユニットスキルのよるカードイラストフォーカスの為
        ht.Add("unitskillDaraList", unitSkillDataList);
		//ユニットスキルカットインのため
		ht.Add("eyePosList", eyePosList);
        ht.Add("mstCharaIdList", mstCharaIdList);

        // ユニットスキル登場とユニットスキル使用を個別で出すためにtype追加
        SingletonMonoBehaviour<BattleCutInManager>.Instance.StartCutIn(BattleCutInManager.eCutInType.UnitSkill, ht, endCallback);
    }

    //雑魚演出
    IEnumerator DirectingEnemyAppearZako()
    {

        // Normal enemy entrance: wave-number cut-in, enemy fade and slide in, a 0.3 second pause,
        // then both status UIs move out together. With skip on the cut-in is left out and the
        // loops do not yield.
        int waitCount = 0;

        //敵出現演出
        if (!WaitSkipCheck())
        {
            waitCount++;

			Hashtable ht = new Hashtable();
			ht.Add("battle_num", m_battleData.battle_wave[m_NowWaveNum].waveNo);

			SingletonMonoBehaviour<BattleCutInManager>.Instance.StartCutIn(BattleCutInManager.eCutInType.EnemyAppear, ht, () =>
            {
                waitCount--;
            });
            do
            {
                yield return null;
            } while (waitCount > 0);
        }

        //雑魚の個数は可変
        waitCount++;
        m_BattleUIMgr.InitMove();
        m_BattleUIMgr.FadeInEnemy(() => { }, m_IsSkip, 0);
        do
        {
            // The slide is driven every frame until its callback brings waitCount back to zero.
            m_BattleUIMgr.SlideInEnemy(()=> {waitCount--;}, m_IsSkip);
            if (!WaitSkipCheck())
                yield return null;
        } while (waitCount > 0);

        //到着後ちょっと待ち
        if (!WaitSkipCheck())
            yield return UtilBattle.CreateWaitForSeconds(0.3f);

        bool movePlayerEnd = false;
        bool moveEnemyEnd = false;

        m_BattleUIMgr.InitMove();
        Action MovePlayerUIEnd = () =>
            {
                movePlayerEnd = true;
            };
        Action MoveEnemyUIEnd = () =>
            {
                moveEnemyEnd = true;
            };

        // Both move-outs are driven every frame and the loop ends only when both callbacks have
        // fired.
        do
        {
            m_BattleUIMgr.MoveOutPlayerUI(MovePlayerUIEnd, m_IsSkip);
            m_BattleUIMgr.MoveOutEnemyUI(MoveEnemyUIEnd, m_IsSkip);
            if (!WaitSkipCheck())
                yield return null;
        } while (!(movePlayerEnd && moveEnemyEnd));

        // ロボ演出フェードインSE
        SoundManager.PlaySE(18u, false);
    }

    //雑魚演出スキップ時
    void SkipDirectingEnemyAppearZako()
    {
        // Same UI calls as the normal entrance without cut-in, callbacks or waits.
        m_BattleUIMgr.InitMove();
		m_BattleUIMgr.FadeInEnemy(() => { }, m_IsSkip, 0);
		//雑魚の個数は可変
		m_BattleUIMgr.SlideInEnemy(null, m_IsSkip);
        m_BattleUIMgr.InitMove();
        m_BattleUIMgr.MoveOutPlayerUI(null, m_IsSkip);
        m_BattleUIMgr.MoveOutEnemyUI(null, m_IsSkip);
    }

    //ボス演出
    IEnumerator DirectingEnemyAppearBoss()
    {
        // Boss entrance: a random player voice and the boss cut-in play while enemies slide in and
        // the player UI moves out. The cut-in is not awaited during the moves; the final loop
        // waits for it.
        int waitCount = 0;

        //ボス出現演出完了まで待機
        if (!WaitSkipCheck())
        {
            waitCount++;
			BattlePlayer bc = m_BtPlayerManager.GetRandomChara();
			UtilBattle.PlayVoice(BattleConfig.eBattleVoiceType.EnemyAppearLast, bc.GetMstChara().CharaId, null);
			Hashtable ht = new Hashtable();
            // The cut-in is given the sprite in slot 0 of this wave's enemy sprites.
            ht["enemy_spr"] = m_EnemySprList[m_NowWaveNum][0];
            ht["battle_num"] = m_battleData.battle_wave[m_NowWaveNum].waveNo;

            // ボスならアニメーションも可変に出来るようhashを使う
            SingletonMonoBehaviour<BattleCutInManager>.Instance.StartCutIn(BattleCutInManager.eCutInType.BossStart, ht, () =>
            {
                waitCount--;
            });
        }

        bool movePlayerEnd = false;
        bool moveEnemyEnd = false;

        //雑魚移動
        m_BattleUIMgr.InitMove();
        m_BattleUIMgr.FadeInEnemy(() => { }, m_IsSkip, 0);

        Action MovePlayerUIEnd = () =>
            {
                movePlayerEnd = true;
            };
        Action MoveEnemyUIEnd = () =>
            {
                moveEnemyEnd = true;
            };

        do
        {
            m_BattleUIMgr.SlideInOriginEnemy(MoveEnemyUIEnd, m_IsSkip);
            m_BattleUIMgr.MoveOutPlayerUI(MovePlayerUIEnd, m_IsSkip);
            if (!WaitSkipCheck())
                yield return null;
        } while (!movePlayerEnd || !moveEnemyEnd);

        // ※カットインは表示は続くのでここでは待たない

        //ボスカットイン完了まで待機
        do
        {
            // With skip on the cut-in was never started, so waitCount is already 0 and this exits
            // at once.
            if (!WaitSkipCheck())
                yield return null;
        } while (waitCount > 0);
    }

    //ボス演出スキップ時
    void SkipDirectingEnemyAppearBoss()
    {
        // Instant boss entrance with the same UI calls and no cut-in.
        m_BattleUIMgr.InitMove();
        //ボスと雑魚同じり

        //雑魚移動
		m_BattleUIMgr.FadeInEnemy(() => { }, m_IsSkip, 0);
		m_BattleUIMgr.SlideInOriginEnemy(null, m_IsSkip);
        m_BattleUIMgr.MoveOutPlayerUI(null, m_IsSkip);
    }
    
    /// <summary>
    /// Item-only waves have no entrance; the coroutine waits one frame unless skip is on.
    /// </summary>
    IEnumerator DirectingGetItemOnly()
    {
        if (!WaitSkipCheck())
        {
            yield return null;
        }
    }
    
    void SkipDirectingGetItemOnly()
    {
    }

    //PvP開始演出
    IEnumerator DirectiongPvPStart()
    {
        // PvP opening: VS cut-in with the first player model and the first opponent model, then
        // both sides slide in, a pause, and both UIs move out, ending with the same sound as the
        // normal entrance.
        int waitCount = 0;

        //VS演出完了まで待機
        if (!WaitSkipCheck())
        {
            waitCount++;
			Hashtable ht = new Hashtable();
			ht.Add("chara", m_CharaObjList[0]);
			ht.Add("chara_form", 0);
			ht.Add("chara_face", 0);
			ht.Add("vsChara", m_PvPEnemyCharaObjList[0]);
			ht.Add("vsChara_form", 0);
			ht.Add("vsChara_face", 0);

			SingletonMonoBehaviour<BattleCutInManager>.Instance.StartCutIn(BattleCutInManager.eCutInType.PvPVS, ht, () =>
            {
                waitCount--;
            });
            do
            {
                yield return null;
            } while (waitCount > 0);
        }

        //UIスライド演出
        m_BattleUIMgr.InitMove();
        
        // waitCount is raised twice and both slide-ins share one end action, so the loop ends
        // after both have reported, one decrement each.
        waitCount++;
        Action end = () =>
        {
            waitCount--;
        };

        waitCount++;
        m_BattleUIMgr.InitMove();
        m_BattleUIMgr.FadeInEnemy(() => { }, m_IsSkip, 0);
        do
        {
            m_BattleUIMgr.SlideInPlayer(end, m_IsSkip);
            m_BattleUIMgr.SlideInEnemy(end, m_IsSkip);
            if (!WaitSkipCheck())
                yield return null;
        } while (waitCount > 0);

        //到着後ちょっと待ち
        if (!WaitSkipCheck())
            yield return UtilBattle.CreateWaitForSeconds(0.3f);

        bool movePlayerEnd = false;
        bool moveEnemyEnd = false;

        //プレイヤーエネミー移動
        m_BattleUIMgr.InitMove();

        do
        {
            m_BattleUIMgr.MoveOutPlayerUI(() => { movePlayerEnd = true; }, m_IsSkip);
            m_BattleUIMgr.MoveOutEnemyUI(() => { moveEnemyEnd = true; }, m_IsSkip);
            if (!WaitSkipCheck())
                yield return null;
        } while (!movePlayerEnd || !moveEnemyEnd);

        // ロボ演出フェードインSE
        SoundManager.PlaySE(18u, false);
    }
    
    //PvP開始演出スキップ時
    void SkipDirectiongPvPStart()
    {
        // Instant PvP opening with the same UI call order and no waits.
        m_BattleUIMgr.InitMove();
        m_BattleUIMgr.InitMove();
        m_BattleUIMgr.FadeInEnemy(() => { }, m_IsSkip, 0);
        m_BattleUIMgr.SlideInPlayer(null, m_IsSkip);
        m_BattleUIMgr.SlideInEnemy(null, m_IsSkip);
        m_BattleUIMgr.InitMove();
        m_BattleUIMgr.MoveOutPlayerUI(null, m_IsSkip);
        m_BattleUIMgr.MoveOutEnemyUI(null, m_IsSkip);
    }

    //１ターンごとの処理　
    void ModeMainLoop()
    {
        // Plays the log one entry at a time. Start reads the entry at m_NowBattleLogCount and
        // routes it, Wait idles until the action's callback or skip sets End, and End advances the
        // index and returns to Start.
        if (m_ModeState == BattleManager.eModeState.Start)
        {
            // 遭遇敵がアイテムのみの場合ターンの表示をWinへもっていく。
            if (m_battleData.battle_wave[m_NowWaveNum].lotsID == (int)BattleConfig.eDirectingType.ItemOnly)
            {
                // Item-only waves have no log to play, so they go straight to Win.
                m_ModeState = BattleManager.eModeState.Start;
                ChangeBattleMode(eMode.Win);
                return;
            }

            //リストチェック Battle_logが登録されていない場合同じModeで待機
            if (m_Battle_log.Count <= m_NowBattleLogCount)
            {
                // When the log is used up the mode stays in Start and retries every frame, so a
                // splice from ReloadBattleData can extend the list and play resumes.
                return;
            }

            //全滅条件
            switch ((BattleConfig.eAllDeadType)m_Battle_log[m_NowBattleLogCount].annihilationType)
            {
                // annihilationType of the current entry decides: Alive plays it as an action,
                // PlayerDead goes to Lose, EnemyDead goes to Win; in the last two cases the index
                // is not advanced.
                case BattleConfig.eAllDeadType.Alive:
                    m_ModeState = BattleManager.eModeState.Wait;
                    Battle();
                    break;
                case BattleConfig.eAllDeadType.PlayerDead:
                    m_ModeState = BattleManager.eModeState.Start;
                    ChangeBattleMode(eMode.Lose);
                    break;
                case BattleConfig.eAllDeadType.EnemyDead:
                    m_ModeState = BattleManager.eModeState.Start;
                    ChangeBattleMode(eMode.Win);
                    break;
            }
        }
        else if(m_ModeState == BattleManager.eModeState.End)
        {
            //次のターンへ
            m_NowBattleLogCount++;

            // 1つ前のログと違ったらターン数を増やす
            if (m_NowBattleLogCount < m_Battle_log.Count && m_Battle_log[m_NowBattleLogCount].battleTurn != m_Battle_log[m_NowBattleLogCount-1].battleTurn)
            {
                // Example: turns [1,1,2]; stepping to index 1 keeps m_NowTurn, stepping to index 2
                // raises it by one. The bounds check avoids reading past the end when the index
                // has just passed the last entry.
                m_NowTurn++;
            }
            m_ModeState = BattleManager.eModeState.Start;
        }
        else if(m_ModeState == BattleManager.eModeState.Wait)
        {
            //ターンの終了演出の後BattleEndを呼び出す（ダメージ表示が終了するまでキャラ進行不可）
            if (m_IsSkip == true)
                m_ModeState = BattleManager.eModeState.End;
        }
    }

    void Battle()
    {
        // Dispatches the current entry by actionType; any other value leaves the sub-state at
        // Wait, which was set before this call.
        Data_BattleDetail btLog = m_Battle_log[m_NowBattleLogCount];

        switch ((BattleConfig.eActionType)btLog.actionType)
        {
            case BattleConfig.eActionType.Attack:
                Attack(btLog);
                break;
            case BattleConfig.eActionType.Heal:
                Heal(btLog);
                break;
            case BattleConfig.eActionType.Skill:
                Skill(btLog);
                break;
			case BattleConfig.eActionType.DoubleAttack:
				DoubleAttack(btLog);
				break;
        }
    }

    List<BattleChara> GetTargetChara(Data_BattleDetail btLog, BattleConfig.eActorsTeamType targetTeam, bool allFlag = false)
    {
		// Returns one entry per slot, s_READONLY_CHARA_MAX long: a slot holds the target team's
		// character when targetIDs contains its one-based id, otherwise null. Example: targetIDs
		// {1,3} give [slot0, null, slot2, null, ...]. With team None every entry is null.
		List<BattleChara> target = new List<BattleChara>();
		for (int cnt=0; cnt<BattleConfig.s_READONLY_CHARA_MAX; cnt++)
		{
			BattleChara atkTarget = null;
			//リストに含まれていなかったら攻撃対象がいない扱い
			if ( btLog.targetIDs.Contains( (uint)(cnt+1) ) )
			{
				switch (targetTeam)
				{
					case BattleConfig.eActorsTeamType.Player:
						atkTarget = m_BtPlayerManager.GetBattleChara(cnt);
						break;
					case BattleConfig.eActorsTeamType.Enemy:
						atkTarget = m_BtEnemyManager.GetBattleChara(cnt);
						break;
				}
			}
			target.Add(atkTarget);
		}

		return target;
    }

    BattleConfig.eActorsTeamType GetTargetTeam(BattleConfig.eActorsTeamType playerTeam)
    {
        // Maps a team to its opponents; any other value gives None.
        BattleConfig.eActorsTeamType targetTeam = BattleConfig.eActorsTeamType.None;
        switch(playerTeam)
        {
            case BattleConfig.eActorsTeamType.Player:
                targetTeam = BattleConfig.eActorsTeamType.Enemy;
                break;
            case BattleConfig.eActorsTeamType.Enemy:
                targetTeam = BattleConfig.eActorsTeamType.Player;
                break;
        }

        return targetTeam;
    }

    void Attack(Data_BattleDetail btLog)
    {
		// Normal attack. With skip on, target HPs are written directly from the entry's HP array
		// for the target team; otherwise the acting side's manager animates it and the callback
		// sets End.
		BattleConfig.eActorsTeamType targetTeam = GetTargetTeam((BattleConfig.eActorsTeamType)btLog.playerTeam);
        List<BattleChara> target = GetTargetChara(btLog, targetTeam);

        if (IsSkip == true)
        {
            UInt32[] targetHps = null;
            if (targetTeam == BattleConfig.eActorsTeamType.Enemy)
            {
                targetHps = btLog.enemyHPs;
            }
            else
            {
                targetHps = btLog.userHPs;
            }
            SetDamageOnly(btLog, target, targetHps);
            m_ModeState = BattleManager.eModeState.End;
        }
        else
        {
            BattleCharaManager actorsMgr = null;
            if (btLog.playerTeam == (uint)BattleConfig.eActorsTeamType.Player)
            {
                actorsMgr = m_BtPlayerManager;
            }
            else
            {
                actorsMgr = m_BtEnemyManager;
            }

            // Only player attacks record the acting character in m_NowActChara.
            if (btLog.playerTeam == (uint)BattleConfig.eActorsTeamType.Player)
            {
                m_NowActChara = actorsMgr.DirectingAttack(btLog.playerID, target, btLog.damageList, btLog.targetStates, btLog.criticalType, () =>
                {
                    m_ModeState = BattleManager.eModeState.End;
                });
            }
            else
            {
                actorsMgr.DirectingAttack(btLog.playerID, target, btLog.damageList, btLog.targetStates, btLog.criticalType, () =>
                {
                    m_ModeState = BattleManager.eModeState.End;
                });
            }
        }
    }

    
    void SetDamageOnly(Data_BattleDetail btLog, List<BattleChara> targets, UInt32 [] targetHps)
    {
        // targetHps and targetStates are indexed by the same slot as targets, so both arrays need
        // an entry per slot; null targets are left untouched.
        for(int i =0;i<targets.Count;i++)
        {
            if (targets[i] != null)
            {
                targets[i].SetHP((long)targetHps[i], btLog.targetStates[i]);
            }
        }
        // For player entries playerID is used directly as the slot index.
        if (btLog.playerTeam == (uint)BattleConfig.eActorsTeamType.Player)
        {
            m_NowActChara = m_BtPlayerManager.GetBattleChara(btLog.playerID);
        }
    }

    void Heal(Data_BattleDetail btLog)
    {
        // With skip on the heal is neither shown nor reported to the server.
        if (IsSkip == true)
        {
            m_ModeState = BattleManager.eModeState.End;
            return;
        }
        // Player heals go through DirectingRequestHeal with APIHeal to report the heal and
        // UserRejectHeal to count refusals, carrying the turn id plus area and wave ids for stage
        // battles. Enemy heals do nothing here and the sub-state stays at Wait.
        if (btLog.playerTeam == (uint)BattleConfig.eActorsTeamType.Player)
        {
            // プレイヤーチームは回復時vs敵のAPI通知
            Hashtable hash = new Hashtable
            {
                { "userID", Global.UserId },
                { "turnID", btLog.battleTurn },
            };
			
			if (m_BattleType == eBattleType.StageBattle)
			{
				hash["areaID"] = m_AreaId;
				hash["waveID"] = m_battleData.battle_wave[m_NowWaveNum].waveNo;
			}

            // プレイヤー側の回復時だけアクターコンに特殊処理を追加
            m_BtPlayerManager.DirectingRequestHeal(btLog.playerID, hash, APIHeal, UserRejectHeal, () =>
            {
                m_ModeState = BattleManager.eModeState.End;
            });
        }
        else
        {
            // 敵チームの回復はAPI通知なし
        }
    }

    //回復を使用しますよのAPI送受信
    void APIHeal(Hashtable requestHash, Action endCallback)
    {
        // Chooses the endpoint by battle type, with a separate one during the first tutorial,
        // parses the response with the PvP or normal parser, and splices it in only when it has at
        // least one wave; endCallback runs after any successful response, spliced or not.
        string api = string.Empty;
		
		if (m_BattleType == eBattleType.StageBattle)
		{
			api = "battle/recovery";
			if (TutorialManager.IsFirstTutorial)
			{
				api = "tutorial/battleRecovery";
			}
		}
		else if (m_BattleType == eBattleType.PvPBattle)
		{
			api = "pvp/recovery";

		}
		else if (m_BattleType == eBattleType.CoopBattle)
		{
			api = "eventRaid/bossRecovery";
		}

        if (api != string.Empty)
        {
            Api.Request(api, requestHash, (object result) =>
            {
                // レスポンスを解析
                Data_Battle btDatatemp = null;

                if (m_BattleType == eBattleType.PvPBattle)
                {
                    btDatatemp = new Data_Battle_PvP(result);
                }
                else
                {
                    btDatatemp = new Data_Battle(result);
                }

                if (btDatatemp != null && btDatatemp.battle_wave != null && btDatatemp.battle_wave.Count > 0) {
                    // 受け取ったデータを組み込み
                    SingletonMonoBehaviour<BattleManager>.Instance.ReloadBattleData(btDatatemp);
                }
                endCallback();


                // チュートリアル処理は共通なので上層で処理する
            }, () =>
            {
                // On failure the request layer gets a coroutine that yields once and ends;
                // endCallback is not called on this path.
                return APIHealFailed();
            }
            );
        }
    }
    
    IEnumerator APIHealFailed()
    {
        yield return null;
    }

    void UserRejectHeal()
    {
        //プレイヤーのみ
        if (m_Battle_log[m_NowBattleLogCount].playerID < m_RejectHealCountList.Length) {
            // Counts a refusal for the acting character; a playerID outside the array is ignored.
            m_RejectHealCountList[m_Battle_log[m_NowBattleLogCount].playerID]++;
        }
    }

    /*スキル処理*/
    void Skill(Data_BattleDetail btLog)
    {
		// Skill entries end instantly under skip or when the skill id in actionTypeValue has no
		// master record. Player skills are animated in every battle type, enemy skills only in
		// PvP; in other types an enemy skill ends the entry at once.
		if (IsSkip == true)
		{
			m_ModeState = BattleManager.eModeState.End;
			return;
		}
        MasterSkillData skillData = MasterBase<MasterSkillData>.Get(btLog.actionTypeValue.ToString());
		if (skillData == null)
		{
			m_ModeState = BattleManager.eModeState.End;
			return;
		}
		BattleConfig.eSkillType skillType = CalcSkillType(btLog);
		BattleConfig.eActorsTeamType targetTeam = GetSkillTargetTeam(btLog, skillType);
		List<BattleChara> target = GetTargetChara(btLog, targetTeam);

        if (btLog.playerTeam == (uint)BattleConfig.eActorsTeamType.Player) //時限付きUNSkill位置の差異修正
        {
            m_NowActChara = m_BtPlayerManager.DirectingSkill(btLog.playerID, target, skillData.SkillId, skillType, btLog.damageList, btLog.targetStates, () =>
            {
                m_ModeState = BattleManager.eModeState.End;
            });
        }
        else
        {
            if (m_BattleType == eBattleType.PvPBattle)
            {
                m_NowActChara = m_BtEnemyManager.DirectingSkill(btLog.playerID, target, skillData.SkillId, skillType, btLog.damageList, btLog.targetStates, () =>
                {
                    m_ModeState = BattleManager.eModeState.End;
                });
            }
            else
            {
                m_ModeState = BattleManager.eModeState.End;
            }
        }
    }

	BattleConfig.eSkillType CalcSkillType(Data_BattleDetail btLog)
	{
		// Combines the acting team with whether targetTeam equals it. Example: player acting on
		// player gives PlayerBuff, enemy acting on player gives EnemyAttack; a team value other
		// than Player or Enemy stays PlayerBuff.
		BattleConfig.eSkillType skillType = BattleConfig.eSkillType.PlayerBuff;
		switch ((BattleConfig.eActorsTeamType)btLog.playerTeam)
		{
			case BattleConfig.eActorsTeamType.Player:
				{
					if (btLog.playerTeam == btLog.targetTeam)
					{
						//味方に対しての味方スキル
						skillType = BattleConfig.eSkillType.PlayerBuff;
					}
					else
					{
						//味方からの敵への攻撃
						skillType = BattleConfig.eSkillType.PlayerAttack;
					}
					break;
				}
			case BattleConfig.eActorsTeamType.Enemy:
				{
					if (btLog.playerTeam == btLog.targetTeam)
					{
						skillType = BattleConfig.eSkillType.EnemyBuff;
					}
					else
					{
						skillType = BattleConfig.eSkillType.EnemyAttack;
					}
					break;
				}
		}

		return skillType;
	}

	BattleConfig.eActorsTeamType GetSkillTargetTeam(Data_BattleDetail btLog, BattleConfig.eSkillType skillType)
	{
		// PlayerBuff and EnemyAttack target the player side, PlayerAttack and EnemyBuff the enemy
		// side; anything else gives None.
		BattleConfig.eActorsTeamType targetTeam = BattleConfig.eActorsTeamType.None;
		if (skillType == BattleConfig.eSkillType.PlayerBuff || skillType == BattleConfig.eSkillType.EnemyAttack)
		{
			targetTeam = BattleConfig.eActorsTeamType.Player;
		}
		else if (skillType == BattleConfig.eSkillType.PlayerAttack || skillType == BattleConfig.eSkillType.EnemyBuff)
		{
			targetTeam = BattleConfig.eActorsTeamType.Enemy;
		}
		return targetTeam;
	}

	void DoubleAttack(Data_BattleDetail btLog)
	{
		// Like Attack, but the animation uses playerIDs for the attackers and records
		// m_NowActChara for either team.
		BattleConfig.eActorsTeamType targetTeam = GetTargetTeam((BattleConfig.eActorsTeamType)btLog.playerTeam);
		List<BattleChara> target = GetTargetChara(btLog, targetTeam);

		if (IsSkip == true)
		{
			UInt32[] targetHps = null;
			if (targetTeam == BattleConfig.eActorsTeamType.Enemy)
			{
				targetHps = btLog.enemyHPs;
			}
			else
			{
				targetHps = btLog.userHPs;
			}
			SetDamageOnly(btLog, target, targetHps);
			m_ModeState = BattleManager.eModeState.End;
		}
		else
		{
			BattleCharaManager actorsMgr = null;
			if (btLog.playerTeam == (uint)BattleConfig.eActorsTeamType.Player)
			{
				actorsMgr = m_BtPlayerManager;
			}
			else
			{
				actorsMgr = m_BtEnemyManager;
			}

			m_NowActChara = actorsMgr.DirectingDoubleAttack(btLog.playerIDs, target, btLog.damageList, btLog.targetStates, () =>
			{
				m_ModeState = BattleManager.eModeState.End;
			});
		}
	}

	void ModeWin()
    {
        // In Start with no win coroutine running, picks a wave win when another wave follows and
        // the final win otherwise. Example: max_battle_num 3 and wave index 1 give 2 < 3, a wave
        // win; at index 2 it is the final win.
        if (m_ModeState == eModeState.Start)
        {
            if (m_WinCoroutine == null)
            {
                m_ModeState = eModeState.Wait;

				if (m_NowWaveNum + 1 < m_battleData.max_battle_num)
				{
					WaveWin();
				}
				else
				{
					AllWin();
				}
            }
        }
        else
        {
			if (m_WinCoroutine != null)
			{
				// If skip is switched on while a wave win plays, the coroutine is cut short, the
				// wave-end panel hidden and ModeWinEnd called directly; the final win is never cut
				// short this way.
				if (m_IsSkip)
				{
					// おまかせ中はキャンセルしていいのはウェーブ中だけ
					if (m_NowWaveNum + 1 < m_battleData.max_battle_num)
					{
						StopCoroutine(m_WinCoroutine);
						m_WaveEndObj.Hide();
						ModeWinEnd();
					}
				}
			}
        }
    }

    void ModeWinEnd()
    {
        // Advances the wave. With another wave to go, log index, turn count and sub-state are
        // reset and the flow goes to GoNextWave; after the last wave hi-speed and skip are turned
        // off and the mode becomes Result, which then waits for the result response.
        m_NowWaveNum++;
		
		if (m_NowWaveNum < m_battleData.max_battle_num)
        {
			SingletonMonoBehaviour<BattleCutInManager>.Instance.cutInWin.hide();

			if (m_IsSkip == false)
			{
				m_WinCoroutine = null;
				m_NowBattleLogCount = 0;
				m_NowTurn = 0;
				m_ModeState = BattleManager.eModeState.Start;
				ChangeBattleMode(eMode.GoNextWave);
			}
			else
			{
				m_WinCoroutine = null;
				m_NowBattleLogCount = 0;
				m_NowTurn = 0;
				m_ModeState = BattleManager.eModeState.Start;
				ChangeBattleMode(eMode.GoNextWave);
			}
		}
		else
		{
			m_WinCoroutine = null;
			if (m_IsHiSpeed == true)
			{
				ChangeHiSpeedFlag();
			}

			if (m_IsSkip == true)
			{
				m_IsSkip = false;
			}
            ChangeBattleMode(eMode.Result);
		}
    }

	void WaveWin()
	{
		// With skip on there is no presentation: ModeWinEnd runs at once and no coroutine handle
		// is stored.
		if (m_IsSkip == false)
		{
			m_WinCoroutine = StartCoroutine(DirectingWaveWin(ModeWinEnd));
		}
		else
		{
			ModeWinEnd();
		}
	}

	void AllWin()
	{
		// The result request goes out before the presentation, so the response can arrive while it
		// plays; ModeResult waits for m_ResultData either way.
		APIResult(BattleConfig.eWinCd.Win,null);
		m_BattleMenu.ChangeActive(false);

        InputManager.BackKeyEventClear();

        // The skip value is passed in before it is cleared, so the cut-in still receives the
        // skip-time setting.
        m_WinCoroutine = StartCoroutine(DirectingAllWin(m_IsSkip, ModeWinEnd));
		//最後はおまかせを解除する
		if (m_IsSkip == true)
		{
			m_IsSkip = false;
		}
	}

	//敵が消えて終了
	IEnumerator DirectingWaveWin(Action endCallback)
	{
		// 「強化合宿開始」以外の場合は、敵が消える演出・UIが戻る演出が入る
		if (m_battleData.battle_wave[m_NowWaveNum].lotsID != (int)BattleConfig.eDirectingType.ItemOnly)
		{
			// Enemy exit and UI return run one after the other.
			yield return StartCoroutine(NextMoveUIOutEnemy());
			yield return StartCoroutine(NextMoveUIInEnemy());
		}

		// Wave rewards are merged into m_GetRewardData before the panel shows this wave's list.
		if (m_battleData.battle_wave[m_NowWaveNum].reward_data_list.Count != 0)
		{
			List<Data_RewardData> rewardList = m_battleData.battle_wave[m_NowWaveNum].reward_data_list;

			// リザルトへ報酬データを渡す
			if (m_GetRewardData == null)
			{
				m_GetRewardData = new List<Data_RewardData>();
			}
			for (int i = 0; i < rewardList.Count; i++)
			{
				// A reward with the same type and type value adds its count to the stored entry,
				// otherwise it is appended. Example: stored {type A, value 10, count 2} and wave
				// reward {A, 10, 3} give count 5.
				int n = m_GetRewardData.FindIndex(obj=>obj.reward_type == rewardList[i].reward_type && obj.reward_type_value == rewardList[i].reward_type_value);
				if (n != -1)
				{
					m_GetRewardData[n].reward_count += rewardList[i].reward_count;
				}
				else
				{
					m_GetRewardData.Add(rewardList[i]);
				}
			}

			// The panel's close callback hides it and continues; ModeWin's skip branch can hide it
			// early instead.
			m_WaveEndObj.Disp(m_battleData.battle_wave[m_NowWaveNum].reward_data_list, () =>
			{
				m_WaveEndObj.Hide();
				endCallback();
			});
		}
		else
		{
			endCallback();
		}
	}

    //UN　ウェーブ終了でwin演出
	IEnumerator DirectingAllWin(bool skipFlag, Action endCallback)
    {
        // ウェーブ開始時の同じ時間操作で原因不明のバグがあるため、
        // ウェーブリザルト画面からリザルト画面に移行したときはタイムスケールを戻す
        TimeManager.timeScale = 1f;

        // 敵が消える演出・UIが戻る演出が入る
        yield return StartCoroutine(NextMoveUIOutEnemy());
        // By here the time scale is back to 1; the UI return follows the enemy exit and both
        // finish before the win cut-in starts.
        yield return StartCoroutine(NextMoveUIInEnemy());

        //win演出
		BattlePlayer chara = m_NowActChara as BattlePlayer;
		// m_NowActChara has to be a BattlePlayer here, since its members are read through this
		// cast.
		bool isCutIn = true;
		Hashtable hash = new Hashtable();
		// The story model is passed only when skipFlag is true; otherwise 'chara' is null.
		if (skipFlag)
		{
			hash.Add("chara", chara.GetStoryChara());
		}
		else
		{
			hash.Add("chara", null);
		}
        hash.Add("chara_form", chara.GetForm());
        hash.Add("chara_face", chara.GetFace());
		hash.Add("charaID", chara.CharaId);
        hash.Add("skip", skipFlag); // 敵停止が復活するため

		SoundManager.PlayJingle((uint)BattleConfig.eJingleNo.BattleWin); // SE勝利演出
		SingletonMonoBehaviour<BattleCutInManager>.Instance.StartCutIn(BattleCutInManager.eCutInType.AllWin, hash, () =>
			{
				isCutIn = false;
			});
		do
		{
			yield return null;
		} while (isCutIn == true);

        // ModeWinEnd runs only after the cut-in's callback, so Result is entered after the win
        // presentation.
        endCallback();
    }

    IEnumerator NextMoveUIOutEnemy()
    {
        // Both helpers drive a UI move every frame until its callback fires and always yield at
        // least one frame, even with skip on.
        m_BattleUIMgr.InitMove();
        bool isMoving = true;

        do
        {
            m_BattleUIMgr.FadeOutEnemy(() => { isMoving = false; }, m_IsSkip);
            yield return null;
        } while (isMoving == true);
    }

    IEnumerator NextMoveUIInEnemy()
    {
        bool isMoving = true;

        do
        {
            m_BattleUIMgr.MoveInEnemyUI(() => { isMoving = false; }, m_IsSkip);
            yield return null;
        } while (isMoving == true);
    }

    //////LOSE
    void ModeLose()
    {
        // Skip and hi-speed are turned off first, so BattleUpdate's loop ends this frame and the
        // lose cut-in plays at normal speed.
        if (m_IsSkip == true)
        {
            m_IsSkip = false;
        }
        if (m_IsHiSpeed == true)
        {
            ChangeHiSpeedFlag();
        }

        m_BattleMenu.ChangeActive(false);

        InputManager.BackKeyEventLock(true);

		SoundManager.PlayJingle((uint)BattleConfig.eJingleNo.BattleLose); // 敗北演出SE
		// What follows depends on the battle type and waits for the lose cut-in's callback; the
		// mode is set to Wait right after starting it.
		SingletonMonoBehaviour<BattleCutInManager>.Instance.StartCutIn(BattleCutInManager.eCutInType.Lose, null, () =>
        {
            if (m_BattleType == eBattleType.StageBattle)
            {
                //１回目はストーリーチュートリアルでは負けないのでコンティニューチュートリアルはない

                // ロストポイント自動消費の有無はコミュ次第 残りポイントのみこっちで
                System.Action loseAction = () =>
                {
                    PopupContinue();
                };

                // Stage battles offer a continue, going through the battle-loss tutorial step
                // first when it has not been done.
                if (!TutorialManager.IsSeccondProgress(TutorialManager.eSecondProgress.BattleLoss))
                {
                    TutorialManager.SeccondTutorialRun(TutorialManager.eSecondProgress.BattleLoss, () =>
                    {
                        loseAction();
                    }, false);
                }
                else
                {
                    loseAction();
                }
            }
            else if (m_BattleType == eBattleType.PvPBattle)
            {
                // PvP has no continue: the loss is reported, the cut-in stopped and the wave index
                // raised before Result.
                APIResult(BattleConfig.eWinCd.Lose, () =>
                {
                    SingletonMonoBehaviour<BattleCutInManager>.Instance.StopCutIn(BattleCutInManager.eCutInType.Lose);
                    m_NowWaveNum++;
                    ChangeBattleMode(eMode.Result);
                });
            }
            else if (m_BattleType == eBattleType.CoopBattle)
            {
                // Co-op runs its own loss tutorial step when not yet done, then leaves through
                // LoseEndCoopBattle.
                if (!TutorialManager.IsSeccondProgress(TutorialManager.eSecondProgress.RaidLoser))
                {
                    TutorialManager.SeccondTutorialRun(TutorialManager.eSecondProgress.RaidLoser, () =>
                    {
                        LoseEndCoopBattle();
                    }, false);
                }
                else
                {
                    LoseEndCoopBattle();
                }
            }
        });
        ChangeBattleMode(eMode.Wait);
    }
    //////////////////////

    void PopupContinue()
    {
        // Continue popup with three callbacks: accept checks held stones against
        // s_READONLY_USE_CONTINUE_STONE and goes to Continue or the shop prompt, decline reports
        // the loss and releases the battle, the third does nothing.
        PopupManager.ShowPopupBattleContinue(() =>
        {
            SingletonMonoBehaviour<BattleCutInManager>.Instance.StopCutIn(BattleCutInManager.eCutInType.Lose);
            //コンティニュー
            if (Global.TotalStoneCount >= BattleConfig.s_READONLY_USE_CONTINUE_STONE)
            {
                ChangeBattleMode(eMode.Continue);
            }
            else
            {
                PopupGoShop();
            }
        },
        () =>
            {
                //戦刻石使用しない場合は結果送信後に戦場を破棄
                APIResult(BattleConfig.eWinCd.Lose, () =>
                {
                    ChangeBattleMode(eMode.ReleaseResource);
                });
            },
        () =>
        {

        });
    }

    void PopupGoShop()
    {
        // Either answer leads back to the continue popup, after the shop if the player chose to
        // open it, so the player leaves this loop only through PopupContinue's choices.
        PopupManager.ShowTwoSelect(GlobalText.GetText(eTextFileId.Menu, GlobalTextID.BATTLE_CONTINUE_TITLE, "-繼續"),
    GlobalText.GetText(eTextFileId.Menu, GlobalTextID.BATTLE_CONTINUE_MESSAGE, "-戰刻石不足。\n是否至商店購買戰刻石？"), (bool yes, Action close) =>
        {
            close();
            if (yes == true)
            {
                //ショップへの割り込み差し込み
                ShopManager.BattleOpenShop(() =>
                {
                    PopupContinue();
                });
            }
            else
            {
                //コンティニューポップアップへ戻る
                PopupContinue();
            }
        });
    }
    /// <summary>
    /// ユニオンバトルアタックにて延長のために商店遷移するポップアップ
    /// </summary>
    private void popupGoShopForOtherUnionAttackExtension(System.Action closedAction)
    {
        // Same shop prompt for the union attack extension; closedAction runs after the shop
        // closes, or right away on no.
        PopupManager.ShowTwoSelect(GlobalText.GetText(eTextFileId.Menu, "unionbattle_extension_shortstone_title", "延長確認"),
    GlobalText.GetText(eTextFileId.Menu, GlobalTextID.BATTLE_CONTINUE_MESSAGE, "戰刻石不足。\n是否至商店購買戰刻石？"), (bool yes, Action close) =>
    {
        close();
        if (yes == true)
        {
            //ショップへの割り込み差し込み
            ShopManager.BattleOpenShop(() =>
            {
                if (closedAction != null)
                {
                    closedAction();
                }
            });
        }
        else if (closedAction != null)
        {
            closedAction();
        }
    });
    }

    void LoseEndCoopBattle()
    {
        // Co-op loss: reports it, then stops the music and loads the raid menu with id 0 and music
        // off.
        APIResult(BattleConfig.eWinCd.Lose, () =>
        {
            SoundManager.StopBGM(true); // 曲を止めるタイミング調整
            Dictionary<string, object> hash = new Dictionary<string, object>()
                {
                    {"id",(uint)0 },
                    {"bgm_play",false}
                };

            LoadMenuSceneAndAllReleaseResource(eMenu.MenuCoopRaid, hash);
        });
    }


    //////////////////////
    //次Waveへ

    void ModeGoNextWave()
    {
        // おまかせ中は即座に次のウェーブへ移行
        if (m_IsSkip)
        {
            // With skip on the new wave's background is set directly; m_NowWaveNum was already
            // advanced by ModeWinEnd.
            m_BGCtr.SetBG(m_BgSprList[m_NowWaveNum]);
            ChangeBattleMode(eMode.CreateRessourceEveryTime);
        }
        else
        {
            // Without skip, three effects run in parallel: Start launches the win cut-in and the
            // background change from the previous wave's image to the current one, Wait drives the
            // scroll and player UI each frame, and End hands over to per-wave setup.
            switch (m_ModeState)
            {
                case eModeState.Start:
                    //たまに同時速度変化で二回演出が走る。。-一度廃止したので問題ない
                    m_GoNextWaveBgFlag = false;
                    m_GoNextWaveTextFlag = false;
                    m_GoNextWaveMovePlayerFlag = false;
                    
                    // Win演出
                    SingletonMonoBehaviour<BattleCutInManager>.Instance.StartCutIn(BattleCutInManager.eCutInType.Win, null, () =>
                    {
                        m_GoNextWaveTextFlag = true;
                    });

                    m_BattleUIMgr.InitMove();

                    // m_NowWaveNum - 1 is the wave just won, always at least 0 because ModeWinEnd
                    // incremented the index before this mode.
                    m_BGCtr.ChangeBGInit(m_BgSprList[m_NowWaveNum - 1], m_BgSprList[m_NowWaveNum]);

                    m_ModeState = eModeState.Wait;
                    break;
                case eModeState.Wait:
                    // すぐに次のウェーブへ行かないようect.Waitでwaveの終了

                    //背景移動が終わったときにぬける
                    m_BGCtr.ChangingBG(() =>
                    {
                        m_GoNextWaveBgFlag = true;
                    }
                    );

                    // プレイヤーキャラ移動後演出
                    if (m_battleData.battle_wave[m_NowWaveNum - 1].lotsID != (int)BattleConfig.eDirectingType.ItemOnly)
                    {
                        m_BattleUIMgr.MoveInPlayerUI(() =>
                        {
                            m_GoNextWaveMovePlayerFlag = true;
                        }, m_IsSkip);
                    }
                    else
                    {
                        // After an item-only wave the player UI never moved out, so its flag is
                        // set without moving; the sub-state becomes End once all three flags are
                        // true.
                        m_GoNextWaveMovePlayerFlag = true;
                    }

                    //３項すべてがtrue:移動終了時
                    if (m_GoNextWaveBgFlag && m_GoNextWaveTextFlag && m_GoNextWaveMovePlayerFlag)
                        m_ModeState = eModeState.End;
                    break;
                case eModeState.End:
                    m_ModeState = eModeState.Start;
                    ChangeBattleMode(eMode.CreateRessourceEveryTime);
                    break;
            }
        }
    }

    /*コンティニュー*/
    void ModeContinue()
    {
        // The menu and back key come back, then a billing item is used and, on success, the
        // continue request is sent; the mode stays Wait until its response.
        ChangeBattleMode(eMode.Wait);
        m_BattleMenu.ChangeActive(true);

        InputManager.BackKeyEventLock(false);

        BillingItemheck(null);
    }
	void BillingItemheck(Action endCallback)
	{
		// Only the success callback is given; when the item cannot be used the flow stays in Wait.
		Billing.UseBillingItem(1u, Billing.eUseType.BattleContinue,
			()=>
			{
				APIContinue(endCallback);
			}, null);
		
	}

	void APIContinue(Action endCallback)
	{
		// Only stage battles have a continue endpoint; other types release the battle.
		if (m_BattleType == eBattleType.StageBattle)
		{
			Hashtable hash = new Hashtable();
			hash["userID"] = Global.UserId;
			hash["areaID"] = m_AreaId;
			hash["waveID"] = m_battleData.battle_wave[m_NowWaveNum].waveNo;
			// The turn of the current log entry, the one that reported the defeat, is sent as
			// turnID.
			hash["turnID"] = m_battleData.battle_wave[m_NowWaveNum].battle_log_list[m_NowBattleLogCount].battleTurn;

			Api.Request("battle/battleContinue", hash, (object result) =>
			{
				// レスポンスを解析
				Data_Battle btDatatemp = new Data_Battle(result);

                // 受け取ったデータを組み込み
                SingletonMonoBehaviour<BattleManager>.Instance.ReloadBattleData(btDatatemp);

                // End makes MainLoop advance m_NowBattleLogCount by one before reading again, so
                // play resumes with the entry after the current index in the spliced log.
                m_ModeState = BattleManager.eModeState.End;

                SoundManager.PlayBGM(m_battleData.battle_wave[m_NowWaveNum].bgm);

                ChangeBattleMode(eMode.MainLoop);
				Firebase.Analytics.FirebaseAnalytics.LogEvent("battle_continue");
			},
			()=>
			{
				return Failed();
			});
		}
		else
		{
			ChangeBattleMode(eMode.ReleaseResource);
		}
	}

	IEnumerator Failed()
	{
		// Failure handler for requests: yields one frame and ends, so the success callback and
		// everything after it do not run.
		yield return null;
	}

	/////////Result

	void ModeResult()
    {
        // Waits until a result response has set m_ResultData. The first call starts setup once:
        // when the screen is fully faded out it plays the win jingle and cut-in and fades in
        // first, otherwise it initialises at once. After setup, UpdateResult runs every frame.
        if (m_ResultData == null)
            return;

        if (!resultInitEnd)
        {
            if (!resultInit)
            {
                resultInitEnd = true;

                resultInit = true;

                Action action = () =>
                {
                    m_ResultMgr.Initialize(m_ResultData, ResultEnd);
                    resultInit = false;
                };

                if (ScreenManager.fadeState == ScreenManager.eFadeStatus.FinishFadeOut)
                {
                    SoundManager.PlayJingle((uint)BattleConfig.eJingleNo.BattleWin); // SE勝利演出
                    SingletonMonoBehaviour<BattleCutInManager>.Instance.ShowAllWinCutin();

                    ScreenManager.FadeIn(() =>
                    {
                        action();
                    });
                }
                else
                {
                    action();
                }
            }
        }
        else
        {
            //リザルト中の更新
            if (!resultInit)
            {
                m_ResultMgr.UpdateResult();
            }
        }
    }

    //1ステージ終了
    void ResultEnd()
    {
        // Passed to m_ResultMgr.Initialize as its completion callback; checks in order raid boss
        // data, other-union appearance and extension, and otherwise plays the first card's result
        // voice and releases the battle.
        if (m_ResultData.raidBossData != null)
        {
            //撃破演出
            m_ModeState = BattleManager.eModeState.Start;
            ChangeBattleMode(eMode.Coop);
        }
        else if (m_ResultData.IsOtherUnionAttackAppeared()) {
            //バトル終了時に敗北していたら、敵軍出現演出。
            m_ModeState = BattleManager.eModeState.Start;
            ChangeBattleMode(eMode.OtherUnionAttackAppeared);
        }
        else if (m_ResultData.IsPossibleOtherUnionAttackExtension()) {
            //敵軍出現演出終わったら、戦刻石足りてれば延長ポップアップを出す
            m_ModeState = BattleManager.eModeState.Start;
            ChangeBattleMode(eMode.OtherUnionAttackExtension);
        }
        else
        {
            if (m_battleData != null)
            {
                UtilBattle.PlayVoice(BattleConfig.eBattleVoiceType.Result, m_battleData.userCardList[0].mst_chara.CharaId, null);
            }
            //一旦戦場画面を削除して画面遷移させる。
            ChangeBattleMode(eMode.ReleaseResource);
        }
    }

    void APIResult(BattleConfig.eWinCd isWin, Action endCallback)
    {
        // Reports the outcome with the refusal counts and stores the parsed response in
        // m_ResultData, replacing any earlier value; endCallback runs after that, then level
        // events are checked.
        Hashtable hash = new Hashtable();
        hash["userID"] = Global.UserId;
        hash["isWin"] = (int)isWin;

        // 拒否カウント
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        // Joins the refusal counters with commas, the last one appended without a trailing comma.
        // Example: [0,2,1,0] gives "0,2,1,0". The array needs at least one element.
        for (int i = 0; i < m_RejectHealCountList.Length - 1; i++)
        {
            text.Append(m_RejectHealCountList[i]);
            text.Append(",");
        }
        text.Append(m_RejectHealCountList[m_RejectHealCountList.Length - 1]);
        hash["refuseCounts"] = text.ToString();
		string api = string.Empty;
		switch (m_BattleType)
		{
			case eBattleType.StageBattle:
				api = "battle/result";
				if (TutorialManager.IsFirstTutorial)
				{
					api = "tutorial/battleResult";
				}
				break;
			case eBattleType.PvPBattle:
				api = "pvp/result";
				break;
			case eBattleType.CoopBattle:
				api = "eventRaid/bossResult";
				break;
		}
        Api.Request(api, hash, (object data) =>
        {
			// The tutorial step runs before endCallback, so callers continue after it.
			m_ResultData = new Api_battle_Result(data);
			TutorialManager.TutorialProcessRun();

			if(endCallback != null)
			{
				endCallback();
			}
            CheckAFEvent(m_ResultData);
        },
		// 通信失敗時
		()=>
		{
			return Failed();
		} );
    }

    void CheckAFEvent(Api_battle_Result _data)
    {
        // Sends level-up events to the analytics services only when the level changed; an extra
        // event is logged only when the new level is exactly 6.
        if (_data == null)
            return;
        if (_data.btr_userInfo == null)
            return;

        if (_data.btr_userInfo.afterLevel != _data.btr_userInfo.beforeLevel)
        {
            AppsFlyerManager.SetTrackRichEvent(AppsFlyerManager.eTrackEvent.af_level_achieved, _data.btr_userInfo.afterLevel.ToString());

                com.adjust.sdk.AdjustEvent adjustEvent = null;
                adjustEvent = new com.adjust.sdk.AdjustEvent(TextConst.GetAdjustEventToken("level_up"));
                adjustEvent.addPartnerParameter("level",  _data.btr_userInfo.afterLevel.ToString());

            com.adjust.sdk.Adjust.trackEvent(adjustEvent);

			Firebase.Analytics.FirebaseAnalytics.LogEvent("level_up", "level", _data.btr_userInfo.afterLevel.ToString());

			if (_data.btr_userInfo.afterLevel == 6) {
                Facebook.Unity.FB.LogAppEvent("fb_mobile_level_achieved", (float)_data.btr_userInfo.afterLevel);
            }
        }
    }

    //戦闘リソース破棄
    void ModeReleaseResource()
    {
        // リザルト画面BGMストップ
        SoundManager.StopBGM(true);

        // Wait holds the flow while the fade-out runs; the destination depends on battle type, and
        // a first-tutorial stage battle sets the tutorial progress and opens the empty menu.
        ChangeBattleMode(eMode.Wait);

        if (m_BattleType == eBattleType.StageBattle)
        {
			if (TutorialManager.IsFirstTutorial)
			{
                // 次にリザルトを出す
                SingletonMonoBehaviour<TutorialManager>.Instance.SetFirstProgress(TutorialManager.eFirstProgress.BattleResultEnd, null, true);

				//リソース破棄後メニューに戻る
				LoadMenuSceneAndAllReleaseResource(eMenu.MenuEmpty);
			}
			else
			{
				//リソース破棄後メニューに戻る
				Dictionary<string, object> hash = new Dictionary<string, object>();
				// Normal stage battles return to stage selection with this battle's quest list
				// type and area id.
				hash["type"] = (Configuration.eBattleType)m_battleData.questListType;
				hash["area_id"] = m_battleData.areaID;
		
                //-メニューをステージ選択に誘導するとき
				LoadMenuSceneAndAllReleaseResource(eMenu.MenuStageBattleSelect, hash);
			}
        }
		else if (m_BattleType == eBattleType.PvPBattle)
		{
			//リソース破棄後メニューに戻る
			LoadMenuSceneAndAllReleaseResource(eMenu.MenuPvPBattleSelect);
		}
		else if (m_BattleType == eBattleType.CoopBattle)
		{
            //リソース破棄後メニューに戻る
            LoadMenuSceneAndAllReleaseResource(eMenu.MenuCoopMain);
        }
    }

    //敵画像や添え物を破棄
    void AllReleaseResource()
    {
        //リソース破棄
		for (int i = 0; i < m_CharaObjList.Length; i++)
		{
			// Drops references to loaded sprites and models, then unloads every key the loaders
			// recorded; callers run it inside a fade-out, before Resources.UnloadUnusedAssets.
			m_CharaObjList[i] = null;
		}
		for (int i = 0; i < m_CharaThumSprList.Length; i++)
		{
			m_CharaThumSprList[i] = null;
		}
		for (int i = 0; i < m_CharaCardSprList.Length; i++)
		{
			m_CharaCardSprList[i] = null;
		}
		for (int i = 0; i < m_CharaCardSkillEffList.Length; i++)
		{
			m_CharaCardSkillEffList[i] = null;
		}
		for (int i = 0; i < m_CharaResKeyList.Count; i++)
		{
			ResourceLoad.Unload(m_CharaResKeyList[i]);
		}
		for (int i = 0; i < m_CharaCardResKeyList.Count; i++)
		{
			ResourceLoad.Unload(m_CharaCardResKeyList[i]);
		}

		for (int i = 0; i < m_EnemySprList.Count; i++)
		{
			for (int j = 0; j < m_EnemySprList[i].Length; j++)
			{
				m_EnemySprList[i][j] = null;
			}
		}
		for (int i = 0; i < m_EnemyThumSprList.Count; i++)
		{
			for (int j = 0; j < m_EnemyThumSprList[i].Length; j++)
			{
				m_EnemyThumSprList[i][j] = null;
			}
		}
		
		for (int i = 0; i < m_PvPEnemyCharaObjList.Length; i++)
		{
			m_PvPEnemyCharaObjList[i] = null;
		}
		for (int i = 0; i < m_PvPEnemyCharaThumSprList.Length; i++)
		{
			m_PvPEnemyCharaThumSprList[i] = null;
		}
		for (int i = 0; i < m_PvPEnemyCardSprList.Length; i++)
		{
			m_PvPEnemyCardSprList[i] = null;
		}
		for (int i = 0; i < m_EnemyResKeyList.Count; i++)
		{
			ResourceLoad.Unload(m_EnemyResKeyList[i]);
		}
		for (int i = 0; i < m_EnemyThumResKeyList.Count; i++)
		{
			ResourceLoad.Unload(m_EnemyThumResKeyList[i]);
		}

		for (int i = 0; i < m_BgSprList.Length; i++)
		{
			m_BgSprList[i] = null;
		}
		for (int i = 0; i < m_ResKeyList.Count; i++)
		{
			ResourceLoad.Unload(m_ResKeyList[i]);
		}
    }

    void ModeCoopMenu()
    {
        // Raid boss appearance after the result: Start stops the music and starts RaidLoad, Wait
        // idles, End parks the flow in Wait; the scene change comes from the whiteout callback
        // handed to the cut-in.
        switch (m_ModeState)
        {
            case eModeState.Start:
                m_ModeState = eModeState.Wait;
                //raid演出開始
                SoundManager.StopBGM(false);
                StartCoroutine(RaidLoad());
                break;
            //有効にする際はWAITを解除する
            case eModeState.Wait:
                break;
            case eModeState.End:
                ChangeBattleMode(eMode.Wait);
                break;
            default:
                break;
        }
    }

    IEnumerator RaidLoad()
    {
        // Loads the boss texture, recording its key for release, and fills the cut-in table with
        // the sprite and WhiteoutStart under 'WhiteoutStCb'. raid_boss_type 1 also loads the
        // evolved image and plays the evolution cut-in, any other type plays the plain one; both
        // set End when done.
        Hashtable hash = new Hashtable();
        yield return StartCoroutine(
            ResourceLoad.LoadEnemyCharaTexture(m_ResultData.raidBossData.raid_boss_image, (ulong key, ResourceObj resObj, Sprite obj) =>
        {
            m_EnemyResKeyList.Add(key); 
            hash.Add("WhiteoutStCb", (Action)WhiteoutStart);
            hash.Add("raid_spr", obj); })
            );

        // 通常フェーズ １ 限定モンスター ２
        if (m_ResultData.raidBossData.raid_boss_type == 1)
        {
            yield return StartCoroutine(
                    ResourceLoad.LoadEnemyCharaTexture(m_ResultData.raidBossData.evolution_raid_boss_image, (ulong key, ResourceObj resObj, Sprite obj) =>
                {
                    m_EnemyResKeyList.Add(key);
                    hash.Add("evo_raid_spr", obj);
                    hash.Add("raid_boss_type", m_ResultData.raidBossData.raid_boss_type);
                })
                   );
            SingletonMonoBehaviour<BattleCutInManager>.Instance.StartCutIn(BattleCutInManager.eCutInType.EvoRaidAppear, hash, () =>
            {
                m_ModeState = eModeState.End;
            });
        }
        else
        {
            SingletonMonoBehaviour<BattleCutInManager>.Instance.StartCutIn(BattleCutInManager.eCutInType.RaidAppear, hash, () =>
            {
                m_ModeState = eModeState.End;
            });
        }
    }

    void WhiteoutStart()
    {
        // Fades to white over 0.2 seconds and then leaves the scene through CoopEnd.
        ScreenManager.FadeOut(0.2f, Color.white, CoopEnd);
    }

    void CoopEnd()
    {
        // Same release sequence as LoadMenuSceneAndAllReleaseResource but run after the white
        // fade, opening the raid menu with id 0 and music off.
        AllReleaseResource();

        Resources.UnloadUnusedAssets();

        // リリース後BGMストップ
        SoundManager.StopBGM(true);

        Dictionary<string, object> hash = new Dictionary<string, object>()
                {
                    {"open_menu",eMenu.MenuCoopRaid},
                    {"bgm_play",false}
                };
        uint id = 0;
        hash.Add("id", id);

        UnitySceneManager.LoadScene(eScene.MainMenu, hash, true);
    }

    void ModeWait()
    {
        // スキップ時にも動作するため、バトルモード以外変更しない。
        // スキップ中には、直前のモードのみ関与する。
    }

    void AnalysisBattleLog()
    {
    }

    void RunBattleLog()
    {
    }

    //チャット頭 -コミュ走りの条件とする
    public bool CheckLastTurnLater()
    {
        // True on the last wave once m_NowTurn reaches the wave's log length minus
        // s_READONLY_CHECK_LAST_MINUS_TURN. Example: if that constant were 3 and the log had 20
        // entries, a turn count of 17 or more returns true.
        if(m_NowWaveNum >= m_battleData.max_battle_num- 1 &&
            m_NowTurn >= m_battleData.battle_wave[m_NowWaveNum].battle_log_list.Count - BattleConfig.s_READONLY_CHECK_LAST_MINUS_TURN)
        {
            return true;

        }
        return false;
    }
    #region ユニオンバトルアタック課題共通処理

    /// <summary>
    /// ユニオンバトルアタック課題で、敗北時に敵軍出現演出をするとき。
    /// </summary>
    private void modeOtherUnionAttackAppeared() {
        // Shows the enemy-appeared message once (Start to Wait), waits for it to close (End), then
        // releases the battle.
        switch(m_ModeState) {
            case eModeState.Start:
                m_ModeState = eModeState.Wait;

                showOtherUnionAttackAppearedPopup(() => {
                    m_ModeState = eModeState.End;
                });
                break;

            case eModeState.Wait:
                break;

            case eModeState.End:
                ChangeBattleMode(eMode.ReleaseResource);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// ユニオンバトルアタック課題で、敗北時に敵軍出現演出を表示する。
    /// </summary>
    private void showOtherUnionAttackAppearedPopup(System.Action closedAction) {
        // Plays sound 2u, closes the message and calls closedAction; both calls are null-checked.
        PopupManager.ShowMessage(GlobalText.GetText("unionbattle_extension_appeared_title", "敵軍闖入"), GlobalText.GetText("unionbattle_extension_appeared_message", "發生敵軍闖入事件。"), (System.Action close) =>
        {
            SoundManager.PlaySE(2u, false);
            if (close != null) {
                close();
            }
            if (closedAction != null) {
                closedAction();
            }
        }, null);
    }

    /// <summary>
    /// ユニオンバトルアタック課題で、敗北時に延長できるときの演出。
    /// </summary>
    private void modeOtherUnionAttackExtension() {
        // Extension flow: offer popup, confirm popup, then a stone check. Too few stones leads to
        // the shop prompt and back to Start, which shows the offer again; enough stones spends
        // them, calls the extension endpoint and shows the new time before End. Declining the
        // confirm returns to Start; declining the offer goes to End, which releases the battle.
        switch(m_ModeState) {
            case eModeState.Start:
                m_ModeState = eModeState.Wait;

                Data_ExtensionData extensionData = m_ResultData.GetOtherUnionAttackExtensionData();
                showOtherUnionAttackExtensionPopup(extensionData, (bool isExtension) => {
                    if(isExtension) {
                        showOtherUnionAttackExtensionConfirmPopup((bool isConfirmed) => {
                            if(isConfirmed) {
                                // Held stones are compared before spending; an equal count is
                                // enough.
                                if(extensionData.UseStoneCount > Global.TotalStoneCount) {
                                    popupGoShopForOtherUnionAttackExtension(() => {
                                        m_ModeState = eModeState.Start;
                                    });
                                } else {
                                    callOtherUnionAttackExtensionApi(m_ResultData.questID, extensionData, (int minute) => {
                                        successOtherUnionAttackExtensionApi(minute, () => {
                                            m_ModeState = eModeState.End;
                                        });
                                    });
                                }
                            } else {
                                m_ModeState = eModeState.Start;
                            }
                        });
                    } else {
                        m_ModeState = eModeState.End;
                    }
                });
                break;

            case eModeState.Wait:
                break;

            case eModeState.End:
                ChangeBattleMode(eMode.ReleaseResource);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// ユニオンバトルアタック課題で、敗北時に延長できるとき、ポップアップを出す。
    /// </summary>
    private void showOtherUnionAttackExtensionPopup(Data_ExtensionData extensionData, System.Action<bool> closedAction) {
        PopupManager.ShowPopupUnionBattleTimeExtension(extensionData, () => {
            if(closedAction != null) {
                closedAction(true);
            }
        }, () => {
            if(closedAction != null) {
                closedAction(false);
            }
        });
    }

    /// <summary>
    /// ユニオンバトルアタック課題で、敗北時に確認ポップアップを出す。
    /// </summary>
    private void showOtherUnionAttackExtensionConfirmPopup(System.Action<bool> closedAction) {
        // はいといいえを反転させる画期的発想
        PopupManager.ShowMultiSelect(GlobalText.GetText("unionbattle_extension_confirm_title", "延長確認"), GlobalText.GetText("unionbattle_extension_confirm_message", "請再次確認。"), (int yes, System.Action close) => {
            SoundManager.PlaySE(2u, false);
            if (close != null) {
                close();
            }
            if (closedAction != null) {
                // Buttons are given as [no, yes], so index 1 is the yes answer.
                closedAction(yes == 1);
            }
        }, new string[] { GlobalText.GetText("common_no", string.Empty), GlobalText.GetText("common_yes", string.Empty) });
    }


    /// <summary>
    /// ユニオンバトルアタック課題で、敗北時に延長を選択したので延長処理をする。
    /// </summary>
    private void callOtherUnionAttackExtensionApi(uint questId, Data_ExtensionData extensionData, System.Action<int> closedAction) {
        // Spends UseStoneCount stones first and sends the request only in the success callback. A
        // null response logs an error and reports 0 minutes; neither step is given a failure
        // handler.
        Billing.UseBillingItem((uint)extensionData.UseStoneCount, () => {
            Hashtable hash = new Hashtable();
            hash["userID"] = Global.UserId;
            hash["mstQuestID"] = questId;
            hash["beforeRemainingExtensionCount"] = extensionData.RemainingExtensionCount;
            Api.Request("eventSupporter/extendOtherUnionAttack", hash, (object result) =>
            {
                if (result != null) {
                    Data_ExtendOtherUnionAttack apiResult = new Data_ExtendOtherUnionAttack(result);
                    if (closedAction != null) {
                        closedAction(apiResult.GetRemainingMinutes());
                    }
                } else {
                    SBDebugManager.LogError("result is null. (eventSupporter/extendOtherUnionAttack)");
                    if (closedAction != null) {
                        closedAction(0);
                    }
                }
            }, null);
        }, null);
    }

    /// <summary>
    /// ユニオンバトルアタック課題で、敗北時に延長結果ポップアップを出す。
    /// </summary>
    private void successOtherUnionAttackExtensionApi(int minute, System.Action closedAction) {
        // Formats the remaining minutes into the message and calls closedAction after the player
        // closes it.
        PopupManager.ShowMessage(GlobalText.GetText("unionbattle_extension_success_title", "延長結果"), string.Format(GlobalText.GetText("unionbattle_extension_success_message", "敵軍闖入剩餘時間延長為<color=red>{0}分鐘</color>。"), minute), (System.Action close) =>
        {
            SoundManager.PlaySE(2u, false);
            if (close != null) {
                close();
            }
            if (closedAction != null) {
                closedAction();
            }
        }, null);
    }


    #endregion

    /////////UI操作系
    public void OnTap()
    {
    }

    //タイムスケール変更
    public void ChangeSpeed(float speed)
    {
        // Sets the global time scale, so it affects everything driven by TimeManager, not only
        // this battle.
        TimeManager.timeScale = speed;
    }

	public void ChangeHiSpeedFlag()
	{
		// Toggles hi-speed and applies it at once.
		m_IsHiSpeed = !m_IsHiSpeed; //フラグ変更
		ChangeHiSpeed();
	}

	public void ChangeHiSpeed()
	{
		//スピードアップ
		if (m_IsHiSpeed == true)
		{
			// On, the hi-speed scale is applied, the button updated and OnHiSpeed pushed onto the
			// back-key stack; off pops it again, so pushes and pops alternate with each toggle.
			ChangeSpeed(BattleConfig.s_READONLY_HISPEED);
            m_BattleMenu.ChangeButton(m_IsHiSpeed);
            InputManager.BackKeyEventPush(m_BattleMenu.OnHiSpeed);
        }
        else
		{
			ChangeSpeed(BattleConfig.s_READONLY_NORMALSPEED);
            m_BattleMenu.ChangeButton(m_IsHiSpeed);
            InputManager.BackKeyEventPop(m_BattleMenu.OnHiSpeed);
        }
	}

    //おまかせ
    public void Skip()
    {
        // Toggles auto mode. Turning it on stops all cut-ins and animations, sets every HP from
        // the current log entry when the index is valid, returns characters to their start
        // positions, and in Start mode ends the opening coroutine; the next dispatch then takes
        // the instant paths. Turning it off changes nothing else.
        m_IsSkip = !m_IsSkip;

        //自動進行する
        if (m_IsSkip == true)
        {
            // スキップ時、演出を即時終了する
            // カットアウト自動停止
            SingletonMonoBehaviour<BattleCutInManager>.Instance.StopCutIn();
            m_BtPlayerManager.StopDirecting();
            m_BtEnemyManager.StopDirecting();

            // The bounds check lets this run before a log is set or after the index has passed the
            // last entry.
            if ( m_Battle_log != null && 0<= m_NowBattleLogCount && m_NowBattleLogCount< m_Battle_log.Count )
            {
                m_BtPlayerManager.SetAllCharaHPCalcState(m_Battle_log[m_NowBattleLogCount].userHPs);
                m_BtEnemyManager.SetAllCharaHPCalcState(m_Battle_log[m_NowBattleLogCount].enemyHPs);
            }

            for (int cnt = 0; cnt < m_BtPlayerManager.Get().Count; cnt++)
            {
                m_BtPlayerManager.Get()[cnt].SetInitPos();
            }

            for (int cnt = 0; cnt < m_BtEnemyManager.Get().Count; cnt++)
            {
                m_BtEnemyManager.Get()[cnt].SetInitPos();
            }

            if (m_BattleMode == BattleManager.eMode.Start)
            {

                EndStartMove();
            }
        }
        
        // コルーチンはモードが変更されたタイミングで破棄されるのでここでは破棄しない
    }

    //進行停止し結果からもう一度リザルト
    public void Retire()
    {
        // カットアウト自動停止
        SingletonMonoBehaviour<BattleCutInManager>.Instance.StopCutIn();

        // Stops all presentation and any win coroutine, clears skip, parks the flow in Wait, and
        // releases the battle once the retire request answers.
        m_BtPlayerManager.StopDirecting();
        m_BtEnemyManager.StopDirecting();

        //winのコルーチン中にretireした場合はコルーチンを終了～勝利リザルト「リトライ」押したらどーなるかわからないけど。
        if (m_WinCoroutine != null)
        {
            StopCoroutine(m_WinCoroutine);
        }

        //スタートコルーチン強制終了＞スタートUIをメインに変更
        EndStartMove();

        //おまかせ回避
        if (m_IsSkip)
        {
            m_IsSkip = false;
        }

        ChangeBattleMode(eMode.Wait);


        APIRetire(()=>
            {
                ChangeBattleMode(eMode.ReleaseResource);
            }
            );
    }

    //リタイアによる結果取得
    void APIRetire(Action endCallback)
    {
        // Sends the current wave and turn with the refusal counts to the retire endpoint, named
        // only for stage battles; the response is not parsed.
        Hashtable hash = new Hashtable();
        hash["userID"] = Global.UserId;
        hash["waveID"] = m_battleData.battle_wave[m_NowWaveNum].waveNo;
        // The current log entry is read here, so m_NowBattleLogCount has to be inside the wave's
        // log when Retire is called.
        hash["turnID"] = m_battleData.battle_wave[m_NowWaveNum].battle_log_list[m_NowBattleLogCount].battleTurn;

        // 拒否カウント
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        for (int i = 0; i < m_RejectHealCountList.Length - 1; i++)
        {
            text.Append(m_RejectHealCountList[i]);
            text.Append(",");
        }
        text.Append(m_RejectHealCountList[m_RejectHealCountList.Length - 1]);
        hash["refuseCounts"] = text.ToString();
		string api = string.Empty;
		switch (m_BattleType)
		{
			case eBattleType.StageBattle:
				api = "battle/retire";
				break;
			case eBattleType.PvPBattle:
				break;
			case eBattleType.CoopBattle:
				break;
		}

		//リタイアでは結果データを作り直さない。
		Api.Request(api, hash, (object result) =>
        {
            //編成・リトライだったりして2回押されたので、たまに通ってしまうらしい。。。
            if (endCallback != null)
            {

                endCallback();
            }
        }, () =>
        {
            return Failed();
        });
    }

    ////////////////////////////////////////////
    // その他メソッド

    void ChangeBattleMode(BattleManager.eMode battleMode)
    {
        //スペルミス罠
        m_BattleMode = battleMode;
    }

    public bool IsNullResultData()
    {
        // Lets other code check whether a result response has arrived yet.
        if (m_ResultData == null)
            return true;

        return false;
    }

    public void LoadMenuSceneAndAllReleaseResource(eMenu menuType, Dictionary<string, object> hash = null)
	{
        // Clears back-key handlers, then on fade-out completion releases resources, unloads unused
        // assets and loads the main menu with open_menu added to hash. The caller's hash must not
        // already contain open_menu, since Dictionary.Add throws on a duplicate key.
        InputManager.BackKeyEventClear();

        if (hash == null) {
            hash = new Dictionary<string, object>();
        }
        ScreenManager.FadeOut(() =>
        {
            AllReleaseResource();

            Resources.UnloadUnusedAssets();

			hash.Add("open_menu", menuType);

            UnitySceneManager.LoadScene(eScene.MainMenu, hash, true);
        });
    }
}
