/*
 * Shows one grid cell per page by moving the grid's anchoredPosition in steps of cellSize.x plus
 * spacing.x, counting only active children as pages. SetPage jumps to a page and MovePage eases to
 * it through a coroutine. ShiftPage loops: at either end it moves one child to the other end and
 * offsets the position so nothing visibly jumps, records the offset in m_PageGap, animates, then
 * ResetSibling restores the child order. Update can call ShiftPage(1) on a timer, and the two
 * events report page changes and animation progress.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

// GridLayoutGroupComponent必須
[RequireComponent(typeof(GridLayoutGroup))]
public class PagingGrid : MonoBehaviour
{

	// GridLayoutGroup
	public GridLayoutGroup grid { get; private set; }
	// RectTransform
	public RectTransform rectTransform { get; private set; }
	// 1ページの幅
	public float pageWidth { get; private set; }
	// 現在ページインデックス
	public int pageIndex  { get; private set; }
	// 現在ページ総数
	public int pageLength {
		// Inactive children are not counted as pages.
		get{
			int activePage = 0;
			for(int i = 0; i < grid.transform.childCount; i++){
				if (grid.transform.GetChild(i).gameObject.activeInHierarchy){
					activePage++;
				}
			}
			return activePage;
		}
	}
	// 置中を実行中
	public bool isShifting{
		get {
			// ShiftPage ignores calls while this is true.
			return m_CenteringCoroutine != null;
		}
	}

	// ページＩＤｘが更新されたら呼び出す
	public event Action onUpdatePageEvent;
	// ページを動かしているタイミングで呼び出す
	public event Action<float> inUpdatePageEvent;

	[Header("--置中所需時間")]
	public float m_CenteringTime;

	[Header("--是否自動捲動")]
	public bool m_AutoScroll;

	[Header("--自動捲動速度")]
	public float m_AutoScrollPace;
	
	// 置中動画用
	private Coroutine m_CenteringCoroutine;

	// pageIndexとgrid.GetSiblingIndex()とのズレ
	private int m_PageGap;

	// オート再生のためのカウント
	private float m_AutoCount;

	//	コンポーネント追加時の初期化
	void Reset () {
		// 置中所需時間(基本0.2f)
		m_CenteringTime = 0.2f;
		// 自動捲動
		m_AutoScroll = false;
		// 自動捲動速度
		m_AutoScrollPace = 4.0f;
	}

	//	インスタンス作成時
	void Awake () {

		grid = GetComponent<GridLayoutGroup>();

		rectTransform = GetComponent<RectTransform>();

		// (cell.x + space.x)
		pageWidth = grid.cellSize.x + grid.spacing.x;

		// Needs grid and rectTransform assigned just above, since pageLength and GetPagePos read
		// them.
		SetPage(0);

		m_AutoCount = m_AutoScrollPace;

	}

	void Start(){

	}

	void Update(){
		
		if(!m_AutoScroll){
			return;
		}
		
		m_AutoCount -= Time.deltaTime;

		if(m_AutoCount <= 0.0f){
			// Adding the pace instead of resetting keeps the overshoot. With pace 4 and the count
			// at -0.1, the next shift comes after 3.9 seconds.
			m_AutoCount += m_AutoScrollPace;

			ShiftPage(1);
		}
	}

	Vector2 GetPagePos(int _pageIndex){
		// Maps a page to its current child slot. With 3 pages, gap 1 and page 0: Repeat(-1, 3) =
		// 2, so x = -2 * pageWidth.
		int siblingIndex = (int)Mathf.Repeat(_pageIndex - m_PageGap, pageLength);
		float posX = -(siblingIndex * pageWidth);
		return new Vector2(posX, rectTransform.anchoredPosition.y);
	}

	/// <summary>
	/// Undoes each wrap step one child at a time, shifting x by one page per move, and leaves
	/// m_PageGap at 0. The position is then recomputed for the unshifted order.
	/// </summary>
	void ResetSibling(){
		Vector2 pos = rectTransform.anchoredPosition;
		while (m_PageGap != 0){
			int dir = (int)Mathf.Sign(m_PageGap);
			if(dir > 0){
				rectTransform.GetChild(pageLength - 1).SetAsFirstSibling();
				pos.x -= pageWidth;
			} else {
				rectTransform.GetChild(0).SetSiblingIndex(pageLength - 1);
				pos.x += pageWidth;
			}
			m_PageGap -= dir;
		}
		LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
		rectTransform.anchoredPosition = GetPagePos(pageIndex);
	}

	YieldInstruction MovePageMotion (int _pageIndex) {

		// A running ease is stopped so two coroutines never write the position at once.
		if(m_CenteringCoroutine != null){
			StopCoroutine(m_CenteringCoroutine);
		}
		Vector2 fromPos = rectTransform.anchoredPosition;
		Vector2 toPos = GetPagePos(_pageIndex);
		// The ease receives the progress value r, which drives the lerp and inUpdatePageEvent; the
		// finish action clears the handle that isShifting reads.
		m_CenteringCoroutine = StartCoroutine(Easing.RateTimeEasing(m_CenteringTime, Easing.Type.OutQuad, (r) => {
			rectTransform.anchoredPosition = Vector2.Lerp(fromPos, toPos, r);
			if(inUpdatePageEvent != null){
				inUpdatePageEvent(r);
			}
		}, () => {
			m_CenteringCoroutine = null;
		}));
		return m_CenteringCoroutine;
	}
	IEnumerator ShiftCoroutine(int _direction, Action onFinish = null){
		
		// Only the sign is used, so each shift moves exactly one page.
		int shift = (int)Mathf.Sign(_direction);
		
		int _pageLength = pageLength;
		int contentIndex = GetSiblingIndex() + shift;
		Vector2 pos = rectTransform.anchoredPosition;
		
		if(contentIndex < 0){
			rectTransform.GetChild(_pageLength - 1).SetAsFirstSibling();
			pos.x -= pageWidth;
		}
		else if(contentIndex >= _pageLength){
			rectTransform.GetChild(0).SetSiblingIndex(_pageLength - 1);
			pos.x += pageWidth;
		}
		
		LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
		rectTransform.anchoredPosition = pos;
		
		if(contentIndex < 0 || contentIndex >= _pageLength){
			m_PageGap = (int)Mathf.Repeat(m_PageGap + shift, _pageLength);
		}
		
		int _index = (int)Mathf.Repeat(pageIndex + shift, _pageLength);
		
		yield return MovePage(_index);
		
		// Runs after the ease completes, returning children to their original order.
		ResetSibling();
		
		if(onFinish != null){
			onFinish();
		}
		
	}

	// ページを直接変える
	public void SetPage(int _pageIndex){
		// Unlike ShiftPage, out-of-range pages are clamped and do not wrap.
		_pageIndex = Mathf.Clamp(_pageIndex, 0, pageLength - 1);
		rectTransform.anchoredPosition = GetPagePos(_pageIndex);
		pageIndex = _pageIndex;
		m_AutoCount = m_AutoScrollPace;
		if(onUpdatePageEvent != null){
			onUpdatePageEvent();
		}
	}

	//ページを置中させて移動する
	public YieldInstruction MovePage(int _pageIndex){
		
		_pageIndex = Mathf.Clamp(_pageIndex, 0, pageLength - 1);
		
		YieldInstruction result = MovePageMotion(_pageIndex);
		
		// The index and the event update before the animation finishes.
		pageIndex = _pageIndex;
		m_AutoCount = m_AutoScrollPace;
		
		if(onUpdatePageEvent != null){
			onUpdatePageEvent();
		}
		
		return result;
	}


	// ページをループ移動する
	// ※連続で動かすことを防ぐためにIEnuemratorを取っ払った
	public void ShiftPage(int _direction){
		// A zero direction, or a call while a move is animating, is ignored.
		if(_direction == 0 || m_CenteringCoroutine != null){//置中移動中の試しは無視する
			return;
		}
		StartCoroutine(ShiftCoroutine(_direction));
	}
	public void ShiftPage(int _direction, Action onFinish){
		if(_direction == 0 || m_CenteringCoroutine != null){//置中移動中の試しは無視する
			return;
		}
		StartCoroutine(ShiftCoroutine(_direction, onFinish));
	}
	

	public int GetSiblingIndex(){

		// Same page-to-slot formula as GetPagePos.
		return (int)Mathf.Repeat(pageIndex - m_PageGap, pageLength);
	}


	public void ResetAutCount(){
		// Restarts the auto-scroll countdown from the full pace.
		m_AutoCount = m_AutoScrollPace;
	}	
}
