/*
 * Drives one scout button that costs an item. Init stores the tap callback, loads the price item's
 * small icon asynchronously and shows the price count. It then picks the on or off button sprite
 * from the once-limit flag, disabling the Button when limited. Taps play a sound and forward to
 * the stored callback, and ItemResourceUnload releases the icon using the key kept by the load
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaScoutBtnItem : MonoBehaviour{

    [SerializeField] private Image m_GachaBtnImg;
    [SerializeField] private SwitchObject m_limitLblSwitchObj;
    [SerializeField] private Text m_GachaUseItemCountLbl;
    [SerializeField] private Image m_ItemIconImg;
    [SerializeField] private UnityUIAtlas m_GachaUIAtlas;
    private const string ITEM_ICON_NAME = "item_image_s_{0}";
    private const string GACHA_BTN_IMG_BASE_NAME = "gch_btn_scout_{0}";
    private const string GACHA_BTN_IMG_NOTLIMIT_NAME = "on";
    private const string GACHA_BTN_IMG_LIMIT_NAME = "off";

    private System.Action m_Callback;
    ulong m_ItemResourceKey;
    private bool m_LimitFlg = false;

    /// <summary>
    /// スカウトボタンの初期化
    /// </summary>
    /// <param name="typeParamData">生成するスカウトボタン情報</param>
    /// <param name="callback">ボタンがタップされた時のコールバック</param>
    public void Init(Data_GachaTypeParam typeParamData, System.Action callback) {
        this.m_Callback = callback;

        // PriceValue is used as the item master ID for the icon.
        uint itemId = typeParamData.PriceValue;

        // アイテム画像取得
        StartCoroutine(ResourceLoad.LoadMiniItemTexture(itemId, (key, resObj, obj) =>
        {
            this.m_ItemIconImg.SetSprite(obj);
            // The key is saved so ItemResourceUnload can release this icon later.
            this.m_ItemResourceKey = key;
        }));

        this.m_GachaUseItemCountLbl.text = string.Format(GlobalText.GetText("gacha_scout_btn_text2"), typeParamData.PriceCount);
        this.m_LimitFlg = typeParamData.OnceLimitFlg;
        // A limited button gets "gch_btn_scout_off" and an unlimited one "gch_btn_scout_on".
        string gachaBtnImgName = typeParamData.OnceLimitFlg?GACHA_BTN_IMG_LIMIT_NAME:GACHA_BTN_IMG_NOTLIMIT_NAME;
        this.m_GachaBtnImg.SetSprite(this.m_GachaUIAtlas.GetSprite(string.Format(GACHA_BTN_IMG_BASE_NAME, gachaBtnImgName)));
        // 制限フラグに応じてラベル表示を切り替え、制限時はボタンを無効化する
        this.m_limitLblSwitchObj.isOn = this.m_LimitFlg;
        if (this.m_LimitFlg)
        {
            // Disabling the Button component stops taps from reaching OnGachaClick while the image
            // stays visible.
            GetComponent<Button>().enabled = false;
        }
    }

    /// <summary>
    /// スカウトボタンがタップされた時の処理
    /// </summary>
    public void OnGachaClick() {
        // The sound plays on every tap, even when no callback is set.
        SoundManager.PlaySE( 2u );

        if( this.m_Callback != null) {
            this.m_Callback();
        }
    }

    /// <summary>
    /// ボタンが削除されたらスプライトのキャッシュ情報も削除する。
    /// </summary>
    public void ItemResourceUnload() {
        ResourceLoad.Unload(m_ItemResourceKey);
    }
}
