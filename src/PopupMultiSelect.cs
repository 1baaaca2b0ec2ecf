using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 複数選択ポップアップ
/// </summary>
public class PopupMultiSelect : PopupBase
{
	/// <summary>
	/// Counts live instances of this popup; raised in Awake and lowered in OnDestroy, so it is
	/// non-zero while any instance exists, not only while one is visible.
	/// </summary>
	private static int sCnt = 0;
	/// <summary>
	/// 警告表示中（SEがうるさくなるので音を防止）
	/// </summary>
	public static bool isAlert
	{
		get
		{
			// True from Awake until OnDestroy of every instance, including the frames spent
			// opening and closing.
			return sCnt > 0;
		}
	}

	private const float BUTTONS_SIDE_MARGIN = 50.0f;

	private const Int32 TWO_BUTTON = 2;

	private const string TEXT_ID_YES = "common_yes";
	private const string TEXT_ID_NO = "common_no";

	/// <summary>
	/// 表示する内容Text
	/// </summary>
	[Header("--本文")]
	[SerializeField]
	private Text m_Text;

	/// <summary>
	/// ボタンが並ぶテーブル
	/// </summary>
	[Header("--按鈕表格")]
	[SerializeField]
	private GridLayoutGroup m_ButtonGrid;

	/// <summary>
	/// ボタンがというテーブルのRectTransform
	/// </summary>
	[Header("--按鈕表格Trans")]
	[SerializeField]
	private RectTransform m_ButtonGridTrans;

	/// <summary>
	/// 複製対象ボタン
	/// </summary>
	[Header("--原版按鈕")]
	[SerializeField]
	private MenuButtonContents m_BaseButtonContent;

	/// <summary>
	/// ボタンのRect
	/// </summary>
	[Header("--按鈕Rect")]
	[SerializeField]
	private RectTransform m_BaseButtonRect;

	/// <summary>
	/// Yesボタン
	/// </summary>
	[Header("--Yes按鈕")]
	[SerializeField]
	private RectTransform m_YesButton;

	/// <summary>
	/// Noボタン
	/// </summary>
	[Header("--No按鈕")]
	[SerializeField]
	private RectTransform m_NoButton;

	/// <summary>
	/// スクロールするRect
	/// </summary>
	[Header("--ScrollRect")]
	[SerializeField]
	private ScrollRect m_ScrollRect;

	/// <summary>
	/// スクロールするやじるし
	/// </summary>
	[Header("--捲動軸")]
	[SerializeField]
	private Scrollbar m_ScrollBar;

	//捲動軸SE支持（with ScrollRect）
	[Header("--捲動軸SE")] [SerializeField]
	private UtilScrollRectSe m_ScrollSe;

	/// <summary>
	/// ボタンが押された時のアクション（毎回予約する）
	/// </summary>
	private Action<int, Action> m_OnClick = null;

	/// <summary>
	/// OnSelectが押された時のアクション（毎回予約する）
	/// OnClick はポップアップが閉じなかったりして使いずらい時はこれ
	/// </summary>
	private Action<int, PopupBase> m_OnSelect = null;

	// -------------------
	// Awake
	// -------------------
	void Awake()
	{
		// Paired with the decrement in OnDestroy; an instance that never runs Awake (never active)
		// is not counted.
		sCnt++;
	}

	// -------------------
	// OnDestroy
	// -------------------
	override protected void OnDestroy()
	{
		base.OnDestroy();
		// Runs after base teardown; every Awake must be matched here or isAlert stays true for the
		// rest of the session.
		sCnt--;
	}

	/// <summary>
	/// 表示ボタンを生成し、ボタン位置を揃える
	/// </summary>
	/// <param name="buttonTexsts"> ボタンの文言群 </param>
	void SetupButtons(string[] buttonTexsts)
	{
		// 受け取ったボタン情報を使って生成
		for (int i = 0; i < buttonTexsts.Length; i++)
		{
			// 複製対象のボタンであれば生成せずに再利用する
			MenuButtonContents content = (i == 0)
				? m_BaseButtonContent
				: Instantiate(m_BaseButtonContent);

			// 子要素の配置を整える
			content.transform.SetParent(m_ButtonGridTrans, false);

			// buttonNum is the index passed to OnClickButton, so callers receive the position of
			// the text in buttonTexsts.
			content.buttonText = buttonTexsts[i];
			content.buttonNum = i;
		}

		// ボタン配置の調整
		Vector2 buttonSize = m_ButtonGrid.cellSize;
		// Set changes only the local copy; the grid's cellSize is not assigned back here.
		buttonSize.Set(m_BaseButtonRect.sizeDelta.x, m_BaseButtonRect.sizeDelta.y);

		// ボタン配置レイヤーを有効化する
		m_ButtonGridTrans.gameObject.SetActive(true);

		// ボタン初期化処理を呼ぶ
		buttonGroup.ResetChildReference();
	}

