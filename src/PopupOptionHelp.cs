/*
 * A help popup that opens a built-in webview inside the popup frame and loads the help page under
 * WebviewManager's domain. The webview's corners come from two anchor RectTransforms in the
 * prefab. OnClose is the single exit path: it closes the popup and deletes the webview together.
 * When there is no domain, the popup closes as soon as it opens.
 */
using UnityEngine;

/// <summary>
/// ポップアップ_設定_ヘルプ
/// </summary>
public class PopupOptionHelp : PopupBase
{
	//=========================================================================
	// 変数(SerializeField)
	//=========================================================================
	/// <summary>Webview用位置：左上</summary>
	[Header("--TopLeft")]
	[SerializeField] private RectTransform m_rctTopLeft;
	/// <summary>Webview用位置：右下</summary>
	[Header("--RightBottom")]
	[SerializeField] private RectTransform m_rctRightBottom;

	//=========================================================================
	// 定数
	//=========================================================================
#region CONST
	private const string CONST_TITLE     = "option_help_title";	// ヘルプ
	private const string CONST_LINK_URL  = "/webview/help/";	// URL
#endregion // CONST

//=============================================================================
// 関数(Public)
//=============================================================================
#region PUBLIC_FUNC
	/// <summary>
	/// オープン
	/// </summary>
	public void Open()
	{
		// The base Open runs first, so the title and the close handler are in place even when the
		// empty-domain branch below closes straight away.
		Open( GlobalText.GetText( CONST_TITLE ), OnClose );

		string domain = GetHelpDomain();
		// A null or empty domain closes the popup without creating a webview.
		if(string.IsNullOrEmpty(domain)) {
			OnClose();
			return;
		}

		// The localPosition of each anchor is passed as the top-left and bottom-right corners of
		// the webview.
		WebviewManager.Instance.CreateBuiltIn( m_rctTopLeft.localPosition, m_rctRightBottom.localPosition, GlobalText.GetText( CONST_TITLE ), null, null );
		// The URL is the domain followed by CONST_LINK_URL. For example, a domain "d" gives
		// "d/webview/help/".
		WebviewManager.Instance.DirectLoadUrl( domain + CONST_LINK_URL, null );
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void OnClose()
	{
		// This runs on both exit paths (the close button and the empty-domain branch), so Delete
		// is called on each of them.
		Close();

		// 情報表示画面を閉じる
		WebviewManager.Instance.Delete();
	}

	/// <summary>
	/// ヘルプページのドメインを取得する
	/// </summary>
	/// <returns>ヘルプページのドメイン</returns>
	public string GetHelpDomain()
	{
		return WebviewManager.Domain;
	}
#endregion // PUBLIC_FUNC
}
