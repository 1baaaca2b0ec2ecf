/*
 * Shows a character thumbnail on the home screen, either as a darkened silhouette or as a
 * full-colour icon tinted by the union master's colours. Init sets the look and the New badge and
 * keeps the master. SetSellect later reads that master to swap the background between its sub and
 * main colours and to show a gold or silver frame. A click hides the New badge.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マイホーム画面のキャラアイコン
/// </summary>
public class CharaIcon : MonoBehaviour
{
    private static readonly string FRAME_FORMAT = "prf_tmb_frame_{0}";
    private static readonly string FRAME_SELECT = "gold";
    private static readonly string FRAME_NON_SELECT = "silver";
    private static readonly float SILHOUETTE_ALPHA = 0.25f;
    private static readonly float ETC_ALPHA = 0.8f;
    private static readonly Color SILHOUETTE_COLOR = new Color(1f, 1f, 1f, 0.6f);

    private enum State {
        None = 0,
        Silhouette = 1,
        New = 2,
        Already = 3,
    };

    [Header("--背景")]
    [SerializeField] private Image m_BG;
    [Header("--角色")]
    [SerializeField] private Image m_Chara;
    [Header("--顯示選擇中專用")]
    [SerializeField] private Image m_Black;
    [Header("--外框")]
    [SerializeField] private Image m_Frame;
    [Header("--外框")]
    [SerializeField] private Image m_Stained;
    [Header("--New物件")]
    [SerializeField] private UtilObjectMove m_NewObj;

    [Header("--圖表")]
    [SerializeField] private UnityUIAtlas m_Atlas;
    [Header("--按鈕")]
    [SerializeField] private MenuButtonContents m_Button;
    [Header("--按鈕元件")]
    [SerializeField] private Button m_ButtonComponent;

    /// <summary>従属関係マスター</summary>
    private MasterUnionData m_Mst;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_num">ボタン番号</param>
    /// <param name="_icon">アイコン</param>
    /// <param name="_mst">マスター</param>
    /// <param name="type">表示タイプ （0：取得前 1：シルエット 2：New 3：取得済み）</param>
    public void Init(int _num, Sprite _icon, MasterUnionData _mst, int type = (int)State.Already)
    {
        m_Button.buttonNum = _num;
        m_Mst = _mst;
        m_Chara.sprite = _icon;
        m_Frame.enabled = false;
        // Only type 1 takes the silhouette branch. Every other value, including None, gets the
        // coloured look.
        if (type != (int)State.Silhouette)
        {
            m_Chara.color = Color.white;
            m_Black.enabled = false;
            Color col = m_Stained.color;
            // Only the stained overlay's alpha changes, to 0.25 here and to 0.8 for a silhouette;
            // its colour stays as set in the prefab.
            col.a = SILHOUETTE_ALPHA;
            m_Stained.color = col;

            //背景色変え
            m_BG.color = m_Mst.sub_color;
        }
        else
        {
            m_BG.color = Color.white;
            // A black tint turns the character sprite into a silhouette, with m_Black laid over it
            // in white at 0.6 alpha.
            m_Chara.color = Color.black;
            m_Black.color = SILHOUETTE_COLOR;
            m_Black.enabled = true;
            Color col = m_Stained.color;
            col.a = ETC_ALPHA;
            m_Stained.color = col;
        }

        //Newの時だけNewアイコンを表示する
        m_NewObj.gameObject.SetActive(State.New == (State)type);
        // Only type 2 shows the badge and starts it blinking.
        if (type == (int)State.New)
            m_NewObj.Blink(1f);
    }

    public void SetSellect(bool _isSellect)
    {
        m_Frame.enabled = true;
        m_Frame.sprite = m_Atlas.GetSprite(string.Format(FRAME_FORMAT, _isSellect ? FRAME_SELECT : FRAME_NON_SELECT));
        m_BG.color = _isSellect ? m_Mst.sub_color : m_Mst.main_color;
        // After the first call the frame stays visible. A selected icon gets the gold frame, its
        // sub-colour background and a disabled button.
        m_ButtonComponent.enabled = !_isSellect;
    }

	public void OnButtonClick()
    {
        m_NewObj.gameObject.SetActive(false);
    }
}
