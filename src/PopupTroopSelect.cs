/*
 * Shows the popup for picking a troop for a stage area, with the mission marks, the clear reward,
 * the BP cost and a paged deck view. Init stores the callbacks and area data, starts the reward
 * texture load and starts DeckInit. DeckInit loads every deck card icon and the helper's icon in
 * parallel, waits for all of them, and then builds the deck view on the saved page. OnGoBattle
 * checks BP and deck contents before handing the current page index to the battle callback. Every
 * resource key that is loaded is recorded and unloaded in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 出撃部隊選択画面
/// </summary>
public class PopupTroopSelect : MonoBehaviour
{
    #region ===Member Variable==================================
    /* テキスト */
    private const string TEXT_ID_MISSION = "battlemenu_ereainfo_mission";
    private const string TEXT_ID_DETAILS = "battlemenu_questselect_details";
    private const string TEXT_ID_REWARD = "battlemenu_ereainfo_reward";
    private const string TEXT_ID_AREA = "battlemenu_troopselect_area";
    private const string TEXT_ID_BP = "battlemenu_troopselect_bp";
    private const string TEXT_ID_MISSION_DETAILS = "battlemenu_troopselect_missiondetails";
    private const string TEXT_ID_START = "common_start";
    private const string TEXT_ID_ALERT = "common_alert";
    private const string TEXT_ID_BP_UNDER = "battlemenu_troopselect_bp_under";
    private const string TEXT_ID_NON_CARD = "battlemenu_troopselect_non_card";

    /* プロパティ変数 */
    [SerializeField]
    private CanvasGroup RootCanvas;
    [SerializeField] private UnityEngine.UI.Image[] m_MissionImage;

    [SerializeField]
    private UnityUIAtlas m_Atlas;

    [SerializeField]
    private PagingGrid m_Page;

    // カードリストを表示する親
    [Header("--牌組顯示的父項")]
    [SerializeField] private Transform m_DeckParent;

    [Header("--任務標題")]
    [SerializeField] private Text m_MissionTitle;

    [Header("--任務詳細按鈕文字")]
    [SerializeField] private Text m_DetailsText;

    [Header("--通關獎勵標題")]
    [SerializeField] private Text m_RewardTitle;

    [Header("--顯示獎勵")]
    [SerializeField] private GameObject m_RewardItem;

    [Header("--顯示獎勵的父項")]
    [SerializeField] private GameObject m_RewardParent;

    [Header("--消耗BP")]
    [SerializeField] private Text m_BPText;

    [Header("--地區名稱")]
    [SerializeField] private Text m_AreaText;

    [Header("--牌組")]
    [SerializeField] private BattleDeck m_Deck;

    [Header("--下方各點")]
    [SerializeField] private PagePointerSwitch m_PagePointerSwitch;

    //--突撃ボタンが押されたときのコールバック
    private System.Action<int> m_goBattleCallback;
    //--戻るが押されたときのコールバック
    private System.Action m_backCallback;

    //--デッキの枚数 (1～3枚)
    private int m_DeckIndex;

    //--選択しているキャラを選んだボタンのTransform
    private Image m_NowSelectTroopButton;

    private Dictionary<uint, Sprite> m_CardList;
    private List<ulong> m_uKeyList = new List<ulong>();

    private Data_BattleArea m_AreaData;
    private GameObject m_ItemObj;
    #endregion

    #region ===Function==========================================

    /// <summary>
    /// Hides or shows the popup only through its CanvasGroup: transparency, interaction and raycast
    /// blocking. The GameObject stays active, so its coroutines keep running while it is hidden.
    /// </summary>
    private bool RootActive
    {
        set
        {
            this.RootCanvas.alpha = value ? 1 : 0;
            this.RootCanvas.interactable = value;
            this.RootCanvas.blocksRaycasts = value;
        }
    }

    /// <summary>初期化処理</summary>
    void Start()
    {
        // The popup starts hidden; Disp makes it visible.
        this.RootActive = false;
        m_Deck.DeckInit(10, 0);
    }

    void OnDestroy()
    {
        // Frees each resource key recorded by the reward and icon loads.
        for (int i = 0; i < m_uKeyList.Count; i++)
        {
            ResourceLoad.Unload(m_uKeyList[i]);
        }
    }

    /// <summary>
    /// goUnitEditCallback, AutoEditCallback and isShowSpecialSkillIcon are only passed on to the
    /// deck view. InitEndCallback runs once the deck view is built, which happens after this method
    /// has already returned.
    /// </summary>
    public void Init(int areaNum, Data_BattleArea data, List<Data_CardDeck> deckList, Data_BattleHelpUser friend, System.Action<int> goBattleCallback, System.Action backCallback,
                     System.Action goUnitEditCallback, System.Action<int> AutoEditCallback, System.Action InitEndCallback, bool isShowSpecialSkillIcon = false)
    {
        m_goBattleCallback = goBattleCallback;
        m_backCallback = backCallback;

        m_AreaData = data;

        m_MissionTitle.text = GlobalText.GetText(TEXT_ID_MISSION);
        m_DetailsText.text = GlobalText.GetText(TEXT_ID_DETAILS);

        // --- ミッションマーク
        for (int i = 0; i < m_MissionImage.Length; ++i)
        {
            // Each mark is shown according to the flag at the same index, so mission_complete_flg
            // needs at least as many entries as m_MissionImage.
            m_MissionImage[i].enabled = m_AreaData.mission_complete_flg[i];
        }

        m_RewardTitle.text = GlobalText.GetText(TEXT_ID_REWARD);
        MasterArea areaData = MasterBase<MasterArea>.Get(data.areaID.ToString());
        // The reward is loaded only when the area exists in MasterArea and the area data has a
        // reward.
        if (areaData != null && m_AreaData.rewardData != null)
        {
            StartCoroutine(ResourceLoad.LoadRewardTexture(m_AreaData.rewardData.reward_type_value,
                                                          (Configuration.eRewardType)m_AreaData.rewardData.reward_type, (ukey, resObj, sprite)
                                                          =>
                        {
                            // The reward item is created once and reused if this callback runs
                            // again; it is reattached to m_RewardParent each time.
                            if (m_ItemObj == null)
                            {
                                m_ItemObj = Instantiate(m_RewardItem);
                            }
                            Util.Attach(m_RewardParent, m_ItemObj);
                            // Only card rewards get a long-press handler that opens the card
                            // detail view.
                            if (m_AreaData.rewardData.reward_type == (int)Configuration.eRewardType.Card)
                            {
                                m_ItemObj.GetComponent<RewardItem>().Init(sprite, m_AreaData.rewardData.reward_count,
                                    (Configuration.eRewardType)m_AreaData.rewardData.reward_type,
                                    m_AreaData.rewardData.reward_type_value, 0,
                                    (mstCardId, cardUserId) =>
                                    {
                                        Global.OnLongThumnailClick(mstCardId, cardUserId, eMenu.MenuStageBattleSelect, null);
                                    }, 1);
                            }
                            else
                            {
                                m_ItemObj.GetComponent<RewardItem>().Init(sprite, m_AreaData.rewardData.reward_count,
                                    (Configuration.eRewardType)m_AreaData.rewardData.reward_type,
                                    m_AreaData.rewardData.reward_type_value);
                            }
                            m_uKeyList.Add(ukey);
                        }));
        }

        StartCoroutine(DeckInit(deckList, friend, goUnitEditCallback, AutoEditCallback, InitEndCallback, isShowSpecialSkillIcon));

        // The cost is shown as the localized label followed directly by the number, for example
        // the label followed by 12 when use_ap is 12.
        m_BPText.text = GlobalText.GetText(TEXT_ID_BP) + data.use_ap;
        // areaNum is zero-based, so area 0 is shown using Global.GetToKansuuji(1).
        m_AreaText.text = string.Format(GlobalText.GetText(TEXT_ID_AREA), Global.GetToKansuuji(areaNum + 1));
    }

    private IEnumerator DeckInit(List<Data_CardDeck> deckList, Data_BattleHelpUser friend, System.Action goUnitEditCallback, System.Action<int> AutoEditCallback, System.Action InitEndCallback, bool isShowSpecialSkillIcon)
    {
        m_CardList = new Dictionary<uint, Sprite>();
        // Counts the icon loads still pending. It goes up when each load starts and down in its
        // callback, and the WaitUntil below waits for it to reach zero.
        int waitCnt = 0;
        // --- デッキの画像読み込み
        for (int i = 0; i < deckList.Count; ++i)
        {
            for (int j = 0; j < deckList[i].masterCardIDs.Count; ++j)
            {
                ++waitCnt;
                uint id = deckList[i].masterCardIDs[j];
                StartCoroutine(ResourceLoad.LoadCharaIcon(id, (ukey, obj, sp) =>
                {
                    --waitCnt;
                    // A card id can appear in several decks and be loaded more than once; only the
                    // first sprite and its key are kept. For decks [5,7] and [5], waitCnt reaches
                    // 3 but two entries are stored.
                    if (!m_CardList.ContainsKey(id))
                    {
                        m_CardList.Add(id, sp);
                        m_uKeyList.Add(ukey);
                    }
                }));
            }
        }
        // The helper's leader card is loaded into the same map so the deck view can show it.
        if (friend != null)
        {
            ++waitCnt;
            StartCoroutine(ResourceLoad.LoadCharaIcon(friend.mstCardID, (ukey, obj, sp) =>
            {
                --waitCnt;
                if (!m_CardList.ContainsKey(friend.mstCardID))
                {
                    m_CardList.Add(friend.mstCardID, sp);
                    m_uKeyList.Add(ukey);
                }
            }));
        }
        yield return new WaitUntil(() => waitCnt <= 0);

        // Uses the same saved page index as MenuPvPBattleSelect, so both screens open on the same
        // deck.
        int pageIndex = PlayerPrefsManager.GetInt(ePlayerPrefsKey.SelectingDeckIndex, 0);
        m_Deck.Init(deckList, friend, m_CardList, pageIndex, ChangeTroopDisp, (mstCardId, cardUserId) =>
        {
            Global.OnLongThumnailClick(mstCardId, cardUserId, eMenu.MenuStageBattleSelect, null);
        }, goUnitEditCallback, AutoEditCallback, isShowSpecialSkillIcon);
        m_PagePointerSwitch.Init();
        // Moves the view to the saved page after Init and after the page pointer is set up.
        m_Deck.SetPage(pageIndex);

        if (InitEndCallback != null)
        {
            InitEndCallback();
        }
    }

    /// <summary>演出/表示開始</summary>
    public void Disp()
    {
        this.RootActive = true;
    }

    /// <summary>演出/表示終了</summary>
    public void Hide()
    {
        // Hiding also reports to the caller through the back callback, if one is set.
        this.RootActive = false;
        if (m_backCallback != null)
        {
            m_backCallback();
        }
    }

    public void ChangeTroopDisp(int pageIndex)
    {
        // Passed to the deck view as its page-change handler, so the last viewed page is
        // remembered for the next opening.
        PlayerPrefsManager.SetInt(ePlayerPrefsKey.SelectingDeckIndex, pageIndex);
    }

    public void OnGoBattle()
    {
        SoundManager.PlaySE(2u);

        // First checks whether the BP cost exceeds the maximum BP plus extra maximum, for example
        // a maximum of 10 with 0 extra against a cost of 12. Such a stage cannot be started even
        // with full BP, so an alert is shown. Both checks are skipped when Global.isEmptyUserData
        // is true.
        if (!Global.isEmptyUserData
            && Global.UserMaxBp + Global.UserMaxAdditionalBp < m_AreaData.use_ap)
        {
            PopupManager.ShowMessage(GlobalText.GetText(TEXT_ID_ALERT), GlobalText.GetText(TEXT_ID_BP_UNDER),
                end => { end(); }, null);
            return;
        }
        // Only when the maximum is enough is the current BP checked; a shortfall opens the
        // lack-of-BP popup instead.
        if (!Global.isEmptyUserData
            && Global.UserBp + Global.UserAdditionalBp < m_AreaData.use_ap)
        {
            PopupManager.ShowPopupLackStamina(Configuration.ePointType.BP, null);
            return;
        }
        if (!CheckDeck())
        {
            PopupManager.ShowMessage(GlobalText.GetText(TEXT_ID_ALERT), GlobalText.GetText(TEXT_ID_NON_CARD), (end) =>
            {
                end();
            }, null);
        }
        else
        {
            if (m_goBattleCallback != null)
            {
                // A negative page index is sent as 0.
                m_goBattleCallback(m_Page.pageIndex >= 0 ? m_Page.pageIndex : 0);
            }
        }
    }

    /// <summary>
    /// デッキに編成されたカードがあるかのチェック
    /// </summary>
    /// <returns></returns>
    private bool CheckDeck()
    {
        bool result = false;

        for (int i = 0; i < Configuration.DECK_CARD_MAX; ++i)
        {
            // The deck counts as filled when any of the DECK_CARD_MAX slots holds a non-zero card
            // id.
            if (Global.cardDeckList[m_Page.pageIndex].masterCardIDs[i] != 0)
            {
                result = true;
            }
        }

        return result;
    }

    public void OnClickMission()
    {
        SoundManager.PlaySE(3u);

        PopupManager.ShowPopupMissionDic(GlobalText.GetText(TEXT_ID_MISSION_DETAILS), m_AreaData);
    }

    public void OnClickUnit()
    {
        SoundManager.PlaySE(1u);
    }
    #endregion
}
