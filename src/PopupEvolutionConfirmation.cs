/*
 * A confirmation popup with a content text. OnEnter and ClosePopup each record which button closed
 * it and then close it. The stored callback runs only in OnDestroy, and only after an Enter close,
 * with the touch guard switched on first.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupEvolutionConfirmation : PopupBase
{
    private enum eCloseType
    {
        Close,
        Enter
    }
    private eCloseType m_CloseType;

    [SerializeField]
    Text m_ContentLabel;

    private System.Action m_OnClickCallback;

    public void Open(string title, string content, System.Action onClickCallback)
    {
        // A null argument keeps any callback stored by an earlier Open.
        if (null != onClickCallback)
        {
            m_OnClickCallback = onClickCallback;
        }

        m_ContentLabel.text = content;

        gameObject.SetActive(true);

        this.Open(title, this.ClosePopup);
    }

    public void OnEnter()
    {
        SoundManager.PlaySE(2u);
        m_CloseType = eCloseType.Enter;
        this.Close();
    }

    public void ClosePopup()
    {
        SoundManager.PlaySE(3u);
        m_CloseType = eCloseType.Close;
        this.Close();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if( m_OnClickCallback != null && m_CloseType == eCloseType.Enter )
        {
			ScreenManager.touchGuardEnable = true;
            m_OnClickCallback();
        }
    }
}
