/*
 * Scrolls an Image's material texture over time. Start sets the tiling from the rect size and
 * texture size, then starts a coroutine that writes an offset every frame. Disabling or destroying
 * the component stops that coroutine and resets the offset to zero, and m_bScroll keeps only one
 * scroll running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIUVTilingScroll : MonoBehaviour
{
	[Header("--捲動量X")]
	[SerializeField] float scrollSpeedX = -0.1f;
	[Header("--捲動量Y")]
	[SerializeField] float scrollSpeedY = -0.1f;

	Material m_Material;
	private Vector2 m_vecOffset;
	private Coroutine m_Coroutine;
	private Vector2 m_Scale;
	private bool m_bScroll;

	private void Start()
	{
		Image l_Image = GetComponent<Image>();
		if (l_Image == null) return;

		m_Material = l_Image.material;
		if (m_Material == null) return;

		m_bScroll = false;

		// タイリングオフセットした分だけ、タイリング数を増やしておくことで誤魔化す
		// UVスクロールなので、タイリング繰り返すとかっこよくないので、この辺誤魔化して下さい
		// UIの場合のみ軸マテリアルを持ち、プレハブに保持されているので、シーン出可能と止めたいタイミングで止めないと
		// 残像が残る

		Texture l_aTexture = m_Material.GetTexture("_MainTex");

		Vector2 l_aSize = this.GetComponent<RectTransform>().sizeDelta;
		// Example: a 512 by 256 rect with a 128 by 128 texture gives tiling (4, 2).
		m_Scale = new Vector2(l_aSize.x / (float)l_aTexture.width, l_aSize.y / (float)l_aTexture.height);

		m_vecOffset = new Vector2();

		StartScroll();
	}

	private void InitializeMaterial()
	{
		m_Material.SetTextureScale("_MainTex", m_Scale);
		m_Material.SetTextureOffset("_MainTex", Vector2.zero);
	}

	private void OnEnable()
	{
		// m_Material is still null before Start, so the first enable does nothing and Start begins
		// the scroll instead.
		StartScroll();
	}

	private void OnDisable()
	{

		StopScroll();
	}

	private void OnDestroy()
	{
		StopScroll();
	}

	private void StartScroll()
	{
		if (m_Material == null || m_bScroll) return;

		m_bScroll = true;
		m_Coroutine = StartCoroutine(Scroll());
	}

	private void StopScroll()
	{
		m_bScroll = false;
		if (m_Material == null) return;

		if (m_Coroutine != null) StopCoroutine(m_Coroutine);
		InitializeMaterial();
	}

	private IEnumerator Scroll()
	{
		InitializeMaterial();

		while (m_bScroll)
		{
			// The offset comes from Time.time, so a restarted scroll jumps to the position for the
			// current time.
			float x = Mathf.Repeat(Time.time * scrollSpeedX, 1f);
			float y = Mathf.Repeat(Time.time * scrollSpeedY, 1f);

			m_vecOffset.Set(x, y);

			m_Material.SetTextureOffset("_MainTex", m_vecOffset);

			yield return null;
		}
	}
}
