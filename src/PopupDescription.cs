/*
 * Shows a title and a series of message pages with back and OK or next buttons. A page equal to
 * "[Show_Image]" shows a shared tutorial image instead of text. Open stores the pages and builds
 * the view through UpdateDesc, which runs again on each page change. The image is loaded once into
 * static fields shared by all instances and released when a popup that showed it finishes closing.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 汎用説明ポップアップ
/// </summary>
public class PopupDescription : PopupBase
{
	private static readonly string FORMAT_ADD_TITLE = "({0}/{1})";
	
	[Header("標題")]
	[SerializeField]
	private Text m_TitleText;
	[Header("顯示圖像")]
	[SerializeField]
	private Image m_Sprite;
	[Header("顯示文字")]
	[SerializeField]
	private Text m_Message;
	[Header("返回按鈕")]
	[SerializeField]
	private Button m_BackButton;
	[Header("OK、下一步按鈕")]
	[SerializeField]
	private Button m_OKButton;
	[Header("OK、下一步按鈕")]
	[SerializeField]
	private Text m_OKButtonText;

	private int m_PageIndex;
	private string m_TitleOrigin;
	private string[] m_MessageList;
	private System.Action m_EndCallback;

	private static readonly string COMMAND_SHOW_IMAGE = "[Show_Image]";
	private static readonly Vector2 IMAGE_POP_SIZE = new Vector2(1056f, 624f);

	/// <summary>
	/// Shared by all instances: Awake starts a load only while the sprite is null, and
	/// ResourceUnload clears it so a later popup loads it again.
	/// </summary>
	private static ulong sUkey  = 0;
	private static Sprite sImage = null;


	void Awake()
	{
		if (sImage == null)
		{
			SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(
				ResourceLoad.LoadTutorialDescImage("tul_pop_1", (ukey, obj, sp) => { 
				sImage = sp; sUkey = ukey;
				// The load may finish after this popup is gone or while a text page is showing,
				// hence the checks before assigning.
				if (this != null && m_Sprite != null && m_Sprite.enabled) { m_Sprite.sprite = sp; } })
				);
		}
	}

	private void ResourceUnload(PopupBase pop)
	{
		sImage = null;
		ResourceLoad.Unload(sUkey);
	}

	public void Open( string _title, System.Action _callback, params string[] _message )
	{
		m_TitleOrigin   = _title;
		// The caller's callback runs when closing starts, not when it ends.
		onStartCloseEvent += (PopupBase obj) =>
			{
				if ( _callback != null )
				{
					_callback();
				}
			};
		m_MessageList   = _message;
		m_PageIndex     = 0;
		UpdateDesc();

		if( !m_MessageList.IsNullOrEmpty() && m_MessageList.Contains( COMMAND_SHOW_IMAGE ) )
		{
			windowSize = IMAGE_POP_SIZE;
		}

		// Window close action: go back a page when the back button shows, close when there is at
		// most one page, and do nothing on the first of several pages.
		base.Open( string.Empty ,() => {
			if ( m_BackButton.IsActive() ) {
				OnClickShiftPage( -1 );
			} else if (m_MessageList.Length <= 1) {
				OnClickOK();
			}
		});
	}

	private void UpdateDesc ()
	{
		this.m_TitleText.text = this.m_TitleOrigin;
		if (this.m_MessageList.Length > 1)
		{
			// Page counter suffix: with three pages, index 1 gives "(2/3)".
			this.m_TitleText.text += string.Format(FORMAT_ADD_TITLE, this.m_PageIndex + 1, this.m_MessageList.Length);
		}

		if( this.m_MessageList.Length > 0 && COMMAND_SHOW_IMAGE == this.m_MessageList[ this.m_PageIndex ] )
		{
			if( sImage != null )
			{
				m_Sprite.sprite = sImage;
			}
			m_Sprite.enabled = true;
			m_Message.enabled = false;
			m_Message.text = String.Empty;

			this.onEndCloseEvent += ResourceUnload;
		}
		else
		{
			m_Sprite.enabled = false;
			m_Message.enabled = true;
			m_Message.text = this.m_MessageList.Length > m_PageIndex ? this.m_MessageList[this.m_PageIndex] : string.Empty;
		}



		this.m_BackButton.gameObject.SetActive(this.m_PageIndex > 0 && this.m_MessageList.Length > 1);
		// Listeners are cleared on every update so the OK button holds only the current page's
		// action: confirm with one page, decide on the last page, next otherwise.
		this.m_OKButton.onClick.RemoveAllListeners();
		if (this.m_MessageList.Length <= 1) {
			this.m_OKButton.onClick.AddListener(() => this.OnClickOK());
			this.m_OKButtonText.text = GlobalText.GetText("common_conf");
		} else if (this.m_PageIndex + 1 >= this.m_MessageList.Length) {
			this.m_OKButton.onClick.AddListener(() => this.OnClickOK());
			this.m_OKButtonText.text = GlobalText.GetText("common_decision");
		} else {
			this.m_OKButton.onClick.AddListener(() => this.OnClickShiftPage(1));
			this.m_OKButtonText.text = GlobalText.GetText("common_next");
		}
	}

	public void OnClickShiftPage( int _shift )
	{
		// Ignored while animating or under the touch guard, so clicks during transitions leave the
		// page unchanged.
		if (!this.isAnimationing && !ScreenManager.touchGuardEnable) {
			SoundManager.PlaySE((_shift == 1 ? 1u : 3u));
			this.m_PageIndex += _shift;
			this.UpdateDesc();
		}
	}

	public void OnClickOK()
	{
		if (!this.isAnimationing && !ScreenManager.touchGuardEnable) {
			SoundManager.PlaySE(2);

			if ( m_EndCallback != null )
			{
				m_EndCallback();
				m_EndCallback = null;
			}

			Close();
		}
	}
}
