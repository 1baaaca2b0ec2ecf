/*
 * Renders one button of the ranking sort popup: index 0 gets the own-rank label and other indices
 * show their rank range. The selected button gets white text and the first background sprite, the
 * others dark text and the second.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuRankingSortItem : MonoBehaviour
{
	[SerializeField]
	private Text m_Title;
	[SerializeField]
	private Image m_BG;
	[SerializeField]
	private MenuButtonContents m_Button;
	[SerializeField]
	private Sprite[] m_ButtonImages;

    private const string m_TitleTemple = "coop_ranking_title";
    private const string TXT_KEY_WAVY = "common_symbol_wavy_full";
    private const string TXT_KEY_MYRANK = "coop_ranking_myrank";


	public void Init(int num , Data_RankingSort data,bool isSelect)
	{
        string template = GlobalText.GetText(m_TitleTemple, string.Empty);
		// Range text is start, wavy symbol, then end; an end of 0 is left off, so only the start
		// and the symbol show.
		this.m_Title.text = num == 0 ? GlobalText.GetText(TXT_KEY_MYRANK, string.Empty) : string.Format(template,data.start.ThousandsSep()) + GlobalText.GetText(TXT_KEY_WAVY, string.Empty) + (data.end > 0 ? string.Format(template,data.end.ThousandsSep()) : string.Empty);
        Color tempColor = Color.white;
		ColorUtility.TryParseHtmlString(isSelect ? "#ffffffff" : "#3c3c3cff" , out tempColor);
		this.m_Title.color = tempColor;

		m_BG.sprite = m_ButtonImages[isSelect ? 0 : 1];
		m_Button.buttonNum = num;
		this.gameObject.SetActive(true);
	}
}
