/*
 * Shows the detail screen for one card: level, limit breaks, experience gauge, stats, skills,
 * personal map, lock state and an evolution toggle. Init either takes a Data_CardParam from the
 * hash or requests "card/cardDetail", and both paths end in InitSetCardStatusCoroutine, which
 * builds the card view objects, fills the labels and fades the screen in. Those objects are
 * instantiated under CommonUI's front root, so CardInfoDelete removes them before another menu
 * loads or when the menu exits. Tapping the card drives a three-state zoom cycle. A lock change is
 * applied only after "card/cardLock" answers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary>
/// カードの詳細画面
/// </summary>
public class CardStatus : BaseMenu
{
    /// <summary>
    /// カード右上の説明欄の展開状態
    /// </summary>
    private enum eZoomCardState
    {
        /// <summary>
        /// Card at normal size, with both backgrounds shown and the lock icon shown when locked.
        /// </summary>
        NORMAL,
        /// <summary>
        /// Zoomed with the card's decoration turned off and the cover shown; reached from ZOOM by
        /// tapping the tap guard.
        /// </summary>
        ZOOM_DECO,
        /// <summary>
        /// Zoomed with the side bar shown; set when the OnCardZoom animation finishes.
        /// </summary>
        ZOOM,
    }
    /// <summary>
    /// Cycles NORMAL → ZOOM (animated, OnCardZoom) → ZOOM_DECO (instant, OnZoomChangeState) →
    /// NORMAL (animated, OnZoomChangeState).
    /// </summary>
    private eZoomCardState m_ZoomCardState;                         //!< ズーム状態
    #region 戻り先メニュー

    /// <summary>
    /// Read from "back_menu" in Init, giving menu 0 when the key is absent, and loaded by OnBack.
    /// The back_cardStatusFlg path keeps the previous value.
    /// </summary>
    private eMenu m_BackMenu;                                       //!< 戻り先メニュー

    #endregion

    #region フラグ

    /// <summary>
    /// Mirrors the lock state last applied by CardLockSet. OnCardLock asks for its negation, and
    /// the zoom code uses it to hide and restore the lock icon.
    /// </summary>
    private bool m_IsCardLock = false;                              //!< ロック状態
    /// <summary>
    /// True while the evolved form is displayed. Only EvolvedChangeBtnSet writes it, and
    /// OnCardEvolvedChange flips it.
    /// </summary>
    private bool m_IsCardEvolution;                                 //!< 進化前か
    #endregion

    #region Icard No

    /// <summary>
    /// Set in InitSetCardStatusCoroutine from the master entry. A value of 0 makes
    /// EvolvedChangeBtnSet change only the label and leave the card view as it is.
    /// </summary>
    private uint m_BeforeEvolvedCardId;                             //!< Before進化カードid
    private uint m_AfterEvolvedCardId;                              //!< After進化カードid
    /// <summary>
    /// Master card id used for the master lookup and for the lock, album and story requests. It
    /// comes from the hash and is replaced by a non-zero cardParam.MstCardId.
    /// </summary>
    private uint m_MstCardId;
    #endregion

    #region テキスト

    [SerializeField]
    UnityEngine.UI.Text m_LevelLbl;                                 //!< レベル
    [SerializeField]
    UnityEngine.UI.Text m_LimitBreakLbl;                            //!< 限界突破
    [SerializeField]
    UnityEngine.UI.Text m_LimitBreakMaxLbl;                         //!< マックスの限界突破
    [SerializeField]
    TestGauge m_ExpGauge;                                           //!< 経験値ゲージ
    [SerializeField]
    UnityEngine.UI.Text m_ExpGaugeValueLbl;                         //!< 経験値バーに使用するやつ
    [SerializeField]
    Text m_IllustratorText;

    [SerializeField]
    UnityEngine.UI.Text m_HpLbl;                                    //!< HPのステータス
    //              攻撃力
    [SerializeField]
    UnityEngine.UI.Text m_AtkLbl;                                   //!< 攻撃力のステータス
    [SerializeField]
    UnityEngine.UI.Text m_DeffenceLbl;                              //!< 防御力のステータス
    [SerializeField]
    UnityEngine.UI.Text m_SpeedLbl;                                 //!< 速度ステータス
    //              スキルの名前
    [SerializeField]
    UnityEngine.UI.Text m_SkillNameLbl;                             //!< スキルの名前
    //              スキルの説明文
    [SerializeField]
    UnityEngine.UI.Text m_SkillContentLbl;                          //!< スキルの内容
    [SerializeField]
    UnityEngine.UI.Text m_SpecialSkillContentLbl;                   //!< スペシャルスキルの説明文
    [SerializeField]
    UnityEngine.UI.Text[] m_PersonalmapNameLbls;                    //!< パーソナルマップの文字配列
    [SerializeField]
    UnityEngine.UI.Text m_PersonalMapValLbl;                        //!< パーソナルマップのパーセント文字
    #endregion

    #region ゲームオブジェクト

    [SerializeField]
    DeformationalImage m_PersonalMap;                               //!< パーソナルマップ
    [SerializeField]
    UnityEngine.GameObject m_PrefabCardInfo;                        //!< カード模擬国の情報プリハブ
    /// <summary>
    /// Local position under the front root for the card at normal size. It is also the position
    /// both zoom animations start from.
    /// </summary>
    static readonly Vector3 CARDINFO_OBJ_POS = new Vector3(-391.5f, 9.5f);          //!< カードの表示位置画面外
    /// <summary>
    /// Normal-size scale, restored when the card leaves ZOOM_DECO.
    /// </summary>
    static readonly Vector3 CARDINFO_OBJ_SCALE = new Vector3(0.54f, 0.54f, 1.0f); //!< カードの表示サイズ
    static readonly Vector3 CARDINFO_OBJ_CHANGED_SCALE = new Vector3(0.0f, 0.0f, 90.0f);     //!< カードのズーム時の表示サイズ
    [SerializeField]
    UnityEngine.UI.Image m_CardLockImg;                             //!< カードのロックの画像
    [SerializeField]
    UnityEngine.UI.Text m_EvolutionChangeLbl;                       //!< 進化カードの表示テキスト
    [SerializeField]
    UnityEngine.GameObject m_EvolutionChangeBtn;                    //!< 進化カードの表示
    /// <summary>
    /// Local position of the lock icon under the front root, beside the card.
    /// </summary>
    static readonly Vector3 CARDINFO_LOCK_ICON_OBJ_POS = new Vector3(-198f, 263f);  //!< カードのロックの表示位置
    [SerializeField]
    GameObject m_PrefabCardLockIcon;                                //!< カードのロックのプリハブ
    [SerializeField]
    UnityEngine.GameObject m_PrefabCardZoomTapGuard;                //!< ズームに扱うタップガードのプリハブ
    [SerializeField]
    UnityEngine.GameObject m_PrefabZoomSideBar;                     //!< ズーム時の左のバーのプリハブ
    [SerializeField]
    GameObject m_PrefabZoomCover;                                   //!< ズーム時のカバーのプリハブ
    [SerializeField]
    UnityEngine.GameObject m_CardBgBrown;                           //!< カードの茶色の背景
    [SerializeField]
    UnityEngine.GameObject m_CardBgPink;                            //!< カードのピンク色の背景
    [SerializeField]
    UnityUIAtlas m_StoryAtlas = null;                               //!< カードロック画像用のアトラス
    [SerializeField]
    SwitchObject m_LockOrRemoveSwitch;                              //!< アルバムからはずすかロックする状態を持つボタン
    [SerializeField]
    SwitchObject m_StatusDispSwitch;                                //!< カードを持っているか持って無いかの表示切り替え
    [SerializeField]
    UnityEngine.GameObject m_CardStoryButton;                       //!< カードストーリーのボタン

    [SerializeField]
    GameObject m_IllustratorObj;                                    //!< 原画画像

    #endregion

    #region プライベート変数

    /// <summary>
    /// Component of the instantiated card prefab. Zoom, evolution switching and CardInfoDelete all
    /// go through it.
    /// </summary>
    private CardInfo m_CardInfo;                                    //!< カード情報
    private GameObject m_CardLockIcon;                              //!< カードのロック画像
    /// <summary>
    /// Movement helper taken from m_CardInfo; both zoom animations and their completion callbacks
    /// run through it.
    /// </summary>
    private UtilObjectMove m_CardObjectMove;                        //!< カードの移動
    private GameObject m_CardZoomTapGuard;                          //!< カードのズーム時に開放するタップガード
    private GameObject m_CardZoomSideBar;                           //!< カードのズーム時に表示する画像
    private GameObject m_CardZoomCover;                             //!< カードのズーム時に表示する画像
    /// <summary>
    /// Set only on the "mstCardId" + "targetUserId" path. It is compared with Global.UserId so that
    /// the lock button appears only for the viewer's own card.
    /// </summary>
    private uint m_TargetUserId;                                    //!< 自他のアルバムかの判定で使用
    /// <summary>
    /// Base sprite name. With CARD_LOCK_IMG_ON_FORMAT appended it names the locked sprite,
    /// "cai_icon_key_lock".
    /// </summary>
    const string CARD_LOCK_IMG_FORMAT = "cai_icon_key";             //!< カードのロック画像の切り替え
    const string CARD_LOCK_IMG_ON_FORMAT = "_lock";                 //!< カードのロック画像の切り替え

    /// <summary>
    /// True whenever the hash contains "albumFlag", even when its value is 0. In that case an owned
    /// card shows the lock/remove switch whoever owns it.
    /// </summary>
    private bool m_IsAlbam = false;

    /// <summary>
    /// Blocks zoom input while an animation runs. Each animation's completion callback clears it,
    /// and the instant step clears it at once.
    /// </summary>
    private bool m_IsAnim = false;                                  //!< アニメーション中の確認
    #endregion

    /// <summary>
    /// Taken from "backData" and passed back unchanged by OnBack, so the previous menu can restore
    /// itself.
    /// </summary>
    private Dictionary<string, object> m_BackDataHash;

    /// <summary>
    /// False until the first CardLockSet. It is cleared when a lock request starts and set again
    /// when the response is applied, so taps made during a request are ignored.
    /// </summary>
    private bool m_isLockDone = false;                              //!< ロック/アンロック通信完了フラグ

    /// <summary>
    /// Set by CardInfoDelete so that OnExit does not destroy the objects a second time.
    /// </summary>
    bool m_IsCardDelete = false;                                    //!< カードの削除フラグ

    /// <summary>
    /// Read from "haveEvolutionFlg". It lets a card whose EvolutionType is not 1 offer the switch
    /// to its evolved form.
    /// </summary>
    private bool m_HaveEvolutionFlg = false;                        //!< 進化後のカードを表示できるか

    /// <summary>
    /// For example, level 12 of 50 gives "12/&lt;size=24&gt;50&lt;/size&gt;", and Unity rich text
    /// draws the maximum smaller.
    /// </summary>
    const string LEVEL_FORMAT = "{0}/<size=24>{1}</size>";          //!< レベルの表示
    const string LIMIT_BREAK_FORMAT = "{0}/";                       //!< 限界突破の表示
    const string EXP_FORMAT = "{0} / {1}";                          //!< 経験値の表示
    const string HYPHN_FORMAT = "-";                                //!< 最大レベル時の次の経験値表示
    const string PERCENT_FORMAT = "{0}%";                           //!< パーセントの表示
    const float ROTATE_MOVE_SPEED = 0.2f;                           //!< ズームの移動時間

    /// <summary>
    /// Kept between Init calls, so the back_cardStatusFlg path can rebuild the screen without the
    /// hash or a request.
    /// </summary>
    private Data_CardParam m_CardParam;                             //!< カードのパラメータ

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="hash">外部から送るパラメータ</param>
    public override void Init(Dictionary<string, object> hash)
    {
        base.Init(hash);
        // Reset so that OnExit destroys the objects this Init run creates.
        m_IsCardDelete = false;
        // 非表示にするのここだけかも
        CommonUIInitialize();
        m_ZoomCardState = eZoomCardState.NORMAL;
        m_IsAnim = false;
        //持っているカードのパラメータ表示で　back_cardStatusFlgが1で進化ボタンが押されていると変数の引き回しが面倒なのでとりあえず
        // 進化した場合は最初の状態に戻す。
        if (true == hash.ContainsKey("back_cardStatusFlg") && (int)hash["back_cardStatusFlg"] == 1)
        {
            // Return from the card story, which OnMoveCardStory marks with this flag. The screen
            // is rebuilt from the retained m_CardParam, and the early return skips reading
            // back_menu, backData and the flags, so their previous values stay.
            if (m_CardParam != null)
            {
                StartCoroutine(InitSetCardStatusCoroutine(m_CardParam, () =>
                {
                    ScreenManager.FadeIn(() => { ScreenManager.touchGuardEnable = false; });
                }));
            }
            return;
        }
        else
        {
            m_BackMenu = (eMenu)DataGetter.GetDicValue(hash, "back_menu", 0);
            m_BackDataHash = new Dictionary<string, object>();
            if (hash.ContainsKey("backData") == true)
            {
                m_BackDataHash = (Dictionary<string, object>)hash["backData"];
            }

            // May be replaced below by a non-zero id from "cardParam".
            m_MstCardId = DataGetter.GetDicValue<uint>(hash, "mstCardId", 0);

            // 抜かれたカードアルバムのフラグチェック
            m_LockOrRemoveSwitch.isOn = DataGetter.GetDicValue(hash, "albumFlag", 0) == 1;
            // Key presence only; the switch state above comes from the value being 1.
            m_IsAlbam = hash.ContainsKey("albumFlag");

            m_HaveEvolutionFlg = DataGetter.GetDicValue(hash, "haveEvolutionFlg", false);
        }


        // 所持カードからパラメータが送られてきた場合(deckScreenへ戻るため)
        //  通常のパラメータ構成と若干異なる
        if (hash.ContainsKey("cardParam"))
        {
            m_CardParam = (Data_CardParam)hash["cardParam"];
            // An id of 0 keeps the "mstCardId" read from the hash.
            if (m_CardParam.MstCardId != 0)
            {
                m_MstCardId = m_CardParam.MstCardId;
            }

            StartCoroutine(InitSetCardStatusCoroutine(m_CardParam, () =>
            {
                ScreenManager.FadeIn(() => { ScreenManager.touchGuardEnable = false; });
            }));
        }
        else if (hash.ContainsKey("mstCardId") && hash.ContainsKey("targetUserId"))
        {
            // Without a passed parameter, the card is fetched from the server and the view is
            // built only in GetCardStatusSuccess. If neither branch matches, nothing is built and
            // no fade-in is started here.
            Hashtable data = new Hashtable();
            data.Add("userID", Global.UserId);
            data.Add("targetUserID", (uint)hash["targetUserId"]);
            data.Add("mstCardID", (uint)hash["mstCardId"]);
            m_TargetUserId = (uint)hash["targetUserId"];
            Api.Request("card/cardDetail", data, (object result) =>
            {
                GetCardStatusSuccess(result);
            }, GetCardStatusFaild, true);
        }
    }

    /// <summary>
    /// カードの詳細のリクエスト成功時処理
    /// </summary>
    /// <param name="o"></param>
    private void GetCardStatusSuccess(object result)
    {
        if (result != null)
        {
            // Wraps the response and reads its "cardData" entry into a new Data_CardParam. That
            // object also becomes m_CardParam for later rebuilds.
            DataBase data = new DataBase(result);
            if (data != null)
            {
                m_CardParam = new Data_CardParam(data.getValue<object>("cardData"));
                if (m_CardParam != null)
                {
                    StartCoroutine(InitSetCardStatusCoroutine(m_CardParam, () =>
                    {
                        ScreenManager.FadeIn(() => { ScreenManager.touchGuardEnable = false; });
                    }));
                }
            }
        }
    }

    /// <summary>
    /// カードの詳細のリクエスト失敗時処理
    /// </summary>
    /// <returns></returns>
    IEnumerator GetCardStatusFaild()
    {
        // Waits one frame and does nothing else, so the screen stays as it was.
        yield return null;
    }

    /// <summary>
    /// カードの詳細の初期化
    /// すでに所持しているカードの情報がある場合<br/>
    /// 先に情報を送ることで通信回数を抑える<br/>
    /// </summary>
    /// <param name="cardParam">カードのパラメータ配列</param>
    private IEnumerator InitSetCardStatusCoroutine(Data_CardParam cardParam, System.Action endCallback = null)
    {
        // カードマスタ情報が存在しない場合はnull
        MasterCardData mstCard = null;
        // With an id of 0, mstCard stays null. That skips the illustrator, skill name, experience
        // gauge and evolution button setup.
        if (m_MstCardId != 0)
        {
            mstCard = MasterBase<MasterCardData>.Get(m_MstCardId.ToString());
        }
        // With a null cardParam no objects are created, and only the evolution button and the two
        // switches are set below.
        if (cardParam != null)
        {
            // ズーム時サイドバーの生成
            m_CardZoomSideBar = Instantiate(m_PrefabZoomSideBar);
            // Passing false to SetParent keeps the prefab's local values relative to the front
            // root.
            m_CardZoomSideBar.transform.SetParent(CommonUI.GetFrontRoot(), false);
            m_CardZoomSideBar.SetActive(false);
            // カード情報生成
            GameObject cardInfoObj = Instantiate(m_PrefabCardInfo);
            // If the prefab has no CardInfo component, m_CardInfo keeps whatever value it already
            // held.
            if (cardInfoObj.GetComponent<CardInfo>() != null)
            {
                m_CardInfo = cardInfoObj.GetComponent<CardInfo>();
            }

            m_CardInfo.transform.SetParent(CommonUI.GetFrontRoot(), false);
            m_CardInfo.transform.localPosition = CARDINFO_OBJ_POS;
            m_CardInfo.transform.localScale = CARDINFO_OBJ_SCALE;

            m_CardObjectMove = m_CardInfo.GetUtilObjectMove;

            // パラメータの初期化・カードイメージ(限界突破後があるか)
            if (m_CardInfo != null)
            {
                // Waits for CardInfo's own setup with the card's evolution state before the click
                // callback is attached and the labels are filled.
                yield return m_CardInfo.InitSetCoroutine(m_MstCardId, cardParam.EvolutionState);
            }

            // タッチしたときに起こるイベント
            m_CardInfo.SetClickCallback((CardInfo info) =>
            {
                // A tap on the card starts the zoom; OnCardZoom itself ignores taps that are not
                // in NORMAL.
                OnCardZoom();
            });

            // カードロック画像の生成
            m_CardLockIcon = Instantiate(m_PrefabCardLockIcon);
            m_CardLockIcon.transform.SetParent(CommonUI.GetFrontRoot(), false);
            m_CardLockIcon.transform.localPosition = CARDINFO_LOCK_ICON_OBJ_POS;
            m_CardLockIcon.transform.localScale = Vector3.one;

            // カードズーム時背景カバーの生成
            m_CardZoomCover = Instantiate(m_PrefabZoomCover);
            m_CardZoomCover.transform.SetParent(CommonUI.GetFrontRoot(), false);
            m_CardZoomCover.SetActive(false);

            // カードズーム時タップガードの生成
            m_CardZoomTapGuard = Instantiate(m_PrefabCardZoomTapGuard);
            m_CardZoomTapGuard.transform.SetParent(CommonUI.GetFrontRoot(), false);
            // While the card is zoomed, the guard covers the screen, so every tap advances the
            // cycle through OnZoomChangeState.
            m_CardZoomTapGuard.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnZoomChangeState);
            m_CardZoomTapGuard.SetActive(false);

            // レベルの値
            m_LevelLbl.text = string.Format(LEVEL_FORMAT, cardParam.Level, cardParam.MaxLevel);
            // 限界突破回数
            m_LimitBreakLbl.text = string.Format(LIMIT_BREAK_FORMAT, cardParam.LimitBreakNum);
            // Together with the label above this reads, for example, "3/" and "5".
            m_LimitBreakMaxLbl.text = cardParam.MaxLimitBreakNum.ToString();

            // HP
            m_HpLbl.text = cardParam.Hp.ToString();
            // 攻撃力
            m_AtkLbl.text = cardParam.Atk.ToString();
            // 防御力
            m_DeffenceLbl.text = cardParam.Def.ToString();
            // スピード
            m_SpeedLbl.text = cardParam.Spd.ToString();
            // 原画
            if (mstCard != null)
            {
                setIllustrator(mstCard.Illustrator);
            }
            if (mstCard != null)
            {
                // スキルの名前
                m_SkillNameLbl.text = mstCard.CardSkillName;
                // 経験値割合
                string gaugeText = string.Empty;
                // GetMaxExp gives the threshold for a level and rarity. Progress is shown relative
                // to one level's span rather than as the total.
                uint maxExp = Global.GetMaxExp((uint)cardParam.Level, (uint)mstCard.CardRare);
                uint nextLevExp = 0;
                uint beforeExp = 0;
                uint local_exp = 0;
                // At max level the span runs from GetMaxExp(level-1) to GetMaxExp(level), and the
                // target text becomes a hyphen.
                if (cardParam.Level == cardParam.MaxLevel)
                {
                    beforeExp = Global.GetMaxExp((uint)(cardParam.Level - 1), (uint)mstCard.CardRare);
                    nextLevExp = maxExp - beforeExp;
                    local_exp = (uint)cardParam.Exp - beforeExp;

                    gaugeText = string.Format(EXP_FORMAT, local_exp.ToString("#,0"), HYPHN_FORMAT);
                }
                else
                {
                    // Below max level the span runs from GetMaxExp(level) to GetMaxExp(level+1).
                    // For example, values 1000 and 1500 with Exp 1200 give a 200/500 gauge and
                    // "200 / 500". The "#,0" format adds group separators, so 1200 would show as
                    // "1,200".
                    beforeExp = Global.GetMaxExp((uint)(cardParam.Level + 1), (uint)mstCard.CardRare);
                    nextLevExp = beforeExp - maxExp;
                    local_exp = (uint)cardParam.Exp - maxExp;

                    gaugeText = string.Format(EXP_FORMAT, local_exp.ToString("#,0"), nextLevExp.ToString("#,0"));
                }
                m_ExpGauge.Init(local_exp, nextLevExp);

                m_ExpGaugeValueLbl.text = gaugeText;
            }
            // スペシャルスキルの説明文
            m_SpecialSkillContentLbl.text = cardParam.specialSkillInfo;
            // The label is hidden when there is no special skill text.
            m_SpecialSkillContentLbl.gameObject.SetActive(!string.IsNullOrEmpty(cardParam.specialSkillInfo));
            // スキルの説明文
            m_SkillContentLbl.text = cardParam.SkillInfo;
            // パーソナルマップの名前設定
            List<string> personalMapNameList = new List<string>();
            // Fills one label per returned name, in order.
            personalMapNameList = Global.GetPersonalNameList(cardParam.MstCardId);
            for (int i = 0; i < personalMapNameList.Count; i++)
            {
                m_PersonalmapNameLbls[i].text = personalMapNameList[i];
            }

            // Vertices are set only for a non-empty value list; otherwise the map keeps its
            // current shape.
            if (!cardParam.PersonalValueList.IsNullOrEmpty())
            {
                // パーソナルマップの値設定
                List<Vector2> personalValList = new List<Vector2>();
                personalValList = Global.GetPersonalMapValue(cardParam.PersonalValueList);
                m_PersonalMap.SetVertices(personalValList);
            }

            // パーソナルマップの合計とてす
            int personalMapTotal = Mathf.FloorToInt((cardParam.PersonalValueTotal / 100f) * 100f);
            m_PersonalMapValLbl.text = string.Format(PERCENT_FORMAT, personalMapTotal);

            // カードロックの設定
            CardLockSet(cardParam.LockFlg);
        }

        // 進化画面に遷移できるかどうか
        //      Before
        if (mstCard != null && mstCard.EvolutionType == 1)
        {
            // EvolutionType 1: the shown id is the after-evolution id and mstCard.CardNo is the
            // before id. The view starts in the evolved form.
            m_AfterEvolvedCardId = m_MstCardId;
            m_BeforeEvolvedCardId = mstCard.CardNo;
            m_EvolutionChangeBtn.SetActive(true);
            EvolvedChangeBtnSet(true);
        }
        //      After
        else if (mstCard != null && m_HaveEvolutionFlg == true)
        {
            // When the caller allows evolution, the shown id is the before id and the master's
            // EvolutionCardId is the after id. The view starts in the normal form.
            m_AfterEvolvedCardId = mstCard.EvolutionCardId;
            m_BeforeEvolvedCardId = m_MstCardId;
            m_EvolutionChangeBtn.SetActive(true);
            EvolvedChangeBtnSet(false);
        }
        else
        {
            // There is no known pair, so the toggle is hidden.
            m_EvolutionChangeBtn.SetActive(false);
        }

        // Counts as owned only when a parameter arrived with a non-zero card id.
        var isHave = cardParam != null && cardParam.MstCardId != 0;
        m_StatusDispSwitch.isOn = isHave;


        // The story button appears for a non-zero id with rarity above 1.
        m_CardStoryButton.SetActive(m_MstCardId != 0 && mstCard.CardRare > 1);

        // カードをゲットしている時、操作可能
        if (isHave == true)
        {

            //アルバムから来た時はアルバムのロボタンを表示する。
            if (m_IsAlbam == true)
            {
                // Coming from the album, the switch is shown for any owned card.
                m_LockOrRemoveSwitch.gameObject.SetActive(true);
            }
            else
            {
                // カードのロック可能なボタン(他のユーザーの時表示しない)
                m_LockOrRemoveSwitch.gameObject.SetActive(m_TargetUserId == Global.UserId);
            }

        }
        else
        {
            // カードのロック可能なボタン
            m_LockOrRemoveSwitch.gameObject.SetActive(false);
        }


        if (endCallback != null)
        {
            // Callers pass the fade-in, which also releases the touch guard.
            endCallback();
        }

        yield break;
    }

    /// <summary>
    /// カードズーム時の押した時の処理
    /// </summary>
    public void OnCardZoom()
    {
        // ズームしているときと処理中とき押せなくする
        if ((m_ZoomCardState != eZoomCardState.NORMAL) || (m_IsAnim == true))
        {
            return;
        }

        // Set before the animation starts; the completion callback clears it.
        m_IsAnim = true;

        SoundManager.PlaySE(1u);

        // The guard takes every following tap, so the card's own click is not raised again until
        // the guard is deactivated.
        m_CardZoomTapGuard.SetActive(true);
        if (m_IsCardLock)
        {
            // The icon is hidden only when it is currently shown; the shrink callback restores it
            // under the same condition.
            m_CardLockIcon.SetActive(false);
        }
        m_CardBgPink.SetActive(false);
        m_CardBgBrown.SetActive(false);

        Vector3 targetPos = CARDINFO_OBJ_POS;
        Vector3 zoomtargetPos = Vector3.zero;

        // Always true at this point, because of the guard above. The card scales toward
        // Vector3.one and moves from CARDINFO_OBJ_POS to the origin over ROTATE_MOVE_SPEED.
        if (m_ZoomCardState == eZoomCardState.NORMAL)
        {
            // カードをズームする
            m_CardObjectMove.ScaleRotateMoveObj(ROTATE_MOVE_SPEED,
                                                Vector3.one, CARDINFO_OBJ_CHANGED_SCALE,
                                                targetPos, zoomtargetPos,
                () =>
                {
                    // The state changes only when the animation ends, so the guard ignores taps
                    // that arrive before it finishes.
                    m_ZoomCardState = eZoomCardState.ZOOM;
                    m_IsAnim = false;
                    m_CardZoomSideBar.SetActive(true);
                });
        }
    }

    /// <summary>
    /// カードを押したときの処理
    /// </summary>
    public void OnZoomChangeState()
    {
        // ボタン操作中は処理しない
        if (m_IsAnim)
        {
            return;
        }
        // Cleared at once in the instant ZOOM case, and in the callback for ZOOM_DECO.
        m_IsAnim = true;
        Vector3 targetScale = Vector3.zero;
        Vector3 targetPos = CARDINFO_OBJ_POS;

        switch (m_ZoomCardState)
        {
            // ZOOM → ZOOM_DECO needs no animation: decoration off and cover on.
            case eZoomCardState.ZOOM:
                // カードの説明欄の表示
                m_CardInfo.SetDecoration(false);
                m_CardZoomCover.SetActive(true);
                m_ZoomCardState = eZoomCardState.ZOOM_DECO;
                m_IsAnim = false;
                break;
            case eZoomCardState.ZOOM_DECO:
                // Decoration, side bar and cover are reset before the shrink, so the card returns
                // plain to CARDINFO_OBJ_SCALE at CARDINFO_OBJ_POS.
                m_CardInfo.SetDecoration(true);
                m_CardZoomSideBar.SetActive(false);
                m_CardZoomCover.SetActive(false);

                // カードの通常サイズ
                m_CardObjectMove.ScaleRotateMoveObj(ROTATE_MOVE_SPEED,
                                                    CARDINFO_OBJ_SCALE, Vector3.zero,
                                                    targetScale, targetPos,
                () =>
                {
                    // The guard is removed only after the shrink, so taps made during it are
                    // swallowed.
                    m_CardZoomTapGuard.SetActive(false);
                    if (m_IsCardLock == true)
                    {
                        m_CardLockIcon.SetActive(true);
                    }
                    m_CardBgPink.SetActive(true);
                    m_CardBgBrown.SetActive(true);

                    m_ZoomCardState = eZoomCardState.NORMAL;
                    m_IsAnim = false;
                });
                break;
        }
    }

    /// <summary>
    /// カードのロック切り替え
    /// </summary>
    public void OnCardLock()
    {
        // Ignored before the initial CardLockSet and while a lock request is pending.
        if (m_isLockDone == false)
        {
            return;
        }
        m_isLockDone = false;

        SoundManager.PlaySE(2u);

        // The state actually applied comes from the response's "lock_flg", not from this argument.
        ApiCardLock(!m_IsCardLock);
    }

    /// <summary>
    /// 進化　表示切り替え
    /// </summary>
    public void OnCardEvolvedChange()
    {
        SoundManager.PlaySE(8u);

        // Toggles the form shown first, then looks up the master entry for the form now displayed.
        // A missing entry hides the illustrator.
        EvolvedChangeBtnSet(!m_IsCardEvolution);

        MasterCardData mstCard = MasterBase<MasterCardData>.Get((m_IsCardEvolution ? m_AfterEvolvedCardId : m_BeforeEvolvedCardId).ToString());
        setIllustrator(mstCard != null ? mstCard.Illustrator : string.Empty);
    }

    /// <summary>
    /// アルバム情報から外す
    /// </summary>
    public void OnRemoveAlbum()
    {
        SoundManager.PlaySE(2u);

        // Asks for confirmation. Only "yes" sends the request; the popup closes either way.
        PopupManager.ShowTwoSelect(GlobalText.GetText(GlobalTextID.CARD_STATUS_TAKEOUT_ALBUM_TITLE),
                                   GlobalText.GetText(GlobalTextID.CARD_STATUS_TAKEOUT_ALBUM_CONTENT),
                                   (yes, close) =>
        {
            if (yes)
            {
                ReqRemoveAlbum();
            }

            close();
        });
    }

    /// <summary>
    /// アルバムからカードを抜く
    /// </summary>
    private void ReqRemoveAlbum()
    {
        Hashtable data = new Hashtable();
        data.Add("userID", Global.UserId);
        data.Add("mstCardID", m_MstCardId);
        // The touch guard stays on until the response arrives.
        ScreenManager.touchGuardEnable = true;
        Api.Request("album/releaseAlbum", data, (object _) =>
        {
            ScreenManager.touchGuardEnable = false;
            // Drops the cached album data and turns the switch off to show the card is out of the
            // album.
            AlbumRequester.DeleteCache();
            m_LockOrRemoveSwitch.isOn = false;
        }, null);
    }

    /// <summary>
    /// カードストーリーに遷移
    /// </summary>
    public void OnMoveCardStory()
    {
        SoundManager.PlaySE(2u);

        var hash = new Dictionary<string, object>();
        hash.Add("selected_card_id", m_MstCardId);
        hash.Add("back_menu", eMenu.CardStatus);
        // 所持カードに戻るようのフラグ
        hash.Add("back_cardStatusFlg", 1);
        ScreenManager.FadeOut(() =>
        {
            // Objects are destroyed after the fade-out and before the next menu loads.
            CardInfoDelete();
            UnitySceneManager.LoadMenu(eMenu.MenuCardStorySelect, hash);
        });
    }

    /// <summary>
    /// カードのロック
    /// </summary>
    private void ApiCardLock(bool isLock)
    {
        Hashtable data = new Hashtable();
        data.Add("userID", Global.UserId);
        data.Add("mstCardID", m_MstCardId);
        Api.Request("card/cardLock", data, (object result) =>
        {
            // The response, not the request, decides the lock state applied.
            ApiCardLockSuccess(result);
        }, ApiCardLockFaild, true);
    }

    /// <summary>
    /// カードのロック切り替え処理　成功
    /// </summary>
    /// <param name="o"></param>
    private void ApiCardLockSuccess(object result)
    {
        if (result != null)
        {
            DataBase data = new DataBase(result);
            if (data != null)
            {
                // A "lock_flg" of 1 means locked; any other value means unlocked.
                CardLockSet(data.getValue<int>("lock_flg") == 1 ? true : false);
            }
        }
    }

    /// <summary>
    /// カードのロック切り替え処理　失敗
    /// </summary>
    /// <returns></returns>
    IEnumerator ApiCardLockFaild()
    {
        yield return null;
    }

    /// <summary>
    /// カードのロックの設定
    /// </summary>
    /// <param name="isLock">鍵が掛かっているか</param>
    private void CardLockSet(bool isLock)
    {
        // Before the icon exists the call is dropped, and m_isLockDone stays false.
        if (m_CardLockIcon == null)
        {
            return;
        }

        // カードのロック画像の設定
        if (isLock == true)
        {
            m_CardLockImg.SetSprite(m_StoryAtlas.GetSprite(CARD_LOCK_IMG_FORMAT + CARD_LOCK_IMG_ON_FORMAT));
        }
        else
        {
            m_CardLockImg.SetSprite(m_StoryAtlas.GetSprite(CARD_LOCK_IMG_FORMAT));
        }

        // カードのロック表示の設定
        m_CardLockIcon.SetActive(isLock);
        m_IsCardLock = isLock;
        // Re-enables OnCardLock after a response has been applied.
        m_isLockDone = true;
    }

    /// <summary>
    /// カードの進化状態表示ボタンの設定
    /// </summary>
    /// <param name="isEvolved">　進化後カードか</param>
    private void EvolvedChangeBtnSet(bool isEvolved)
    {

        // 押すとどうなるかの表示
        if (isEvolved == true)
        {
            // The label names the form a press will switch to, so the evolved view shows the
            // "before evolution" text.
            m_EvolutionChangeLbl.text = GlobalText.GetText(GlobalTextID.STATUS_BEFORE_EVOLUTION);
            // An id of 0 changes only the label; the card view is not re-initialised.
            if (m_AfterEvolvedCardId != 0)
            {
                // 再度情報の初期化
                m_CardInfo.Init(m_AfterEvolvedCardId, (int)Configuration.eCardEvolutionState.EVOLVED);
            }
        }
        else
        {
            m_EvolutionChangeLbl.text = GlobalText.GetText(GlobalTextID.STAUTS_AFTER_EVOLUTION);
            if (m_BeforeEvolvedCardId != 0)
            {
                // 再度情報の初期化
                m_CardInfo.Init(m_BeforeEvolvedCardId, (int)Configuration.eCardEvolutionState.NORMAL);
            }
        }


        m_IsCardEvolution = isEvolved;

        // Enables the card's button after re-initialisation, so taps can still start the zoom.
        m_CardInfo.ButtonComponentSet(true);
    }

    /// <summary>
    /// 戻るボタンをタップした時の処理
    /// </summary>
    protected override void OnBack()
    {
        base.OnBack();

        var hash = new Dictionary<string, object>();
        // Sends "cardStatus" 1 and the stored backData to m_BackMenu.
        hash.Add("cardStatus", 1);
        if (m_BackDataHash != null)
        {
            hash.Add("backData", m_BackDataHash);
        }

        // Input stays blocked through the fade-out and the menu load.
        ScreenManager.touchGuardEnable = true;
        ScreenManager.FadeOut(() =>
        {
            CardInfoDelete();
            UnitySceneManager.LoadMenu(m_BackMenu, hash);
        });
    }

    // 仕方なく追加
    public void onStoneShop()
    {
    }

    /// <summary>
    /// カード関係の削除
    /// </summary>
    private void CardInfoDelete()
    {
        // DestroyImmediate removes the front-root objects before LoadMenu runs.
        if (m_CardInfo != null)
        {
            DestroyImmediate(m_CardInfo.gameObject);
        }
        if (m_CardLockIcon != null)
        {
            DestroyImmediate(m_CardLockIcon); //immediate
        }
        if (m_CardZoomTapGuard != null)
        {
            DestroyImmediate(m_CardZoomTapGuard);
        }
        if (m_CardZoomSideBar != null)
        {
            DestroyImmediate(m_CardZoomSideBar);
        }
        if (m_CardZoomCover != null)
        {
            DestroyImmediate(m_CardZoomCover);
        }
        m_IsCardDelete = true;
    }

    /// <summary>
    /// ここでdestroy出来るように
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        // Skipped when OnBack or OnMoveCardStory has already deleted the objects.
        if (m_IsCardDelete == false)
        {
            CardInfoDelete();
        }
        // Restores the footer that CommonUIInitialize hid.
        CommonUI.ShowFooter();
    }

    /// <summary>
    /// CommonUIのセットアップ
    /// </summary>
    private void CommonUIInitialize()
    {
        CommonUI.ShowTitle(CommonUI.eMenuArea.Other, GlobalText.GetText(GlobalTextID.CARD_STATUS_WINDOW_TITLE));
        CommonUI.HideFooter();
        // 他画面レイアウト変更
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
    }

    private void setIllustrator(string illustrator)
    {
        m_IllustratorText.text = illustrator;
        // An empty or null name hides the whole illustrator object.
        m_IllustratorObj.SetActive(!string.IsNullOrEmpty(illustrator));
    }
}
