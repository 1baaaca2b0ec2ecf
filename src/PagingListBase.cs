/*
 * Pages a list of items using two grids inside a PagingGrid. Only 2 × m_PageItemNum item instances
 * are created, half under each grid, and reused for every page. A subclass calls CommonInit with
 * the item total and overrides OnItemInit to fill each item. On a page turn, the grid not in view
 * is filled with the new page's data; after every item reports done, the labels and arrows update
 * and the PagingGrid slides over.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ページ切れた一覧を作成するクラス
/// </summary>
public class PagingListBase<ItemType> : MonoBehaviour where ItemType : MonoBehaviour {
	
	[Header("--項目prefab")]
	[SerializeField]
	ItemType m_Prefab;
	[Header("--表格")]
	[SerializeField]
	RectTransform[] m_Grids;
	/// <summary>
	/// Items per page and per grid; also the divisor for the page count.
	/// </summary>
	[Header("--1頁的項目數量")]
	[SerializeField]
	int m_PageItemNum;

	[Header("--現在頁數")]
	[SerializeField]
	Text m_PageNow;
	[Header("--最高頁數")]
	[SerializeField]
	Text m_PageMax;
	
	[Header("--操作頁面用")]
	[SerializeField]
	PagingGrid m_PagingGrid;
	
	[Header("--左向箭頭")]
	[SerializeField]
	GameObject m_LeftArrow;
	
	[Header("--右向箭頭")]
	[SerializeField]
	GameObject m_RightArrow;
	
	private List<ItemType> m_ItemList = new List<ItemType>();

	private int m_PageLength;
	private int m_ItemNum;
	private int m_NowPageIndex;

	/// <summary>
	/// ページを捲る
	/// </summary>
	/// <param name="direction">-1左側、1右側</param>
	public virtual void ShitPage(int direction)
	{
		// Only the sign matters. The bounds check returns at either end, so the Repeat below never
		// wraps.
		direction = (int)Mathf.Sign(direction);

		if( m_NowPageIndex + direction >= m_PageLength || m_NowPageIndex + direction < 0)
			return;

		SoundManager.PlaySE(4);// ページ捲る音


		// 現在ページを更新
		m_NowPageIndex = (int)Mathf.Repeat(m_NowPageIndex + direction, m_PageLength);
		
		// Touches stay blocked until the default OnInitPageFinish re-enables them after the slide.
		ScreenManager.touchGuardEnable = true;
		
		// Fills the grid not in view: page index 0 fills grid 1, and page index 1 fills grid 0.
		StartCoroutine(InitPageCoroutine((m_PagingGrid.pageIndex + 1) % 2, ()=>{
			OnInitPageFinish(direction);
		}));
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <returns></returns>
	protected YieldInstruction CommonInit(int _itemNum)
	{
		//最初ページに合わせて置く
		m_NowPageIndex = 0;

		// 項目合計を記録
		m_ItemNum = _itemNum;
		
		//ページ総数計算　　切る自分を１つを足す。0件場合も１ページにする
		m_PageLength = (_itemNum - 1) / m_PageItemNum + 1;

		// Integer division truncates, so 0 items with 6 per page gives (-1)/6 + 1 = 1, 6 gives 1,
		// and 7 gives 2.
		if(m_PageLength < 1){
			m_PageLength = 1;
        }


		// The grid resets to page 0 before the items are rebuilt and grid 0 is filled.
		m_PagingGrid.SetPage(0);

		CreateList();

		// Returned so callers can yield until the first page has finished loading.
		return StartCoroutine(InitPageCoroutine(0));
	}
	
	
	
	/// <summary>
	/// 全部の項目リスト取得する
	/// </summary>
	/// <returns>一覧</returns>
	protected List<ItemType> GetItemAll()
	{
		return m_ItemList;
	}
	
	/// <summary>
	/// 指定項目取得する
	/// </summary>
	/// <returns>項目</returns>
	protected ItemType GetItem(int i)
	{
		return m_ItemList[i];
	}
	
	/// <summary>
	/// 項目数取得
	/// </summary>
	/// <returns>一覧の項目数</returns>
	protected int ItemCount()
	{
		return m_ItemList.Count;
	}

	/// <summary>
	/// 各項目初期化
	/// </summary>
	/// <param name="index">項目ID</param>
	/// <param name="item">項目インスタンス</param>
	/// <param name="onFinish">項目初期化完了</param>
	protected virtual IEnumerator OnItemInit(int index, ItemType item, System.Action onFinish)
	{
		// Overrides must call onFinish exactly once per item, or InitPageCoroutine waits forever.
		yield break;
	}
	
	/// <summary>
	/// ページ切れ初期化完了
	/// </summary>
	/// <param name="direction">ページ切れる方向(-1左向き、1右向き)</param>
	protected virtual void OnInitPageFinish(int direction)
	{
		m_PagingGrid.ShiftPage(direction, ()=>{
			ScreenManager.touchGuardEnable = false;
		});
	}
	
	/// <summary>
	/// 一覧を作成
	/// </summary>
	private void CreateList()
	{
		// Items from an earlier init are destroyed before new ones are created.
		if(m_ItemList.Count > 0)
		{
			for(int i=0;i<m_ItemList.Count;i++)
			{
				Destroy(m_ItemList[i].gameObject);
			}
			m_ItemList.Clear();
		}
		
		for(int i = 0;i < m_PageItemNum * 2;i++)
		{
			// ページサイズを作成
			ItemType item = Instantiate(m_Prefab);
			// The first m_PageItemNum items go to grid 0 and the rest to grid 1; with 6 per page,
			// items 0–5 go to grid 0 and 6–11 to grid 1.
			int index = i / m_PageItemNum;
			item.transform.SetParent(m_Grids[index], false);
			item.transform.localScale = Vector3.one;
			item.gameObject.SetActive(false);
			m_ItemList.Add(item);
		}
	}
	
	/// <summary>
	/// ページを初期化
	/// </summary>
	/// <param name="gridIndex">PageGridの向いているページ(0=>今いるページ、1=>Nextのページ)</param>
	/// <param name="onFinish">初期化完了コールバック</param>
	IEnumerator InitPageCoroutine(int gridIndex, Action onFinish = null){

		//設定するパラメーターの最初
		int paramStart = (m_NowPageIndex)*m_PageItemNum;
		
		//項目の始まり項目
		int itemStart = (gridIndex)*m_PageItemNum;

		//終わったら数が０なるようにしておく
		int count = m_PageItemNum;

		for(int i = 0;i < m_PageItemNum;i++){
			// Indices can pass the item total on the last page. With 7 items and 6 per page, page
			// 2 passes indices 6–11, so OnItemInit must handle indices beyond the data.
			StartCoroutine(OnItemInit(paramStart + i, m_ItemList[itemStart + i], () => {
				count --;
			}));
		}

		// ページ数の更新
		if (m_ItemNum > 0) {
			
			//今は表示しているページは？
			m_PageNow.text = (m_NowPageIndex + 1).ToString();
			m_PageMax.text = m_PageLength.ToString();

		} else {
			//項目ない場合は０ページになる
			m_PageNow.text = 0.ToString();
			// With no items, both labels show 0.
			m_PageMax.text = 0.ToString();
		}

		// 初期化が終わるまで待つ
		yield return new WaitWhile(()=>{return count > 0;});
		
		//m_ItemNum >= m_PageItemNum　　項目プラス１件　ページ数は増加しても同じ
		//m_NowPageIndex < m_PageLength - 1    TRUE 最後のページではない
		//どっちも行けない場合は選べない
		m_LeftArrow.SetActive(m_ItemNum > 0 && m_NowPageIndex > 0);
		// Arrows update only after all items finish, and both stay hidden when there are no items.
		m_RightArrow.SetActive(m_ItemNum > 0 && m_NowPageIndex < m_PageLength - 1);

		if(onFinish != null){
			onFinish();
		}
					
	}

}
