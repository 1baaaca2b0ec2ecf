/*
 * Fills the troop formation screen's title and two button labels from localized text once in
 * Start, with the unit organize button reusing the title string.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 部隊編成画面のテキスト設定
/// </summary>
public class TroopItem2 : MonoBehaviour {
	private const string TEXT_ID_UNITORGANIZE = "battlemenu_troopselect_unitorganize_title";
	private const string TEXT_ID_BUTTON_RECOMMENDED = "battlemenu_troopselect_recommended";
    [Header("--標題")]
	[SerializeField]
	private Text m_Title;
    [Header("--角色編制按鈕文字")]
    [SerializeField]
    private Text m_BtnUnitOrganize;
    [Header("--推薦編制按鈕文字")]
    [SerializeField]
    private Text m_BtnRecommendedOrganize;

	// Use this for initialization
	private void Start () {
		// An empty string is passed as the default, so an unknown key leaves the labels blank.
		string title = GlobalText.GetText(TEXT_ID_UNITORGANIZE, string.Empty);
		m_Title.text = title;
        m_BtnUnitOrganize.text = title;
        m_BtnRecommendedOrganize.text = GlobalText.GetText(TEXT_ID_BUTTON_RECOMMENDED, string.Empty);
	}
}
