/*
 * Puts one label on every assigned Text and one number on every assigned MenuButtonContents, so
 * their clicks report that number.
 */
using UnityEngine;
using UnityEngine.UI;

public class FilterButtonItem : MonoBehaviour
{
	[Header("--按鈕文字")]
	[SerializeField] private Text[] m_Text;
	[Header("--按鈕內容")]
	[SerializeField] private MenuButtonContents[] m_Button;

	public void Init(int _buttonNum, string _buttonText)
	{
		for (int i = 0; i < m_Text.Length; i++)
		{
			m_Text[i].text = _buttonText;
		}

		for (int i = 0; i < m_Button.Length; i++)
		{
			m_Button[i].buttonNum = _buttonNum;
		}
	}
}