	/// <summary>
	/// スクロール範囲を取得する
	/// </summary>
	float GetButtonsRange()
	{
		// 後ろに余白を足して返す
		return m_ButtonGridTrans.sizeDelta.x + BUTTONS_SIDE_MARGIN * 2.0f;
	}

	/// <summary>
	/// オープンのコルーチン
	/// </summary>
	/// <returns></returns>
	override protected IEnumerator OpenCoroutine()
	{
		isShowing = true;

		// Waits one frame so the grid layout has sized m_ButtonGridTrans before its width is read.
		yield return null;

		// スクロール範囲がウィンドウサイズを超えていたらウィンドウサイズを変化させる
		float range = GetButtonsRange();
		// The window only grows to fit the buttons; it is never shrunk below its set width.
		if (windowSize.x < range)
		{
			// ウィンドウサイズを調整する
			windowSize = new Vector2(range, windowSize.y);
		}

		//本来のOpenへ移動
		yield return base.OpenCoroutine();
	}


	/// <summary>
	/// ボタン選択を受け取るメソッド
	/// </summary>
	/// <param name="num"> 選択されたボタンの番号 </param>
	protected override void OnClickButton(int num)
	{
		// システムのカーソル無効化
		base.OnClickButton(num);

		//ポップアップを開いたらSEを殺してみる
		m_ScrollSe.ActiveSe = false;

        //アクションを優先
        //【注意】Actionの時は、ボタンに割り当てたActionもダブルタップする
        //         もしどちらかだけで良ければActiveSEで対処する事
        if (m_OnClick != null)
        {
            // Close is passed in so the callback decides when the popup closes; if it never calls
            // it, the popup stays open.
            m_OnClick(num, Close);
        }
        else if (m_OnSelect != null)
        {
            // The popup itself is passed so the handler can keep it open or close it later.
            m_OnSelect(num, this);
        }
        //どれも登録されていない時は、Close
        else
        {
            // With no handler registered, any button simply closes the popup.
            Close();
        }
    }

	/// <summary>
	/// 複数選択肢ポップアップを開く共通メソッド
	/// ボタンは0だけ登録する
	/// </summary>
	/// <param name="title"> タイトル </param>
	/// <param name="text"> 本文 </param>
	/// <param name="onClick"> 選択処理 </param>
	void OpenCommon(string title, string text, Action<int, Action> onClick)
	{
		// The title-bar close action reports as button 0, the same as the first choice.
		Open(title,
			() =>
			{
				OnClickButton(0);
			}
		);

		// Only m_OnClick is set here; m_OnSelect keeps whatever it held, but m_OnClick takes
		// priority in OnClickButton.
		m_OnClick = onClick;

		// 文章のアタッチ
		m_Text.text = text;

		// スクロール位置を初期化する（上から見せるように）
		m_ScrollBar.value = 1.0f;
	}

	/// <summary>
	/// 異論はあると思うが公開偶合
	/// </summary>
	/// <param name="title"></param>
	/// <param name="text"></param>
	/// <param name="onSelect"></param>
	void OpenCommon(string title, string text, Action<int, PopupBase> onSelect)
	{
		Open(title,
			() =>
			{
				OnClickButton(0);
			}
		);

		// m_OnSelect is used only while m_OnClick is null, so opening this way after an onClick
		// open on the same instance still calls the old onClick.
		m_OnSelect = onSelect;

		// 文章のアタッチ
		m_Text.text = text;
		// スクロール位置を初期化する（上から見せるように）
		m_ScrollBar.value = 1.0f;
	}


