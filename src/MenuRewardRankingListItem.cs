/*
 * One ranking-band row of a reward list, with the rank range, up to ten reward thumbnails and a
 * receive button. Init stores the data and stops any running ItemSet. The first time, it also
 * creates a pool of ten RewardItem thumbnails. It then sets the button, the rank text and the row
 * height, and starts ItemSet. ItemSet shows one pooled thumbnail per present and fills each once
 * its icon is set. OnClickButton posts to the endpoint for the reward type. On response it marks
 * the row received and passes every present to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 報酬リストの項目
/// </summary>
public class MenuRewardRankingListItem : MonoBehaviour
{
    // -------------------------------------------------
    // Define
    // -------------------------------------------------

    /// <summary> 一行で納まる時のboxサイズ </summary>
    private const int CONST_ITEM_SIZE_ON_SINGLE_LINE = 256;
    /// <summary> 一行で納まらなくなった時のboxサイズ </summary>
    private const int CONST_ITEM_SIZE_ON_MULTI_LINE = 416;
    /// <summary> 一行に入る最大数 </summary>
    private const int CONST_MAX_REWARD_ITEM_COUNT_ON_SINGLE_LINE = 5;


    // -------------------------------------------------
    // Enum
    // -------------------------------------------------
    public enum eRewardType
    {
        /// <summary>
        /// The integer value of this type indexes BACK_MENU and API_NAME.
        /// </summary>
        Coop = 0,
        UnionBattle,
        UnionBattleUnionReward
    }

    [Header("--順位")]
    [SerializeField] private Text m_RankingText;
    [Header("--領取按鈕")]
    [SerializeField] private Image m_ButtonImage;
    [Header("--領取文字")]
    [SerializeField] private Text m_ButtonText;
    [Header("--領取按鈕")]
    [SerializeField] private Button m_Button;
    [Header("--獎勵prefab")]
    [SerializeField] private GameObject m_RewardItem;
    [Header("--獎勵生成父項")]
    [SerializeField] private GameObject m_ItemParent;
    [Header("--按鈕圖像")]
    [SerializeField] private Sprite[] m_ButtonSprites;


    /// <summary>報酬アイテム</summary>
    private List<RewardItem> m_ItemObjList = new List<RewardItem>();
    /// <summary>
    /// The data now shown; ItemSet compares its achieve_id to notice when Init has given the row
    /// new data.
    /// </summary>
    Data_RankingReward m_Data;
    uint m_EventId;
    /// <summary>
    /// Handle on the running ItemSet so that a later Init can stop it.
    /// </summary>
    Coroutine m_InitCoro;
    private System.Action<object, Data_RewardData[]> m_ReceiveCall = null;
    /// <summary>報酬の種類</summary>
    private eRewardType m_eRewardType;

    private const string RANK_FORMAT = "coop_ranking_format";
    /// <summary>
    /// Number of thumbnails created per row and reused across Init calls.
    /// </summary>
    private const int MAX_ITEM_NUM = 10;
    private const string TXT_ID_CROSS = "common_symbol_cross";
    private const int TEXT_SIZE = 16;
    /// <summary>
    /// Text alpha for a reward already received.
    /// </summary>
    private const float BUTTON_COLOR = 0.8f;

    /// <summary> メニュー参照 </summary>
    private static readonly eMenu[] BACK_MENU = new eMenu[]
    {
        eMenu.MenuCoopReward,
        eMenu.UnionBattleRewardList,
        eMenu.UnionBattleUnionRewardList
    };

    /// <summary> ボタンテキスト </summary>
    private static readonly string[] BUTTON_NAME_FORMATS = new string[]
    {
        "coop_item_receive_notachieve",
        "common_receive",
        "common_receive_already"
    };
    private static readonly string[] API_NAME = new string[]
    {
        "eventRaid/receiveReward",
        "eventSupporter/receiveReward",
        "eventSupporter/receiveReward"
    };

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_id">イベントのID</param>
    /// <param name="_data">データ</param>
    /// <param name="receiveCall">返ってきたときのコールバック</param>
    /// <param name="rewardType">報酬の種類</param>
    public void Init(uint _id, Data_RankingReward _data, System.Action<object, Data_RewardData[]> receiveCall, eRewardType rewardType = eRewardType.Coop)
    {
        m_Data = _data;
        m_EventId = _id;
        m_ReceiveCall = receiveCall;
        m_eRewardType = rewardType;
        // Stopping the earlier ItemSet keeps it from filling slots with the old band's presents.
        if (m_InitCoro != null)
            StopCoroutine(m_InitCoro);

        //報酬アイテム生成
        if (m_ItemObjList.Count <= 0)
        {
            // The pool is built only once, on the first Init.
            for (int i = 0; i < MAX_ITEM_NUM; i++)
            {
                GameObject obj = Instantiate(m_RewardItem);
                Util.Attach(m_ItemParent, obj);
                m_ItemObjList.Add(obj.GetComponent<RewardItem>());
            }
        }

        // ButtonSet reads m_Data, so it runs after m_Data is assigned.
        ButtonSet();

        // A non-empty rankText wins. Otherwise start_rank and end_rank go through
        // Util.ThousandsSep into the localized rank format.
        if(!string.IsNullOrEmpty( _data.rankText))
            m_RankingText.text = _data.rankText;
        else
            m_RankingText.text = string.Format(GlobalText.GetText(RANK_FORMAT), Util.ThousandsSep(_data.start_rank), Util.ThousandsSep(_data.end_rank));

        //報酬数が一行に納まらなければ、サイズをおおきくする。
        Vector2 sizeDelta = base.gameObject.GetComponent<RectTransform>().sizeDelta;
        // More than five presents use the taller size: six presents give 416, five or fewer give
        // 256.
        if(_data.presentList.Count>CONST_MAX_REWARD_ITEM_COUNT_ON_SINGLE_LINE)
        {
            sizeDelta.y = CONST_ITEM_SIZE_ON_MULTI_LINE;
        }
        else
        {
            sizeDelta.y = CONST_ITEM_SIZE_ON_SINGLE_LINE;
        }
        base.gameObject.GetComponent<RectTransform>().sizeDelta = sizeDelta;

        m_InitCoro = StartCoroutine(ItemSet(_data));
    }

    /// <summary>
    /// アイテムを設定
    /// </summary>
    /// <param name="_data"></param>
    private IEnumerator ItemSet(Data_RankingReward _data)
    {
        for (int i = 0; i < m_ItemObjList.Count; i++)
        {
            // Slots past the present count are hidden. For example, three presents leave slots 0–2
            // active and 3–9 hidden.
            m_ItemObjList[i].gameObject.SetActive(_data.presentList.Count > i);
        }

        for (int i = 0; i < _data.presentList.Count; i++)
        {
            // Icons are waited for in list order, so a present is not drawn until every earlier
            // one has its icon.
            while (_data.presentList[i].icon == null)
                yield return null;

            // If Init gave this row another band while it waited, the loop stops.
            if (m_Data.achieve_id != _data.achieve_id)
                yield break;
            Configuration.eRewardType present_type = (Configuration.eRewardType)_data.presentList[i].present_type;
            if (present_type == Configuration.eRewardType.Card)
                //カードの場合、クリックでインフォメーション表示するため、特殊な呼び出し方に
                m_ItemObjList[i].Init(_data.presentList[i].icon, 1, present_type, _data.presentList[i].present_value, 0, (mstCardId, cardUserId) =>
                    {
                        Global.OnLongThumnailClick(mstCardId, cardUserId, BACK_MENU[(int)m_eRewardType]);
                    },2);
            else
                m_ItemObjList[i].Init(_data.presentList[i].icon, _data.presentList[i].present_count, present_type, _data.presentList[i].present_value);
            // Text layout is applied again after every Init, since Init may reset it.
            m_ItemObjList[i].SetTextAnchor(TextAnchor.UpperCenter);
            m_ItemObjList[i].SetTextSpach(1.2f);
            // Honor rewards show just the name. Others show the name, a space, the cross symbol
            // and the count.
            if (present_type == Configuration.eRewardType.Honor)
                m_ItemObjList[i].SetNumText(_data.presentList[i].item_name);
            else
                m_ItemObjList[i].SetNumText(_data.presentList[i].item_name + " " + GlobalText.GetText(TXT_ID_CROSS) + Util.ThousandsSep(_data.presentList[i].present_count));
            m_ItemObjList[i].SetTextSize(TEXT_SIZE);
        }
    }

    /// <summary>
    /// ボタンの設定
    /// </summary>
    private void ButtonSet()
    {
        // CantRecieve and NotAchieved hide the button completely instead of showing a disabled
        // state.
        if (m_Data.receive_type == Configuration.eReceiveButtonType.CantRecieve ||
            m_Data.receive_type == Configuration.eReceiveButtonType.NotAchieved)
        {
            m_Button.gameObject.SetActive(false);
        }
        else
        {
            m_Button.gameObject.SetActive(true);
            // Sprites and texts are indexed by receive_type minus one, so both arrays must follow
            // the enum values from 1 upward.
            int num = (int)m_Data.receive_type - 1;
            m_ButtonImage.sprite = m_ButtonSprites[num];
            m_ButtonText.text = GlobalText.GetText(BUTTON_NAME_FORMATS[num]);

            Color col = Color.white;
            if (m_Data.receive_type == Configuration.eReceiveButtonType.AlreadyRecieve)
                col.a = BUTTON_COLOR;

            m_ButtonText.color = col;
            // Only NotReceiveYet leaves the button clickable.
            m_Button.enabled = m_Data.receive_type == Configuration.eReceiveButtonType.NotReceiveYet;
        }
    }

    /// <summary>
    /// ボタンが押されたら
    /// </summary>
    public void OnClickButton()
    {
        SoundManager.PlaySE(2u);
        Hashtable param = new Hashtable();
        // Coop sends a raid ID, and both union types send a supporter ID. Only the union reward
        // type sends UnionRanking as achieveType; the other two send Ranking.
        switch (m_eRewardType)
        {
            case eRewardType.Coop:
                param["mstEventRaidID"] = m_EventId;
                param["achieveType"] = (int)MenuRewardListItem.eAchiveType.Ranking;
                break;
            case eRewardType.UnionBattle:
                param["mstEventSupporterID"] = m_EventId;
                param["achieveType"] = (int)MenuRewardListItem.eAchiveType.Ranking;
                break;
            case eRewardType.UnionBattleUnionReward:
                param["mstEventSupporterID"] = m_EventId;
                param["achieveType"] = (int)MenuRewardListItem.eAchiveType.UnionRanking;
                break;
            default:
                // For a type outside the three cases, only achieveID is sent.
                break;
        }
        param["achieveID"] = m_Data.achieve_id;

        // The endpoint comes from API_NAME by reward type; both union types share the supporter
        // endpoint.
        Api.Request(API_NAME[(int)m_eRewardType], param, (result) =>
        {
            // The row is marked received and redrawn before the callback runs. The callback gets
            // every present in the band.
            m_Data.receive_type = Configuration.eReceiveButtonType.AlreadyRecieve;
            ButtonSet();
            m_ReceiveCall(result, m_Data.presentList.ToArray());
        });
    }
}
