/*
 * Shows a titled list of text between two descriptions, and on destruction tells the caller
 * whether the last button pressed was button 1; the callback is held until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupCheckList : PopupBase {
	
	private System.Action<bool> m_OnClick;
	/// <summary>
	/// Stays 0 if the popup is destroyed without a press, so the callback then receives false.
	/// </summary>
	private int					m_SelectNum	= 0;
	
	[Header("--上方說明文")]
	[SerializeField]
	private Text m_TopDescription;
	[Header("--下方說明文")]
	[SerializeField]
	private Text m_BottomDescription;
	[Header("--清單文字")]
	[SerializeField]
	private Text m_ListText;
	
	//------------------------------------------------------------------
	//
	// --- MonoBehaviour Functions ---
	//
	
	void Start()
	{
	}
	
	//------------------------------------------------------------------
	// 
	// --- Public Functions ---
	// 
					
	public void Open(string title, string topText, string bottomText, string cardNames, System.Action<bool> onClick)
	{
		m_OnClick		= onClick;
		m_TopDescription.text = topText;
		m_BottomDescription.text = bottomText;
		m_ListText.text = cardNames;
		// The window's own close action counts as button 0, a cancel.
		this.Open( title, () => { this.OnClickButton(0); });
	}

	protected override void OnClickButton(int num)
	{
		base.OnClickButton( num );

		m_SelectNum = num;

		// ボタンの音変更
		if (num == 1) {
			SoundManager.PlaySE(2);		// 決定
		} else {
			SoundManager.PlaySE(3);		// 画面戻る
		}

		this.Close();
	}
		
	//------------------------------------------------------------------
	// 
	// --- Private Functions ---
	// 

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_OnClick != null) {
			m_OnClick(m_SelectNum == 1);
		}
	}

	public override void OpenEnd()
	{
		base.OpenEnd();
	}
}
