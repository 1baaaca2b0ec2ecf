/*
 * Alert dialog with a body text and a row of buttons. Open marks the popup as an alert, so
 * PopupBase skips the global touch guard for it. It fills the title and text, then uses the
 * dedicated No/Yes buttons when exactly two labels are given, or otherwise clones the base button
 * once per label. Before the base open animation runs, the window widens to fit the button grid
 * plus side margins. A static counter, raised in Awake and lowered in OnDestroy, backs isAlert,
 * which tells other code whether any alert instance exists.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopupAlert : PopupBase
{
	private const float BUTTONS_SIDE_MARGIN = 50f;
	private const int TWO_BUTTON = 2;
	private const string TEXT_ID_YES = "common_yes";
	private const string TEXT_ID_NO = "common_no";

	[HeaderAttribute("--本文")]
	[SerializeField]
	private Text m_Text;

	[HeaderAttribute("--按鈕表格")]
	[SerializeField]
	private GridLayoutGroup m_ButtonGrid;

	[HeaderAttribute("--按鈕表格Trans")]
	[SerializeField]
	private RectTransform m_ButtonGridTrans;

	[HeaderAttribute("--原版按鈕")]
	[SerializeField]
	private MenuButtonContents m_BaseButtonContent;

	[HeaderAttribute("--按鈕Rect")]
	[SerializeField]
	private RectTransform m_BaseButtonRect;

	[HeaderAttribute("--Yes按鈕")]
	[SerializeField]
	private RectTransform m_YesButton;

	[HeaderAttribute("--No按鈕")]
	[SerializeField]
	private RectTransform m_NoButton;

	[HeaderAttribute("--捲動軸")]
	[SerializeField]
	private Scrollbar m_ScrollBar;

	[HeaderAttribute("--捲動軸SE")]
	[SerializeField]
	private UtilScrollRectSe m_ScrollSe;

	/// <summary>
	/// Count of live PopupAlert instances, shared by all of them.
	/// </summary>
	private static int sCnt = 0;

	public static bool isAlert
	{
		get { return sCnt > 0; }
	}

	private void Awake()
	{
		sCnt++;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sCnt--;
	}

	/// <summary>
	/// ボタンセットのセットアップ
	/// </summary>
	private void SetupButtons(string[] buttonTexsts)
	{
		for (int index = 0; index < buttonTexsts.Length; index++)
		{
			// The first label reuses the base button and later labels get clones, each numbered by
			// its position, so with three labels the buttons report 0, 1 and 2.
			MenuButtonContents buttonConts = (index == 0) ? m_BaseButtonContent : GameObject.Instantiate(m_BaseButtonContent);

			buttonConts.transform.SetParent(m_ButtonGridTrans, false);
			buttonConts.buttonText = buttonTexsts[index];
			buttonConts.buttonNum = index;
		}

		Vector2 parentSize = this.m_ButtonGrid.cellSize;
		parentSize.Set(
			m_BaseButtonRect.sizeDelta.x,
			m_BaseButtonRect.sizeDelta.y);

		m_ButtonGridTrans.gameObject.SetActive(true);

		buttonGroup.ResetChildReference();
	}
	/// <summary>
	/// ちゃんと全ボタンが納まる大きさが出せてるっぽいっぽくないっぽい
	/// </summary>
	private float GetButtonsRange()
	{
		// Grid width plus 50 on each side; a 400-wide grid gives 500.
		return m_ButtonGridTrans.sizeDelta.x + PopupAlert.BUTTONS_SIDE_MARGIN * 2;
	}

	protected override System.Collections.IEnumerator OpenCoroutine()
	{
		isShowing = true;

		// Waits a frame before measuring, so the grid size reflects the buttons parented during
		// Open.
		yield return null;
		float range = GetButtonsRange();


		// The window only grows: a range of 500 against a 600-wide window leaves it at 600, while
		// a range of 700 widens it to 700.
		if (range > windowSize.x)
		{
			windowSize = new Vector2(range, windowSize.y);
		}

		yield return base.OpenCoroutine();
	}

	/// <summary>
	/// Stores the number, silences the scroll sound and starts closing, then reports the number, so
	/// the caller's callback runs while the close animation begins rather than after it ends.
	/// </summary>
	protected override void OnClickButton(int num)
	{
		m_Num = num;
		base.OnClickButton(m_Num);

		m_ScrollSe.ActiveSe = false;
		Close();

		if (m_OnClick != null)
		{
			m_OnClick(m_Num);
		}
	}

	private Action<int> m_OnClick;

	private int m_Num;

	private void OpenCommon(string title, string text, Action<int> onClick)
	{
		Open
		(
			title,
			() => { OnClickButton(0); }
		);

		this.m_OnClick = onClick;

		m_Text.text = text;

		m_Num = 0;

		// Resets the scrollbar to value 1 on every open.
		m_ScrollBar.value = 1f;
	}

	private void TwoButtonSet(params string[] buttonTexsts)
	{
		m_BaseButtonContent.gameObject.SetActive(false);
		m_NoButton.gameObject.SetActive(true);
		m_NoButton.SetParent(m_ButtonGridTrans, false);
		// The first label goes to No and the second to Yes, so callers pass labels in (no, yes)
		// order.
		m_NoButton.GetComponent<MenuButtonContents>().buttonText = buttonTexsts[0];

		m_YesButton.gameObject.SetActive(true);
		m_YesButton.SetParent(m_ButtonGridTrans, false);
		m_YesButton.GetComponent<MenuButtonContents>().buttonText = buttonTexsts[1];

		Vector2 parentSize = this.m_ButtonGrid.cellSize;
		parentSize.Set(
			m_YesButton.sizeDelta.x,
			m_YesButton.sizeDelta.y);

		buttonGroup.ResetChildReference();
	}

	public void Open(string title, string text, Action<int> onClick, params string[] buttonTexsts)
	{
		isAlertPop = true;
		// The scroll sound stays muted while opening and is switched on in OpenEnd.
		m_ScrollSe.ActiveSe = false;
		OpenCommon(title, text, onClick);

		// Any count other than two, including zero or one, goes through SetupButtons; with zero
		// labels its loop adds nothing.
		if (buttonTexsts.Length == TWO_BUTTON)
		{
			TwoButtonSet(buttonTexsts);
		}
		else
		{
			m_YesButton.gameObject.SetActive(false);
			m_NoButton.gameObject.SetActive(false);
			SetupButtons(buttonTexsts);
		}
	}

	public override void OpenEnd()
	{
		base.OpenEnd();

		m_ScrollSe.ActiveSe = true;
	}
}
