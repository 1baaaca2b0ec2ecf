/*
 * Displays one card slot, with its image, frame and album label, and reports taps through the
 * callback given to Init. Start wires the button to OnSelect, which passes the item itself to that
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CharaCardItem : MonoBehaviour
{
    [Header("--卡片圖像")]
    [SerializeField]
    private Image m_CardImage = default;

    [Header("--空白卡片Sprite")]
    [SerializeField]
    private Sprite m_EmptySprite = default;

    [Header("--外框")]
    [SerializeField]
    private Image m_FrameImage = default;

    [Header("--相簿標籤")]
    [SerializeField]
    private Image m_AlbumLabel = default;

    [Header("--按鈕")]
    [SerializeField]
    private Button m_Button = default;

    private Action<CharaCardItem> m_OnSelect;


    public uint mstCardID
    {
        get;
        private set;
    }

    public bool isAlbum
    {
        // The album state is stored only as the label's enabled flag; Init always clears it.
        get { return m_AlbumLabel.enabled; }
    }

    public bool isInitEnd
    {
        get;
        private set;
    }

    public bool isShowing
    {
        get
        {
            // False after SetDispEnable(false), or when any parent is inactive.
            return m_CardImage.gameObject.activeInHierarchy;
        }
    }



    private void Start()
    {
        // OnSelectに登録
        m_Button.onClick.AddListener(OnSelect);
    }

    public void Init(uint _mstCardID, Sprite _cardSprite, Sprite _frameSprite, Action<CharaCardItem> _onSelect)
    {
        // 各種オブジェクト格納
        mstCardID = _mstCardID;
        m_OnSelect = _onSelect;

        // 引数がなかったら空のSprite
        if (mstCardID == 0 || _cardSprite == null)
        {
            m_CardImage.sprite = m_EmptySprite;
        }
        else
        {
            m_CardImage.sprite = _cardSprite;
        }

        // なければ既存のものを使う
        m_FrameImage.sprite = _frameSprite ?? m_FrameImage.sprite;

        // オプション系
        SetAlbumEnable(false);
        // カードのIDが設定されていなければ、フレームは非表示
        m_FrameImage.enabled = (mstCardID != 0);

        // 空のカードであれば押されてもロクな事がないので無効化
        m_Button.enabled = (mstCardID != 0);
    }

    public void SetAlbumEnable(bool enable)
    {
        m_AlbumLabel.enabled = enable;
    }

    public void SetDispEnable(bool enable)
    {
        m_CardImage.gameObject.SetActive(enable);
    }
    private void OnSelect()
    {
        // 登録された処理があれば通す
        if (m_OnSelect != null) { m_OnSelect(this); }
    }
}
