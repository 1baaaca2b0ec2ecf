/*
 * Shows a popup for restoring BP or SP, with a cube option at button 0 followed by one button per
 * owned item of the matching recovery types. A button click only records the choice and closes.
 * The handler registered on the popup's start-close event then runs Recovery, which shows either a
 * lack-cube popup or a yes/no confirmation. On "yes", the cube path consumes a billing item and
 * then calls the server; the item path calls the server directly. On success, OnSuccessRecovery
 * writes the returned value into Global, refreshes CommonUI, shows a result message and finally
 * calls the caller's callback with 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// BP回復
/// SP回復
/// </summary>
public class PopupRecovery : PopupBase
{
    //===================================================================================
    // Public Types
    //===================================================================================

    //===================================================================================
    // Constant Public
    //===================================================================================
    static readonly string TXT_KEY_POPUP_MSG_ASK = "common_stamina_recovery_ask";
    /// <summary>
    /// LACK_BP replaces the ask message and ALERT_BP fills the alert text, both only in the
    /// BP-over-maximum case handled in Open.
    /// </summary>
    static readonly string TXT_KEY_POPUP_MSG_LACK_BP = "common_bp_lack";
    static readonly string TXT_KEY_POPUP_MSG_ALERT_BP = "common_bp_recovery_alert";

    /// <summary>
    /// CONF keys title and word the lack-cube popup and the confirmation dialog in Recovery;
    /// RECOVERY_TITLE is formatted with the point type in OnSuccessRecovery.
    /// </summary>
    static readonly string TXT_KEY_POPUP_TITLE_CONF = "common_conf";
    static readonly string TXT_KEY_POPUP_MSG_CONF = "common_ask_use_really";
    static readonly string TXT_KEY_RECOVERY_TITLE = "common_stamina_recovery_title";

    //===================================================================================
    // Private Mono-Inspector
    //===================================================================================
    [Header("--訊息")]
    [SerializeField] private Text m_MessageText;
    [Header("--警告訊息")]
    [SerializeField] private Text m_AlertMessageText;
    [Header("--顯示道具")]
    [SerializeField] private PopupRecoveryItem m_Item;
    [Header("--點擊螢幕的物件")]
    [SerializeField] private GameObject m_TouchTextObj;

    //===================================================================================
    // Private Attribute
    //===================================================================================
    private System.Action<int> m_ClickCallback;
    /// <summary>
    /// -1 means no button was chosen, and Recovery returns at once in that case. Closing through
    /// OnEnter never sets this, so that close restores nothing.
    /// </summary>
    private int m_SelectNum = -1;

    /// <summary>
    /// Chooses the item types searched in Open, the billing use type, the request's recoveryType
    /// and which Global value is updated on success.
    /// </summary>
    private Configuration.ePointType m_RecoveryType;

    /// <summary>
    /// Index equals button number: entry 0 is id 1 for the cube button, and each later entry is the
    /// item id of the clone with that button number. APIRecovery reads it with m_SelectNum.
    /// </summary>
    private List<uint> m_ItemIDList;

    /// <summary>
    /// Button number of the cube option; APIRecovery and Recovery compare m_SelectNum with it to
    /// pick the cube path.
    /// </summary>
    private static readonly int STONE_BUTTON_NUM = 0;       //cube

    public void Open
        (string title, Configuration.ePointType type, bool onGoBattle, System.Action<int> _onClickCallback = null)
    {
        m_RecoveryType = type;
        
        // 通常非表示
        m_TouchTextObj.SetActive(false);

        //显示道具 options
        m_ItemIDList = new List<uint>();
        m_ClickCallback = _onClickCallback;

       // The ask text is formatted with the enum name of the type, e.g. "BP" or "SP".
       m_MessageText.text = string.Format(GlobalText.GetText(TXT_KEY_POPUP_MSG_ASK), type.ToString());

        // Example: UserBp 80 + UserAdditionalBp 30 = 110 > UserMaxBp 100 shows the alert. With
        // onGoBattle set, the main text also switches to the lack-BP message.
        if (type == Configuration.ePointType.BP && Global.UserBp + Global.UserAdditionalBp > Global.UserMaxBp) 
        {
            m_AlertMessageText.text = GlobalText.GetText(TXT_KEY_POPUP_MSG_ALERT_BP);
            m_AlertMessageText.gameObject.SetActive(true);
           if (onGoBattle)
           {
               m_MessageText.text = GlobalText.GetText(TXT_KEY_POPUP_MSG_LACK_BP);
           }
        }else{
            m_AlertMessageText.gameObject.SetActive(false);
        }

        // The template item itself becomes the cube button (number 0, id 1, count
        // TotalStoneCount); the clones below are copies of it.
        m_Item.Init(STONE_BUTTON_NUM, 1, Global.TotalStoneCount, true);
        m_ItemIDList.Add(1);

        // Both stay 0 when the type is neither BP nor SP, so only items whose ItemType is 0 would
        // match.
        int search0 = 0;
        int search1 = 0;
        if (type == Configuration.ePointType.BP)
        {
            search0 = (int)MasterItemData.eItemType.BP;
            search1 = (int)MasterItemData.eItemType.GOLD_BP_RECOVERY;
        }else if (type == Configuration.ePointType.SP)
        {
            search0 = (int)MasterItemData.eItemType.SP;
            search1 = (int)MasterItemData.eItemType.GOLD_SP_RECOVERY;
        }
        for (int count = 0; count < Global.userItemDataList.Count; count++)
        {

            // The user item's id is looked up as a string key; ids not found in the master data
            // are skipped.
            MasterItemData itemData = MasterBase<MasterItemData>.Get(Global.userItemDataList[count].ItemId.ToString());
            if (itemData != null)
            {
                if (itemData.ItemType == search0 || itemData.ItemType == search1)
                {
                    //現在时间範囲
                    if (itemData.view_start_datetime <= Global.localDateTime && 
                        itemData.view_end_datetime >= Global.localDateTime &&
                        Global.userItemDataList[count].Count > 0)
                    {
                        // Each clone is placed under the template's parent and takes
                        // m_ItemIDList.Count as its button number before the Add. The first clone
                        // gets 1, the second 2, matching their list indices.
                        PopupRecoveryItem item = GameObject.Instantiate(m_Item, m_Item.transform.parent);
                        item.Init(m_ItemIDList.Count, Global.userItemDataList[count].ItemId, Global.userItemDataList[count].Count, false);
                        m_ItemIDList.Add(Global.userItemDataList[count].ItemId);
                    }
                }
            }
        }
        // Runs after all clones exist, so the group's child references are refreshed to include
        // them.
        buttonGroup.ResetChildReference();

        // 表示終了アニメ開始前コールバック
        this.onStartCloseEvent += (obj) =>
        {
            // This runs on every close, but only does work when OnClickButton has stored a
            // selection.
            Recovery(obj);
        };

        // オープン
        Open(title, () =>
        {
            // The close action passed to the base Open goes through OnEnter, which closes without
            // a selection.
            OnEnter();
        });
    }

    protected override void OnClickButton(int num)
    {
        SoundManager.PlaySE(2);
        // Stored before Close so that Recovery, triggered by the close, sees the chosen button.
        m_SelectNum = num;

        Close();
    }

    private void Recovery(PopupBase obj)
    {
        if (m_SelectNum == -1) return;
        //リカバリーしてますか？
        if (STONE_BUTTON_NUM == m_SelectNum && Global.TotalStoneCount <= 0)
        {
            // Cube chosen with no stones: the lack-cube popup replaces the confirmation, and
            // nothing is consumed.
            PopupManager.ShowPopupLackCube(GlobalText.GetText(TXT_KEY_POPUP_TITLE_CONF), 1);
            return;

        }
        else
        {
            string title = GlobalText.GetText(TXT_KEY_POPUP_TITLE_CONF);
            string message = GlobalText.GetText(TXT_KEY_POPUP_MSG_CONF);

            // The dialog reports the answer and passes an action; that action is invoked after
            // either answer to close the dialog.
            PopupManager.ShowTwoSelect(title, message, (bool yes, System.Action action) =>
                // 確認ダイアログの「はい」「いいえ」ボタンがタップされた
                {
                    if (yes)
                    {
                        // 「はい」ボタン
                        //回復数
                        if (STONE_BUTTON_NUM == m_SelectNum)
                        {


                            // The cube path first consumes a billing item and requests the
                            // recovery only in its end callback.
                            BillingItemCheck( ()=>
                            { APIRecovery(); });
                        }
                        else
                        {
                            APIRecovery();

                        }

                        SoundManager.PlaySE(2);
                    }
                    else
                    {
                        // 「いいえ」ボタン
                        SoundManager.PlaySE(6);
                    }

                    // ダイアログ終了アニメを始める
                    action.Invoke();
                });
        }
    }

    //BilingItem IDじゃないと消費できない。
    private void BillingItemCheck(System.Action endCallback)
    {
        // Any type other than BP maps to HealSP.
        Billing.eUseType useType = m_RecoveryType == Configuration.ePointType.BP
            ? Billing.eUseType.HealBP
            : Billing.eUseType.HealSP;

        // Item id 1 here is the same id stored at index 0 of m_ItemIDList for the cube button.
        Billing.UseBillingItem(1, useType, endCallback, null);  //回復キューブ

    }



    private void APIRecovery()
    {

        Hashtable hashtable = new Hashtable();
        hashtable["recoveryType"] = (int)m_RecoveryType;
        hashtable["mstItemID"] = m_ItemIDList[m_SelectNum];
        // recoveryItemType is 1 for the cube button and 2 for any item button.
        hashtable["recoveryItemType"] = m_SelectNum == STONE_BUTTON_NUM ? 1 : 2;

        // Only the success callback is given; the error handler argument is null.
        Api.Request("common/recovery", hashtable, (result) => {
            DataBase api = new DataBase(result);
            // recoveryValue is used below as the new total, not as an amount to add.
            var recoveryValue = api.getValue<int>("recoveryValue");
            var popupMessageKey = api.getValue<string>("popupMessageKey");

            OnSuccessRecovery(recoveryValue, popupMessageKey);
            // The same event name is logged for BP and SP recoveries.
            Firebase.Analytics.FirebaseAnalytics.LogEvent("recovery_bp");
        }, null);
    }

    /// <summary>
    /// リカバリー成功のコールバック
    /// </summary>
    /// <param name="recoveryValue"></param>
    /// <param name="popupMessageKey"></param>
    private void OnSuccessRecovery(int recoveryValue, string popupMessageKey)
    {
        //回復sound
        SoundManager.PlaySE(11);

        switch (m_RecoveryType)
        {
            case Configuration.ePointType.BP:
                //回復
                CommonUI.AddBP(recoveryValue - ( Global.UserBp +  Global.UserAdditionalBp), 0.5f);
                // BP回復量がBPMAXを超えていた場合、超えた分を追加BPとして別途付与する
                if (recoveryValue > Global.UserMaxBp)
                {
                    // Example: max 100 and recoveryValue 120 give UserAdditionalBp 20 and UserBp
                    // 100.
                    Global.UserAdditionalBp = recoveryValue - Global.UserMaxBp;
                    Global.UserBp = Global.UserMaxBp;
                }
                else
                {
                    // At or below the maximum, UserAdditionalBp is left as it was.
                    Global.UserBp = recoveryValue;
                }
                break;

            case Configuration.ePointType.SP:
                Global.UserSp = recoveryValue;
                CommonUI.SetSP(Global.UserSp);
                break;
        }

        string title = string.Format(GlobalText.GetText(TXT_KEY_RECOVERY_TITLE), m_RecoveryType);
        // The message key comes from the server response and is formatted with the point type.
        string message = string.Format(GlobalText.GetText(popupMessageKey), m_RecoveryType);

        //回復成功みたいな
        PopupManager.ShowMessage(title, message, (System.Action end) =>
        {
            end.Invoke();

            // The caller's callback fires only after the result message closes, always with 0.
            if(m_ClickCallback != null )m_ClickCallback(0);

        }, null);
    }

    /// <summary>
    /// Used as the popup's own close action: hides the touch text and closes with m_SelectNum still
    /// -1.
    /// </summary>
    public void OnEnter()
    {
        // 通常非表示
        m_TouchTextObj.SetActive(false);

        Close();
    }

    /// <summary>
    /// The touch prompt is hidden in Open and OnEnter and only shown once the opening finishes.
    /// </summary>
    public override void OpenEnd()
    {
        base.OpenEnd();

        // 表示開始
        m_TouchTextObj.SetActive(true);
    }
}
