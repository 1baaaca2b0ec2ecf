/*
 * Opens the overall ranking reward menu for one co-op raid. Init expects a Data_CoopMenu under the
 * "data" key of the hash. It requests the reward list from the server and fills a scroll list with
 * MenuRewardListItem rows. At the same time it loads the key visual and writes the event period.
 * OnBack returns to the co-op main menu with the raid ID. OnExit unloads the key visual by the key
 * recorded when it finished loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 総合ランキング報酬のメニュー
/// </summary>
public class MenuCoopOverallReward : BaseMenu
{
    /// <summary> テキストID </summary>
    private static readonly string TXT_KEY_TITLE = "coop_title";
    private static readonly string TXT_KEY_PERIOD_FORMAT = "eventstory_time_format";
    private static readonly string TXT_KEY_DATE_FORMAT = "eventstory_date_format";
    private static readonly string TXT_KEY_POPUP_TILE = "common_recieve_popup_title";
    private static readonly string TXT_KEY_POPUP_MESSAGE = "common_revieve_popup_msg";

    [Header("--舉辦時間")]
    [SerializeField] private Text m_PeriodText;
    [Header("--領取時間")]
    [SerializeField] private Text m_RewardPeriodText;
    [Header("--主視覺")]
    [SerializeField] private Image m_KeyImage;
    [Header("--顯示清單")]
    [SerializeField] private ItemListCreator m_List;
    [SerializeField] private RectTransform m_ListItem;
    [SerializeField] private GameObject m_NotListText;


    /// <summary> データ </summary>
    private List<Data_EventReward> m_Data = null;
    /// <summary>対象コラボ </summary>
    private Data_CoopMenu m_CoopData = null;
    /// <summary>読み込んだリソースのキー </summary>
    private ulong m_uKey = 0;


    public override void Init(Dictionary<string,object> hash)
    {
        base.Init(hash);

        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutD);
        CommonUI.ShowTitle(CommonUI.eMenuArea.Battle, GlobalText.GetText(TXT_KEY_TITLE));
        CommonUI.ShowHome();

        m_CoopData = DataGetter.GetDicValue<Data_CoopMenu>(hash, "data");

        Hashtable param = new Hashtable();
        // The server picks the raid's reward list by this raid ID.
        param["mstEventRaidID"] = m_CoopData.eventRaidData.mst_event_raid_id;

        //リストの初期化
        Api.Request("eventRaid/allReward", param, (_result) => {
            DataBase db = new DataBase(_result);
            //データ取得
            m_Data = db.CreateList<Data_EventReward>("rewardList");
            // Each row waits for its reward's icon and name, loaded here as MenuCoopReward loads its rows'.
            foreach (Data_EventReward row in m_Data)
            {
                // The callback writes the icon and name into the row object itself, the same
                // object the list item later reads.
                Global.GetRewardData((Configuration.eRewardType)row.reward_data.present_type, row.reward_data.present_value, (_name, _ukey, _sp) =>
                {
                    row.reward_data.icon = _sp;
                    row.reward_data.item_name = _name;
                });
            }
            gameObject.SetActive(true);
            // The list is built right after the icon requests start, so rows can appear before
            // their icons do. Each row gets the raid ID, the All achieve type and ReceiveReward as
            // the callback to run after a successful receive.
            m_List.Init(m_Data.Count, m_ListItem, (int _i, GameObject _obj) => {
                _obj.GetComponent<MenuRewardListItem>().Init(m_CoopData.eventRaidData.mst_event_raid_id, m_Data[_i], MenuRewardListItem.eAchiveType.All, ReceiveReward);
            }, null, true);
            //取得データが空なら「報酬がないぜ」というテキスト表示
            m_NotListText.SetActive(m_Data.Count <= 0);
            ScreenManager.touchGuardEnable = false;
            // The receiving period is shown as the raw string from the server. The event period
            // below is formatted on the client.
            m_RewardPeriodText.text = db.getValue<string>("point_receive_time");
        }, null, false);

        //キービジュアルの読み込み
        StartCoroutine(ResourceLoad.LoadRaidKeyVisualTexture(m_CoopData.eventRaidData.background_image, (ulong _uKey, ResourceObj _obj, Sprite _sp) =>
        {
            m_KeyImage.sprite = _sp;
            // The key is kept so that OnExit can release this texture.
            m_uKey = _uKey;
        }));

        //開催期間（終了後２日＋受取まで２ヶ月）
        string strDateFormat = GlobalText.GetText(TXT_KEY_DATE_FORMAT);
        // The event period runs from ranking_delivery_time to view_end_time, both formatted with
        // the localized date format.
        m_PeriodText.text = string.Format(GlobalText.GetText(TXT_KEY_PERIOD_FORMAT),
                                        m_CoopData.eventRaidData.ranking_delivery_time.ToString(strDateFormat),
                                        m_CoopData.eventRaidData.view_end_time.ToString(strDateFormat));

        // The touch guard stays on until the fade-in ends.
        ScreenManager.FadeIn(() => ScreenManager.touchGuardEnable = false);
    }
    /// <summary>
    /// もどる
    /// </summary>
    protected override void OnBack()
    {
        base.OnBack();

        SoundManager.PlayBGM(Configuration.eBGMNo.MainMenu);
        // Input is blocked before the fade-out so nothing can be pressed while MenuCoopMain loads
        // with the raid ID under "id".
        ScreenManager.touchGuardEnable = true;

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["id"] = m_CoopData.eventRaidData.mst_event_raid_id;

        ScreenManager.FadeOut(() => UnitySceneManager.LoadMenu(eMenu.MenuCoopMain, dic, true));
    }

    /// <summary>
    /// 報酬を受取りました
    /// </summary>
    /// <param name="_result">呼び出し結果</param>
    /// <param name="_data">取得した報酬</param>
    private void ReceiveReward(object _result, params Data_RewardData[] _data)
    {
        // Shows a fixed title and message from the text table; the popup's callback just calls end
        // to close it.
        PopupManager.ShowMessage(
            GlobalText.GetText(TXT_KEY_POPUP_TILE),
            GlobalText.GetText(TXT_KEY_POPUP_MESSAGE),
            (end) => { end(); }
        );
    }

    public override void OnExit()
    {
        base.OnExit();

        // Releases the key visual loaded in Init by its resource key.
        ResourceLoad.Unload(m_uKey);


        CommonUI.HideSp();
        CommonUI.ShowFooter();
        CommonUI.HideHome();
    }
}
