/*
 * Variant of ItemListCreator for items whose length along the axis differs per entry, since the
 * callback may resize each item. Init lays the pool out in sequence, advancing by each item's size
 * after the callback has run. The content length comes from a total passed in by the caller.
 * Update recycles items by chaining each moved item off its neighbour's actual size. FirstItemSize
 * and LastItemSize read the current end items and overwrite the shared m_ItemSize cache.
 */
using UnityEngine;
using System;

/// <summary>
/// 異なるサイズのデータを表示する出力したデータを使うためのコード
/// 流し込む子の大きさは異なり、表示端末に関係なく、出力されます。
/// また、座標はデータ出力時にコードが自動で算出してくれます。
/// 移動の計算が特殊ですので、可能な限り表示の用途で利用してください。
/// </summary>
public class NewsItemListCreator : ItemListCreator {

	/// <summary>
	/// Zero makes CalcContentSize fall back to the fixed-size formula.
	/// </summary>
	private float m_ContentSize; // 更新計算しているとサイズが変わるのでinitで作ったサイズを使います。

	/// <summary>
	/// 一番前(左、上)のアイテムのサイズを取得
	/// </summary>
	public float FirstItemSize
	{
		get {
			// m_ItemList is always set, so this reads First.Value; with an empty pool First is
			// null, so call it only after Init has filled the list.
			if( m_ItemList != null)
			{
				// Storing into m_ItemSize means the base ItemSize returns this value from then on.
				return m_ItemSize = m_Direction == Direction.Horizontal ? m_ItemList.First.Value.sizeDelta.x : m_ItemList.First.Value.sizeDelta.y;
			}
			return m_ItemSize;
		}
	}

