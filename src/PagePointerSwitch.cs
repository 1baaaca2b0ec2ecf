/*
 * Shows one page indicator per page of a PagingGrid and gives the current page's image the ON
 * sprite. It subscribes to page updates in Start and, on each update, swaps the sprites of the
 * previous and current pointers.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class PagePointerSwitch : MonoBehaviour
{
	[Header("--PagingGrid元件")]
	public PagingGrid m_PagingGrid;

	[Header("--ON的時候的Sprite")]
	public Sprite m_ONSprite;

	[Header("--OFF的時候的Sprite")]
	public Sprite m_OFFSprite;

	private int m_PrevIndex;
	private bool m_Init = false;
	private Image[]  m_Pointers;

	public PagingGrid pagingGrid { get { return m_PagingGrid; } }

	private void Start()
	{
		pagingGrid.onUpdatePageEvent += OnUpdatePage;
		if (!m_Init)
		{
			Init();
		}
	}

	private void OnDestroy()
	{
		pagingGrid.onUpdatePageEvent -= OnUpdatePage;
	}

	void OnUpdatePage()
	{
		if (m_Pointers.Length == 0)
			return;

		m_Pointers[m_PrevIndex].sprite = m_OFFSprite;
		m_Pointers[pagingGrid.pageIndex].sprite = m_ONSprite;
		m_PrevIndex = pagingGrid.pageIndex;
	}

	public void Init()
	{
		m_PrevIndex = pagingGrid.pageIndex;
		if (m_PrevIndex == -1)
			m_PrevIndex = 0;

		var pageLen = pagingGrid.pageLength;
		var images = GetComponentsInChildren<Image>(true);
		// Indicators are matched to the page count: with 3 child Images and 5 pages, two new
		// images are made; with 6 images and 4 pages, the last two are hidden. A pageIndex of -1
		// leaves every pointer OFF.
		m_Pointers = new Image[Mathf.Max(images.Length, pageLen)];
		for (int i = 0; i < m_Pointers.Length; i++)
		{
			Image img = null;
			if (i >= images.Length)
			{
				img = new GameObject().AddComponent<Image>();
				img.transform.SetParent(this.transform, false);
				img.transform.localScale = Vector3.one;
			}
			else
			{
				img = images[i];
			}
			img.sprite = i == pagingGrid.pageIndex ? m_ONSprite : m_OFFSprite;
			img.gameObject.SetActive(i < pageLen);
			m_Pointers[i] = img;
		}
		m_Init = true;
	}
}
