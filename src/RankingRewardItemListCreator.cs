/*
 * A recycling scroll list for ranking rewards whose items can differ in size. Init creates a fixed
 * pool of item views, lays them out along the scroll direction and fills each one through
 * OnUpdateItem. Update then moves pooled views from one end of the linked list m_ItemList to the
 * other as the content scrolls, refilling them with the next or previous index tracked in
 * m_CurrentItemNo. AddList grows the content. Scroll sounds are muted during the first build and
 * turned back on one frame later.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

public class RankingRewardItemListCreator : ItemListCreator
{
	[SerializeField]
	private UtilScrollRectSe m_ScrollRectSe;
	private float m_ContentSize;

	/// <summary>
	/// Besides returning the first view's length along the scroll axis, this getter overwrites the
	/// cached m_ItemSize with it. With no list, it returns the cached value.
	/// </summary>
	public float FirstItemSize{
		get{
			if(m_ItemList != null){
				return m_ItemSize = (m_Direction == Direction.Horizontal) ? m_ItemList.First.Value.sizeDelta.x : m_ItemList.First.Value.sizeDelta.y;
			}else{
				return m_ItemSize;
			}
		}
	}

	public float LastItemSize {
		get {
			if (m_ItemList != null) {
				return m_ItemSize = (m_Direction == Direction.Horizontal) ? m_ItemList.Last.Value.sizeDelta.x : m_ItemList.Last.Value.sizeDelta.y;
			} else {
				return m_ItemSize;
			}
		}
	}

	public void Init (int itemCount, RectTransform item, Action<int, GameObject> onItemUpdateCallback, Action initEndCallback = null, float contentSize = 0){
		if (m_ScrollRectSe != null) {
			// 初期セット時に通常のSEを消す
			m_ScrollRectSe.ActiveSe = false;
		}

		//　共通となる初期化処理
		CommonInit (itemCount, item, onItemUpdateCallback);

		//　minコンテンツサイズを取得しておく
		m_ContentSize = contentSize;

		CalcContentSize();

		// pos runs along the scroll axis. The first view is offset by m_ThresHold, and each later
		// view starts after the previous view's size plus m_Padding; vertical lists go downward as
		// negative y. For example, a threshold of 10, sizes of 100 and padding of 5 give 10, 115,
		// 220.
		float pos = 0;
		for (int i = 0; i < m_MaxDispCount; i++) {
			RectTransform itemRect = Instantiate (m_Item);
			item.gameObject.SetActive (true);
			itemRect.SetParent (m_ContentRect.transform, false);
			itemRect.localScale = Vector3.one;

			if (i == 0) {
				pos += m_ThresHold;
			} 
			itemRect.anchoredPosition = (m_Direction == Direction.Horizontal)?new Vector2 (pos, 0):new Vector2 (0, -pos);
			m_ItemList.AddLast (itemRect);

			OnUpdateItem (i, itemRect.gameObject);
			pos += (m_Direction == Direction.Horizontal) ? itemRect.sizeDelta.x : itemRect.sizeDelta.y;
			pos += m_Padding;
		}

		// The template is hidden once the pool exists, so only the clones stay visible.
		m_Item.gameObject.SetActive (false);

		isInit = true;

		if(m_ScrollRectSe != null){
			// 次のフレームで通常のSEを戻す
			Observable
				.NextFrame()
				.Subscribe(_ => {
					m_ScrollRectSe.ActiveSe = true;
				});
		}

		if (initEndCallback != null) {
			initEndCallback();
		}
	}

	/// <summary>
	/// With a contentSize of 0, every item counts as ItemSize long. Otherwise the given total
	/// replaces the item lengths and only padding and threshold are added. Vertical example:
	/// ItemSize 100, padding 5, 20 items and threshold 10 give 2110, while a contentSize of 1500
	/// gives 1610.
	/// </summary>
	protected override void CalcContentSize (){
		Vector2 size = m_ContentRect.sizeDelta;
		//　指定されている場合はAPIの返り値で再計算
		if (m_Direction == Direction.Horizontal) {
			if(m_ContentSize == 0){
				size.x = (ItemSize + m_Padding) * m_MaxItemCount + m_ThresHold;
			}else{
				size.x = m_ContentSize + m_Padding * m_MaxItemCount + m_ThresHold;
			}
		} else {
			if(m_ContentSize == 0){
				size.y = (ItemSize + m_Padding) * m_MaxItemCount + m_ThresHold;
			}else{
				size.y = m_ContentSize + m_Padding * m_MaxItemCount + m_ThresHold;
			}
		}
		m_ContentRect.sizeDelta = size;
	}

	protected override void Update (){
		if(isInit == false) return;
		// Nothing is recycled while ContentRectTransform is positive.
		if (ContentRectTransform > 0) return;

		// While the content has moved more than two first-item lengths past the tracked offset,
		// the first view goes behind the last one and shows index m_CurrentItemNo +
		// m_MaxDispCount. The tracked offset then shifts by one item plus padding.
		while (ContentRectTransform - m_DiffPreFramePos < -FirstItemSize*2) {
			m_DiffPreFramePos -= FirstItemSize + m_Padding;
	
			RectTransform lastItemRect = m_ItemList.Last.Value;
			RectTransform firstItemRect = m_ItemList.First.Value;
			m_ItemList.RemoveFirst ();
			m_ItemList.AddLast (firstItemRect);
			OnUpdateItem (m_CurrentItemNo + m_MaxDispCount, firstItemRect.gameObject);

			Vector2 pos = lastItemRect.anchoredPosition;
			if (m_Direction == Direction.Horizontal) {
				pos.x += lastItemRect.sizeDelta.x + m_Padding;
			} else {
				pos.y -= lastItemRect.sizeDelta.y + m_Padding;
			}
			firstItemRect.anchoredPosition = pos;
			m_CurrentItemNo++;
		}

		// Reverse case: the last view moves to the front, gets the previous index and is placed
		// one item length plus padding before the old first view.
		while (ContentRectTransform - m_DiffPreFramePos > 0) {
			RectTransform firstItemRect = m_ItemList.First.Value;
			RectTransform lastItemRect = m_ItemList.Last.Value;
			m_ItemList.RemoveLast ();
			m_ItemList.AddFirst (lastItemRect);
			m_CurrentItemNo--;
			OnUpdateItem (m_CurrentItemNo, lastItemRect.gameObject);

			m_DiffPreFramePos += ((m_Direction == Direction.Horizontal) ? lastItemRect.sizeDelta.x : lastItemRect.sizeDelta.y) + m_Padding;

			Vector2 pos = firstItemRect.anchoredPosition;
			if (m_Direction == Direction.Horizontal) {
				pos.x -= m_ItemList.First.Value.sizeDelta.x + m_Padding;
			} else {
				pos.y += m_ItemList.First.Value.sizeDelta.y + m_Padding;
			}
			lastItemRect.anchoredPosition = pos;
		}
	}

	/// <summary>
	/// Grows the content by addCnt lengths of ItemSize, with no padding. With isUp, the content is
	/// shifted by the same amount, so items already shown keep their screen position.
	/// </summary>
	public override void AddList(int addCnt, bool isUp = false){
		m_ContentRect.sizeDelta += (m_Direction == Direction.Horizontal) ? new Vector2 (ItemSize * addCnt, 0) : new Vector2 (0, ItemSize * addCnt);
		if(isUp){
			var y = (m_Direction == Direction.Horizontal) ? m_ContentRect.anchoredPosition.x - ItemSize * addCnt : m_ContentRect.anchoredPosition.y + ItemSize * addCnt;
			m_ContentRect.anchoredPosition = (m_Direction == Direction.Horizontal) ? new Vector2 (y, m_ContentRect.anchoredPosition.y) :  new Vector2 (m_ContentRect.anchoredPosition.x, y);
		}
	}
}
