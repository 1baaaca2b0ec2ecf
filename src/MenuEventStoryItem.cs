/*
 * Fills one row of the event story list. It sets the button number to the row index, which
 * MenuEventStory.OnClickStory uses to pick the entry, shows the titles and banner, and shows a
 * blinking marker only when new_flg is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuEventStoryItem : MonoBehaviour
{
	[Header("--話數")]
	[SerializeField]
	Text m_Num;

	[Header("--標題")]
	[SerializeField]
	Text m_Title;

	[Header("--背景")]
	[SerializeField]
	Image m_BG;

	[Header("--按鈕")]
	[SerializeField]
	MenuButtonContents m_Button;

	[Header("--按鈕")]
	[SerializeField]
	UtilObjectMove m_NewObj;

	public void Init(int _index, Data_EventStory _data, Sprite _sprite)
    {
		m_Button.buttonNum = _index;
		m_Num.text = _data.story_sub_title;
		m_Title.text = _data.story_title;
		m_BG.sprite = _sprite;
		m_NewObj.gameObject.SetActive(_data.new_flg);

		if (_data.new_flg)
		{
			m_NewObj.Blink(0.5f);
		}
	}
}
