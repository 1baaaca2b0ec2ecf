/*
 * Moves a set of objects around a ring of fixed slot transforms. The amount setter places each
 * object between two neighbouring slots by the fractional part. Roll eases amount one slot at a
 * time through Easing.RateTimeEasing, while rollNum counts the steps in the opposite sense.
 * inUpdatePosition fires on each placement, and onUpdatePosition fires when a roll ends or is cut
 * short, or when the count is set directly.
 */
using UnityEngine;

/// <summary>
/// UIのポジションをぐるぐると回転させるクラス
/// （UIScrollView的なもの）
/// </summary>
public class UIPositionRoll : MonoBehaviour
{
	[Header("--位置物件")]
	[SerializeField]
	RectTransform[] m_PositionObjects = null;

	[Header("--可移動物件")]
	[SerializeField]
	RectTransform[] m_MoveObjects = null;

	[Header("--移動時間")]
	[SerializeField]
	public float m_RollTime = 0;

	[Header("--移動motion")]
	[SerializeField]
	public Easing.Type m_Easing;

	Coroutine m_RollCoroutine;

	public event System.Action onUpdatePosition;
	public event System.Action inUpdatePosition;

	void Reset()
	{
		m_RollTime = 0.5f;
		m_Easing   = Easing.Type.Linear;
	}

	void Start()
	{
	}

	// ポジションオブジェクトの数を返す
	public int length { get { return m_PositionObjects.Length; } }

	float m_Amount;
	
	// 回転量 整数値がPositionObjectの添え字に該当
	public float amount
	{
		get { return m_Amount; }
		private set
		{
			// Example with 4 slots and value 5.25: amount becomes 1.25 and ratio 0.25, so object 0
			// moves a quarter of the way from slot 1 toward slot 2. m_MoveObjects needs at least
			// as many entries as there are slots.
			m_Amount = Mathf.Repeat(value, length);

			float ratio = m_Amount % 1f;
			for (int i = 0; i < length; i++)
			{
				int aIndex = ((int)m_Amount + i) % length;
				int bIndex = (aIndex + 1) % length;

				m_MoveObjects[i].anchoredPosition = Vector2.Lerp(m_PositionObjects[aIndex].anchoredPosition, m_PositionObjects[bIndex].anchoredPosition, ratio);
				m_MoveObjects[i].sizeDelta        = Vector2.Lerp(m_PositionObjects[aIndex].sizeDelta, m_PositionObjects[bIndex].sizeDelta, ratio);
				m_MoveObjects[i].localScale       = Vector3.Lerp(m_PositionObjects[aIndex].localScale, m_PositionObjects[bIndex].localScale, ratio);

				// Each object takes the draw order of whichever slot it is nearer to.
				int siblingIndex = (ratio < 0.5f) ? m_PositionObjects[aIndex].GetSiblingIndex() : m_PositionObjects[bIndex].GetSiblingIndex();

				m_MoveObjects[i].SetSiblingIndex(siblingIndex);
			}

			if (inUpdatePosition != null) inUpdatePosition();
		}
	}

	// 回転数
	public int rollNum { get; private set; }

	// 今のポジションのインデックス値
	public int index { get { return (int)Mathf.Repeat(rollNum, length); } }

	public RectTransform GetMoveObject(int _index)
	{
		return m_MoveObjects[_index];
	}

	public RectTransform GetMoveObjectFromPoint(int pointIndex)
	{
		return m_MoveObjects[(int)Mathf.Repeat(pointIndex + index, length)];
	}

	public RectTransform GetPositionObject(int _index)
	{
		return m_PositionObjects[_index];
	}

	// 回転数を直接指定する
	public void SetRollNum(int num)
	{
		amount  = num;
		rollNum = num;

		if (onUpdatePosition != null) onUpdatePosition();
	}

	float prevTo = 0;

	// ローリングさせる
	public void Roll(int direction)
	{
		rollNum += direction;

		float from = amount;
		// Amount moves against rollNum: starting from amount 2, Roll(1) targets 1. The setter
		// wraps targets that fall below 0 or past the end.
		float to   = (int)amount - direction;

		if (m_RollCoroutine != null)
		{
			StopCoroutine(m_RollCoroutine);

			if (onUpdatePosition != null) onUpdatePosition();

			// A roll that is still running is cut short, and the new roll starts from its target,
			// so quick repeated calls each add one full step.
			from = prevTo;
			to   = prevTo - direction;
		}
		
		m_RollCoroutine = StartCoroutine
		(
			Easing.RateTimeEasing
			(
				m_RollTime, m_Easing,
				(r) => amount = Mathf.Lerp(from, to, r),
				() =>
				{
					m_RollCoroutine = null;

					if (onUpdatePosition != null) onUpdatePosition();
				}
			)
		);

		prevTo = to;
	}
}
