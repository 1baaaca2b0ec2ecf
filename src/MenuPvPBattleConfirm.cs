/*
 * Builds the PvP pre-battle confirmation screen from the player, enemy and PvP id handed over by
 * MenuPvPBattleSelect, and starts the battle when confirmed. InitCoro reads those values, places
 * one PvPConfirmContent panel per side and then fades in. OnClick routes the menu buttons either
 * to GoBattle or back to the main menu. GoBattle sends the deck and opponent to the generator API
 * and passes its result to the Battle scene. m_UserData, m_EnemyData and m_MstPvPID are filled
 * only by InitCoro and read later by GoBattle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class MenuPvPBattleConfirm : BaseMenu
{
    private const string TXT_KEY_TITLE = "pvpmenu_title";
    private const string TXT_KEY_BTN_START = "pvpmenu_btn_start";

    /// <summary>
    ///  POSTメソッドで使うキー
    /// </summary>
    private const string HASH_USERID = "userID";
    private const string HASH_DECKID = "deckID";
    private const string HASH_ENEMYUSERID = "enemyUserID";
    private const string HASH_MSTPVPID = "mstPvpID";
    private const string HASH_MSTCARDID = "mstCardID";
    /// <summary>
    /// Endpoint that GoBattle calls; its response is forwarded unchanged to the Battle scene under
    /// DIC_KEY_PVPBATTLEDATA.
    /// </summary>
    private const string API_REQ_GENERATOR = "pvp/generator";


    /// <summary>
    /// Keys of the dictionary handed to eScene.Battle together with the generator result.
    /// </summary>
    private const string DIC_KEY_PVPBATTLEDATA = "pvpBattleData";
    private const string DIC_KEY_ENEMYUSERID = "enemyUserID";

    /// <summary>
    /// 確認ボタンのパーツの位置
    /// </summary>
    private enum ePartsPos
    {
        eEffCircle = 0,     // サークルエフェクトの位置
        eCardGroup = 1,     // カード一覧の位置
        eWindow = 2,        // ウィンドウの位置
        eConfirm = 3,       // （−）ボタンの位置
    };
    /// <summary>
    /// Passed to PvPConfirmContent.Init so each panel knows whether it shows the player side or the
    /// enemy side.
    /// </summary>
    public enum eUserType
    {
        Player,             // プレイヤー
        Enemy               // 敵
    };

    [Header("確認畫面路徑")]
    [SerializeField] private Transform m_ConfirmRoot;

    [Header("選單按鈕")]
    [SerializeField] private MenuButtonGroup m_MenuButtonGroup;

    [Header("--開始按鈕（文字）")]
    [SerializeField] private Text m_BtnStartTxt;

    [Header("確認玩家資訊")]
    [SerializeField] private Transform m_TrnsConfirmPlayer;

    [Header("確認對戰對手資訊")]
    [SerializeField] private Transform m_TrnsConfirmEnemy;

    [Header("元件配置prefab")]
    [SerializeField] private PvPConfirmContent m_ContentParts;

    [Header("特效（玩家）")]
    [SerializeField] private GameObject[] m_EfectP;

    [Header("鼓聲特效（對戰對手）")]
    [SerializeField] private GameObject[] m_EfectE;

    /// <summary>
    /// Set in InitCoro only when the incoming hash has no "cardStatus" key, and read by GoBattle.
    /// </summary>
    private PvP_UserData m_UserData;
    private PvP_UserData m_EnemyData;
    private PvPConfirmContent m_ContentP;
    private PvPConfirmContent m_ContentE;

    private uint m_MstPvPID;

    /// <summary>初期化</summary>
    private void Start()
    {
        // The button group reports index 0 for battle start and index 1 for going to the top
        // screen; OnClick handles both.
        m_MenuButtonGroup.onClickEvent += OnClick;
        m_BtnStartTxt.text = GlobalText.GetText(TXT_KEY_BTN_START);
    }

    //---------------------------------------------------
    // トランスフォーム
    //---------------------------------------------------
    /// <summary>
    /// トランスフォーム
    /// </summary>
    /// <param name="trns"></param>
    /// <param name="parent"></param>
    /// <param name="transform"></param>
    public void InitTransform(Transform trns, Transform parent, Transform transform)
    {
        // Reparents first so that the copied localPosition and localScale are taken relative to
        // m_ConfirmRoot; the third parameter is only a layout marker whose local values are
        // copied.
        trns.SetParent(parent);
        trns.localPosition = transform.localPosition;
        trns.localScale = transform.localScale;
    }

    /// <summary>初期化</summary>
    public override void Init(Dictionary<string, object> hash)
    {
        base.Init(hash);

        // Init returns at once; the setup and the fade-in run over later frames in InitCoro.
        StartCoroutine(InitCoro(hash));
    }

    private IEnumerator InitCoro(Dictionary<string, object> hash)
    {
        CommonInit();

        // When the hash carries "cardStatus", no data is read and no panels are created; only the
        // common UI and the fade-in run.
        if (!hash.ContainsKey("cardStatus"))
        {
            // プレイヤーデータ読み込み
            m_UserData = (PvP_UserData)hash[MenuPvPBattleSelect.eTransferData.eUserData.ToString()];

            // 対戦相手のデータ読み込み
            m_EnemyData = (PvP_UserData)hash[MenuPvPBattleSelect.eTransferData.eEnemyData.ToString()];

            // ID
            m_MstPvPID = (uint)hash[MenuPvPBattleSelect.eTransferData.eMstIdData.ToString()];


            // 初期化
            m_ContentP = Instantiate(m_ContentParts, transform);
            InitTransform(m_ContentP.transform, m_ConfirmRoot, m_TrnsConfirmPlayer);
            // The enemy panel is only instantiated after this yield resumes, so the two panels are
            // set up one after the other.
            yield return m_ContentP.Init(m_UserData, eUserType.Player, m_EfectP);

            // 初期化
            m_ContentE = Instantiate(m_ContentParts, transform);
            InitTransform(m_ContentE.transform, m_ConfirmRoot, m_TrnsConfirmEnemy);
            yield return m_ContentE.Init(m_EnemyData, eUserType.Enemy, m_EfectE);
        }

        // The touch guard is released only once the fade-in has finished, so input stays blocked
        // while the screen appears.
        ScreenManager.FadeIn(() =>
        {
            ScreenManager.touchGuardEnable = false;
        });
    }

    /// <summary>
    /// 共通項目初期化
    /// </summary>
    private void CommonInit()
    {
        CommonUI.Show(CommonUI.eMenuType.PvPConfirm);
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
        CommonUI.ShowTitle(CommonUI.eMenuArea.Battle, GlobalText.GetText(TXT_KEY_TITLE));
        CommonUI.HideFooter();
        CommonUI.ShowHome();
    }

    /// <summary>
    /// 一つ前に戻る
    /// </summary>
    protected override void OnBack()
    {
        base.OnBack();
        // Input is blocked before the fade-out so nothing else can be pressed while the select
        // menu loads.
        ScreenManager.touchGuardEnable = true;
        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadMenu(eMenu.MenuPvPBattleSelect);
        });
    }

    /// <summary>
    /// ボタンを押したとき
    /// 0:バトル開始（－）
    /// 1:トップ画面へ（＼）
    /// </summary>
    /// <param name="index"></param>
    private void OnClick(int index)
    {
        switch (index)
        {
            case 0:// バトル開始
                // The guard goes up before the request starts, which blocks a second press while
                // the request is pending.
                ScreenManager.touchGuardEnable = true;
                StartCoroutine(GoBattle());
                SoundManager.PlaySE(2u);
                break;
            case 1:// トップ画面へ
                SoundManager.PlaySE(3u);
                ScreenManager.touchGuardEnable = true;
                ScreenManager.FadeOut(() =>
                {
                    UnitySceneManager.LoadMenu(eMenu.MainMenu);
                });
                break;
            default:
                break;
        }

    }

    /// <summary>
    ///  バトルへ遷移
    /// </summary>
    /// <returns></returns>
    private IEnumerator GoBattle()
    {
        yield return null;

        // リクエストハッシュ作成
        System.Collections.Hashtable requesthash = new System.Collections.Hashtable();
        requesthash[HASH_USERID] = Global.UserId;
        // deckId holds the zero-based page index set by MenuPvPBattleSelect.OnEnemyButton, so the
        // first deck (0) is sent as 1.
        requesthash[HASH_DECKID] = m_UserData.deckId + 1;
        requesthash[HASH_ENEMYUSERID] = m_EnemyData.UserID;
        requesthash[HASH_MSTPVPID] = m_MstPvPID;// PVP種別ID
        for (int i = 0; i < Configuration.DECK_CARD_MAX; i++)
        {// マスタカードID（1～3）
            // Keys are numbered from 1, giving mstCardID1 up to mstCardID{DECK_CARD_MAX};
            // slots past the deck's card count are sent as 0.
            requesthash[HASH_MSTCARDID + (i + 1).ToString()] = m_UserData.deckDataList.masterCardIDs.Count > i ? m_UserData.deckDataList.masterCardIDs[i] : 0;
        }

        // On success the screen fades out, the common UI is hidden and the Battle scene is loaded
        // with the result and the enemy's user id.
        Api.Request(API_REQ_GENERATOR, requesthash, (result) =>
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add(DIC_KEY_PVPBATTLEDATA, result);
            dic.Add(DIC_KEY_ENEMYUSERID, m_EnemyData.UserID);
            ScreenManager.FadeOut(() =>
            {
                CommonUI.Hide();
                UnitySceneManager.LoadScene(eScene.Battle, dic);
            });
        });
    }
}
