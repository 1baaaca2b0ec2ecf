/*
 * On each left click while game time runs, moves the next child EffectGroup to the click point,
 * converted through the parent camera with z fixed at 1, and plays it.
 */
using UnityEngine;

public class TapAction : MonoBehaviour
{
	private EffectGroup[] m_tapFx;

	private int m_index;

	private Camera m_uiCamera;

	private void Start()
	{
		m_uiCamera = transform.parent.GetComponent<Camera>();
		m_tapFx    = GetComponentsInChildren<EffectGroup>();
	}

	private void Update()
	{
		if (TimeManager.timeScale <= 0.0f) return;

		if (Input.GetMouseButtonDown(0))
		{
			Vector3 clickPos = Input.mousePosition;
			Vector3 worldPos = m_uiCamera.ScreenToWorldPoint(clickPos);
			worldPos.z = 1.0f;

			m_tapFx[m_index].gameObject.transform.position = worldPos;
			m_tapFx[m_index].Play(false);

			// Wraps to 0 after the last effect, so the longest-idle effect is reused next.
			if ((++m_index) > m_tapFx.Length - 1) m_index = 0;
		}
	}
}
