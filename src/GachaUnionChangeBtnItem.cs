/*
 * Sets up one entry in a list of union-exchange buttons. Init fills the union name from master
 * data, the item name and the player's count of the exchange item. It also styles the button as
 * selected or not through UnionBtnSet. A tap reports the list index given at Init back to the
 * callback, so the list decides what happens next. A selected button is disabled and drawn yellow
 * with a white label; others are white with a dark gray label.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>団結の交換ボタン管理コンポーネント</summary>
public class GachaUnionChangeBtnItem : MonoBehaviour{

    [SerializeField]
    private Image m_UnionChangeBtnImg;
    /// <summary>団結の交換ボタン</summary>
    [SerializeField]
    private Button m_UnionChangeBtn;
    /// <summary>団結の名前</summary>
    [SerializeField]
    private Text m_UnionNameLbl;
    /// <summary>アイテム名</summary>
    [SerializeField]
    private Text m_ItemNameLbl;
    /// <summary>アイテムの所持数</summary>
    [SerializeField]
    private Text m_HaveItemCountLbl;
    [SerializeField]
    private UnityUIAtlas m_CommonUIAtlas;
    /// <summary>
    /// List position passed back through m_Callback on tap.
    /// </summary>
    private int m_Index;
    private const string BTN_BASE_NAME = "com_btn_m_off_{0}";
    
    private System.Action<int> m_Callback;

    /// <summary>団結の交換ボタン選択フラグON時の画像基底名</summary>
    private const string UNION_CHANGE_BTN_ON_NAME = "yellow";
    /// <summary>団結の交換ボタン選択フラグOFF時の画像基底名</summary>
    private const string UNION_CHANGE_BTN_OFF_NAME = "white";

    /// <summary>団結の交換ボタンの初期化</summary>
    /// <param name="index">リストのインデックス</param>
    /// <param name="mstUnionId">ユニオンのマスターID</param>
    /// <param name="unionItemId">団結の交換で消費するアイテムのマスターID</param>
    /// <param name="callback">団結の交換ボタンタップ時のコールバック</param>
    /// <param name="isSelect">団結の交換ボタンが対象か否か</param>
    public void Init (int index, uint mstUnionId, uint unionItemId, System.Action<int> callback, bool isSelect = false){
        // ユニオンのマスターデータ取得
        MasterUnionData mstUnion = MasterBase<MasterUnionData>.Get(mstUnionId.ToString());
        //団結名の設定
        this.m_UnionNameLbl.text = mstUnion.UnionName;
        this.m_Index = index;
        // Selection styling is applied before the item labels are filled.
        this.UnionBtnSet(mstUnionId, isSelect);
        // アイテム名取得．
        MasterItemData itemData = MasterBase<MasterItemData>.Get(unionItemId.ToString());
        // A missing item master leaves the item name label unchanged.
        if (itemData != null){
            this.m_ItemNameLbl.text = itemData.ItemName;    
        }
        // 所持数の設定
        int haveItemCount = Global.GetUserItemCount(unionItemId);
        // The owned count comes from Global.GetUserItemCount and is placed into the localized
        // count format.
        this.m_HaveItemCountLbl.text = string.Format(GlobalText.GetText(GlobalTextID.COMMON_ITEM_COUNT_MAI), haveItemCount);
        // The callback is stored last, so OnClick does nothing until Init has run.
        this.m_Callback = callback;
    }
    
    public void OnClick(){
        if (this.m_Callback != null){
            // ボタンを押下したこと通知．
            this.m_Callback(this.m_Index);
        }
    }

    /// <summary>団結の交換ボタンの見た目の変更</summary>
    private void UnionBtnSet(uint mstUnionId, bool isSelect) {
        // 選択されていたら押せないように
        this.m_UnionChangeBtn.enabled = !isSelect;
        // Selected gives sprite "com_btn_m_off_yellow" and a white label; unselected gives
        // "com_btn_m_off_white" and the gray label color.
        if(isSelect) {
            this.m_UnionNameLbl.color = Color.white;
            this.m_UnionChangeBtnImg.SetSprite(this.m_CommonUIAtlas, string.Format(BTN_BASE_NAME, UNION_CHANGE_BTN_ON_NAME));
        } else {
            this.m_UnionNameLbl.color = BTN_LBL_DISABLE_COLOR;
            this.m_UnionChangeBtnImg.SetSprite(this.m_CommonUIAtlas, string.Format(BTN_BASE_NAME, UNION_CHANGE_BTN_OFF_NAME));
       }
    }

    /// <summary>団結の交換ボタンのラベル無効色</summary>
    private static readonly Color32 BTN_LBL_DISABLE_COLOR = new Color32(0x50, 0x50, 0x50, 0xFF);
}
