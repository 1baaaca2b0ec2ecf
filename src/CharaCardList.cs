/*
 * Shows a paged grid of album cards for one character. InitAlbum stores the click callback and the
 * album item initializer, then a coroutine uses CommonInit to size the list to the character's
 * album card count. As the paging base places each item, OnItemInit scales it and hands it to
 * OnInitAlbumCard. That method hides slots past the list and skips items already showing the same
 * card; otherwise it loads the card image, evolution state, click callback and album flag. Each
 * finished page unloads unused assets, and destroying the list clears the album request cache.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 通常の図鑑カード一覧
/// </summary>
public class CharaCardList : PagingListBase<CardInfo>
{
	#region private val...

	private System.Action<CardInfo> m_OnCardSelect;
	private Func<int, CardInfo,Action, IEnumerator> m_OnInitCard;
	private List<uint> m_CardIDs;
	// アルバムカード
	List<Data_AlbumCardParam> m_CardIDAlbums = new List<Data_AlbumCardParam>();


	#endregion private var...

	void OnDestroy()
	{
		AlbumRequester.DeleteCache();
	}
	
	#region public func
	public YieldInstruction InitAlbum(Data_AlbumCharaParam charaParam, Action<CardInfo> onCardSelect, Action onFinish = null)
	{
		m_OnCardSelect = onCardSelect;
		m_OnInitCard = OnInitAlbumCard;
		// Both fields are set before the coroutine starts because items placed during CommonInit
		// call back through them.
		return StartCoroutine(InitAlbumCoroutine(charaParam, onFinish));
	}

	// アルバム用（個別化）
	IEnumerator InitAlbumCoroutine(Data_AlbumCharaParam charaParam, Action onFinish)
	{
		// アルバム取得対象カードIDリストを作成
		m_CardIDAlbums = charaParam.userCardList;
		// アルバムカードの数に合わせてカード枚数を増減
		yield return CommonInit(m_CardIDAlbums.Count);

		if (onFinish != null) {
			onFinish();
		}
	}
	#endregion // public func

	// ページに新しく配置されたカードの初期化
	protected override IEnumerator OnItemInit(int index, CardInfo item,Action onFinish)
	{
		// カード本体の拡大率を変更
		item.transform.localScale = Vector3.one * 0.288f;

		if (m_OnInitCard != null) {
			yield return StartCoroutine(m_OnInitCard(index, item,onFinish));
		}
	}



	// アルバム用
	IEnumerator OnInitAlbumCard(int index, CardInfo item, Action onFinish)
	{
		//アルバム用IDリストの数と同コマしか表示させない
		item.gameObject.SetActive(index < m_CardIDAlbums.Count);
		
		// Every exit path calls the onFinish the caller passed in, so a slot past the end of the
		// list still reports completion.
		if (!item.gameObject.activeSelf || m_CardIDAlbums.Count <= index) {
			onFinish();
			yield break;
		}

		// アルバムカード情報を取得
		var param = m_CardIDAlbums.FirstOrDefault(p => p.mstCardID == m_CardIDAlbums[index].mstCardID);
		uint mstCardId = 0;
		bool isAlbum = false;
		if (param != null) {
			mstCardId = param.mstCardID;
			isAlbum = param.isAlbum;
		}

		// 再描画がない場合は抜ける
		if (item.cardId == mstCardId && item.isInitialized) {
			onFinish();
			yield break;
		}

		// The count includes this item itself, so the old image is released only when no other
		// item in the list still shows the same card ID.
		if (!isSameResourceExist(item)) {
			item.CardImageResourceRelease();
		}

		var mstCard = MasterBase<MasterCardData>.Get(mstCardId.ToString());
		int evoState = 0;
		// Cards whose master data has a nonzero EvolutionType load in the evolved state; a missing
		// master record or type 0 keeps state 0.
		if (null != mstCard && (mstCard.EvolutionType != 0)) {
			evoState = (int)Configuration.eCardEvolutionState.EVOLVED;
		}

		// ここもリスト側からアイコンの取得を依頼
		yield return item.InitSetCoroutine(mstCardId, evoState);
		
		// クリック時に呼ばれるコールバックメソッドを追加
		item.SetClickCallback(m_OnCardSelect);

		// カードクラスにアルバムフラグを伝える
		item.SetAlbumFlag(isAlbum);
		onFinish();
	}


	bool isSameResourceExist(CardInfo cardInfo )
	{
		return GetItemAll().Count(card => card.cardId == cardInfo.cardId) > 1;
	}
	protected override void OnInitPageFinish(int direction)
	{
		base.OnInitPageFinish(direction);
		Resources.UnloadUnusedAssets();
	}
}
