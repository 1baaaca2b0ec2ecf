/*
 * Shows an event's union battle rewards as two lists, one for a winning union and one for a losing
 * one, switched by a tab group. ApiReq fetches both lists; ApiSuccess loads their icons, builds
 * the lists, turns on the tab that matches the win flag and fades the screen in. Card icons and
 * display names are cached per card ID, so later loads, such as those started by BackCardStatus,
 * reuse them instead of looking them up again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnionBattleUnionRewardMenu : MenuEventRewardListBase
{
    private enum eListDispType
    {
        /// <summary>
        /// Values match tab indices: the loop that sets isOn compares each toggle's index with the
        /// chosen value.
        /// </summary>
        WIN_LIST = 0,
        LOSE_LIST,
    }
    #region SerializeFields
    [Header("--軍勢勝利獎勵清單")]
    [SerializeField] private ItemListCreator m_UnionWinRewardList;

    [Header("--軍勢勝利獎勵道具")]
    [SerializeField] private RectTransform m_UnionWinRewardItem;

    [Header("--軍勢敗北獎勵清單")]
    [SerializeField] private ItemListCreator m_UnionLoseRewardList;

    [Header("--軍勢敗北獎勵道具")]
    [SerializeField] private RectTransform m_UnionLoseRewardItem;

    [Header("--切換群組")]
    [SerializeField] private ToggleGroupContents m_ToggleGroup;
    #endregion

    #region Private variable
    private List<Data_RankingReward> m_WinRewardListData  = new List<Data_RankingReward>();
    private List<Data_RankingReward> m_LoseRewardListData = new List<Data_RankingReward>();
    private Dictionary<uint, Sprite> m_CardSpriteList     = new Dictionary<uint, Sprite>();
    private Dictionary<uint, string> m_RankingNameList    = new Dictionary<uint, string>();

    /// <summary>
    /// {0} is the card nickname and {1} the card name.
    /// </summary>
    private static readonly string RANKING_CARD_NICKNAME_FORMAT = "[{0}]\n{1}";
    #endregion

    protected override void BackCardStatus()
    {
        // Reloads icons for both lists; cards already cached are served from the dictionaries in
        // SetLoadItemData.
        StartCoroutine(LoadResourceRankingItem(m_WinRewardListData, () => { return; }));
        StartCoroutine(LoadResourceRankingItem(m_LoseRewardListData, () => { return; }));
    }

    protected override void ApiReq()
    {
        Hashtable datas = new Hashtable();
        datas["mstEventSupporterID"] = eventId;

        // The result is handled in a coroutine so it can wait between its steps.
        Api.Request("eventSupporter/unionRewardList", datas, result => StartCoroutine(this.ApiSuccess(result)), null);
    }

    private IEnumerator ApiSuccess(object result)
    {
        DataBase data = new DataBase(result);

        // A missing winFlg opens the win tab; otherwise 1 opens win and any other value, such as
        // 0, opens lose.
        eListDispType listOpenType = eListDispType.WIN_LIST;
        if (data.Contains("winFlg"))
        {
            listOpenType = data.getValue<int>("winFlg") == 1 ? eListDispType.WIN_LIST : eListDispType.LOSE_LIST;
        }
        m_WinRewardListData = data.CreateList<Data_RankingReward>("winUnionRewardList");
        m_LoseRewardListData = data.CreateList<Data_RankingReward>("loseUnionRewardList");
        ChangePeriodLbl(data.getValue<string>("receive_time"));

        //リワードアイテムのアイコン取得
        StartCoroutine(LoadResourceRankingItem(m_WinRewardListData, () => { return; }));
        StartCoroutine(LoadResourceRankingItem(m_LoseRewardListData, () => { return; }));

        // The icon coroutines above are started, not awaited; only this fixed one-second wait
        // separates them from list creation.
        yield return new WaitForSeconds(1f);

        m_ToggleGroup.onValueChanged += OnTabChange;
        m_ToggleGroup.ResetChildReference(0);

        //リワードリスト生成
        m_UnionWinRewardList.Init(m_WinRewardListData.Count,
                                  m_UnionWinRewardItem,
                                  (int index, GameObject obj) =>
                                  {
                                      // Each row reads its reward by the index the list creator
                                      // passes, so the count given above must equal this list's
                                      // length.
                                      obj.GetComponent<MenuRewardRankingListItem>().Init(eventId, m_WinRewardListData[index], ReceiveCall, MenuRewardRankingListItem.eRewardType.UnionBattleUnionReward);
                                  });
        m_UnionLoseRewardList.Init(m_LoseRewardListData.Count,
                                   m_UnionLoseRewardItem,
                                   (int index, GameObject obj) =>
                                   {
                                       obj.GetComponent<MenuRewardRankingListItem>().Init(eventId, m_LoseRewardListData[index], ReceiveCall, MenuRewardRankingListItem.eRewardType.UnionBattleUnionReward);
                                   });

        // Turns on only the toggle whose index equals the chosen type; with LOSE_LIST (1),
        // contents[1] is on and the rest are off.
        for (int i = 0; i < m_ToggleGroup.contents.Length; i++)
        {
            m_ToggleGroup.contents[i].isOn = (int)listOpenType == i;
        }

        ListMoveRankingRewardReceiveItem(m_WinRewardListData, m_UnionWinRewardList);
        ListMoveRankingRewardReceiveItem(m_LoseRewardListData, m_UnionLoseRewardList);
        // Input is unblocked only once the fade-in finishes.
        ScreenManager.FadeIn(() =>
        {
            ScreenManager.touchGuardEnable = false;
        });
    }

    private void ReceiveCall(object _result, params Data_RewardData[] _data)
    {
        // ReceiveReward gets this menu's ID and the event ID under "id".
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("id", eventId);
        ReceiveReward(_result, eMenu.UnionBattleUnionRewardList, param, _data);
    }

    private void OnTabChange(bool isOn, bool changeValue, int num)
    {
        // Only a tab turning on acts; index 0 shows wins, 1 shows losses, and any other index is
        // ignored.
        if (isOn)
        {
            switch (num)
            {
                case 0:
                    WinRewardListShow();
                    break;
                case 1:
                    LoseRewardListShow();
                    break;
                default:
                    break;
            }
        }
    }

    private void WinRewardListShow()
    {
        m_UnionWinRewardList.transform.localPosition    = Vector3.zero;
        // The hidden list is moved 1334 units along x rather than disabled; the no-reward label
        // shows when the shown list is empty.
        m_UnionLoseRewardList.transform.localPosition   = new Vector3(1334, 0f);
        SetNotRewardLbl(m_WinRewardListData.Count <= 0);
    }

    private void LoseRewardListShow()
    {
        m_UnionLoseRewardList.transform.localPosition   = Vector3.zero;
        m_UnionWinRewardList.transform.localPosition    = new Vector3(1334, 0f);
        SetNotRewardLbl(m_LoseRewardListData.Count <= 0);
    }

    protected override IEnumerator SetLoadItemData(Data_RewardData _data, MenuEventRewardListBase.eRewardType _rewardType, System.Action endCall = null)
    {
        // On a cache hit both dictionaries were filled together, so a card with a cached sprite
        // also has a cached name.
        if (_data.present_type == (int)Configuration.eRewardType.Card && m_CardSpriteList.ContainsKey(_data.present_value))
        {
            _data.icon = m_CardSpriteList[_data.present_value];
            _data.item_name = m_RankingNameList[_data.present_value];
            if (endCall != null)
            {
                endCall();
            }
            yield break;
        }

        // On a cache miss, or for a non-card reward, the lookup's callback fills in the icon and
        // name.
        yield return Global.GetRewardData((Configuration.eRewardType)_data.present_type, _data.present_value, (string _name, ulong _ukey, Sprite _sp) =>
        {
            if (_data.present_type == (int)Configuration.eRewardType.Card)
            {
                MasterCardData cardData = MasterBase<MasterCardData>.Get(_data.present_value.ToString());
                // A card with a nickname gets "[nickname]\nname"; with none, just the name. If two
                // loads of one card both miss the cache, the later one overwrites the same entries.
                m_RankingNameList[_data.present_value] = string.IsNullOrEmpty(cardData.CardNickName) ? cardData.CardName : string.Format(RANKING_CARD_NICKNAME_FORMAT, cardData.CardNickName, cardData.CardName);
                m_CardSpriteList[_data.present_value] = _sp;
                // For cards, the built ranking name replaces the name the lookup returned.
                _name = m_RankingNameList[_data.present_value];
            }
            _data.icon = _sp;
            _data.item_name = _name;
            // The resource key is recorded for every reward that goes through the lookup.
            resourceKeyList.Add(_ukey);
        });
        // endCall runs only after the lookup has finished.
        if (endCall != null)
        {
            endCall();
        }
    }

    protected override void CommonUIInit()
    {
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
        CommonUI.ShowTitle(CommonUI.eMenuArea.Battle, GlobalText.GetText(GlobalTextID.UNION_BATTLE_UNION_REWARD_TITLE, "軍勢獎勵"));
        CommonUI.ShowHome();
    }

    protected override void OnBack()
    {
        base.OnBack();
        // Input is blocked through the fade-out and the load of the union battle main menu, which
        // gets the same event ID.
        ScreenManager.touchGuardEnable = true;
        var dic = new Dictionary<string, object>();
        dic["id"] = eventId;
        ScreenManager.FadeOut(() => { UnitySceneManager.LoadMenu(eMenu.UnionBattleMainMenu, dic, true); });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
