using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets up a gacha group tab: which name label shows, its "new" badge and its selected or
/// unselected look.
/// </summary>
public class GachaGroupBtn : MonoBehaviour
{
    //gacha名ラベル
    [SerializeField]
    private Text m_GachaNameLbl;
    [SerializeField]
    private Text m_GachaEventNameLbl;
    //new
    [SerializeField]
    private GameObject m_NewIcon;
    [SerializeField]
    private Image m_BtnImg;
    [SerializeField]
    private Button m_BtnComponent;
    [SerializeField]
    private UnityUIAtlas m_GachaUIAtlas;

    public bool NewFlg { get; private set; }

    private string m_GachaBtnLblName;

    private const string GACHA_BTN_IMG_NAME = "gch_btn_tab_{0}";
    private const string GACHA_BTN_IMG_ON_NAME = "on";
    private const string GACHA_BTN_IMG_OFF_NAME = "off";

    //----------------------------------------------------------------------
    // new.
    //----------------------------------------------------------------------
    public void SetNewIcon(bool isSet)
    {
        // NewFlg always matches the badge's visible state.
        m_NewIcon.SetActive(isSet);

        NewFlg = isSet;
    }

    //----------------------------------------------------------------------.
    //ボタン設定.
    //----------------------------------------------------------------------
    public void SetBtn(string gachaName, bool isMultiLine = false)
    {
        // Exactly one of the two labels is visible; the multi-line event label replaces the normal
        // one.
        m_GachaNameLbl.gameObject.SetActive(!isMultiLine);
        m_GachaEventNameLbl.gameObject.SetActive(isMultiLine);

        if(isMultiLine)
        {
            m_GachaEventNameLbl.text = gachaName;
        }
        else
        {
            m_GachaNameLbl.text = gachaName;
        }
    }

    /// <summary>
    /// The active tab gets the "on" sprite and its Button is disabled, so it cannot be clicked
    /// again; an inactive tab gets "off" and can be clicked.
    /// </summary>
    public void SetActiveImg(bool isActive)
    {
        if(isActive)
        {
            m_BtnImg.SetSprite(m_GachaUIAtlas, string.Format(GACHA_BTN_IMG_NAME, GACHA_BTN_IMG_ON_NAME));
            m_BtnComponent.enabled = false;
        }
        else
        {
            m_BtnImg.SetSprite(m_GachaUIAtlas, string.Format(GACHA_BTN_IMG_NAME, GACHA_BTN_IMG_OFF_NAME));
            m_BtnComponent.enabled = true;
        }
    }
}
