/*
 * Base for popups. Init hides the window and hooks the button group. Open pushes a back-key
 * action, locks back-key handling and runs the open coroutine, which scales the root vertically
 * from 0 to 1 over 0.3 seconds. Close pops that action and runs the reverse animation, then either
 * destroys the object or, through NotDestroyClose, hides and collapses it. Clicks are ignored
 * while animating, and non-alert popups also set the global touch guard during animations and
 * ignore clicks while it is on.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class PopupBase : MonoBehaviour
{
	private const float WINDOW_MOTION_TIME = 0.3f;

	[HeaderAttribute("--父物件")]
	[SerializeField]
	private RectTransform m_Root;

	[HeaderAttribute("--canvas群組")]
	[SerializeField]
	private CanvasGroup m_CanvasGroup;

	[HeaderAttribute("--按鈕輸入管理")]
	[SerializeField]
	private MenuButtonGroup m_ButtonGroup;

	[HeaderAttribute("--標頭文字")]
	[SerializeField]
	private Text m_Title;

	[HeaderAttribute("--tap guard")]
	[SerializeField]
	private GameObject m_TapGuard;

	[HeaderAttribute("--觸控螢幕物件")]
	public GameObject m_TouchScreenObject;

	protected bool isPlayClose;
	protected bool isAlertPop;

	protected GameObject tapGuard
	{
		get { return m_TapGuard; }
	}

	protected MenuButtonGroup buttonGroup
	{
		get { return m_ButtonGroup; }
	}

	public bool isShowing { get; protected set; }

	/// <summary>
	/// True only while the open or close animation is running.
	/// </summary>
	protected bool isAnimationing { get; private set; }

	public Vector2 windowSize
	{
		get { return m_Root.sizeDelta; }
		protected set { m_Root.sizeDelta = value; }
	}

	public event Action<PopupBase> onStartCloseEvent;

	public event Action<PopupBase> onEndCloseEvent;

	/// <summary>
	/// Alert popups skip the touch-guard check, so they still accept clicks while the guard is set.
	/// </summary>
	private void OnClickButtonOrigin(int num)
	{
		if (isAlertPop == true)
		{
			if (isAnimationing == false)
			{
				OnClickButton(num);
			}
		}
		else
		{
			if (isAnimationing == false && ScreenManager.touchGuardEnable == false)
			{
				OnClickButton(num);
			}
		}
	}

	virtual protected void OnDestroy()
	{
		(onEndCloseEvent ?? ((PopupBase _) => { }))(this);
	}

	virtual protected IEnumerator OpenCoroutine()
	{
		Show();
		if (isAlertPop == false)
		{
			ScreenManager.touchGuardEnable = true;
		}

		isAnimationing = true;
		yield return StartCoroutine(Easing.RateTimeEasing(WINDOW_MOTION_TIME, Easing.Type.OutQuad,
				(r) =>
				{
					// Width stays at 1 while height follows the eased rate from 0 to 1.
					m_Root.localScale = new Vector3(1f, r, m_Root.localScale.z);
				}));

		if (isAlertPop == false)
		{
			ScreenManager.touchGuardEnable = false;
		}

		isAnimationing = false;
		OpenEnd();
	}

	virtual protected IEnumerator CloseCoroutine(bool isDestroy = true)
	{

		isPlayClose = true;
		if (isAlertPop == false)
		{
			ScreenManager.touchGuardEnable = true;
		}

		isAnimationing = true;
		yield return StartCoroutine(Easing.RateTimeEasing(WINDOW_MOTION_TIME, Easing.Type.InQuad,
				(r) =>
				{
					m_Root.localScale = new Vector3(1f, (1f - r) * 1f, m_Root.localScale.z);
				}));

		if (isAlertPop == false)
		{
			ScreenManager.touchGuardEnable = false;
		}

		Hide();

		// Releases the lock that Close set before popping the back-key action.
		InputManager.BackKeyEventLock(false);
		(onStartCloseEvent ?? (_ => { }))(this);
		isAnimationing = false;
		isPlayClose = false;
		if (isDestroy == true)
		{
			GameObject.Destroy(gameObject);
		}
		else
		{
			if (m_TapGuard != null)
			{
				m_TapGuard.SetActive(false);
			}
			// Leaves the root at zero height so the next open animates from collapsed.
			m_Root.localScale = new Vector3(1f, 0f, 1f);
			(onEndCloseEvent ?? ((PopupBase _) => { }))(this);
		}
	}

	virtual protected void OnClickButton(int num)
	{
	}

	protected void ExtendToText(Text text)
	{
		// With a 600x300 window and a 500x100 text rect, range is 1100x400; a preferred height of
		// 450 adds 50, making the window 600x350, and a negative difference adds nothing.
		var range = windowSize + text.rectTransform.sizeDelta;

		float add = Mathf.Clamp(text.preferredHeight - range.y, 0f, float.MaxValue);

		SetWindowSize(new Vector2(windowSize.x, windowSize.y + add));

		//水平方向が収まりきらないときに左寄せにする

		text.alignment = (text.preferredWidth > range.x) ? TextAnchor.MiddleLeft : TextAnchor.MiddleCenter;
	}

	virtual public void Init()
	{
		isAlertPop = false;

		Hide();

		if (m_ButtonGroup != null)
		{
			m_ButtonGroup.onClickEvent += OnClickButtonOrigin;
		}
	}

	public void Show()
	{
		m_CanvasGroup.alpha = 1;
		isShowing = true;
	}

	public void Hide()
	{
		m_CanvasGroup.alpha = 0;
		isShowing = false;
	}

	public void Open(string title, Action back)
	{
		InputManager.BackKeyEventPush(back);
		// Stays locked until OpenEnd runs after the animation.
		InputManager.BackKeyEventLock(true);
		
		SoundManager.PlaySE(5);

		if (m_Title != null)
		{
			m_Title.text = title;
		}

		StartCoroutine(OpenCoroutine());
	}

	virtual public void OpenEnd()
	{
		InputManager.BackKeyEventLock(false);
	}

	public void Close()
	{
		// Ignores repeat calls while a close animation is already running.
		if (isPlayClose)
		{
			return;
		}

		InputManager.BackKeyEventLock(true);
		InputManager.BackKeyEventPop();
		
		SoundManager.PlaySE(6);

		StartCoroutine(CloseCoroutine());
	}

	public void NotDestroyClose()
	{
		if (isPlayClose)
		{
			return;
		}

		InputManager.BackKeyEventLock(true);
		InputManager.BackKeyEventPop();

		SoundManager.PlaySE(6);

		StartCoroutine(CloseCoroutine(false));
	}

	virtual public CustomYieldInstruction WaitClose()
	{
		return new WaitWhile(() => isShowing);
	}

	protected RectTransform GetRootObj()
	{
		return m_Root;
	}

	protected float GetWINDOW_MOTION_TIME()
	{
		return WINDOW_MOTION_TIME;

	}

	public void SetWindowSize(Vector2 vecSizeDelta)
	{
		this.windowSize = vecSizeDelta;
	}

	public void OnForcedClose()
	{
		if(isPlayClose)
		{
			return;
		}

		InputManager.BackKeyEventLock(true);
		InputManager.BackKeyEventPop();

		// Clearing both events means no close handlers run, including the one fired from
		// OnDestroy.
		onStartCloseEvent = null;
		onEndCloseEvent = null;

		StartCoroutine(CloseCoroutine());
	}
}
