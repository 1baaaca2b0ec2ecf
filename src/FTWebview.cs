using UnityEngine;

/// <summary>
/// WevViewへのViewer挙動全て持つPopUp
/// </summary>
public class FTWebview : PopupBase
{
	[Header("--TopLeft")]
	[SerializeField] private RectTransform m_rctTopLeft;

	[Header("--RightBottom")]
	[SerializeField] private RectTransform m_rctRightBottom;

	/// <summary>
	/// Open 使用箇所で呼びやすくするためにカスタマイズ
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="url">URLLINK.</param>
	public void Open(string title, string url)
	{
		// The native web view is created after the popup opens, placed between the two corner
		// markers.
		Open(title, OnClose);

		// WEBView
		WebviewManager.Instance.CreateBuiltIn(m_rctTopLeft.localPosition, m_rctRightBottom.localPosition, title);
		WebviewManager.Instance.DirectLoadUrl(url);
	}

	/// <summary>
	/// ボタンに入れるためにBasePopのClose処理をカスタマイズ
	/// </summary>
	public void OnClose()
	{
		Close();
		// The web view must be deleted explicitly, since closing the popup does not remove it.
		WebviewManager.Instance.Delete();
	}
}
