/*
 * Shows a long list of equal-size entries in a ScrollRect by recycling a pool of m_MaxDispCount
 * item copies along one axis. Init runs CommonInit to reset state, sizes the content for all
 * m_MaxItemCount entries, then creates and positions the pool. Each frame, Update compares the
 * content offset with m_DiffPreFramePos and moves the head item to the tail, or the tail to the
 * head. It then repositions the moved item and passes its new index to the callback through
 * OnUpdateItem. m_ItemList keeps the pool in screen order, and m_CurrentItemNo holds the index of
 * its head. Update does nothing until Init has set isInit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 長大なデータをスクロールビューで表示するためのコード
/// 流し込む子の大きさは一律で、表示端末に応じて表示子が出力されます。
/// また、座標はデータ出力時にコードが自動で算出してくれます。
/// 一律でサイズを指定することによって効率の高いリソース管理を行うための工夫が施されています。
/// </summary>
public class ItemListCreator : MonoBehaviour {

	/// <summary>
	/// Horizontal places items at growing x; Vertical places them at increasingly negative y.
	/// </summary>
	public enum Direction
	{
		Vertical = 0 ,
		Horizontal = 1
	}

	public Direction m_Direction;

	[SerializeField] protected int m_MaxDispCount = 16;				// 一画面に表示する最大個数(設定+2個で出力)
	[SerializeField] protected RectTransform m_ContentRect = null;	// Scroll ViewのContent
	[SerializeField] protected UnityEngine.UI.ScrollRect m_ScrollRect = null;			// Scroll View

	[SerializeField] protected float m_ThresHold;		// Content Top になるまでの余白
	[SerializeField] protected float m_Padding;			// 子同士の間の余白

	[SerializeField] protected float m_Bottom;

	/// <summary>
	/// The head holds index m_CurrentItemNo, and each following node holds the next index.
	/// </summary>
	protected LinkedList<RectTransform> m_ItemList = new LinkedList<RectTransform>();

	/// <summary>
	/// This is the content offset that matches the current head; each recycle shifts it by one step
	/// of ItemSize + m_Padding.
	/// </summary>
	protected float m_DiffPreFramePos = 0;
	protected int	m_CurrentItemNo = 0;

	protected int m_MaxItemCount;
	protected RectTransform		m_Item;

	/// <summary>
	/// -1 means the size has not been read yet; ItemSize fills it on first use.
	/// </summary>
	protected float m_ItemSize = -1f;

	private Action<int,GameObject>	m_OnItemUpdateCallback;

	private bool m_IsLimitOutDisable = true;

	/// <summary>
	/// 現在のContentのポジションを返す
	/// </summary>
	public float ContentRectTransform
	{
		// On both axes, scrolling toward later items makes this value more negative, which is the
		// direction Update's first loop tests for.
		get{ return m_Direction == Direction.Horizontal ? m_ContentRect.anchoredPosition.x : -m_ContentRect.anchoredPosition.y;}
	}

	/// <summary>
	/// 子の大きさを返す
	/// </summary>
	public float ItemSize
	{
		get {
			// The size is cached once, so a later Init with a different item keeps the first size.
			if( m_Item != null && Util.FloatEquals(m_ItemSize, -1, 0.001f))
			{
				return m_ItemSize = m_Direction == Direction.Horizontal ? m_Item.sizeDelta.x : m_Item.sizeDelta.y;
			}
			return m_ItemSize;
		}
	}
	
	/// <summary>
	/// ScrollRectの拡張機能
	/// </summary>
	/// <returns></returns>
	public UtilScrollRectEx GetScrollRectEx()
	{
		return m_ScrollRect.GetComponent<UtilScrollRectEx>();
	}

	/// <summary>
	/// Itemの内容取得
	/// </summary>
	/// <returns>Itemのリスト</returns>
	public List<GameObject> GetContents(){
		List<GameObject> contents = new List<GameObject>();
		if(m_ScrollRect.content.childCount != 0){
			for (int i = 0; i < m_ScrollRect.content.childCount; i++) {
				contents.Add(m_ScrollRect.content.GetChild(i).gameObject);
			}
		}
		return contents;
	}

	/// <summary>
	/// 初期化関数
	/// ※SetActiveでoffにしてると、１フレーム目の終わりに処理されるので、
	/// 　Start時に処理を開始した方が良いです。
	/// </summary>
	/// <param name="itemCount">データの大きさ(データ数)</param>
	/// <param name="item">最初に流す親タグの付いている子の情報</param>
	/// <param name="onItemUpdateCallback">データ出力時のコールバック関数(子ごとに数字を振り分けます)</param>
	/// <param name="initEndCallback">初期化終了コールバック</param>
	/// <param name="IsLimitOutDisable">準備した子を越えて表示をしない設定</param>
	public virtual void Init( int itemCount, RectTransform item, Action<int,GameObject> onItemUpdateCallback, Action initEndCallback = null, bool IsLimitOutDisable = true)
	{
		// CommonInit destroys the existing children and resets the counters before the new pool is
		// built.
		CommonInit (itemCount, item, onItemUpdateCallback);

		m_IsLimitOutDisable = IsLimitOutDisable;

		CalcContentSize ();

		// Example, vertical with ItemSize 100, m_Padding 10 and m_ThresHold 20: the copies sit at
		// y = -20, -130, -240 and so on.
		for( int i = 0; i < m_MaxDispCount; i++)
		{
			RectTransform itemObj = Instantiate (m_Item);
			item.gameObject.SetActive (true);
			itemObj.SetParent (m_ContentRect.transform, false);
			itemObj.localScale = Vector3.one;
			if (i == 0) {
				itemObj.anchoredPosition = m_Direction == Direction.Horizontal ? new Vector2 (ItemSize*i + m_ThresHold , 0) : new Vector2 (0 , -ItemSize * i - m_ThresHold);	// 初期化表示位置
			} else {
				itemObj.anchoredPosition = m_Direction == Direction.Horizontal ? new Vector2((ItemSize + m_Padding) * i + m_ThresHold , 0) : new Vector2( 0 , (-ItemSize - m_Padding) * i - m_ThresHold);	// 初期化表示位置
			}
			m_ItemList.AddLast (itemObj);
			// OnUpdateItem sets each copy's active state from its index, so copies beyond
			// itemCount are hidden while m_IsLimitOutDisable is true.
			OnUpdateItem (i, itemObj.gameObject);
		}

		// The template is hidden only after all copies have been made from it.
		m_Item.gameObject.SetActive (false);

		isInit = true;

		if (initEndCallback != null)
		{
			initEndCallback();
		}
	}

	#region 共通 オーバーライド用
	protected bool isInit = false;

	/// <summary>
	/// 共通Init
	/// </summary>
	/// <param name="itemCount"></param>
	/// <param name="item"></param>
	/// <param name="onItemUpdateCallback"></param>
	protected void CommonInit( int itemCount, RectTransform item, Action<int,GameObject> onItemUpdateCallback )
	{
		m_DiffPreFramePos = 0;
		m_CurrentItemNo = 0;
		isInit = false;

		ListClear ();

		// These values put the scroll back at the start: the left end horizontally, the top
		// vertically.
		if (m_Direction == Direction.Horizontal) {
			m_ScrollRect.horizontalNormalizedPosition = 0;
		} else {
			m_ScrollRect.verticalNormalizedPosition = 1;
		}

		m_ItemList.Clear ();
		m_ItemList = new LinkedList<RectTransform> ();
		m_MaxItemCount = itemCount;
		m_Item = item;
		m_OnItemUpdateCallback = onItemUpdateCallback;

		// Dragging is limited to the chosen axis.
		m_ScrollRect.horizontal = m_Direction == Direction.Horizontal;
		m_ScrollRect.vertical = m_Direction == Direction.Vertical;
		m_ScrollRect.content = m_ContentRect;
	}

	/// <summary>
	/// ContentのRectTransformのサイズを算出する。
	/// </summary>
	protected virtual void CalcContentSize()
	{
		Vector2 vec = m_ContentRect.sizeDelta;
		if (m_Direction == Direction.Horizontal) {
			// There is one gap fewer than items, hence the single m_Padding taken off. Example:
			// (100+10)*500 + 20 + 30 - 10 = 55040.
			vec.x = (ItemSize + m_Padding) * m_MaxItemCount + m_ThresHold + m_Bottom - m_Padding;
		} else {
			vec.y = (ItemSize + m_Padding) * m_MaxItemCount + m_ThresHold + m_Bottom - m_Padding;
		}
		m_ContentRect.sizeDelta = vec;
	}

	protected virtual void Update()
	{
		if (!isInit) return;
		// The head is recycled once the content has moved more than two steps past it. Example
		// with step 110: diff 0 and offset -230 trigger one move, diff becomes -110, and -120 no
		// longer passes, so the loop stops. Fast scrolls repeat the loop.
		while(ContentRectTransform - m_DiffPreFramePos < (-ItemSize - m_Padding)*2)
		{
			m_DiffPreFramePos -= ItemSize + m_Padding;

			RectTransform first = m_ItemList.First.Value;

			m_ItemList.RemoveFirst ();
			m_ItemList.AddLast (first);

			// The new tail takes index m_CurrentItemNo + m_MaxDispCount. With a pool of 16 and
			// head 0 that is index 16, placed at 1760 + m_ThresHold.
			float pos = (ItemSize + m_Padding) * m_MaxDispCount + (ItemSize + m_Padding) * m_CurrentItemNo;
			first.anchoredPosition = m_Direction == Direction.Horizontal ? new Vector2 ( pos + m_ThresHold, 0) : new Vector2 (0 , -pos - m_ThresHold);
			OnUpdateItem (m_CurrentItemNo + m_MaxDispCount, first.gameObject);
			m_CurrentItemNo++;
		}

		// This loop reverses the step when the offset rises above the head's offset. At rest at
		// the start, 0 > 0 is false, so nothing moves.
		while(ContentRectTransform - m_DiffPreFramePos > 0)
		{
			m_DiffPreFramePos += ItemSize + m_Padding;

			RectTransform last = m_ItemList.Last.Value;

			m_ItemList.RemoveLast ();
			m_ItemList.AddFirst(last);

			// This can go below zero when the content is pulled past its start; OnUpdateItem then
			// handles the negative index.
			m_CurrentItemNo--;

			float pos = (ItemSize + m_Padding) * m_CurrentItemNo;
			last.anchoredPosition = m_Direction == Direction.Horizontal ? new Vector2 ( pos + m_ThresHold, 0) : new Vector2 (0 , -pos - m_ThresHold);
			OnUpdateItem (m_CurrentItemNo, last.gameObject);

		}
	}

	/// <summary>
	/// アイテムを更新するとき実行
	/// </summary>
	protected virtual void OnUpdateItem( int num, GameObject item )
	{
		// Indexes outside 0..m_MaxItemCount-1 are hidden when m_IsLimitOutDisable is true;
		// otherwise they are shown and still passed to the callback.
		if (num < 0 || num >= m_MaxItemCount)
		{
			if( m_IsLimitOutDisable)
			{
				item.SetActive (false);
			} else {
				item.SetActive (true);
				if (m_OnItemUpdateCallback != null) {
					m_OnItemUpdateCallback (num, item);
				}
			}
		} else {
			item.SetActive (true);
			if (m_OnItemUpdateCallback != null) {
				m_OnItemUpdateCallback (num, item);
			}
		}
	}

	#endregion

	/// <summary>
	/// リスト追加関数
	/// </summary>
	/// <param name="addCnt">追加する数</param>
	/// <param name="isUp">上に追加するか</param>
	public virtual void AddList( int addCnt, bool isUp = false )
	{
		// Only the content length grows. m_MaxItemCount stays the same, so the added indexes fall
		// under OnUpdateItem's out-of-range rule.
		m_ContentRect.sizeDelta += m_Direction == Direction.Horizontal ? new Vector2 ((ItemSize + m_Padding) * addCnt, 0) :  new Vector2 (0, (ItemSize + m_Padding) * addCnt);
		if (isUp) {
			// Adding at the start also moves the content by the added length (x down, y up).
			float pos = m_Direction == Direction.Horizontal ? m_ContentRect.anchoredPosition.x - (ItemSize + m_Padding) * addCnt : m_ContentRect.anchoredPosition.y + (ItemSize + m_Padding) * addCnt;
			m_ContentRect.anchoredPosition = m_Direction == Direction.Horizontal ? new Vector2 (pos, m_ContentRect.anchoredPosition.y) :  new Vector2 (m_ContentRect.anchoredPosition.x, pos);
		}
	}

	/// <summary>
	/// 高さ分を一気に移動させる
	/// </summary>
	/// <param name="num">アイテムの個数</param>
	public virtual void MoveItem( int num ){

		// Horizontal content moves left (x falls) toward later items, so pos counts the scroll as -x there.
		float pos = m_Direction == Direction.Horizontal ? -m_ContentRect.anchoredPosition.x + (ItemSize + m_Padding) * num : m_ContentRect.anchoredPosition.y + (ItemSize + m_Padding) * num;
		// The limit is content length minus viewport length, the furthest scroll possible.
		// Example: 55040 - 800 = 54240. pos is clamped only at this end.
		float limit = m_Direction == Direction.Horizontal ? m_ContentRect.rect.width - m_ScrollRect.GetComponent<RectTransform>().rect.width : m_ContentRect.rect.height - m_ScrollRect.GetComponent<RectTransform>().rect.height;
		if (limit < pos) pos = limit;

		m_ContentRect.anchoredPosition = m_Direction == Direction.Horizontal ? new Vector2 (-pos, m_ContentRect.anchoredPosition.y) : new Vector2 (m_ContentRect.anchoredPosition.x, pos);
	}

	/// <summary>
	/// リストをクリアする関数
	/// </summary>
	public virtual void ListClear(){
		// Unity defers Destroy to the end of the frame, so childCount stays fixed during the loop
		// and every child is visited.
		if( m_ScrollRect.content.childCount != 0)
		{
			for (int i = 0; i < m_ScrollRect.content.childCount; i++) {
				Destroy (m_ScrollRect.content.GetChild (i).gameObject);
			}
		}
	}

	/// <summary>
	/// 子が持つScrollRectのスクロールを止める
	/// </summary>
	public void StopMovement ()
	{
		m_ScrollRect.StopMovement ();
	}
}
