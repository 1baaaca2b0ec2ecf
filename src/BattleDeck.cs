/*
 * Builds a pageable row of troop panels and turns swipes or arrow buttons into page changes.
 * DeckInit loads the prefab for the display type, creates BattleCardDeck panels up to the
 * requested count and sets the start page; Init and InitHelpDeck call it when panels are missing.
 * Init fills each panel in the big or small layout, trims surplus panels, enables flicking and
 * records the screen rectangle where a flick counts. Update checks each frame for a left or right
 * flick. Page changes go through PagingGrid and report the page index to the flick callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BattleDeck : MonoBehaviour
{
	// 表示のタイプ
	enum eDispTipe {
		Battle = 0,	// バトルの選択
		Raid,		// バトル中
		Battle2,	// バトルパーティー選択
        Pvp			// PVP表示（バトル選択に似るが、一部表示内容が変わる）
	}

	[Header("--顯示類型")]
	[SerializeField]
	eDispTipe m_Type = eDispTipe.Battle;
	[Header("--部隊產生地點")]
    [SerializeField]
	Transform m_DeckParent;
	[Header("--捲動部隊")] [SerializeField]
	PagingGrid m_Page;
	[Header("--檢查滑動範圍用")] [SerializeField]
	RectTransform m_FlickPossibleRangeTrans;

	Action<int> m_FlickCallback = null;		// フリック時のコールバック

	List<BattleCardDeck> m_DeckObjList = new List<BattleCardDeck>();

	/// <summary>
	/// Init sets this to true and InitHelpDeck sets it to false. Update and the arrow buttons act
	/// only while it is true.
	/// </summary>
	bool m_IsFlickOK = false;		// フリックが有効かどうか
	/// <summary>
	/// These are the screen-space corners of the flick area, computed in Init. Both are zero when
	/// no area is set.
	/// </summary>
	Vector3 bottomLeftScreenPos;
	Vector3 topRightScreenPos;

	/// <summary>
	/// A flick counts only while PopupManager.showingCount is at most this value, which
	/// SetFlickPopCnt sets from the display type.
	/// </summary>
	int m_FlickOkPopCnt = 0;

	/// <summary>
	/// 表示タイプによってInit前に表示タイプによる初期化
	/// </summary>
	public void DeckInit(int deckNum = 10 , int pageIndex = 0){
		// ポップアップが何個以内ならFlick有効か
		SetFlickPopCnt();

		string re = string.Empty;
		switch( m_Type ){
		case eDispTipe.Battle:
				re = "MenuPrefabs/TroopItem";		// 通常バージョン
			break;
		 case eDispTipe.Raid:
				re = "MenuPrefabs/TroopItemMini";	// バトル中バージョン
			break;
		case eDispTipe.Battle2:
				re = "MenuPrefabs/TroopItem2";		// 通常バリエーション2
			break;
		case eDispTipe.Pvp:
            re = "MenuPrefabs/TroopItemMiniPvp"; // PVPバージョン
                break;
		}

		UnityEngine.Object obj = Resources.Load (re);
		
		// Existing panels are kept. Only the missing indices up to deckNum are instantiated, and
		// BeforeInit runs on each new panel.
		for (int i = 0; i < deckNum; i++) {
			if (m_DeckObjList.Count <= i) {
				BattleCardDeck deck;
				GameObject miniDeck = Instantiate (obj) as GameObject;
				Util.Attach (m_DeckParent, miniDeck.transform);
				deck = miniDeck.GetComponent<BattleCardDeck> ();
				m_DeckObjList.Add (deck);
				deck.BeforeInit ();
			}
		}

		// ページを設定する
		SetPage(pageIndex);
	}

	// 通常の初期化
	public void Init(List<Data_CardDeck> deckList , Data_BattleHelpUser friend ,  Dictionary<uint,Sprite> cardList , int pageIndex = 0 , Action<int> _flickCallback = null ,
			Action<uint,uint> onLongClickCallback = null , System.Action goUnitEditCallback = null ,System.Action<int> recommendedCallback = null , bool isShowSpecialSkillIcon = false) {

		m_FlickCallback = _flickCallback;

		//---------------------------
		// デック表示個数を計算
		//---------------------------
		if (m_DeckObjList == null || m_DeckObjList.Count <= 0 || deckList.Count > m_DeckObjList.Count) {
			// Runs when there are no panels or more decks than panels. For example, 3 panels and 5
			// decks creates two more. It also resets the page to pageIndex.
			DeckInit(deckList.Count, pageIndex);
		}

		for (int i = 0; i < m_DeckObjList.Count; i++) {

			// Panels past the deck count are destroyed here and removed from the list after the
			// loop. For example, 10 panels with 4 decks destroys indices 4 to 9, and
			// RemoveRange(4, 6) then drops them.
			if(i >= deckList.Count){
				Destroy(m_DeckObjList[i].gameObject);
				continue;
			}
            switch( m_Type ){
			case eDispTipe.Battle: 
			case eDispTipe.Battle2: 
				// The battle types use the big layout with the unit-edit and recommended
				// callbacks, and pass the same helper to every panel.
				m_DeckObjList [i].InitBig ( i , deckList [i], cardList,friend, isShowSpecialSkillIcon , onLongClickCallback, goUnitEditCallback,recommendedCallback );
				break;
			case eDispTipe.Raid:
			case eDispTipe.Pvp:
				// Raid and Pvp use the small layout, numbered by list index.
				m_DeckObjList[i].InitMin(deckList[i], cardList, i , onLongClickCallback );
				break;				
			}
		}

        //---------------------------
        // デック表示個数を一致させる
        //---------------------------
        m_DeckObjList.RemoveRange(deckList.Count , m_DeckObjList.Count - deckList.Count);

		m_IsFlickOK = true;


		// フリック可能範囲取得
        if (m_FlickPossibleRangeTrans != null)
        {
			// Rect corners in the rect's own space from its size: a 400x200 rect gives
			// (-200,-100) and (200,100).
			Vector3 bottomLeftPos = new Vector3(
				                        -m_FlickPossibleRangeTrans.sizeDelta.x / 2.0f ,
				                        -m_FlickPossibleRangeTrans.sizeDelta.y / 2.0f ,
				                        0
			                        );
        	Vector3 topRightPos = new Vector3(
				m_FlickPossibleRangeTrans.sizeDelta.x / 2.0f,
				m_FlickPossibleRangeTrans.sizeDelta.y / 2.0f,
        		0
        	);

			// The corners go through TransformPoint into world space, and the main camera turns
			// them into screen pixels for CheckFlickRange.
			bottomLeftScreenPos = SingletonMonoBehaviour<CommonObjectSingleton>.Instance.m_MainCamera.WorldToScreenPoint(m_FlickPossibleRangeTrans.TransformPoint(bottomLeftPos));
			topRightScreenPos = SingletonMonoBehaviour<CommonObjectSingleton>.Instance.m_MainCamera.WorldToScreenPoint(m_FlickPossibleRangeTrans.TransformPoint(topRightPos));
        } else
        {
            // フリック範囲限定なし
            bottomLeftScreenPos = Vector3.zero;
		    topRightScreenPos = Vector3.zero;
        }
    }

	// 協力者の初期化
	public void InitHelpDeck( Data_BattleHelpUser data , Dictionary<uint,Sprite> cardList , Action<int> _flickCallback = null, Action<uint,uint> onLongClickCallback = null) {
		m_FlickCallback = _flickCallback;
		//---------------------------
		// デック表示個数を計算
		//---------------------------
		if (m_DeckObjList == null || m_DeckObjList.Count <= 0 ) {
			DeckInit(10, 0);
		}

		for (int i = 0; i < m_DeckObjList.Count; i++) {
			// Only the panel on the current page gets the helper's deck. Its long press opens card
			// details in the coop raid menu. Flicking is then turned off so the page stays put.
			if( i == m_Page.pageIndex ){
				m_DeckObjList[i].InitMinFriend(data , cardList, (uint mstCardId , uint cardUserId) => {
						Global.OnLongThumnailClick(mstCardId , cardUserId, eMenu.MenuCoopRaid);
				});
			}
		}
		m_IsFlickOK = false;
	}

	/// <summary>
	/// スワイプ判定
	/// </summary>
	void Update()
	{
        if (IsEnableFlick())
        {
			int shift = 0;
			// Only touch 0 is read. Any direction other than left or right leaves shift at 0 and
			// nothing happens.
			switch (InputManager.GetFlickDir(0))
			{
				case TouchInput.eFlickDir.Left:
					shift = 1;		// 左にめくる = 次ページ見たい
					break;
				case TouchInput.eFlickDir.Right:
					shift = -1;		// 右にめくる = 前ページ見たい
					break;
			}

			if (shift == -1 || shift == 1) {
				FlickPage(shift);
			}


		}
	}

	/// <summary>
	/// フリックが有効かどうか
	/// </summary>
	bool IsEnableFlick() {
		// A flick also needs both touch guards off and the popup count within the limit. With a
		// range set, the flick must pass CheckFlickRange over the stored corners; without one, any
		// flick reported by IsFlick counts. The result is false when no InputManager instance
		// exists.
		if (m_IsFlickOK == false) return false;

		if (SingletonMonoBehaviour<InputManager>.isInstance) {
			if (m_FlickPossibleRangeTrans != null) {
				return InputManager.CheckFlickRange(0
							, bottomLeftScreenPos		// 開始が画面左下から
							, topRightScreenPos)		// 終了が部隊視電メントの領域内とする
					&& ScreenManager.touchGuardEnable == false
					&& ScreenManager.tutorialTouchGuardEnable == false
					&& PopupManager.showingCount <= m_FlickOkPopCnt;
			} else {
				return InputManager.IsFlick (0)
					&& ScreenManager.touchGuardEnable == false
					&& ScreenManager.tutorialTouchGuardEnable == false
					&& PopupManager.showingCount <= m_FlickOkPopCnt;
			}
		}
		return false;
	}

	// ポップアップの表示数が何個以内ならFlickをOKか決める
	void SetFlickPopCnt() {
		switch( m_Type ){
			case eDispTipe.Battle: 
			case eDispTipe.Battle2: 
				// Battle selection allows one open popup; every other type allows none.
				m_FlickOkPopCnt = 1;		// バトルセレクトの時だけ（展開してない時）
				break;
			default:
				m_FlickOkPopCnt = 0;
				break;		
		}
	}

	// ページ送り
	void FlickPage( int shift ){
		SoundManager.PlaySE (4u, false);
		m_Page.ShiftPage (shift);

		// ページめくりのコールバック
		if (m_FlickCallback != null) {
			m_FlickCallback( m_Page.pageIndex );
		}
	}
	// 右ページ送り
	public void OnClickRight(){
		// The arrow buttons respect m_IsFlickOK but ignore the popup count and the touch guards.
		if (m_IsFlickOK) {
			int shift = 1;
			FlickPage (shift);
		}
	}
	// 左ページ送り
	public void OnClickLeft(){
		if (m_IsFlickOK) {
			int shift = -1;
			FlickPage (shift);
		}
	}
	// ページ送り
	public void MovePage( int index , bool isPlayse ){
		// ページが違っていなければやらない。
		if ( m_Page.pageIndex == index ) return;		
		// Nothing happens when the index is already the current page. Otherwise the sound is
		// optional, while the callback always runs.
		if (isPlayse) {
			SoundManager.PlaySE (1u, false);
		}
		m_Page.MovePage (index);

		// ページめくりのコールバック
		if (m_FlickCallback != null) {
			m_FlickCallback( index );
		}
	}

	public void MovePage( int index ){
		// This overload always plays the sound.
		MovePage (index,true);
	}

	/// <summary>
	/// Same as FlickPage but public, and it does not check m_IsFlickOK.
	/// </summary>
	public void ShiftPage(int shift){
		SoundManager.PlaySE (4u, false);
		m_Page.ShiftPage (shift);

		// ページめくりのコールバック
		if (m_FlickCallback != null) {
			m_FlickCallback( m_Page.pageIndex );
		}
	}
	
	public void SetPage( int index ){
		// Unlike MovePage, this reports the index even when the page does not change; DeckInit
		// uses it to set the start page.
		m_Page.SetPage (index);

		// ページめくりのコールバック
		if (m_FlickCallback != null) {
			m_FlickCallback( index );
		}

	}
}
