/*
 * Builds a tab icon for one army from an off sprite and an on sprite taken from the atlas, and
 * switches between them to show selection. Init must run before SetSellect so that the sprites and
 * the button number are set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 陸海空アイコン制御
/// </summary>
public class ArmyIcon : MonoBehaviour
{
    [Header("--角色圖像")]
    [SerializeField] private Image m_CharaImage;
    [Header("選擇中圖像")]
    [SerializeField] private Image m_ActiveImage;
    [Header("圖表")]
    [SerializeField] private UnityUIAtlas m_Atlas;
    [Header("--按鈕內容")]
    [SerializeField] private MenuButtonContents m_Button;

    private const string ARMY_ICON_ON_FORMAT = "com_btn_tab_on_{0}";
    private const string ARMY_ICON_OFF_FORMAT = "com_btn_tab_off_{0}";

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(int _num, uint _armyID)
    {
        m_Button.buttonNum = _num;
        // The army ID is zero-padded to three digits, so ID 7 looks up "com_btn_tab_off_007".
        m_CharaImage.sprite = m_Atlas.GetSprite(string.Format(ARMY_ICON_OFF_FORMAT, _armyID.ToString("000")));
        m_ActiveImage.sprite = m_Atlas.GetSprite(string.Format(ARMY_ICON_ON_FORMAT, _armyID.ToString("000")));
    }

    /// <summary>
    /// 選択されているか
    /// </summary>
    /// <param name="isSelect">選択中か</param>
    public void SetSellect(bool isSelect)
    {
        m_ActiveImage.enabled = isSelect;
        m_CharaImage.enabled = !isSelect;
        // The button is disabled while the tab is selected, so the active tab can't be pressed
        // again. IsOn reads the selection back from the on image.
        m_Button.button.enabled = !isSelect;
    }

    /// <summary>
    /// 選択中かを取得
    /// </summary>
    /// <returns>選択中か</returns>
    public bool IsOn()
    {
        return m_ActiveImage.enabled;
    }
}
