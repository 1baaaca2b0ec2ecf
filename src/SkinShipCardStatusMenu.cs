/*
 * Shows one card's status screen in two views, the card status panel and the personal map, and
 * switches between them with ChangeState. Init starts InitCoroutine, which takes the card
 * parameters from the menu hash or from static results stored earlier by SetSkinShipResultData or
 * SetEvolutionResultData. It then loads the stand image and crest, sets up the map and fades in.
 * After a skinship story, the fade-in callback plays the map update under a tap guard, and
 * PersonalMapUpdateEnd chains the awakening effect, the status-up popup and the story-release
 * popup. The evolution button leads through a confirm popup and an API request to the awakening
 * story, and the static setters prepare this menu's next entry. The static fields outlive any
 * instance and must be set before the menu loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スキンシップのカードステータス画面のメニュー
/// </summary>
public class SkinShipCardStatusMenu : BaseMenu
{
    /// <summary>
    /// Values start at 1 so that 0 can mean "toggle" when passed to ChangeState.
    /// </summary>
    public enum eDispState
    {
        STATUS = 1,
        PERSONAL = 2,
    }

    /// <summary>スタンドキャラレンダリングサイズA</summary>
    static readonly Vector3 CARD_STAND_S_POS = new Vector3(-408f, -70f, 0f);
    /// <summary>
    /// SR cards use CARD_STAND_S_POS instead, which sits 70 units lower. Despite the names, both
    /// values are assigned to localPosition, not scale.
    /// </summary>
    static readonly Vector3 CARD_STAND_POS = new Vector3(-408f, 0f, 0f);

    //////////////////////////////////////////////////////////////////
    #region parameters
    //////////////////////////////////////////////////////////////////

    static Data_SkinShipResult s_SkinShipResultData = null;
    /// <summary>
    /// Filled by SetEvolutionResultData or by EvolutionSuccess from the API response; read by
    /// InitCoroutine when s_isEvolutionResult is true and by StartEvolutionStory.
    /// </summary>
    static Data_SkinShipEvolutionResult s_SkinShipEvolutionResultData = null;
    /// <summary>
    /// Card parameters from before the transfer; handed to the map for its update animation and
    /// scanned in InitEndFadeIn for categories below PERSONAL_CATEGORY_MAP_VALUE.
    /// </summary>
    static Data_CardParam s_BeforeUserCardParamData = null;
    /// <summary>
    /// Set when entering after a skinship story; it locks the back key in Init and is cleared in
    /// the fade-in callback, so the map update plays on one entry only.
    /// </summary>
    static bool s_isSkinShipStory = false;
    /// <summary>
    /// Cleared at the end of the white fade-in, so only the first entry after the evolution result
    /// uses that path.
    /// </summary>
    static bool s_isEvolutionResult = false;

    [SerializeField]
    private SkinShipPersonalMapInfo m_PersonalMapInfo;
    [SerializeField]
    private SkinShipCardStatusInfo m_CardStatusInfo;
    [SerializeField]
    private SkinShipCardStatusName m_CardStatusName;
    [SerializeField]
    private GameObject m_TapGuard;
    [SerializeField]
    private Text m_ChangeBtnNameLbl;
    [SerializeField]
    private Image m_CardStandImg;
    [SerializeField]
    private Image m_UnionMarkImg;
    [SerializeField]
    private UnityUIAtlas m_CommonUIAtlas;
    [SerializeField]
    private GameObject m_SkinshipButton;
    [SerializeField]
    private GameObject m_EvolutionBtn;
    [SerializeField]
    private Animator m_PersonalMapAwakeAnim;
    [SerializeField]
    private GameObject m_PersonalMapAnimObj;
    [SerializeField]
    private GameObject m_EvolutionBtnNameLbl;
    [SerializeField]
    private GameObject m_EvolutionBtnEffect;
    [SerializeField]
    private UtilSoundRoop m_EvolutionBtnSoundRoop;
    [SerializeField]
    private UtilSoundRoop m_EvolutionBtnEffectSoundRoop;

    private Data_CardParam m_UserCardParamData; //!< ユーザーカードパラメータ
    /// <summary>
    /// When true, OnBack adds "skinshipStatus" to the hash it passes back to card select.
    /// </summary>
    private bool m_isTransitionCardList = false;

    /// <summary>
    /// Written only by ChangeState; InitCoroutine sets PERSONAL before the panels are filled.
    /// </summary>
    public eDispState m_DispState = eDispState.STATUS;

    /// <summary>
    /// Filled with the union id padded to three digits, e.g. union 7 gives "com_symbol_007".
    /// </summary>
    private const string UNION_MARK_IMG_BASE_NAME = "com_symbol_{0}";

    /// <summary>
    /// Zero means no stand texture was loaded; OnDestroy unloads only a nonzero key.
    /// </summary>
    private ulong m_CardStandTextureResourceKey = 0;

    /// <summary>
    /// Reset to false before each map update so that repeated taps on the tap guard stop the map
    /// only once.
    /// </summary>
    private bool m_IsMapUpdateSkiped = false;
    /// <summary>
    /// Fixed wait in seconds between starting the awakening animation and showing the button
    /// effect.
    /// </summary>
    private const float PERSONAL_MAP_ANIM_FINISH_TIME = 3.5f;
    /// <summary>
    /// Full-path hash of the animator state polled by PersonalMapAnimAwakeLblSet.
    /// </summary>
    private static readonly int PERSONAL_MAP_ANIM_HASH = Animator.StringToHash("Base Layer.PersonalMAP");
    /// <summary>
    /// A category at this value counts as full; when every category was already full before the
    /// transfer, no map update plays.
    /// </summary>
    private const int PERSONAL_CATEGORY_MAP_VALUE = 100;
    /// <summary>
    /// True after the awakening animation; CategoryWindowDispCallback then toggles the button
    /// effect instead of the button. Switching to STATUS resets it.
    /// </summary>
    private bool m_isAnimEvolved = false;

    /// <summary>
    /// Start delay and repeat interval handed to UtilSoundRoop.Init for both evolution button
    /// loops.
    /// </summary>
    private const float ROOP_SOUND_START_TIME = 2.5f;
    private const float ROOP_SOUND_INTERVAL_TIME = 4.0f;

    /// <summary>
    /// Pads integers to at least three digits.
    /// </summary>
    private const string THREE_DIGIT_FORMAT = "000";

    /// <summary>
    /// Used only for the white fade-in after the evolution result.
    /// </summary>
    private const float FADEIN_TIME = 0.5f;

    #endregion

    //////////////////////////////////////////////////////////////////
    #region endregion
    //////////////////////////////////////////////////////////////////
    #region BaseMenu methods
    //////////////////////////////////////////////////////////////////

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_Hash">メニュー間の引数内容</param>
    public override void Init(Dictionary<string, object> _Hash)
    {
        base.Init(_Hash);

        SoundManager.PlayBGM(Configuration.eBGMNo.MainMenu);
        CommonUIInit();

        TutorialManager.SeccondTutorialBackKeyLock(TutorialManager.eSecondProgress.SkinshipAwaking);

        if (s_isSkinShipStory)
        {
            // The back key stays locked through the map update and is released later by
            // InitEndFadeIn or the story-release popup callbacks.
            InputManager.BackKeyEventLock(true);
        }

        // Setup continues in a coroutine because the stand texture load is awaited.
        StartCoroutine(InitCoroutine(_Hash));
    }

    /// <summary>
    /// 共通UIの初期化処理
    /// </summary>
    void CommonUIInit()
    {
        CommonUI.ShowTitle(CommonUI.eMenuArea.Relation, GlobalText.GetText(GlobalTextID.SKINSHIP_WINDOW_TITLE));
        CommonUI.HideFooter();
        CommonUI.ShowHome();
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutE);
    }

    /// <summary>
    /// 初期化コールーチン
    /// </summary>
    /// <param name="_Hash">メニュー間の引数内容</param>
    private System.Collections.IEnumerator InitCoroutine(Dictionary<string, object> _Hash)
    {
        // カード一覧から遷移したかどうか
        if (_Hash.ContainsKey("skinshipCardList"))
        {
            // Recorded so that OnBack can tell card select where this screen was entered from.
            m_isTransitionCardList = true;
        }
        else
        {
            m_isTransitionCardList = false;
        }

        // ユーザーカードパラメータの取得
        if (_Hash.ContainsKey("userCardParamData"))
        {
            // A card passed in the hash takes priority over both static results; otherwise the
            // story result's card is used, then the evolution result's card.
            m_UserCardParamData = (Data_CardParam)_Hash["userCardParamData"];
        }
        else if (s_isSkinShipStory)
        {
            m_UserCardParamData = s_SkinShipResultData.CardParamData;
        }
        else if (s_isEvolutionResult)
        {
            m_UserCardParamData = s_SkinShipEvolutionResultData.CardParamData;
        }

        // パーソナルマップ表示に切り替え
        ChangeState((int)eDispState.PERSONAL);

        //ステータスデータの初期化
        m_CardStatusInfo.Init(m_UserCardParamData);
        // Both status panels are filled before the stand load, while the personal map is set up
        // only after it.
        m_CardStatusName.Init(m_UserCardParamData);

        // The awakening animation object stays hidden until PersonalMapUpdateEnd shows it for an
        // awakened result.
        m_PersonalMapAnimObj.SetActive(false);

        // スタンド用のカードのマスタデータを取得
        MasterCardData mstCard = MasterCardData.Get(m_UserCardParamData.MstCardId.ToString());

        // Without a master record, neither the stand nor the crest is set, but the map and fade-in
        // still run.
        if (mstCard != null)
        {
            // スタンド表示
            yield return StartCoroutine(ResourceLoad.LoadCardStandTextrure(m_UserCardParamData.MstCardId, (key, resObj, obj) =>
            {
                // The key is kept so that OnDestroy can release this texture.
                m_CardStandImg.SetSprite(obj);
                m_CardStandTextureResourceKey = key;
            }));

            if (mstCard.CardRare == (int)Configuration.eCardRare.SR)
            {
                m_CardStandImg.transform.localPosition = CARD_STAND_S_POS;
            }
            else
            {
                m_CardStandImg.transform.localPosition = CARD_STAND_POS;
            }
        }

        if (mstCard != null)
        {
            InitSetCrest(mstCard);
        }
        InitSetPersonalMap();

        // Fade-in comes last so the screen is complete before it becomes visible.
        InitEndFadeIn();
        
        yield break;
    }

    /// <summary>
    /// スタンド紋章設定
    /// </summary>
    private void InitSetCrest(MasterCardData mstCard)
    {
        // The crest comes from the character master of the card's CharaId; a missing record leaves
        // the union mark image unchanged.
        MasterCharaData mstChara = MasterCharaData.Get(mstCard.CharaId.ToString());

        if (mstChara != null)
        {
            // 陣営アイコンのセット
            m_UnionMarkImg.SetSprite(m_CommonUIAtlas, string.Format(UNION_MARK_IMG_BASE_NAME, mstChara.UnionId.ToString(THREE_DIGIT_FORMAT)), true);
        }
    }

    /// <summary>
    /// パーソナルマップ初期化設定
    /// </summary>
    private void InitSetPersonalMap()
    {
        if (s_isSkinShipStory)
        {
            // InitUpdate receives the before parameters so the map can animate from the old values
            // to the new ones.
            m_PersonalMapInfo.InitUpdate(m_UserCardParamData, s_BeforeUserCardParamData, OnEvolution, CategoryWindowDispCallback);

            // With flag 0 the button is set at once; otherwise it is left as is, and with flag 1
            // PersonalMapUpdateEnd later plays the awakening animation and effect.
            if (s_SkinShipResultData.EvolutionFlg == 0)
            {
                EvolutionBtnSet(m_UserCardParamData);
            }
        }
        else
        {
            m_PersonalMapInfo.Init(m_UserCardParamData, OnEvolution, CategoryWindowDispCallback);
            EvolutionBtnSet(m_UserCardParamData);
        }
    }

    /// <summary>
    /// 画面フェードイン設定
    /// </summary>
    private void InitEndFadeIn()
    {
        // After an evolution result, this uses a white fade of FADEIN_TIME and skips the story and
        // tutorial handling below.
        if (s_isEvolutionResult)
        {
            // フェードイン
            ScreenManager.FadeIn(FADEIN_TIME, Color.white, () =>
            {
                // タップガードを無効化
                ScreenManager.touchGuardEnable = false;
                s_isEvolutionResult = false;
            });
        }
        else
        {
            // フェードイン
            ScreenManager.FadeIn(() =>
            {
                // タップガードを無効化
                ScreenManager.touchGuardEnable = false;

                // 変化演出の処理
                if (s_isSkinShipStory)
                {
                    // Cleared first so that re-entering the menu does not replay the map update.
                    s_isSkinShipStory = false;

                    // カテゴリ100％判定
                    bool hasCategoryBelowMax = false;
                    // Stops at the first category below full, e.g. before values [100, 100, 80]
                    // set the flag at index 2.
                    for (int i = 0; i < s_BeforeUserCardParamData.PersonalValueList.Count; i++)
                    {
                        if (s_BeforeUserCardParamData.PersonalValueList[i] < PERSONAL_CATEGORY_MAP_VALUE)
                        {
                            hasCategoryBelowMax = true;
                            break;
                        }
                    }

                    // With any category below full, the tap guard routes taps to
                    // PersonalMapUpdateSkip and the update's end callback starts
                    // PersonalMapUpdateEnd. Otherwise only the back key is released, and
                    // PersonalMapUpdateEnd with its popups does not run.
                    if (hasCategoryBelowMax)
                    {
                        m_IsMapUpdateSkiped = false;
                        CommonUI.ShowTapGuard(PersonalMapUpdateSkip);
                        StartCoroutine(m_PersonalMapInfo.MapUpdateCoroutine(m_UserCardParamData, () =>
                        {
                            StartCoroutine(PersonalMapUpdateEnd());
                        }));
                    }
                    else
                    {
                        InputManager.BackKeyEventLock(false);
                    }
                }
                else if (m_UserCardParamData.EvolutionState == (int)Configuration.eCardEvolutionState.EVOLUTION_POSSIBLE)
                {
                    // パーソナルマップ更新治療以外過程チュートリアル進捗
                    TutorialManager.SeccondTutorialRun(TutorialManager.eSecondProgress.SkinshipAwaking);
                }
                else
                {
                    // Reached for a normal entry whose card is not awakenable.
                    InputManager.BackKeyEventLock(false);
                }

                // Checked after the branches above in every fade-in of the non-evolution path.
                if (TutorialManager.IsFirstTutorial && TutorialManager.IsFirstProgress(TutorialManager.eFirstProgress.SkinshipCardMap))
                {
                    // 領域チュートリアル進捗
                    TutorialManager.TutorialProcessRun(m_SkinshipButton);
                }
            });
        }
    }

    /// <summary>
    /// 覚醒Btn状態切り替え処理
    /// </summary>
    /// <param name="cardParam">カードパラメータ</param>
    private void EvolutionBtnSet(Data_CardParam cardParam)
    {
        // Only EVOLUTION_POSSIBLE shows the button with its looping sound; every other state hides
        // it and turns the loop off.
        if (cardParam.EvolutionState == (int)Configuration.eCardEvolutionState.EVOLUTION_POSSIBLE)
        {
            m_EvolutionBtn.SetActive(true);
            m_EvolutionBtnSoundRoop.Init(ROOP_SOUND_START_TIME, ROOP_SOUND_INTERVAL_TIME, true);
        }
        else
        {
            m_EvolutionBtn.SetActive(false);
            m_EvolutionBtnSoundRoop.Init(false);
        }
    }

    /// <summary>
    /// スキンシップ結果データのセット
    /// </summary>
    /// <param name="isSkinShipStory">スキンシップストーリー再生から呼ばれたかどうか</param>
    /// <param name="beforeUserCardParamData">取り込み前カードパラメータ</param>
    /// <param name="skinshipResultData">結果画面データ</param>
    public static void SetSkinShipResultData(bool isSkinShipStory, Data_CardParam beforeUserCardParamData, Data_SkinShipResult skinshipResultData)
    {
        // Stored statically because the menu instance does not exist yet when this is called.
        s_isSkinShipStory = isSkinShipStory;
        s_BeforeUserCardParamData = beforeUserCardParamData;
        s_SkinShipResultData = skinshipResultData;
    }

    /// <summary>
    /// 覚醒結果画面データのセット
    /// </summary>
    /// <param name="isEvolutionResult">覚醒結果画面から呼ばれたかどうか</param>
    /// <param name="evolutionResultData">結果画面データ</param>
    public static void SetEvolutionResultData(bool isEvolutionResult, Data_SkinShipEvolutionResult evolutionResultData)
    {
        // Read on the next Init of this menu; the flag is cleared again in InitEndFadeIn.
        s_isEvolutionResult = isEvolutionResult;
        s_SkinShipEvolutionResultData = evolutionResultData;
    }

    /// <summary>
    /// マップ更新スキップ処理
    /// </summary>
    private void PersonalMapUpdateSkip()
    {
        // A repeat tap after the first skip returns here without calling the map again.
        if (m_IsMapUpdateSkiped)
        {
            return;
        }
        m_IsMapUpdateSkiped = true;

        m_PersonalMapInfo.MapUpdateStop();
    }

    /// <summary>
    /// パーソナルマップ終了処理
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator PersonalMapUpdateEnd()
    {
        // 覚醒したら演出
        if (s_SkinShipResultData.EvolutionFlg == 1)
        {
            // Set before the wait so that a category window toggled during the animation drives
            // the effect rather than the button.
            m_isAnimEvolved = true;

            // パーソナルマップ覚醒前演出
            m_PersonalMapAnimObj.SetActive(true);

            // 覚醒ボタンの文字表示演出
            StartCoroutine(PersonalMapAnimAwakeLblSet());

            // アニメの秒数丁度くらいに修正
            yield return new WaitForSeconds(PERSONAL_MAP_ANIM_FINISH_TIME);

            // エフェクトつける
            m_EvolutionBtnEffect.SetActive(true);
            // The effect and its sound loop start once the fixed wait has passed.
            m_EvolutionBtnEffectSoundRoop.Init(ROOP_SOUND_START_TIME, ROOP_SOUND_INTERVAL_TIME, true);
        }
        
        // The tap guard covers the whole awakening wait and is removed before any popup.
        CommonUI.HideTapGuard();

        //パラメータアップしているかどうか
        bool isUp = OnStatusUpPopup();

        //パラメータがアップしてなければ
        if (!isUp)
        {
            // ストーリー解放チュートリアルまたはコンティニュー
            if (m_UserCardParamData.EvolutionState == (int)Configuration.eCardEvolutionState.EVOLUTION_POSSIBLE)
            {
                // パーソナルマップ更新以外過程チュートリアル進捗
                TutorialManager.SeccondTutorialRun(TutorialManager.eSecondProgress.SkinshipAwaking, ShowPopupCardStoryReleaseList);
            }
            else
            {
                // When the bonus popup was shown instead, its close callback takes this same
                // branch.
                ShowPopupCardStoryReleaseList();
            }
        }
    }

    /// <summary>
    /// ストーリー解放時のポップアップ表示
    /// </summary>
    private void ShowPopupCardStoryReleaseList()
    {
        // No story released means no popup.
        if (s_SkinShipResultData.StoryNameList.Count != 0)
        {
            string strContent = string.Empty;
            System.Text.StringBuilder str = new System.Text.StringBuilder();

            // Names are joined with NEW_LINE_FORMAT between them, e.g. ["A","B"] gives "A" +
            // NEW_LINE_FORMAT + "B", with nothing after the last name.
            for (int i = 0; i < s_SkinShipResultData.StoryNameList.Count; ++i)
            {
                if (i != 0)
                {
                    str.Append(GlobalTextID.NEW_LINE_FORMAT + s_SkinShipResultData.StoryNameList[i]);
                }
                else
                {
                    str.Append(s_SkinShipResultData.StoryNameList[i]);
                }
            }
            strContent = str.ToString();

            // Confirming opens story select with this menu as its back target; the other callback
            // only releases the back key.
            PopupManager.ShowPopupSkinShipReleaseStoryList(GlobalText.GetText(GlobalTextID.SKINSHIP_CARDSTORY_RELEASE_POPUP_TITLE), strContent,
                () =>
                {
                    Dictionary<string, object> hash = new Dictionary<string, object>();

                    hash.Add("selected_card_param", m_UserCardParamData);
                    hash.Add("back_menu", eMenu.SkinShipCardStatus);

                    // フェードアウト
                    ScreenManager.FadeOut(()=>
                    {
                        // カードストーリー選択メニューへ
                        UnitySceneManager.LoadMenu(eMenu.MenuCardStorySelect, hash);
                    });
                    // The back key is released at once, while the fade-out is still running.
                    InputManager.BackKeyEventLock(false);
                },
                () =>
                {
                    InputManager.BackKeyEventLock(false);
                });
        }
    }

    /// <summary>
    /// パーソナルマップ覚醒前にボタンの文字表示巡回
    /// </summary>
    private System.Collections.IEnumerator PersonalMapAnimAwakeLblSet()
    {
        // Played once as the label polling starts.
        SoundManager.PlaySE(1028);

        bool isAnimDone = false;

        do
        {
            // Polled every frame, at least once, until Global.AnimatorCheck returns true for the
            // PersonalMAP state with argument 1. This runs alongside the fixed wait in
            // PersonalMapUpdateEnd.
            isAnimDone = Global.AnimatorCheck(m_PersonalMapAwakeAnim, PERSONAL_MAP_ANIM_HASH, 1);
            yield return null;
        } while (!isAnimDone);

        // 覚醒ボタン表示させる
        m_EvolutionBtnNameLbl.SetActive(true);
    }

    /// <summary>
    /// パラメータアップポップアップ表示処理
    /// </summary>
    /// <returns>ポップアップを表示したかどうか</returns>
    private bool OnStatusUpPopup()
    {
        // False means no popup, and PersonalMapUpdateEnd then continues to the story popup itself.
        if (s_SkinShipResultData.GetPersonalBonusIdList == null)
        {
            return false;
        }

        if (s_SkinShipResultData.GetPersonalBonusIdList.Count == 0)
        {
            return false;
        }

        List<uint> bonusIDList = s_SkinShipResultData.GetPersonalBonusIdList;
        string text = string.Empty;
        // Status names are joined with NEW_LINE_FORMAT and nothing after the last one, e.g. two
        // ids give "NameA" + NEW_LINE_FORMAT + "NameB".
        for (int i = 0; i < bonusIDList.Count; i++)
        {
            MasterPersonalBonusData personalBonusData = MasterPersonalBonusData.Get(bonusIDList[i].ToString());
            if (personalBonusData == null)
            {
                // A single missing master record cancels the whole popup, including names already
                // collected.
                return false;
            }

            uint personalStatBonusId = personalBonusData.PersonalStatusId;
            MasterPersonalStatusData personalStatusData = MasterPersonalStatusData.Get(personalStatBonusId.ToString());
            if (personalStatusData == null)
            {
                return false;
            }

            if (i == (bonusIDList.Count - 1))
            {
                text = text + personalStatusData.PersonalStatusName;
            }
            else
            {
                text = text + personalStatusData.PersonalStatusName + GlobalTextID.NEW_LINE_FORMAT;
            }
        }

        // The close callback continues the chain: in the first tutorial it only runs the tutorial
        // step, otherwise it follows the same branch as PersonalMapUpdateEnd.
        PopupManager.ShowSkinShipParamUpResult(GlobalText.GetText(GlobalTextID.SKINSHIP_STATUSUP_POPUP_TITLE),
            text,
            () =>
            {
                // フレンド有効化の過程チュートリアル
                if (TutorialManager.IsFirstTutorial)
                {
                    TutorialManager.TutorialProcessRun();
                }
                else if (m_UserCardParamData.EvolutionState == (int)Configuration.eCardEvolutionState.EVOLUTION_POSSIBLE)
                {
                    // パーソナルマップ更新以外過程チュートリアル進捗
                    TutorialManager.SeccondTutorialRun(TutorialManager.eSecondProgress.SkinshipAwaking, ShowPopupCardStoryReleaseList);
                }
                else
                {
                    ShowPopupCardStoryReleaseList();
                }
            });


        // True tells PersonalMapUpdateEnd that the popup's close callback has taken over the next
        // step.
        return true;
    }

    /// <summary>
    /// 取り込みボタンコールバック
    /// </summary>
    public void OnSkinShip()
    {
        // SE再生
        SoundManager.PlaySE(2);

        Dictionary<string, object> hash = new Dictionary<string, object>();

        // Hands the current card to the transfer menu under the same key that InitCoroutine reads.
        hash.Add("userCardParamData", m_UserCardParamData);

        // Input is blocked before the fade-out, and the next menu loads only after the fade ends.
        ScreenManager.touchGuardEnable = true;

        ScreenManager.FadeOut(() =>
        {
            // 香料取り込み確認画面に飛ばす
            UnitySceneManager.LoadMenu(eMenu.SkinShipTransferPerfume, hash);
        });
    }

    /// <summary>
    /// 覚醒ボタンコールバック
    /// </summary>
    private void OnEvolution()
    {
        MasterCardData card = MasterCardData.Get(m_UserCardParamData.MstCardId.ToString());
        // If the card has no master record, the button does nothing.
        if (card != null)
        {
            PopupManager.ShowEvolutionConfirmation(
                    GlobalText.GetText(GlobalTextID.SKINSHIP_EVOLUTION_CONFIRM_POPUP_TITLE),
                    string.Format(GlobalText.GetText(GlobalTextID.SKINSHIP_EVOLUTION_CONFIRM_POPUP_CONTENT), card.GetFullName()),
                    () =>
                    {
                        // The request carries the user id, the user card id and the master card
                        // id, and its response goes to EvolutionSuccess.
                        System.Collections.Hashtable hash = new System.Collections.Hashtable();
                        hash["userID"] = Global.UserId;
                        hash["userCardID"] = m_UserCardParamData.UserCardId;
                        hash["mstCardID"] = m_UserCardParamData.MstCardId;
                        Api.Request("skinship/evolution", hash, (result) => { EvolutionSuccess(result); });
                    }
                );
        }
    }

    /// <summary>
    /// カテゴリーウインドウ開閉時の処理
    /// </summary>
    /// <param name="isDisp">カテゴリー表示の有無</param>
    private void CategoryWindowDispCallback(bool isDisp)
    {
        // After the awakening animation, the effect and its loop follow the category window;
        // otherwise the button is shown only while isDisp is true and the card is awakenable.
        if (m_isAnimEvolved)
        {
            m_EvolutionBtnEffect.SetActive(isDisp);
            m_EvolutionBtnEffectSoundRoop.Init(ROOP_SOUND_START_TIME, ROOP_SOUND_INTERVAL_TIME, isDisp);
        }
        else
        {
            // 覚醒状態がかわる事はないのだが一応分岐（既に覚醒可能状態なら覚醒状態の変更はしない）
            if (isDisp && m_UserCardParamData.EvolutionState == (int)Configuration.eCardEvolutionState.EVOLUTION_POSSIBLE)
            {
                m_EvolutionBtn.SetActive(true);
                m_EvolutionBtnSoundRoop.Init(ROOP_SOUND_START_TIME, ROOP_SOUND_INTERVAL_TIME, true);
            }
            else
            {
                m_EvolutionBtn.SetActive(false);
                m_EvolutionBtnSoundRoop.Init(false);
            }
        }
    }

    /// <summary>
    /// 覚醒APIコールバック
    /// </summary>
    /// <param name="result">結果データ</param>
    private void EvolutionSuccess(object result)
    {
        if (result != null)
        {
            // The response is wrapped in Data_SkinShipEvolutionResult, and the fade-out starts
            // only when the wrapper is non-null.
            s_SkinShipEvolutionResultData = new Data_SkinShipEvolutionResult(result);

            if (s_SkinShipEvolutionResultData != null)
            {
                ScreenManager.touchGuardEnable = true;
                // StartEvolutionStory runs when the fade-out completes.
                ScreenManager.FadeOut(StartEvolutionStory);
            }
        }
    }

    /// <summary>
    /// 覚醒ストーリー再生準備から再生
    /// </summary>
    private void StartEvolutionStory()
    {
        Dictionary<string, object> hash = new Dictionary<string, object>();

        hash.Add("story_name", s_SkinShipEvolutionResultData.EvolutionScriptId);
        hash.Add("type", StoryScene.eStory_Type.AWAKENING);
        // The story returns to the evolution result screen instead of this menu.
        hash.Add("back_menu", eMenu.SkinShipEvolutionResult);

        // 覚醒ストーリー再生から呼ばれたので用意
        SkinShipEvolutionResult.SetSkinShipEvolutionResultData(s_SkinShipEvolutionResultData.CardParamData);
        // This prepares the next entry of this menu, reached from the result screen, to use the
        // evolved card and the white fade.
        SkinShipCardStatusMenu.SetEvolutionResultData(true, s_SkinShipEvolutionResultData);

        // The story is loaded as a scene, not as a menu.
        UnitySceneManager.LoadScene(eScene.Story, hash);
    }

    /// <summary>
    /// 切り替えボタンコールバック
    /// </summary>
    public void OnChange()
    {
        SoundManager.PlaySE(8);
        // The default argument 0 toggles between the two views.
        ChangeState();
    }

    /// <summary>
    /// 画面状態を切り替える
    /// </summary>
    /// <param name="state">状態 0でもう一個のUIを切り替えスイッチ</param>
    private void ChangeState(int state = 0)
    {
        // A nonzero state is cast and used as given. With 0, STATUS flips to PERSONAL and any
        // other current value flips to STATUS.
        if (state != 0)
        {
            m_DispState = (eDispState)state;
        }
        else
        {
            m_DispState = (m_DispState == eDispState.STATUS && state == 0) ? eDispState.PERSONAL : eDispState.STATUS;
        }

        switch (m_DispState)
        {
            case eDispState.STATUS:
                // The label names the view the button switches to, not the current view.
                m_ChangeBtnNameLbl.text = GlobalText.GetText(GlobalTextID.SKINSHIP_PERSONAL_MAP_CHANGE_BTN);

                m_CardStatusInfo.gameObject.SetActive(true);
                m_PersonalMapInfo.gameObject.SetActive(false);

                // 覚醒演出をリセット
                m_isAnimEvolved = false;
                // Leaving the map cancels any awakening animation, so CategoryWindowDispCallback
                // goes back to controlling the button.
                m_PersonalMapAnimObj.SetActive(m_isAnimEvolved);

                // Recomputed because the category window callback may have hidden the button.
                EvolutionBtnSet(m_UserCardParamData);

                // カテゴリーが開いていたら閉じる
                m_PersonalMapInfo.MapCategoryWindowClose();
                // Closing the category window happens after the map has already been deactivated.
                break;

            case eDispState.PERSONAL:
                // The map view leaves the evolution button and animation state as they are.
                m_ChangeBtnNameLbl.text = GlobalText.GetText(GlobalTextID.SKINSHIP_STATUS_CHANGE_BTN);

                m_PersonalMapInfo.gameObject.SetActive(true);
                m_CardStatusInfo.gameObject.SetActive(false);
                break;

            default:
                break;
        }
    }

    #endregion
    //////////////////////////////////////////////////////////////////
    #region Callbacks
    //////////////////////////////////////////////////////////////////

    /// <summary>
    /// 戻るボタンコールバック
    /// </summary>
    protected override void OnBack()
    {

        // メニュー遷移時に引き継ぐデータ
        base.OnBack();
        // The hash tells card select which mode to open in.
        Dictionary<string, object> hash = new Dictionary<string, object>();
        if (m_isTransitionCardList)
        {
            // Added only when this screen was entered from the card list.
            hash.Add("skinshipStatus", (int)eMenu.CardSelectBase);
        }
        hash.Add("type", CardSelectBase.eType.SkinShip);

        // フェードアウト
        ScreenManager.touchGuardEnable = true;
        ScreenManager.FadeOut(()=>
        {
            // カード選択に戻る
            CommonUI.ShowKey();
            // ShowKey runs just before the menu load, inside the fade-out callback.
            UnitySceneManager.LoadMenu(eMenu.CardSelectBase, hash);
        });

    }

    /// <summary>
    /// 破棄時処理
    /// </summary>
    private void OnDestroy()
    {
        // 使用中のテクスチャ破棄
        if (m_CardStandTextureResourceKey != 0)
        {
            // Releases the stand texture loaded in InitCoroutine.
            ResourceLoad.Unload(m_CardStandTextureResourceKey);
        }
    }

    #endregion
    //////////////////////////////////////////////////////////////////
    #endregion
    //////////////////////////////////////////////////////////////////
}