	/// <summary>
	/// 2ボタン専用処理
	/// 1(右) → 2(左)
	/// </summary>
	/// <param name="buttonTexsts"></param>
	void TwoButtonSet( params String[] buttonTexsts  )
	{
		//原版のMenuButtonContentを非表示
		m_BaseButtonContent.gameObject.SetActive(false);
		//Noボタン
		m_NoButton.gameObject.SetActive(true);
		// Order under the grid decides layout: No is parented first so it sits before Yes.
		m_NoButton.transform.SetParent(m_ButtonGridTrans, false);
		// Expects at least two texts; index 0 goes to No and index 1 to Yes.
		m_NoButton.GetComponent<MenuButtonContents>().buttonText = buttonTexsts[0];
		//Yesボタン
		m_YesButton.gameObject.SetActive(true);
		m_YesButton.transform.SetParent(m_ButtonGridTrans, false);
		m_YesButton.GetComponent<MenuButtonContents>().buttonText = buttonTexsts[1];
		// ボタン配置調整 : y方向を既存の手法に置き換える
		Vector2 buttonSize = m_ButtonGrid.cellSize;
		buttonSize.Set(m_YesButton.sizeDelta.x, m_YesButton.sizeDelta.y);

		// ボタン位置初期化処理を呼ぶ
		buttonGroup.ResetChildReference();
	}

	/// <summary>
	/// ボタンが複数ある場合のポップアップ
	/// </summary>
	/// <param name="title">    ポップアップのタイトル </param>
	/// <param name="text">     説明文 </param>
	/// <param name="onClick">  クリック時動作 </param>
	/// <param name="buttonTexsts">  ボタン群 </param>
	public void Open(string title, string text, Action<int, Action> onClick, params string[] buttonTexsts)
	{
		//ポップアップを開いたらSEを殺してみる
		m_ScrollSe.ActiveSe = false;

		// 共通処理
		OpenCommon(title, text, onClick);

		// ボタンの数で振り分ける
		if (buttonTexsts.Length == TWO_BUTTON)
		{
			// Exactly two texts reuse the Yes/No buttons; any other count, including one or zero,
			// goes through the cloned-button path.
			TwoButtonSet(buttonTexsts);
		}
		else
		{
			// Y/N用のボタンを使わないので無効化
			m_YesButton.gameObject.SetActive(false);
			// SetupButtons with an empty array creates nothing, but the base button keeps its
			// previous text.
			m_NoButton.gameObject.SetActive(false);

			// 複数個対応ボタンを生成する
			SetupButtons(buttonTexsts);
		}
	}

	/// <summary>
	/// Yes/Noの選択肢を作る
	/// </summary>
	/// <param name="title">    ポップアップのタイトル </param>
	/// <param name="text">     説明文 </param>
	/// <param name="onClick">  クリック時の動作 </param>
	public void OpenYesNo(string title, string text, Action<int, Action> onClick)
	{
		//ポップアップを開いたらSEを殺してみる
		m_ScrollSe.ActiveSe = false;

		// 共通処理
		OpenCommon(title, text, onClick);

		//KeyのIDを指定して、対応した言語に変換する。
		TwoButtonSet
		(
			GlobalText.GetText(TEXT_ID_NO, "否"),
			GlobalText.GetText(TEXT_ID_YES, "是")
		);
	}

	/// <summary>
	/// Yes/Noの選択肢を作る
	/// </summary>
	/// <param name="title">    ポップアップのタイトル </param>
	/// <param name="text">     説明文 </param>
	/// <param name="onSelect">  クリック時の動作 </param>
	public void OpenYesNo(string title, string text, Action<int, PopupBase> onSelect)
	{
		//ポップアップを開いたらSEを殺してみる
		m_ScrollSe.ActiveSe = false;

		// 共通処理
		OpenCommon(title, text, onSelect);

		//KeyのIDを指定して、対応した言語に変換する。
		TwoButtonSet
		(
			GlobalText.GetText(TEXT_ID_NO, "否"),
			GlobalText.GetText(TEXT_ID_YES, "是")
		);
	}

	/// <summary>
	/// オープンエンド
	/// </summary>
	public override void OpenEnd()
	{
		//まあ、強制的にSEがなるが便宜上やむなし
		base.OpenEnd();

		//ここでSEを有効化しておく
		m_ScrollSe.ActiveSe = true;
	}

	/// <summary>
	/// スクロールバーの表示・非表示
	/// </summary>
	/// <param name="isEnabled">	有効化 </param>
	/// <param name="isVisible">	表示化 </param>
	public void SetScrollBar(bool isEnabled, bool isVisible)
	{
		// Turning vertical off stops dragging but the scrollbar can still be shown.
		m_ScrollRect.vertical = isEnabled;
		// AutoHide hides the bar when the content fits; Permanent keeps it on screen.
		m_ScrollRect.verticalScrollbarVisibility =
			isVisible
				? ScrollRect.ScrollbarVisibility.AutoHide
				: ScrollRect.ScrollbarVisibility.Permanent;
	}
}