	/// <summary>
	/// 一番後ろ(右、下)のアイテムのサイズを取得
	/// </summary>
	public float LastItemSize
	{
		get {
			if( m_ItemList != null)
			{
				return m_ItemSize = m_Direction == Direction.Horizontal ? m_ItemList.Last.Value.sizeDelta.x : m_ItemList.Last.Value.sizeDelta.y;
			}
			return m_ItemSize;
		}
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
	/// <param name="contentSize">ContentSize差分を吸収するための初期データ(一番長い横幅)</param>
	public void Init( int itemCount, RectTransform item, Action<int,GameObject> onItemUpdateCallback, Action initEndCallback = null, float contentSize = 0)
	{
		CommonInit (itemCount, item, onItemUpdateCallback);

		m_ContentSize = contentSize;

		CalcContentSize ();

		float pos = 0;
		for( int i = 0; i < m_MaxDispCount; i++)
		{
			RectTransform itemObj = Instantiate (m_Item);
			item.gameObject.SetActive (true);
			itemObj.SetParent (m_ContentRect.transform, false);
			itemObj.localScale = Vector3.one;
			if (i == 0) {
				pos += m_ThresHold;
			}
			itemObj.anchoredPosition = m_Direction == Direction.Horizontal ? new Vector2 (pos, 0) : new Vector2 (0 , -pos);	// 初期化表示位置
			m_ItemList.AddLast (itemObj);
			OnUpdateItem (i, itemObj.gameObject);
			// Example, vertical with m_ThresHold 20 and m_Padding 10: item 0 sits at y=-20 with
			// height 202, item 1 at -232 with height 152, item 2 at -394.
			pos += m_Direction == Direction.Horizontal ? itemObj.sizeDelta.x : itemObj.sizeDelta.y;
			pos += m_Padding;
		}

		m_Item.gameObject.SetActive (false);

		isInit = true;

		if (initEndCallback != null)
		{
			initEndCallback();
		}
	}

	protected override void CalcContentSize()
	{
		Vector2 vec = m_ContentRect.sizeDelta;
		if (m_Direction == Direction.Horizontal) {
			if (m_ContentSize == 0) {
				vec.x = (ItemSize + m_Padding) * m_MaxItemCount + m_ThresHold;
			} else {
				// Example: 8850 + 10*50 + 20 = 9370. This branch adds no m_Bottom and takes no
				// padding off.
				vec.x = m_ContentSize + m_Padding * m_MaxItemCount + m_ThresHold;
			}
		} else {
			if (m_ContentSize == 0) {
				vec.y = (ItemSize + m_Padding) * m_MaxItemCount + m_ThresHold;
			} else {
				vec.y = m_ContentSize + m_Padding * m_MaxItemCount + m_ThresHold;
			}
		}
		m_ContentRect.sizeDelta = vec;
	}

	protected override void Update()
	{
		if (!isInit)return;
		// Returns while the content is pulled past its start, so the backward loop never fires
		// there.
		if (ContentRectTransform > 0) return;
		// The trigger uses twice the head's size with no padding, while each step moves by size
		// plus padding.
		while(ContentRectTransform - m_DiffPreFramePos < -FirstItemSize*2)
		{
			m_DiffPreFramePos -= FirstItemSize + m_Padding;

			RectTransform last = m_ItemList.Last.Value;
			RectTransform first = m_ItemList.First.Value;

			m_ItemList.RemoveFirst ();
			m_ItemList.AddLast (first);

			// The new tail is placed after the old tail using the old tail's size. Example: old
			// tail at x=500, width 202, padding 10 puts it at 712.
			OnUpdateItem (m_CurrentItemNo + m_MaxDispCount, first.gameObject);

			Vector2 vec = last.anchoredPosition;
			if (m_Direction == Direction.Horizontal) {
				vec.x += last.sizeDelta.x + m_Padding;
			} else {
				vec.y -= last.sizeDelta.y + m_Padding;
			}
			first.anchoredPosition = vec;
			m_CurrentItemNo++;
		}

		while(ContentRectTransform - m_DiffPreFramePos > 0)
		{
			RectTransform first = m_ItemList.First.Value;
			RectTransform last = m_ItemList.Last.Value;

			m_ItemList.RemoveLast ();
			m_ItemList.AddFirst(last);

			m_CurrentItemNo--;

			OnUpdateItem (m_CurrentItemNo, last.gameObject);

			// The step uses the size of the item moved to the head, after the callback has set it.
			m_DiffPreFramePos += FirstItemSize + m_Padding;

			// first is the old head; the recycled item is placed before it using its own new size.
			// Example: old head at y=-232, new height 202, padding 10 gives y=-20.
			Vector2 vec = first.anchoredPosition;
			if (m_Direction == Direction.Horizontal) {
				vec.x -= m_ItemList.First.Value.sizeDelta.x + m_Padding;
			} else {
				vec.y += m_ItemList.First.Value.sizeDelta.y + m_Padding;
			}
			last.anchoredPosition = vec;
		}
	}

	/// <summary>
	/// リスト追加関数
	/// </summary>
	/// <param name="addCnt">追加する数</param>
	/// <param name="isUp">上に追加するか</param>
	public override void AddList( int addCnt, bool isUp = false )
	{
		// Unlike the base version, this adds no padding and uses the cached m_ItemSize, which
		// FirstItemSize and LastItemSize overwrite.
		m_ContentRect.sizeDelta += m_Direction == Direction.Horizontal ? new Vector2 (ItemSize * addCnt, 0) : new Vector2 (0, ItemSize * addCnt);
		if (isUp) {
			float pos = m_Direction == Direction.Horizontal ? m_ContentRect.anchoredPosition.x - ItemSize*addCnt : m_ContentRect.anchoredPosition.y + ItemSize*addCnt;
			m_ContentRect.anchoredPosition = m_Direction == Direction.Horizontal ? new Vector2 (pos, m_ContentRect.anchoredPosition.y) :  new Vector2 (m_ContentRect.anchoredPosition.x, pos);
		}
	}
}
