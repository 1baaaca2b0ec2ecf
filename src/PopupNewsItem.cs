/*
 * Fills one news list row from a Data_NewsInfo. It sets the info icon, banner, title, start date
 * and new mark, plus the button number that the list's button group reports on a tap. The icon and
 * banner are shown or hidden by width, each set either to its full width or to zero. A banner path
 * starts a coroutine that downloads the image, retries once on error, and turns the texture into a
 * sprite. Delete destroys that texture.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

/// <summary>
/// ニュースポップアップのアイテム毎の処理
/// </summary>
public class PopupNewsItem : MonoBehaviour {

	/// <summary>
	/// アイコン有無
	/// </summary>
	private enum eInfoIconType
	{
		/// <summary>
		/// These match the Data_NewsInfo.info_icon values; the switch in Init treats any other
		/// value like None.
		/// </summary>
		None = 0,	//表示なし
		Event,		//イベント情報
		Important,	//重要なお知らせ
	}

	[SerializeField] private RectTransform m_BaseRect;
	[SerializeField] private Image m_InfoIconImg;
	[SerializeField] private Text m_TitleTxt;
	[SerializeField] private Text m_StartTimeTxt;
	[SerializeField] private Image m_NewIconImg;
	[SerializeField] private Image m_BannerImg;
	[SerializeField] private MenuButtonContents m_ButtonContent;
	[SerializeField] private UnityUIAtlas m_Atlas;      //タグの管理

	/// <summary>
	/// Kept so Delete can destroy it; SetBanner builds the displayed sprite from this texture.
	/// </summary>
	private Texture2D m_BannerTex2d = null;	//バナー画像をWwwから取得し格納する。

	//文言キー
	private const string TXT_KEY_DATE       = "option_news_date_format";
	private const string TXT_KEY_DATE_CLOSE = "option_news_date_format_close";

	//パネルサイズ変更
	private const float BANNERSIZE_X = 232f;


	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="count"></param>
	/// <param name="newsInfo"></param>
	public void Init(int count, Data_NewsInfo newsInfo)
	{
		//パネルの幅を保存（変更しないので）
		Vector2 baseSize = m_BaseRect.sizeDelta;
		//アイコンの幅を取得
		Vector2 infoIconSize = m_InfoIconImg.rectTransform.sizeDelta;

		// Event (1) and Important (2) get their atlas sprite and a 40 width; every other value
		// collapses the icon to 0 width.
		switch ((eInfoIconType)newsInfo.info_icon)
		{
			case eInfoIconType.Event:
				m_InfoIconImg.sprite = m_Atlas.GetSprite("nws_icon_event");
				//アイコンあり、幅40
				infoIconSize.x = 40f;
				break;
			case eInfoIconType.Important:
				m_InfoIconImg.sprite = m_Atlas.GetSprite("nws_icon_important");
				//アイコンあり、幅40
				infoIconSize.x = 40f;
				break;
			default:
				//アイコン無し表示（幅は0）
				infoIconSize.x = 0f;
				break;
		}

		m_InfoIconImg.rectTransform.sizeDelta = infoIconSize;
		//読み込んでいたサイズに戻す
		m_BaseRect.sizeDelta = baseSize;


		RectTransform bannerRect = m_BannerImg.GetComponent<RectTransform>();
		Vector2 bannerSize = bannerRect.sizeDelta;
		//バナー画像が有る場合
		if (!string.IsNullOrEmpty(newsInfo.info_image_path))
		{
			//バナー場合、幅232
			StartCoroutine(LoadBannerSprite(newsInfo.info_image_path, LoadBannerSuccess));

			//「0」から「232」へ拡張する
			bannerSize.x = BANNERSIZE_X;
		}
		else
		{
			//「232」から「0」へ縮小する
			bannerSize.x = 0f;
		}
		//サイズ反映
		bannerRect.sizeDelta = bannerSize;

		//ボタン名
		m_TitleTxt.text = newsInfo.info_title;

		//掲載日時
		StringBuilder sb = new StringBuilder();
		// The start time is formatted with a localized format string, then the localized weekday
		// name and a localized closing text are appended.
		sb.Append(newsInfo.start_time.ToString(GlobalText.GetText(TXT_KEY_DATE)));
		sb.Append(SenkokuUtil.GetDayOfWeekLongText(newsInfo.start_time.DayOfWeek));
		sb.Append(GlobalText.GetText(TXT_KEY_DATE_CLOSE));
		m_StartTimeTxt.text = sb.ToString();

		//newフラグのON/OFF
		if (newsInfo.new_flg == 0)
		{
			m_NewIconImg.gameObject.SetActive(false);
		}
		else
		{
			m_NewIconImg.gameObject.SetActive(true);	
		}

		//ボタンidの初期化
		m_ButtonContent.buttonNum = count;
	}

	/// <summary>
	/// 削除用メソッド
	/// </summary>
	public void Delete()
	{
		Destroy(m_BannerTex2d);
		m_BannerTex2d = null;
	}



	//--------------------------
	//バナー用コルーチン
	// ・WWW　・・等呼出し（Wwwのコンストラクタがawaitする仕組み）
	// ・バグ対応・・再接続
	//--------------------------
	private IEnumerator LoadBannerSprite(string imagePash, System.Action<object> SuccessCallback)
	{
		// A non-null Domain is put in front, so image paths are taken as relative to it.
		if (WebviewManager.Domain != null )
		{
			imagePash = WebviewManager.Domain + imagePash;
		}

		//WWW読込
		WWW www = null;
		bool isRetry = false;

		// Runs at most twice: after the first error it starts once more, and it breaks on success
		// or on a second error.
		while (true)
		{
			www = new WWW( imagePash );
			// Polled once per frame until the download finishes.
			while (!www.isDone)
			{
				yield return  null ;
			}

			if (!string.IsNullOrEmpty(www.error))
			{
				//Captureテクスチャデータの解放
				www.Dispose();
				www = null;

				//一回再読み込み
				if (!isRetry)
				{
					isRetry = true;
					// Skips the break so a fresh request starts.
					continue;
				}
			}
			else
			{
				object obj = null;
				obj = www.texture;
				// The callback runs before the request is disposed.
				SuccessCallback( obj );

				//Captureテクスチャデータの解放
				www.Dispose();
				www = null;
			}
			break;
		}

		isRetry = false;
	}

	//設定成功
	private void LoadBannerSuccess(object obj)
	{
		SetBanner(obj as Texture2D);
	}

	//バナーの切り替え
	private void SetBanner(Texture2D tex2d)
	{
		m_BannerTex2d = tex2d;

		// The sprite covers the whole texture and has a centered pivot.
		Rect rect = new Rect( 0f, 0f, m_BannerTex2d.width, m_BannerTex2d.height );
		Vector2 pivot = new Vector2( 0.5f, 0.5f );
		Sprite sp = Sprite.Create( m_BannerTex2d, rect, pivot );
		m_BannerImg.sprite = sp;
	}
}
