/*
 * Fills the SNS reward panel's labels from localized text keys and shows a stamp image when the
 * reward has already been received. Init has to be called after the panel is instantiated, because
 * nothing else sets the texts or the stamp.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// SNS連携コンテンツ
/// </summary>
public class OptionSnsContents : MonoBehaviour
{
	//=========================================================================
	// 定数
	//=========================================================================
	// 文言テーブル
	private static readonly string[] TextKeys =
	{
		"option_sns_message1",
		"option_sns_message2"
	};

	//=========================================================================
	// 変数(SerializeField)
	//=========================================================================
	/// <summary>
	/// 外部文件
	/// </summary>
	[Header("--外部文件")]
	[SerializeField] private Text[] m_Texts;

	/// <summary>
	/// 已領取貼圖
	/// </summary>
	[Header("--已領取貼圖")]
	[SerializeField] private Image m_ImgStamp;

	//=========================================================================
	// 関数(Public)
	//=========================================================================

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="bRewarded">If set to <c>true</c> b rewarded.</param>
	public void Init( bool bRewarded )
	{
		// The loop runs over TextKeys, not m_Texts, so m_Texts needs at least two entries in the
		// Inspector. Any extra Text entries are left untouched.
		int length = TextKeys.Length;
		for( int i = 0; i < length; ++i ) {
			m_Texts[i].text = GlobalText.GetText( TextKeys[i] );
		}
		// The stamp's visibility follows bRewarded directly: true shows it and false hides it, so
		// a reused panel is always reset.
		m_ImgStamp.gameObject.SetActive( bRewarded );
	}
}
