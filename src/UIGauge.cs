/*
 * Sizes a child RectTransform as a fill bar inside this rect. Setting direction anchors and pivots
 * the child at the edge the bar grows from, then zeroes its position, so later resizes keep that
 * edge fixed. Setting amount clamps it to 0..1 and scales only the child's width or height. Set
 * direction before amount, because the amount setter reads the stored direction to pick the axis.
 */
using UnityEngine;

/// <summary>
/// 単純なゲージ
/// </summary>
[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class UIGauge : MonoBehaviour
{
	///------------------------------------------------------------------------------------------------
	/// <summary>
	/// 進行方向
	/// </summary>
	public enum eDirection
	{
		LeftToRight,        //左から右
		RightToLeft,        //右から左
		TopToBottom,        //上から下
		BottomToTop,        //下から上
	}

	RectTransform m_RectTransform;

	public RectTransform rectTransform
	{
		get {
			return m_RectTransform ?? (m_RectTransform = GetComponent<RectTransform>());
		}
	}

	[Header("--進度條專用物件")]
	[SerializeField]
	RectTransform m_GaugeObj = null;

	public RectTransform gaugeObject { get { return m_GaugeObj; } }

	[Header("--進度條的增加方向")]
	[SerializeField]
	eDirection m_Direction = eDirection.LeftToRight;

	public eDirection direction
	{
		get { return m_Direction; }
		set
		{
			m_Direction = value;

			// With no gauge object assigned, only the stored value changes.
			if (gaugeObject == null) return;
			
			switch (m_Direction)
			{
				case eDirection.LeftToRight:
					gaugeObject.anchorMax = new Vector2(0f, 0.5f);
					gaugeObject.anchorMin = new Vector2(0f, 0.5f);
					gaugeObject.pivot     = new Vector2(0f, 0.5f);
					break;

				case eDirection.RightToLeft:
					gaugeObject.anchorMax = new Vector2(1f, 0.5f);
					gaugeObject.anchorMin = new Vector2(1f, 0.5f);
					gaugeObject.pivot     = new Vector2(1f, 0.5f);
					break;

				case eDirection.TopToBottom:
					gaugeObject.anchorMax = new Vector2(0.5f, 1f);
					gaugeObject.anchorMin = new Vector2(0.5f, 1f);
					gaugeObject.pivot     = new Vector2(0.5f, 1f);
					break;

				case eDirection.BottomToTop:
					gaugeObject.anchorMax = new Vector2(0.5f, 0f);
					gaugeObject.anchorMin = new Vector2(0.5f, 0f);
					gaugeObject.pivot     = new Vector2(0.5f, 0f);
					break;

				default:break;
			}

			// Anchor and pivot share one point, so a zero position puts the bar flush against its
			// starting edge.
			gaugeObject.anchoredPosition = Vector2.zero;
		}
	}

	[Header("--進度條計量")]
	[SerializeField, Range(0f, 1f)]
	float m_Amount;

	public float amount
	{
		get { return m_Amount; }
		set
		{
			m_Amount = Mathf.Clamp01(value);

			if (gaugeObject == null) return;

			switch (m_Direction)
			{
				case eDirection.LeftToRight:
				case eDirection.RightToLeft:
					// Example: with this rect's sizeDelta at 200 by 40 and amount 0.25, the bar
					// becomes 50 by 40.
					gaugeObject.sizeDelta = new Vector2(m_Amount * rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);
					break;

				case eDirection.TopToBottom:
				case eDirection.BottomToTop:
					gaugeObject.sizeDelta = new Vector2(rectTransform.sizeDelta.x, m_Amount * rectTransform.sizeDelta.y);
					break;

				default:break;
			}
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void OnReset()
	{
		amount    = 1f;
		direction = eDirection.LeftToRight;
	}
}
