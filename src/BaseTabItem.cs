using UnityEngine;

/// <summary>
/// ベースのタブ.
/// </summary>
public class BaseTabItem : MonoBehaviour
{
    /// <summary>
    /// ボタン.
    /// </summary>
    [SerializeField]
    UnityEngine.UI.Button m_Button;

    /// <summary>
    /// タブの添字.
    /// </summary>
    [SerializeField]
    int m_TabIndex;

    /// <summary>
    /// タブを押したときのコールバック.
    /// </summary>
    OnClickTabItem m_ClickCallback;
    
    /// <summary>
    /// タブの添字の取得用.
    /// </summary>
    public int TabIndex { get; set; }

	public void SetOnClick( OnClickTabItem callback )
	{
		m_ClickCallback = callback;
	}

    /// <summary>
    /// タブ状態が変わった.
    /// </summary>
    /// <param name="isSelected">If set to <c>true</c> is selected.</param>
    public virtual void OnChangeState(bool isSelected)
    {
        // A selected tab's button is disabled so that the tab cannot be clicked again.
        m_Button.enabled = !isSelected;
        if (isSelected)
        {
            // This passes the serialized m_TabIndex, not the TabIndex property. SetOnClick must be
            // called before a tab is selected, otherwise the callback is null.
            m_ClickCallback(m_TabIndex);
        }
    }
}
