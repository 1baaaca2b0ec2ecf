/*
 * Pulses a CanvasGroup's alpha between 0 and 1 on a two-second cycle, eased by a cubic-out curve
 * and driven by battle time.
 */
using UnityEngine;

/// <summary>
/// Canvas Group のアルファを点滅させる
/// </summary>
public class CanvasBlink : MonoBehaviour
{
	[SerializeField] private CanvasGroup m_CanvasGroup;

	private float m_AlphaValue;

	private float m_Time;

	void Start()
	{
		m_AlphaValue = 0;
		m_Time = 1;
	}

	void Update()
	{
		m_Time += BattleManager.masterDeltaTime;
		float values = Mathf.PingPong(m_Time, 1);
		m_AlphaValue = UtilBattle.Ease_Cubic_Out(values, 0, 1, 1);

		m_CanvasGroup.alpha = m_AlphaValue;

		// 10000 is a multiple of the two-second period, so the wrap keeps the blink's phase.
		if (m_Time >= 10000.0f) m_Time -= 10000.0f;
	}
}
