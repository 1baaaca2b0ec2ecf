/*
 * Shows a one-button popup with a localized title, a receiving message and an OK label; pressing
 * the button closes it with a sound.
 */
using UnityEngine.UI;

public class PopupOptionSnsRecieved : PopupBase
{
    // Prefab内設置物の設定
    // ----------------------------------------

    private const string TEXT_KEY_POPUPTITLE = "option_sns_popuptitle";   // ポップアップタイトル

    private const string TEXT_KEY_GETTING = "option_sns_getting";                   // 受け取り中です

    private const string TEXT_KEY_OK = "common_ok";         // OK

    [UnityEngine.Header("--訊息")]
    [UnityEngine.SerializeField] private Text m_TextMessage;

    [UnityEngine.Header("--按鈕文字")]
    [UnityEngine.SerializeField] private Text m_TextButton;


    public void Open()
    {
        Open(GlobalText.GetText(TEXT_KEY_POPUPTITLE),
            () =>
            {
                // The base popup's button callback is routed here, and the index passed is not
                // used.
                OnClickButton(0);
            });
        m_TextMessage.text = GlobalText.GetText(TEXT_KEY_GETTING);
        m_TextButton.text = GlobalText.GetText(TEXT_KEY_OK);
    }

    /// <summary>
    /// Any button index plays the same sound and closes the popup.
    /// </summary>
    protected override void OnClickButton(int num)
    {
        SoundManager.PlaySE(3u);
        Close();
    }
}
