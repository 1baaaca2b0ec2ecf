/*
 * One row of a reward list showing a threshold, the reward thumbnail and name, and a receive
 * button. Init stores the data and callbacks, sets the button from receive_type, creates the
 * thumbnail the first time, and starts ItemInit. ItemInit waits until the reward's icon is filled
 * in elsewhere, then sets up the thumbnail and name. OnButtonClicked posts to the endpoint for the
 * row's eRewardType. On response it runs the receive callback and then the optional click
 * callback, marks the row received and redraws the button. A row can be given new data by calling
 * Init again; the achieve_id check keeps an old ItemInit from overwriting it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 報酬リストの項目
/// </summary>
public class MenuRewardListItem : MonoBehaviour
{

    // -------------------------------------------------
    // Enum
    // -------------------------------------------------

    /// <summary>
    /// 達成タイプ
    /// </summary>
    public enum eAchiveType
    {
        /// <summary>
        /// These values are sent to the server as the integer achieveType parameter.
        /// </summary>
        All = 0,
        Point,
        Ranking,
        UnionRanking
    }

    /// <summary>
    /// 報酬の種類
    /// </summary>
    public enum eRewardType
    {
        /// <summary>
        /// The integer value of this type indexes both BACK_MENU and API_NAME.
        /// </summary>
        Coop = 0,
        UnionBattle,
        UnionBattleUnionReward
    }

    [Header("--點數文字")]
    [SerializeField] private Text m_PtText;
    [Header("--名稱文字")]
    [SerializeField] private Text m_NameText;
    [Header("--領取按鈕")]
    [SerializeField] private Image m_ButtonImage;
    [Header("--領取文字")]
    [SerializeField] private Text m_ButtonText;
    [Header("--領取按鈕")]
    [SerializeField] private Button m_Button;
    [Header("--顯示縮圖的父物件")]
    [SerializeField] private GameObject m_RewardParent;
    [Header("--按鈕圖像")]
    [SerializeField] private Sprite[] m_ButtonSprites;


    /// <summary>報酬アイテム</summary>
    private RewardItem m_RewardItem = null;
    /// <summary>達成タイプ</summary>
    private eAchiveType m_Type;
    /// <summary>イベントのID</summary>
    private uint m_EventId;
    /// <summary>返ってきたコールバック</summary>
    private System.Action<object, Data_RewardData[]> m_ReceiveCall = null;
    /// <summary>
    /// Optional; after a successful receive it is called with the row's achieve ID.
    /// </summary>
    private System.Action<uint> m_ButtonClickedCall = null;

    private const string SUB_CARD_NAME_FORMAT = "[{0}]{1}";
    public const string BUTTON_COLOR_GREY = "#b4b4b4ff";
    private const string PT_TEXT_FORMAT = "coop_allpoint_point_text";
    private const string COUNT_TEXT_FORMAT = "common_symbol_cross";
    /// <summary>
    /// Text alpha for a reward already received.
    /// </summary>
    private const float BUTTON_RECIVED_COLOR = 0.8f;

    private static readonly eMenu[] BACK_MENU = new eMenu[]
    {
        eMenu.MenuCoopReward,
        eMenu.UnionBattleRewardList,
        eMenu.UnionBattleUnionRewardList
    };
    private static readonly string[] API_NAME = new string[]
    {
        "eventRaid/receiveReward",
        "eventSupporter/receiveReward",
        "eventSupporter/receiveReward"
    };

    /// <summary>あいてむの内容</summary>
    public Data_EventReward m_Data { get; private set; }
    /// <summary>報酬の種類</summary>
    private eRewardType m_eRewardType;

    /// <summary>
    /// Indexed by receive_type minus one, in the same order as m_ButtonSprites.
    /// </summary>
    private static readonly string[] BUTTON_TEXT = new string[]
    {
        "coop_item_receive_notachieve", "common_receive", "common_receive_already"
    };

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_data">データ</param>
    /// <param name="type">受取り方法</param>
    /// <param name="receiveCall">返ってきたときのコールバック</param>
    public void Init(uint eventId, Data_EventReward _data, eAchiveType type, System.Action<object, Data_RewardData[]> receiveCall, System.Action<uint> onButtonClickedCallback = null, eRewardType reward = eRewardType.Coop)
    {
        m_Data = _data;
        m_ReceiveCall = receiveCall;
        m_ButtonClickedCall = onButtonClickedCallback;
        m_Type = type;
        m_EventId = eventId;
        m_eRewardType = reward;
        // A non-empty border_text wins. Otherwise border_count goes through Util.ThousandsSep into
        // the localized point format.
        if (!string.IsNullOrEmpty(_data.border_text))
            m_PtText.text = _data.border_text;
        else
            m_PtText.text = string.Format(GlobalText.GetText(PT_TEXT_FORMAT), Util.ThousandsSep(_data.border_count));
        ButtonSet();

        //報酬アイテム生成
        if (m_RewardItem == null)
        {
            GameObject obj = Instantiate(Resources.Load("MenuPrefabs/RewardItem")) as GameObject;
            Util.Attach(m_RewardParent, obj);
            m_RewardItem = obj.GetComponent<RewardItem>();
        }

        // An ItemInit started by an earlier Init keeps running; the achieve_id check in ItemInit
        // stops it once the row holds other data.
        StartCoroutine(ItemInit(_data));

    }

    /// <summary>
    /// アイテム初期化コルーチン
    /// </summary>
    /// <param name="_data"></param>
    private IEnumerator ItemInit(Data_EventReward _data)
    {
        // Until the icon arrives, the name is cleared and the thumbnail is reset to an empty item,
        // and the coroutine checks again each frame.
        if (_data.reward_data.icon == null)
        {
            m_NameText.text = string.Empty;
            m_RewardItem.Init(null, 0, Configuration.eRewardType.Item, 0);
            while (_data.reward_data.icon == null)
                yield return null;
        }

        // If Init ran again with a different reward while this one waited, m_Data no longer
        // matches and this pass ends without drawing.
        if (m_Data.achieve_id != _data.achieve_id)
            yield break;

        //アイテムの親にアイテムを表示するCSを入れる
        Configuration.eRewardType rewardType = (Configuration.eRewardType)_data.reward_data.present_type;
        if (rewardType == Configuration.eRewardType.Card)
            //カードの場合、クリックでインフォメーション表示するため、特殊な呼び出し方に
            m_RewardItem.Init(_data.reward_data.icon, 0, rewardType, _data.reward_data.present_value, 0, (mstCardId, cardUserId) =>
                {
                    // The back menu is chosen by reward type; BACK_MENU has one entry per
                    // eRewardType, in its order.
                    Global.OnLongThumnailClick(mstCardId, cardUserId, BACK_MENU[(int)m_eRewardType]);
                },2);
        else
            m_RewardItem.Init(_data.reward_data.icon, 0, rewardType, _data.reward_data.present_value);
        //文字を設定
        m_NameText.text = _data.reward_data.item_name + "  " + GlobalText.GetText(COUNT_TEXT_FORMAT) + Util.ThousandsSep(_data.reward_data.present_count);
    }

    /// <summary>
    /// ボタンの設定
    /// </summary>
    public void ButtonSet()
    {
        // Sprites and texts are indexed by receive_type minus one, so both arrays must follow the
        // enum values from 1 upward.
        int num = (int)m_Data.receive_type - 1;
        m_ButtonImage.sprite = m_ButtonSprites[num];
        m_ButtonText.text = GlobalText.GetText(BUTTON_TEXT[num]);

        Color col = Color.white;
        // Not-achieved text turns grey, received text keeps white at 0.8 alpha, and any other
        // state stays plain white.
        if (m_Data.receive_type == Configuration.eReceiveButtonType.NotAchieved)
            ColorUtility.TryParseHtmlString(BUTTON_COLOR_GREY, out col);
        else if (m_Data.receive_type == Configuration.eReceiveButtonType.AlreadyRecieve)
            col.a = BUTTON_RECIVED_COLOR;

        m_ButtonText.color = col;
        // Only NotReceiveYet leaves the button clickable.
        m_Button.enabled = m_Data.receive_type == Configuration.eReceiveButtonType.NotReceiveYet;
    }

    /// <summary>
    /// ボタンが押されたら
    /// </summary>
    public void OnButtonClicked()
    {
        SoundManager.PlaySE(2u);
        Hashtable param = new Hashtable();
        // Coop sends the event ID as mstEventRaidID and both union types send it as
        // mstEventSupporterID. achieveType and achieveID are the same in every case.
        switch (m_eRewardType)
        {
            case eRewardType.Coop:
                param["achieveType"] = (int)m_Type;
                param["achieveID"] = m_Data.achieve_id;
                param["mstEventRaidID"] = m_EventId;
                break;
            case eRewardType.UnionBattle:
            case eRewardType.UnionBattleUnionReward:
                param["achieveType"] = (int)m_Type;
                param["achieveID"] = m_Data.achieve_id;
                param["mstEventSupporterID"] = m_EventId;
                break;
            default:
                // An unknown type is logged, and the request below is still sent.
                SBDebugManager.LogError(m_eRewardType.ToString());
                break;
        }

        // API_NAME is indexed by reward type and has one entry per eRewardType; both union types use
        // the supporter endpoint.
        Api.Request(API_NAME[(int)m_eRewardType], param, (result) =>
        {
            // The receive callback gets a one-element array holding this row's reward.
            Data_RewardData[] datas = new Data_RewardData[1] { m_Data.reward_data };
            m_ReceiveCall(result, datas);
            if (m_ButtonClickedCall != null)
                m_ButtonClickedCall(m_Data.achieve_id);
            // The row is marked received only after both callbacks have run.
            m_Data.receive_type = Configuration.eReceiveButtonType.AlreadyRecieve;
            ButtonSet();
        });
    }
}
