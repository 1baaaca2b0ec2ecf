/*
 * Shows a correlation message whose button is labelled from the union's name, and runs the click
 * callback when that button closes it. The scroll sound effect is off while opening and closing
 * and is turned on at OpenEnd.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 縁故獲得予告ポップアップ
/// </summary>
public class PopupCorrelationRead : PopupBase
{
	private static readonly string BUTTON_NAME_FORMAT = "correlation_popup_button_format";

	[Header("--訊息")]
	[SerializeField]
	private Text m_Message;
	[Header("--按鈕文字")]
	[SerializeField]
	private Text m_ButtonText;

	[Header("--圖表")]
	[SerializeField]
	private UnityUIAtlas m_Atlas;

	[Header("--捲動SE")]
	[SerializeField]
	private UtilScrollRectSe m_ScrollRectSe;

	private System.Action m_ClickCallback = null;

	public void Open( Data_CorrelationRead data, System.Action _onClickCallback = null )
	{
		m_ScrollRectSe.ActiveSe = false;

		base.Init ();
	

		// ボタンのコールバックセット
		m_ClickCallback = _onClickCallback;

		// ボタンのテキスト変更
		MasterUnionData charaForceData = MasterBase<MasterUnionData>.Get( data.mstUnionID.ToString() );
		// Without union data, the button keeps the text it already has.
		if( charaForceData != null )
		{
			m_ButtonText.text = string.Format( GlobalText.GetText( BUTTON_NAME_FORMAT ), charaForceData.UnionName );
		}

		m_Message.text = data.correlationTxt;
		Open( data.correlationTitle, OnEnter );
	}
	
	protected override void OnClickButton(int num)
	{
		m_ScrollRectSe.ActiveSe = false;
		SoundManager.PlaySE(2);

		// The callback is tied to the start of closing, so it runs as the close begins; the
		// window's own close action, OnEnter, closes without it.
		this.onStartCloseEvent += (PopupBase obj) =>
			{
				if ( m_ClickCallback != null )
				{
					m_ClickCallback();
				}
			};
		this.Close();
	}

	//閉じる
	public void OnEnter()
	{
		m_ScrollRectSe.ActiveSe = false;
		SoundManager.PlaySE(6);
		this.Close();
	}

	public override void OpenEnd()
	{
		base.OpenEnd();
		m_ScrollRectSe.ActiveSe = true;
	}


}
