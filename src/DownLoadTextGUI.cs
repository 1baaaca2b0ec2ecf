using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字のみDLのためのTextGUI
/// </summary>
[RequireComponent(typeof(Text))]
public class DownLoadTextGUI : MonoBehaviour
{
    /// <summary>文字鍵</summary>
    [Header("--文字鍵")]
    [SerializeField]
    private string m_Key;

    /// <summary>Text</summary>
    private Text m_Text;


    /// <summary>
    /// 文字鍵
    /// </summary>
    public string Key
    {
        get
        { return m_Key; }
        set
        { m_Key = value; }
    }

    /// <summary>
    /// Text
    /// </summary>
    public Text text
    { get { return m_Text ?? ( m_Text = GetComponent<Text>() ); } }

    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    void Start()
    {
        // Applies the key's text once on start if a key is already set.
        UpdatText();
    }

    public void SetText(string strKey)
    {
        // Setting the same key again does nothing, so a changed language needs UpdatText called
        // directly.
        if (m_Key == strKey)
            return;

        m_Key = strKey;
        UpdatText();
    }

    /// <summary>
    /// 文字列を設定する
    /// </summary>
    public void UpdatText()
    {
        if (!text)
            return;

        // Unknown keys leave whatever text is already shown.
        if (!GlobalText.isTextKey(m_Key))
            return;

        var setText = GlobalText.GetText(m_Key);

        if (setText != string.Empty)
            text.text = setText;

        // The text is assigned again here without a check, so an empty result also clears the
        // label.
        text.text = setText;

    }
}
