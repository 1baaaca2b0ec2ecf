/*
 * Detects a flick on this UI graphic and raises one of four events by its main direction. When a
 * drag begins, a coroutine samples the pointer every frame so that m_PrevPos trails it by one
 * frame. When the drag ends, that coroutine stops, and the move from m_PrevPos to the current
 * pointer chooses up, down, left or right if it is long enough. The result therefore depends on
 * the last frame's motion, not on where the drag began.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 上下左右フリックを判定するトリガー
/// </summary>
[RequireComponent(typeof(Graphic))]
public class UIFlipTrigger : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	[Header("--往上滑動時的事件")]
	[SerializeField]
	UnityEvent m_OnFlipUp = null;
	
	public UnityEvent onFlipUp { get { return m_OnFlipUp; } }

	[Header("--往下滑動時的事件")]
	[SerializeField]
	UnityEvent m_OnFlipDown = null;
	
	public UnityEvent onFlipDown { get { return m_OnFlipDown; } }

	[Header("--往左滑動時的事件")]
	[SerializeField]
	UnityEvent m_OnFlipLeft = null;
	
	public UnityEvent onFlipLeft { get { return m_OnFlipLeft; } }

	[Header("--往右滑動時的事件")]
	[SerializeField]
	UnityEvent m_OnFlipRight = null;
	
	public UnityEvent onFlipRight { get { return m_OnFlipRight; } }

	Vector2 m_PrevPos = Vector2.zero;

	Coroutine m_TrackCoroutine;

	void Start()
	{
	}

	IEnumerator TrackPositionCoroutine()
	{
		Vector2 pos = Vector2.zero;

		m_PrevPos = Input.mousePosition;

		while (true)
		{
			pos = Input.mousePosition;

			yield return null;

			// pos was read before the yield, so after the yield m_PrevPos holds last frame's
			// pointer while Input.mousePosition holds this frame's.
			m_PrevPos = pos;
		}
	}

	/// <summary>
	/// ドラッグ開始時
	/// </summary>
	/// <param name="eventData"></param>
	public void OnBeginDrag(PointerEventData eventData)
	{
		if (m_TrackCoroutine != null) StopCoroutine(m_TrackCoroutine);
		
		m_TrackCoroutine = StartCoroutine(TrackPositionCoroutine());
	}

	/// <summary>
	/// ドラッグ中
	/// </summary>
	/// <param name="eventData"></param>
	public void OnDrag(PointerEventData eventData) {}

	/// <summary>
	/// ドラッグ終了時
	/// </summary>
	/// <param name="eventData"></param>
	public void OnEndDrag(PointerEventData eventData)
	{
		StopCoroutine(m_TrackCoroutine);
		
		// 一定の距離以上離れていたら判定処理へ移行しよう
		float prevPosDistance = Vector2.Distance(m_PrevPos, Input.mousePosition);
		float maxScreenPixl = Mathf.Max(Screen.width, Screen.height);
		// Example: on a 1920 by 1080 screen the threshold is 19.2 pixels moved in the last frame.
		// A move with equal x and y size takes the horizontal branch.
		float thathold = maxScreenPixl * 0.01f;     // 最大のスクリーンピクセルの1%移動量をしきい値とする

		// しきい値以上の移動量があったら移動量判定へ
		if (prevPosDistance >= thathold)
		{
			// 今のポジション - 前のポジション = 方角
			Vector2 direction = Input.mousePosition - (Vector3)m_PrevPos;

			// 上下左右のうち、より近いほうへ分岐しよう
			if (Mathf.Abs(direction.y) > Mathf.Abs(direction.x))
			{
				// 垂直に移動
				if (direction.y > 0) onFlipUp.Invoke();
				else onFlipDown.Invoke();
			}
			else
			{
				// 水平移動
				if (direction.x < 0) onFlipLeft.Invoke();
				else onFlipRight.Invoke();
			}
		}
	}
}
