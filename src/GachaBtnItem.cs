/*
 * Drives one gacha draw button. Init fills the button from a Data_GachaTypeParam: the cost unit
 * word, the item icon, the description, the prize and price counts and the once-limit look. It
 * then calls SetItemLayout, which shifts the count labels and the icon sideways by digit count.
 * OnGachaClick either shows the once-limit popup or runs the callback saved by Init.
 * ItemResourceUnload releases the icon texture that Init's load stored under m_ItemResourceKey.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaBtnItem : MonoBehaviour
{
    [SerializeField]
    private Image m_GachaBtnImg;
    /// <summary>
    /// When on, shows the once-per-day limit label; it mirrors m_OnceLimitFlg.
    /// </summary>
    [SerializeField]
    private SwitchObject m_OnceDayLimitLblSwitchObj;
    [SerializeField]
    private Text m_GachaCountLbl;
    [SerializeField]
    private Text m_GachaUseItemCountLbl;
    [SerializeField]
    private Image m_ItemIconImg;
    [SerializeField]
    private Text m_DiscriptionLbl;
    [SerializeField]
    private GameObject m_GachaCountLblObj;
    [SerializeField]
    private GameObject m_GachaUseItemCountLblObj;
    [SerializeField]
    private Text m_ItemUseCountHelpLbl;
    [SerializeField]
    private Text m_LimitTopText;
    [SerializeField]
    private UnityUIAtlas m_CommonUIAtlas;
    [SerializeField]
    private GameObject m_BillingIcon;

    /// <summary>
    /// Set by Init and run by OnGachaClick only when the once-limit flag is off.
    /// </summary>
    private System.Action m_Callback;
    /// <summary>
    /// Stays 0 until the icon load callback in Init runs, so an earlier ItemResourceUnload passes
    /// 0.
    /// </summary>
    private ulong m_ItemResourceKey;

    /// <summary>
    /// Cached original local positions; Vector3.zero marks "not captured yet", so SetItemLayout
    /// reads each one only on its first call.
    /// </summary>
    private UnityEngine.Vector3 m_GachaCountPos = UnityEngine.Vector3.zero;
    private UnityEngine.Vector3 m_GachaUseCountPos = UnityEngine.Vector3.zero;
    private UnityEngine.Vector3 m_GachaItemPos = UnityEngine.Vector3.zero;

    private const string ITEM_ICON_NAME = "item_image_s_{0}";

    /// <summary>
    /// Per-extra-digit x offsets: the count labels move right by these amounts and the icon moves
    /// left by 15.
    /// </summary>
    private const int GACHA_COUNTLBL_POS_ADJUST_VALUE = 12;
    private const int GACHA_USEITEM_COUNTLBL_POS_ADJUST_VALUE = 8;
    private const int GACHA_ITEM_POS_ADJUST_VALUE = 15;

    private const string GACHA_BTN_IMG_BASE_NAME = "com_btn_l_{0}";
    private const string GACHA_BTN_IMG_NOTLIMIT_NAME = "green";
    private const string GACHA_BTN_IMG_LIMIT_NAME = "gray";

    /// <summary>
    /// Digit thresholds used by GetDigit; values of 1000 and above still count as three digits.
    /// </summary>
    private const int THREE_DIGIT_CHECK_VALUE = 100;
    private const int TWO_DIGIT_CHECK_VALUE_MIN = 10;
    private const int TWO_DIGIT_CHECK_VALUE_MAX = 99;

    private const int THREE_DIGIT_VALUE = 3;
    private const int TWO_DIGIT_VALUE = 2;
    private const int ONE_DIGIT_VALUE = 1;

    /// <summary>
    /// Kept from Init so OnGachaClick can block the draw and show the limit popup instead.
    /// </summary>
    private bool m_OnceLimitFlg;
    private string m_GachaName = string.Empty;

    //----------------------------------------------------------------------
    // 初期化.
    //----------------------------------------------------------------------
    public void Init(Data_GachaTypeParam typeParamData, int gachaType, System.Action callback)
    {
        // Init can run again on the same button; each call overwrites the callback, the name, the
        // labels and the layout.
        m_Callback = callback;
        m_GachaName = typeParamData.GachaName;

        string str = string.Empty;
        // Picks the unit word shown under the cost; for other gacha types an ITEM price type
        // overrides the default word.
        switch(gachaType)
        {
        case (int)Data_GachaList.eGachaType.SCOUT:
            str = GlobalText.GetText(GlobalTextID.GACHA_CONSUME_ITEM_MAI);
            break;
        case (int)Data_GachaList.eGachaType.POINT:
            str = GlobalText.GetText(GlobalTextID.GACHA_CONSUME_ITEM_PT);
            break;
        default:
            str = GlobalText.GetText(GlobalTextID.GACHA_CONSUME_ITEM_KO);
            if(typeParamData.PriceType == (int)Data_GachaTypeParam.ePriceType.ITEM)
            {
                str = GlobalText.GetText(GlobalTextID.GACHA_CONSUME_ITEM_MAI);
            }
            break;
        }

        // The billing icon shows only for NORMAL and PAY gacha types.
        if(gachaType == (int)Data_GachaList.eGachaType.NORMAL || gachaType == (int)Data_GachaList.eGachaType.PAY)
        {
            m_BillingIcon.SetActive(true);
        }
        else
        {
            m_BillingIcon.SetActive(false);
        }
        m_ItemUseCountHelpLbl.text = str;

        // PriceValue is used here as the id of the item whose mini icon is shown.
        uint itemId = typeParamData.PriceValue;

        // The icon loads asynchronously through a coroutine, so the sprite and the resource key
        // are set later than the rest of Init.
        StartCoroutine(ResourceLoad.LoadMiniItemTexture(itemId, (key, resObj, obj) =>
        {
            m_ItemIconImg.SetSprite(obj);
            m_ItemResourceKey = key;
        }));

        m_DiscriptionLbl.text = typeParamData.Description;
        m_GachaCountLbl.text = typeParamData.PrizeCount.ToString();

        m_OnceLimitFlg = typeParamData.OnceLimitFlg;
        // A limited button uses the gray sprite and an unlimited one the green sprite, e.g.
        // "com_btn_l_gray".
        var btnImgFileName = m_OnceLimitFlg ? GACHA_BTN_IMG_LIMIT_NAME : GACHA_BTN_IMG_NOTLIMIT_NAME;
        m_GachaBtnImg.SetSprite(m_CommonUIAtlas.GetSprite(string.Format(GACHA_BTN_IMG_BASE_NAME, btnImgFileName)));
        m_OnceDayLimitLblSwitchObj.isOn = m_OnceLimitFlg;
        // Disables the Button component on this object while the once-limit flag is set.
        GetComponent<Button>().enabled = !m_OnceLimitFlg;

        if (gachaType == (int)Data_GachaList.eGachaType.PAY)
        {
            m_LimitTopText.text = GlobalText.GetText("gacha_once_limit_btn_top_text2");
        }
        else
        {
            m_LimitTopText.text = GlobalText.GetText("gacha_once_limit_btn_top_text1");
        }

        SetItemLayout(typeParamData);
    }

    /// <summary>
    /// Restores the cached base positions before shifting, so repeated Init calls do not add
    /// offsets on top of earlier ones.
    /// </summary>
    private void SetItemLayout(Data_GachaTypeParam _typeParamData)
    {
        if(m_GachaCountPos == UnityEngine.Vector3.zero)
        {
            m_GachaCountPos = m_GachaCountLblObj.transform.localPosition;
        }
        if(m_GachaUseCountPos == UnityEngine.Vector3.zero)
        {
            m_GachaUseCountPos = m_GachaUseItemCountLblObj.transform.localPosition;
        }
        if(m_GachaItemPos == UnityEngine.Vector3.zero)
        {
            m_GachaItemPos = m_ItemIconImg.transform.localPosition;
        }

        m_GachaCountLblObj.transform.localPosition = m_GachaCountPos;
        m_GachaUseItemCountLblObj.transform.localPosition = m_GachaUseCountPos;
        m_ItemIconImg.transform.localPosition = m_GachaItemPos;

        // Example: PrizeCount 10 gives 2 digits, so the count label moves right by (2-1)*12 = 12.
        int countDigit = GetDigit(_typeParamData.PrizeCount);

        UnityEngine.Vector3 countObjPos = m_GachaCountLblObj.transform.localPosition;
        countObjPos.x += (countDigit - 1) * GACHA_COUNTLBL_POS_ADJUST_VALUE;
        m_GachaCountLblObj.transform.localPosition = countObjPos;

        // Example: PriceCount 300 gives 3 digits, so the label moves right by 16 and the icon
        // moves left by 30.
        int useItemCountDigit = GetDigit(_typeParamData.PriceCount);
        m_GachaUseItemCountLbl.text = _typeParamData.PriceCount.ToString();
        UnityEngine.Vector3 useItemCountObjPos = m_GachaUseItemCountLblObj.transform.localPosition;
        useItemCountObjPos.x += (useItemCountDigit - 1) * GACHA_USEITEM_COUNTLBL_POS_ADJUST_VALUE;
        m_GachaUseItemCountLblObj.transform.localPosition = useItemCountObjPos;

        UnityEngine.Vector3 itemObjPos = m_ItemIconImg.transform.localPosition;
        itemObjPos.x -= (useItemCountDigit - 1) * GACHA_ITEM_POS_ADJUST_VALUE;
        m_ItemIconImg.transform.localPosition = itemObjPos;
    }

    /// <summary>
    /// Returns 3 for values of 100 or more and 2 for 10 to 99. Everything else, including 0 and
    /// negative values, returns 1.
    /// </summary>
    private int GetDigit(int param)
    {
        if(param >= THREE_DIGIT_CHECK_VALUE)
        {
            return THREE_DIGIT_VALUE;
        }
        else if(param >= TWO_DIGIT_CHECK_VALUE_MIN && param <= TWO_DIGIT_CHECK_VALUE_MAX)
        {
            return TWO_DIGIT_VALUE;
        }

        return ONE_DIGIT_VALUE;
    }

    //----------------------------------------------------------------------
    // ガシャボタンクリック.
    //----------------------------------------------------------------------
    public void OnGachaClick()
    {
        // The sound plays on every click, including clicks blocked by the once limit.
        SoundManager.PlaySE(2u);
        
        if(m_OnceLimitFlg)
        {
            GachaManager.ShowGachaOnceLimitPopup(m_GachaName);
            return;
        }

        if(m_Callback != null)
        {
            m_Callback();
        }
    }

    public void ItemResourceUnload()
    {
        ResourceLoad.Unload(m_ItemResourceKey);
    }
}
