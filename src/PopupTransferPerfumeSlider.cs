/*
 * Lets the user pick how many of one colour of magic quartz to transfer, from 0 up to the usable
 * count, with a slider or with up and down buttons. Open sets the icon and name from the category,
 * the maximum label, the slider range and the three-digit display, then the button states. Every
 * later change goes through the same steps: count, button check, digit update. OK passes the count
 * to the callback after closing ends. Dragging the slider plays a scroll sound at most once per
 * interval, and only after opening ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class PopupTransferPerfumeSlider : PopupBase
{
	private int m_PerfumeTotalCount;
	private int m_UserPefumeCount;

	private Action<int> m_OnClickCallback;

	[SerializeField]
	private Text m_PerfumeMaxCountLbl = null;
	[SerializeField]
	private Text m_PerfumeMinCountLbl = null;
	[SerializeField]
	private Image m_PerfumeImage = null;
	[SerializeField]
	private Button m_CountUpButton = null;
	[SerializeField]
	private Button m_CountDownButton = null;
	[SerializeField]
	private Slider m_PerfumeSlider = null;
	[SerializeField]
	private Text m_PerfumeNameLbl = null;
	[SerializeField]
	private Image m_OneDigitImg = null;
	[SerializeField]
	private Image m_TwoDigitImg = null;
	[SerializeField]
	private Image m_ThreeDigitImg = null;

	private const int ZERO_DIGIT_VALUE = 0;
	private const int ONE_DIGIT_VALUE = 1;
	private const int TWO_DIGIT_VALUE = 2;
	[SerializeField]
	private UnityUIAtlas m_SkinShipAtlas = null;

	public GameObject m_CancelButton;

	private const string ITEM_IMG_BASE_NAME = "skp_icon_bottle_{0}";
	private const string QUARTZ_RED_NAME = "red";
	private const string QUARTZ_YELLOW_NAME = "yellow";
	private const string QUARTZ_BLUE_NAME = "blue";
	private const string QUARTZ_GREEN_NAME = "green";

	private bool m_ScrollSeWaitFlg;
	private const float SCROLL_SE_INTERVAL = 0.1f;
	private IEnumerator m_ScrollSeCoroutine;
	private bool m_IsScrollSe = false;
	private bool m_IsCountBtn = false;

	private static readonly int DIGIT_SPRITE_CREATE_INIT_COUNT = 10;
	private Sprite[] m_DigitSprites = new Sprite[DIGIT_SPRITE_CREATE_INIT_COUNT];

	/// <summary>
	/// ポップアップを開く処理
	/// </summary>
	/// <param name="title">ポップアップのタイトル</param>
	/// <param name="categoryNum">魔法石カテゴリ判別キー</param>
	/// <param name="usePerfumeCount">使用できる魔法石数</param>
	/// <param name="totalPerfumeCount">選択している現在の魔法石数</param>
	/// <param name="onClickCallback">ポップアップを閉じた時のコールバック処理</param>
	public void Open(string title, int categoryNum, int usePerfumeCount, int totalPerfumeCount, Sprite[] digitSprits, Action<int> onClickCallback)
	{
		// Stops any pending scroll sound when closing ends; a new handler is added on each Open.
		onEndCloseEvent += (pop) =>
		{
			m_IsScrollSe = false;
			if (m_ScrollSeCoroutine != null)
			{
				StopCoroutine(m_ScrollSeCoroutine);
			}
		};

		m_OnClickCallback = onClickCallback;
		m_DigitSprites = digitSprits;

		string itemImgName = string.Empty;
		// Categories 1 to 4 are red, yellow, blue and green, in the order of the transfer menu. An
		// unknown category leaves the name empty and looks up an empty sprite name.
		switch (categoryNum)
		{
			case 1:
				itemImgName = string.Format(ITEM_IMG_BASE_NAME, QUARTZ_RED_NAME);
				m_PerfumeNameLbl.text = GlobalText.GetText(GlobalTextID.SKINSHIP_MAGIC_QUARTZ_RED);
				break;
			case 2:
				itemImgName = string.Format(ITEM_IMG_BASE_NAME, QUARTZ_YELLOW_NAME);
				m_PerfumeNameLbl.text = GlobalText.GetText(GlobalTextID.SKINSHIP_MAGIC_QUARTZ_YELLOW);
				break;
			case 3:
				itemImgName = string.Format(ITEM_IMG_BASE_NAME, QUARTZ_BLUE_NAME);
				m_PerfumeNameLbl.text = GlobalText.GetText(GlobalTextID.SKINSHIP_MAGIC_QUARTZ_BLUE);
				break;
			case 4:
				itemImgName = string.Format(ITEM_IMG_BASE_NAME, QUARTZ_GREEN_NAME);
				m_PerfumeNameLbl.text = GlobalText.GetText(GlobalTextID.SKINSHIP_MAGIC_QUARTZ_GREEN);
				break;
			default:
				break;
		}
		m_PerfumeImage.SetSprite(m_SkinShipAtlas.GetSprite(itemImgName));

		// Order matters: the count fields must be set before UpDownCheck reads them.
		SetMaxCount(usePerfumeCount);
		SetTotalCount(totalPerfumeCount);
		SetSlider(usePerfumeCount, totalPerfumeCount);
		UpDownCheck();

		gameObject.SetActive(true);
		// During the first tutorial no close action is passed.
		Open(title, TutorialManager.IsFirstTutorial ? null : new Action(ClosePopup));

	}
	private void SetSlider(int maxCount, int count)
	{
		m_PerfumeSlider.maxValue = maxCount;
		m_PerfumeSlider.value = count;
	}

	/// <summary>
	/// カウントの上限下限の値をボタンに関連付け判別する
	/// </summary>
	private void UpDownCheck()
	{
		OnCountUpCheck();
		OnCountDownCheck();
	}

	/// <summary>
	///  選択中の妖精の魔法石数の値を設定する処理
	/// </summary>
	/// <param name="totalCount">表示する魔法石数</param>
	private void SetTotalCount(int totalCount)
	{
		// Each place value of the count is used as an index into m_DigitSprites, so that array
		// must cover 0 to 9; only three places are shown.
		m_PerfumeTotalCount = totalCount;

		//桁に合わせた数値を持ちスプライトの判別を行う
		int oneDigitCount = Global.GetDigitValue(ZERO_DIGIT_VALUE, totalCount);
		int twoDigitCount = Global.GetDigitValue(ONE_DIGIT_VALUE, totalCount);
		int threeDigitCount = Global.GetDigitValue(TWO_DIGIT_VALUE, totalCount);

		//取得した数値を画像にセットする
		m_OneDigitImg.SetSprite(m_DigitSprites[oneDigitCount]);
		m_TwoDigitImg.SetSprite(m_DigitSprites[twoDigitCount]);
		m_ThreeDigitImg.SetSprite(m_DigitSprites[threeDigitCount]);
	}

	/// <summary>
	/// 仕様可能な妖精の魔法石数を設定する処理
	/// </summary>
	/// <param name="count"></param>
	private void SetMaxCount(int count)
	{
		m_UserPefumeCount = count;
		m_PerfumeMaxCountLbl.text = count.ToString();
	}

	/// <summary>
	/// 加算制限確認と加算ボタン活性非活性制御
	/// </summary>
	private void OnCountUpCheck()
	{
		// Up stays allowed while one more still fits: with a maximum of 5, a count of 4 enables it
		// and a count of 5 disables it.
		if (m_PerfumeTotalCount + 1 <= m_UserPefumeCount)
		{
			m_CountUpButton.interactable = true;
		}
		else
		{
			m_CountUpButton.interactable = false;
		}
	}

	/// <summary>
	/// マイナス制限確認と減算ボタンの活性非活性制御
	/// </summary>
	private void OnCountDownCheck()
	{
		// Down stays allowed while the count is at least 1, so it turns off at 0.
		if (m_PerfumeTotalCount - 1 >= 0)
		{
			m_CountDownButton.interactable = true;
		}
		else
		{
			m_CountDownButton.interactable = false;
		}
	}

	/// <summary>
	/// カウントを上げるボタンの処理
	/// </summary>
	public void OnCountUp()
	{
		// Set before the slider moves: changing Slider.value raises the slider's change event, and
		// OnValueChanged uses this flag to skip the scroll sound once for a button step and then
		// clear it.
		m_IsCountBtn = true;
		SoundManager.PlaySE(1u);
		m_PerfumeTotalCount += 1;
		UpDownCheck();
		SliderUpdate(m_PerfumeTotalCount);
		DispCountUpdate();
	}

	/// <summary>
	/// カウントを下げるボタンの処理
	/// </summary>
	public void OnCountDown()
	{
		m_IsCountBtn = true;
		SoundManager.PlaySE(1u);
		m_PerfumeTotalCount -= 1;
		UpDownCheck();
		SliderUpdate(m_PerfumeTotalCount);
		DispCountUpdate();
	}
	private void SliderUpdate(int count)
	{
		m_PerfumeSlider.value = count;
	}

	/// <summary>
	///  入力されている魔法石の値を移譲する処理
	/// </summary>
	public void OnEnter()
	{
		SoundManager.PlaySE(2u);
		this.onEndCloseEvent += (obj) =>
		{
			// Reads the count when closing ends, so it is the last value shown.
			m_OnClickCallback(m_PerfumeTotalCount);
		};
		Close();
	}

	/// <summary>
	/// スライダーが増減されたときの値を更新
	/// </summary>
	public void OnValueChanged()
	{
		// The slider value is cast to int; the count follows the slider whether it was dragged or
		// set by a button.
		m_PerfumeTotalCount = (int)m_PerfumeSlider.value;
		UpDownCheck();
		DispCountUpdate();
		if (!m_IsCountBtn)
		{
			if (m_IsScrollSe)
			{
				// Throttle: a coroutine is created only when none is pending, and restarted only
				// while the wait flag is true. During the 0.1 s wait the flag is false, so further
				// drags add no sound.
				if (m_ScrollSeCoroutine == null)
				{
					m_ScrollSeCoroutine = ScrollSe();
					m_ScrollSeWaitFlg = true;
				}

				if (m_ScrollSeCoroutine != null && m_ScrollSeWaitFlg)
				{
					StopCoroutine(m_ScrollSeCoroutine);
					StartCoroutine(m_ScrollSeCoroutine);
				}
			}
		}
		else
		{
			m_IsCountBtn = false;
		}
	}

	/// <summary>
	/// 現在の値をテキストに更新
	/// </summary>
	private void DispCountUpdate()
	{
		//桁に合わせた数値を持ちスプライトの判別を行う
		int oneDigitCount = Global.GetDigitValue(ZERO_DIGIT_VALUE, m_PerfumeTotalCount);
		int twoDigitCount = Global.GetDigitValue(ONE_DIGIT_VALUE, m_PerfumeTotalCount);
		int threeDigitCount = Global.GetDigitValue(TWO_DIGIT_VALUE, m_PerfumeTotalCount);

		//取得した数値を画像にセットする
		m_OneDigitImg.SetSprite(m_DigitSprites[oneDigitCount]);
		m_TwoDigitImg.SetSprite(m_DigitSprites[twoDigitCount]);
		m_ThreeDigitImg.SetSprite(m_DigitSprites[threeDigitCount]);
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void ClosePopup()
	{
		SoundManager.PlaySE(3u);
		Close();
	}

	/// <summary>
	/// スクロールSE用のコルーチン
	/// </summary>
	/// <returns></returns>
	private IEnumerator ScrollSe()
	{
		// The flag stays false while waiting; afterwards the reference is cleared so the next
		// change makes a new coroutine.
		m_ScrollSeWaitFlg = false;
		SoundManager.PlaySE(7u);
		yield return new WaitForSeconds(SCROLL_SE_INTERVAL);
		m_ScrollSeWaitFlg = true;
		m_ScrollSeCoroutine = null;
	}

	public override void OpenEnd()
	{
		base.OpenEnd();
		// Scroll sounds start only from here, so setting the slider in Open stays silent.
		m_IsScrollSe = true;
	}
}
