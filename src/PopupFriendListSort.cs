/*
 * Lets the player pick a friend list sort type from a row of buttons. Open stores the current type
 * and the callback, styles the buttons, turns on the touch guard and opens the popup.
 * ButtonsChange marks the button for the current type as selected and the rest as selectable.
 * OnClick records the chosen type and closes with Enter, and OnDestroy passes that type to the
 * callback only for an Enter close.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupFriendListSort : PopupBase
{
    private enum eCloseType
    {
        Close,
        Enter
    }
    private eCloseType m_CloseType;

    [SerializeField]
    Button[] m_Buttons;
    [SerializeField]
    Text[] m_Labels;

    private System.Action<int> m_ClickCallback;
    /// <summary>
    /// Sort types are 1-based: type n belongs to button index n-1.
    /// </summary>
    private int m_NowType;

    private static readonly Color32 BTN_LBL_ENABLE_COLOR = new Color32(255, 255, 255, 255);
    private static readonly Color32 BTN_LBL_DISABLE_COLOR = new Color32(80, 80, 80, 255);

    #region ボタン画像名
    private const string CHANGE_BTN_ON_NAME = "com_btn_m_off_yellow";
    private const string CHANGE_BTN_OFF_NAME = "com_btn_m_off_white";
    #endregion ボタン画像名

    [SerializeField]
    UnityUIAtlas m_UIAtlas;

    public void Open(string title, int nowType, System.Action<int> onClickCallback)
    {
        m_NowType = nowType;
        m_ClickCallback = onClickCallback;

        ButtonsChange();

        ScreenManager.touchGuardEnable = true;

        gameObject.SetActive(true);

        this.Open(title, this.ClosePopup);
    }

    private void ButtonsChange()
    {
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            // For example, m_NowType 2 selects m_Buttons[1], which is disabled with the yellow
            // sprite and a white label. A type of 0 selects none. m_Labels needs at least as many
            // entries as m_Buttons.
            if (m_NowType - 1 == i)
            {
                m_Buttons[i].enabled = false;
                m_Buttons[i].GetComponent<Image>().SetSprite(this.m_UIAtlas, CHANGE_BTN_ON_NAME, false);
                m_Labels[i].color = BTN_LBL_ENABLE_COLOR;
            }
            else
            {
                m_Buttons[i].enabled = true;
                m_Buttons[i].GetComponent<Image>().SetSprite(this.m_UIAtlas, CHANGE_BTN_OFF_NAME, false);
                m_Labels[i].color = BTN_LBL_DISABLE_COLOR;
            }
        }
    }

    public void OnClick(int type)
    {
        // The pressed button is restyled as selected before the popup closes.
        m_NowType = type;
        ButtonsChange();

        SoundManager.PlaySE(2u);
        m_CloseType = eCloseType.Enter;
        this.Close();
    }

    public void ClosePopup()
    {
        SoundManager.PlaySE(6u);
        m_CloseType = eCloseType.Close;
        this.Close();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Closing through ClosePopup leaves the callback uncalled, so the sort type stays as it
        // was.
        if (m_CloseType == eCloseType.Enter && m_ClickCallback != null)
        {
            m_ClickCallback(m_NowType);
        }
    }
}
