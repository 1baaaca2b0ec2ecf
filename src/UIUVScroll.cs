/*
 * Scrolls a RawImage's texture by shifting its UV rect by m_ScroolSpeed each frame and wrapping x
 * and y into 0..1. The step is applied per frame, not per second.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UV値を擬似的に動かすことで捲る演出
/// </summary>
[RequireComponent(typeof(RawImage))]
public class UIUVScroll : MonoBehaviour
{
	public RawImage rawImage { get; private set; }

	[Header("--1格的捲動量")]
	[SerializeField]
	Vector2 m_ScroolSpeed;

	void Start()
	{
		rawImage = GetComponent<RawImage>();
	}

	void Update()
	{
		if (!enabled) return;
		
		rawImage.uvRect = new Rect(
			Mathf.Repeat(rawImage.uvRect.x + m_ScroolSpeed.x, 1f),   //　横方向にずらす
			Mathf.Repeat(rawImage.uvRect.y + m_ScroolSpeed.y, 1f),   //　縦方向にずらす
			rawImage.uvRect.width,
			rawImage.uvRect.height
		);
	}
}
