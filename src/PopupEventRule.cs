/*
 * Pages through a list of event rule images. Init closes the popup at once on a null list;
 * otherwise InitCoroutine loads one sprite per name in list order, keeping each load key so
 * OnDestroy can unload it. It then shows page 0 and opens the popup. Flicks are read in Update
 * only after OpenEnd has worked out the flick area's screen rectangle and set m_IsFlickOK.
 * ShiftPage moves the page index within the list bounds, and DispUpdate puts the current sprite
 * into the grid slot and updates the arrows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static TouchInput;

public class PopupEventRule : PopupBase
{
	[SerializeField] private Image m_Image;
	[SerializeField] private RectTransform m_FlickPossibleRangeTrans;
	[SerializeField] private GameObject m_LeftArrow;
	[SerializeField] private GameObject m_RightArrow;

	[SerializeField] private PagingGrid m_PagingGrid;

	/// <summary>
	/// Stays false until OpenEnd runs, so flicks during the opening animation are ignored.
	/// </summary>
	private bool m_IsFlickOK = false;
	private Vector3 bottomLeftScreenPos;
	private Vector3 topRightScreenPos;

	/// <summary> 表示データのList </summary>
	private List<string> m_DataList          = null;
	/// <summary> Spriteのデータリスト </summary>
	private List<Sprite> m_SpriteList        = null;
	/// <summary> ロード時に得たKeyを保持しておく </summary>
	private List<ulong> m_uKeyList           = null;
	/// <summary> データリスト内で現在表示しているページ </summary>
	private int m_NowPageIndex               = 0;
	/// <summary> 画像非同期表示用 </summary>
	private ItemObjectList<Image> m_TipsItems = null;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Releases the rule images loaded by InitCoroutine.
		for( int i = 0; m_uKeyList != null && i < m_uKeyList.Count; i++ )
		{
			ResourceLoad.Unload( m_uKeyList[i] );
		}
	}

	public void Init(List<string> _dataList)
	{
		if(_dataList == null)
		{
			this.Close();
			return;
		}
		m_DataList = _dataList;
		StartCoroutine(this.InitCoroutine());
	}

	private IEnumerator InitCoroutine()
	{
		m_SpriteList = new List<Sprite>();
		m_uKeyList = new List<ulong>();
		// Builds two Image copies of m_Image under the paging grid; DispUpdate picks between them
		// by the grid's pageIndex, not by the data index.
		m_TipsItems = new ItemObjectList<Image>( m_Image, 2, m_PagingGrid.transform);

		m_PagingGrid.SetPage( 0 );

		// Each load is awaited before the next one starts, so m_SpriteList and m_uKeyList end up
		// in the same order as m_DataList.
		for( int i = 0; i < m_DataList.Count; i++ )
		{
			yield return this.StartCoroutine(ResourceLoad.LoadEventRuleTexture(m_DataList[i], 
			(ulong ukey, ResourceObj obj, Sprite sp) =>
			{
				m_SpriteList.Add( sp );
				m_uKeyList.Add( ukey );
			} ) );
		}

		m_NowPageIndex = 0;
		// DispUpdate reads m_SpriteList[0] here, so the list passed to Init needs at least one
		// entry that loaded.
		DispUpdate();

		this.Open(string.Empty, this.Close);
	}

	private void DispUpdate()
	{
		// The image slot comes from the grid's own page counter, while the sprite comes from the
		// data index; the two are moved together by ShiftPage.
		m_TipsItems[ m_PagingGrid.pageIndex ].sprite = m_SpriteList[m_NowPageIndex];
		m_TipsItems[ m_PagingGrid.pageIndex ].enabled = true;

		m_LeftArrow.SetActive( m_NowPageIndex > 0 );
		// For example, with 3 pages: index 0 shows only the right arrow, index 1 shows both, and
		// index 2 shows only the left arrow.
		m_RightArrow.SetActive( m_NowPageIndex < m_DataList.Count - 1 );
	}

	private void Update()
	{
		if( IsEnableFlick() == true )
		{
			eFlickDir flickDir = InputManager.GetFlickDir(0);

			switch( flickDir )
			{
			// A flick to the left advances to the next image, and a flick to the right goes back.
			case eFlickDir.Left:
				ShiftPage(1);
				break;
			case eFlickDir.Right:
				ShiftPage(-1);
				break;
			default:
				break;
			}
		}
	}

	public override void OpenEnd()
	{
		base.OpenEnd();
		if(m_FlickPossibleRangeTrans != null)
		{
			// The area's corners are its localPosition plus or minus half its sizeDelta, in the
			// parent's space. For example, a position of (0,100) with a size of (800,400) gives
			// (-400,-100) and (400,300). These points are then converted to world space and on to
			// screen coordinates with the main camera.
			Vector3 bottomLeftLocalPos = new Vector3(m_FlickPossibleRangeTrans.localPosition.x - m_FlickPossibleRangeTrans.sizeDelta.x / 2,
				m_FlickPossibleRangeTrans.localPosition.y - m_FlickPossibleRangeTrans.sizeDelta.y / 2,
				0);
			Vector3 topRightLocalPos = new Vector3(m_FlickPossibleRangeTrans.localPosition.x + m_FlickPossibleRangeTrans.sizeDelta.x / 2,
				m_FlickPossibleRangeTrans.localPosition.y + m_FlickPossibleRangeTrans.sizeDelta.y / 2,
				0);

			bottomLeftScreenPos = CommonObjectSingleton.Instance.m_MainCamera.WorldToScreenPoint(m_FlickPossibleRangeTrans.parent.TransformPoint(bottomLeftLocalPos));
			topRightScreenPos = CommonObjectSingleton.Instance.m_MainCamera.WorldToScreenPoint(m_FlickPossibleRangeTrans.parent.TransformPoint(topRightLocalPos));
		}

		m_IsFlickOK = true;
	}

	private bool IsEnableFlick()
	{
		// Always true, so each comparison against it equals the plain bool.
		bool IS_FLICK_OK = true;

		if( SingletonMonoBehaviour<InputManager>.isInstance == true )
		{
			if(m_FlickPossibleRangeTrans != null)
			{
				// A flick counts only if it falls inside the stored screen rectangle, neither
				// touch guard is on, at most one popup is showing, and OpenEnd has already run.
				return InputManager.CheckFlickRange(0, this.bottomLeftScreenPos, this.topRightScreenPos) == 
						IS_FLICK_OK && !ScreenManager.touchGuardEnable && !ScreenManager.tutorialTouchGuardEnable && PopupManager.showingCount <= 1 && m_IsFlickOK == IS_FLICK_OK;
			}
			else
			{
				return InputManager.IsFlick(0) == IS_FLICK_OK && !ScreenManager.touchGuardEnable && !ScreenManager.tutorialTouchGuardEnable && PopupManager.showingCount <= 1 && m_IsFlickOK == IS_FLICK_OK;
			}
		}

		// When no InputManager instance exists, flicks are never processed.
		return false;
	}

	/// <summary>
	/// 画像切り替え
	/// </summary>
	public void ShiftPage( int shift )
	{
		int nextPageIndex = m_NowPageIndex + shift;

		// Requests that leave the list are dropped without a sound; for example, index 0 with a
		// shift of -1 gives -1 and returns here.
		if(nextPageIndex < 0 || nextPageIndex >= m_DataList.Count)
		{
			return;
		}

		// Input is ignored while the grid is still animating, which keeps m_NowPageIndex and the
		// grid's page in step.
		if(m_PagingGrid.isShifting)
		{
			return;
		}

		SoundManager.PlaySE( 4u );

		m_NowPageIndex = nextPageIndex;
		m_PagingGrid.ShiftPage( shift );
		// This runs after the grid shift, so it writes the sprite into the slot given by the
		// grid's updated pageIndex.
		DispUpdate();
	}
}
