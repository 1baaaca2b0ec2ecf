/*
 * Builds and shows a scrollable list of what a gacha can drop, grouped by rarity, with an extra
 * step-up block placed first when the data carries step-up entries. InitCoroutine instantiates the
 * summary, titles, rarity headings and item rows under m_RootContent one rarity at a time. It
 * sorts the item rows into m_NormalItem or m_DecisionItem, then starts thumbnail coroutines that
 * fill those rows in order and write their progress into the ThumReadIndex fields. Closing only
 * deactivates the rows, so the one-argument Open can show them again and resume thumbnail loading
 * from the saved positions. Loaded resource keys pile up in m_ResourceKeyList until
 * DisChargeThumnailResource unloads them.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gacha内部の排出内容一覧のポップアップ
/// </summary>
public class PopupGachaDisChargeList : PopupBase
{
	// レア毎リスト初期化用
	[SerializeField]
	private GachaDisChargeRareTypeListItem m_GachaDisChargeRareTypeItem = null;

	// 排出内容 レア説明用
	[SerializeField]
	private GachaDisChargeRareItem m_GachaDisChargeRareItem = null;

	// 排出内容 アイテム
	[SerializeField]
	private GachaDisChargeItem m_GachaDisChargeItem = null;

	// 排出内容 タイトル
	[SerializeField]
	private GachaDisChargeTitleItem m_GachaDisChargeTitleItem = null;

	// 画面下説明文
	[SerializeField]
	private GachaDisChargeExplain m_GachaBottomExplainItem = null;

	// 英雄再来記念用レア毎リスト初期化ステップアップ
	[SerializeField]
	private GachaDecisionDisChargeRareTypeListItem m_GachaDecisionDisChargeRareTypeListItem = null;

	// 排出内容一覧親オブジェクト切り替え用
	[SerializeField]
	private Transform m_RootContent = null;

	// スクロールSE用
	[SerializeField]
	private UtilScrollRectSe m_ScrollRectSe = null;

	// 初期位置戻し用
	[SerializeField]
	private ScrollRect m_ScrollRect = null;

	// 非同期で通常ガチャのサムネを読み込む
	private IEnumerator m_NormalResourceLoadCoroutine = null;

	// 非同期でステップアップのサムネを読み込む
	private IEnumerator m_DecisionResourceLoadCoroutine = null;

	// ステップアップガチャかのフラグ
	private bool m_IsDecisionRare = false;

	/// <summary>
	/// Every item row created, normal and step-up alike, in creation order; filled by
	/// DisChargeItemCreate.
	/// </summary>
	private List<GachaDisChargeItem> m_GachaDisChargeItemList = new List<GachaDisChargeItem>();

	/// <summary>
	/// One key per finished thumbnail load from either loader; DisChargeThumnailResource unloads
	/// the non-zero ones.
	/// </summary>
	private List<ulong> m_ResourceKeyList = new List<ulong>();

	// タイトル文字
	private string m_TitleText; //無駄では無い。openした時にタイトルが使われているのを最後にスピードアップされてボタン押した時に呼んでいる関数。時間差でおきるので。

	// 非表示にしていたリストを一定間隔で再表示する際のインターバル数
	private const int DISCHARGE_OBJ_ACTIVE_INTERVAL_COUNT = 5;

	// 通常サムネイル非同期の際の再ログイン時用情報(CullObject化されたにより再描画されるとサムネが消えてしまうため、データを保持しておく)
	private ThumReadIndex m_DisChargeReadIndex;

	// ステップアップ非同期の際の再ログイン時用情報
	// (CullObject化されたにより再描画されるとサムネが消えてしまうため、データを保持しておく)
	private ThumReadIndex m_DecisionReadIndex;

	// 排出内容をタップした際に表示する詳細で使用する情報
	private List<GachaDisChargeItem> m_DecisionItem = new List<GachaDisChargeItem>();
	/// <summary>
	/// Holds the normal rows in the same order the normal loader walks the data, so its running
	/// counter indexes straight into this list.
	/// </summary>
	private List<GachaDisChargeItem> m_NormalItem = new List<GachaDisChargeItem>();


	/// <summary>
	/// 排出内容の種類(通常 / ステップアップ)
	/// </summary>
	private enum eDisChargeType
	{
		/// <summary>
		/// Picks which of m_NormalItem or m_DecisionItem a row created by DisChargeItemCreate is
		/// added to.
		/// </summary>
		Normal,
		Decision,
	}

	public PopupGachaDisChargeList()
	{
	}

	/// <summary>
	/// 引数ありのOpen (アプリ再起動時に使用)
	/// </summary>
	public void Open(string title, Data_GachaDisCharge disCharge)
	{
		// Raised here and lowered near the end of InitCoroutine once all rows exist.
		ScreenManager.LoadingAddCount();
		// Scroll sound stays off while building and opening; OpenEnd turns it back on.
		m_ScrollRectSe.ActiveSe = false;
		// Kept because the one-argument Open reopens with this stored title and takes none of its
		// own.
		m_TitleText = title;
		StartCoroutine(InitCoroutine(m_TitleText, disCharge));
	}

	/// <summary>
	/// 引数なしのOpen (アプリ再起動時に使用)
	/// </summary>
	public void Open(Data_GachaDisCharge disCharge)
	{
		// Lowered again in UpdateOpen once the rows are visible.
		ScreenManager.LoadingAddCount();
		m_ScrollRectSe.ActiveSe = false;
		// Reuses the rows built by an earlier call of the two-argument Open; nothing is rebuilt,
		// only thumbnail loading resumes with the given data.
		StartCoroutine(UpdateOpen(disCharge));
	}

	/// <summary>
	/// ID変更時の再描画用Coroutine アプリ再起動時使用
	/// </summary>
	private IEnumerator UpdateOpen(Data_GachaDisCharge disCharge)
	{
		ScreenManager.touchGuardEnable = true;
		// Rows are shown again over several frames before the popup itself is reopened.
		yield return PopupActiveCoroutine();
		yield return null;
		ScreenManager.LoadingSubCount();

		yield return null;
		// Uses the title stored by the two-argument Open.
		Open(m_TitleText, ClosePopup);
		// A value of 1 is the top of the vertical range, so the list starts at its first row.
		m_ScrollRect.verticalNormalizedPosition = 1.0f;
		// Thumbnail loading resumes only after the popup has been reopened.
		AddThumnailLoad(disCharge);
	}

	/// <summary>
	/// CullObjectで見れなくしてしまったベースオブジェクトや排出内容一覧を描画するCoroutine (アプリ再起動時使用)
	/// </summary>
	/// <returns></returns>
	private IEnumerator PopupActiveCoroutine()
	{
		// 非同期中はGachaPage Root以下をタッチさせない為tapGuardを呼んでおく
		tapGuard.gameObject.SetActive(true);
		// 多すぎると非表示の際にガッつり処理負荷かかってその再フレームがので非表示の数をカウントして
		// 一定数毎に1フレーム止めて処理負荷分散させる
		for (int i = 0; i < m_RootContent.childCount; ++i)
		{
			// Undoes the deactivation done by the close handler registered in InitCoroutine.
			m_RootContent.GetChild(i).gameObject.SetActive(true);
			// Waits one frame at every fifth child, i.e. at indices 0, 5 and 10, so 12 children
			// cost three frame waits.
			if (i % DISCHARGE_OBJ_ACTIVE_INTERVAL_COUNT == 0)
			{
				yield return null;
			}
		}

		// The base root is hidden by the same close handler, so it is shown again here.
		GetRootObj().gameObject.SetActive(true);
	}

	/// <summary>
	/// 画像取得Coroutine開始 (アプリ再起動時使用)
	/// </summary>
	/// <param name="disCharge">排出確率情報</param>
	private void AddThumnailLoad(Data_GachaDisCharge disCharge)
	{
		// In step-up mode both loaders may resume; otherwise only the normal loader can.
		if (m_IsDecisionRare)
		{
			// 再開位置が各ラストデータを参照している場合はコルーチン処理しない
			if (m_DecisionReadIndex.m_ThumReadIndex + 1 < m_DecisionItem.Count)
			{
				// The saved rarity, param and row positions are passed as the loader's start
				// points.
				m_DecisionResourceLoadCoroutine =
					SetDecisionThumnail(disCharge.DecisionDisChargeList, m_DecisionReadIndex.m_ThumReadListDataIndex,
						m_DecisionReadIndex.m_ThumReadParamDataIndex, m_DecisionReadIndex.m_ThumReadIndex);
				StartCoroutine(m_DecisionResourceLoadCoroutine);
			}

			if (m_DisChargeReadIndex.m_ThumReadIndex + 1 < m_NormalItem.Count)
			{
				m_NormalResourceLoadCoroutine = SetNormalThumnail(disCharge.DisChargeList,
				m_DisChargeReadIndex.m_ThumReadListDataIndex, m_DisChargeReadIndex.m_ThumReadParamDataIndex, m_DisChargeReadIndex.m_ThumReadIndex);
				StartCoroutine(m_NormalResourceLoadCoroutine);
			}
		}
		else
		{
			if (m_DisChargeReadIndex.m_ThumReadIndex + 1 < m_NormalItem.Count)
			{
				m_NormalResourceLoadCoroutine = SetNormalThumnail(disCharge.DisChargeList,
				m_DisChargeReadIndex.m_ThumReadListDataIndex, m_DisChargeReadIndex.m_ThumReadParamDataIndex, m_DisChargeReadIndex.m_ThumReadIndex);
				StartCoroutine(m_NormalResourceLoadCoroutine);
			}
		}
	}

	/// <summary>
	/// Openで補完する為の実処理用Coroutine
	/// </summary>
	/// <param name="title">タイトル文字列</param>
	/// <param name="disCharge">ガチャ詳細データ</param>
	private IEnumerator InitCoroutine(string title, Data_GachaDisCharge disCharge)
	{
		// 閉じる時に状態戻し
		onEndCloseEvent += (pop) =>
		{
			// 閉じた際にオブジェクトを破棄しない様に非アクティブ化で戻しておく
			for (int i = 0; i < m_RootContent.childCount; ++i)
			{
				// Rows are deactivated rather than destroyed, so the one-argument Open can show
				// them again.
				m_RootContent.GetChild(i).gameObject.SetActive(false);
			}
			GetRootObj().gameObject.SetActive(false);
			// Matches the LoadingAddCount made in ClosePopup.
			ScreenManager.LoadingSubCount();
		};

		// オブジェクト生成がちょと重いだけでコルーチンで待たなくてもよかったっぽい
		yield return null;

		// 再描画かわからないが、ステップアップかを明確にしておく
		bool isDecisionRare = false;
		// Step-up mode needs a non-null, non-empty step-up list; a null list falls back to the
		// normal layout.
		if (disCharge.DecisionDisChargeList != null && disCharge.DecisionDisChargeList.Count != 0)
		{
			isDecisionRare = true;
		}
		// Stored for AddThumnailLoad, which decides from it which loaders to resume.
		m_IsDecisionRare = isDecisionRare;

		// IDが変わる度にリセットする様何回も初期化しておく
		m_DisChargeReadIndex = new ThumReadIndex();
		// The step-up read position is reset only in step-up mode; in normal mode AddThumnailLoad
		// does not read it.
		if (isDecisionRare)
		{
			// 初期化
			m_DecisionReadIndex = new ThumReadIndex();
			// ステップアップガチャ時の最上部のレア毎説明リスト生成
			CreateDecisionRareTypeListItem(disCharge);
		}
		else
		{
			// 通常ガチャ時の最上部のレア毎説明リスト生成
			CreateRareTypeListIem(disCharge);
		}

		// Children are appended in this order: rate summary, step-up title, step-up rarity blocks,
		// normal title, normal rarity blocks, bottom explanation.
		if (isDecisionRare)
		{
			// 通常排出の上にステップアップの確定ガチャタイトル配置
			GachaDisChargeTitleItem disChargeTitleItem = Instantiate(m_GachaDisChargeTitleItem, m_RootContent, false);
			disChargeTitleItem.Init(GlobalText.GetText(GlobalTextID.GACHA_DISCHARGE_POPUP_DECISION_RATE));
		}

		// ステップアップガチャなら先にステップアップ排出内容を作成しておく
		if (isDecisionRare)
		{
			// For each rarity entry, a heading and then its item rows are added, with a frame wait
			// between entries to spread the instantiation work.
			for (int i = 0; i < disCharge.DecisionDisChargeList.Count; ++i)
			{
				// レア度毎に発生確率文字を生成
				GachaDisChargeRareItem disChargeRareItem = Instantiate(m_GachaDisChargeRareItem, m_RootContent, false);
				Data_GachaDisChargeList disChargeList = disCharge.DecisionDisChargeList[i];
				string rareName = SenkokuUtil.GetRarityText(disChargeList.RareType);
				disChargeRareItem.Init(rareName, disChargeList.RareType, disChargeList.RareRate);

				DisChargeItemCreate(eDisChargeType.Decision, disChargeList.DisChargeListParam);
				yield return null;
			}

			// ノーマル排出ガチャ上にノーマルの確定ガチャタイトル配置
			GachaDisChargeTitleItem disChargeTitleItem = Instantiate(m_GachaDisChargeTitleItem, m_RootContent, false);
			disChargeTitleItem.Init(GlobalText.GetText(GlobalTextID.GACHA_DISCHARGE_POPUP_NORMAL_RATE));
		}

		// Same heading-plus-rows pattern for the normal list, which is walked in both modes.
		for (int i = 0; i < disCharge.DisChargeList.Count; ++i)
		{
			// レア度毎に発生確率文字を生成
			GachaDisChargeRareItem disChargeRareItem = Instantiate(m_GachaDisChargeRareItem, m_RootContent, false);
			Data_GachaDisChargeList disChargeList = disCharge.DisChargeList[i];
			string rareName = SenkokuUtil.GetRarityText(disChargeList.RareType);
			disChargeRareItem.Init(rareName, disChargeList.RareType, disChargeList.RareRate);

			DisChargeItemCreate(eDisChargeType.Normal, disChargeList.DisChargeListParam);
			yield return null;
		}

		// All rows exist before either loader starts, because both loaders index their row list by
		// a running count; once started, the two run side by side and both append to
		// m_ResourceKeyList.
		if (isDecisionRare)
		{
			// 振り分けが終わったサムネイルの読み込みをステップアップ、通常の順に開始する
			CreateDecisionItemThumnail(disCharge);
			CreateItemThumnail(disCharge);
		}
		else
		{
			// 振り分けが終わったサムネイルの読み込みを開始する
			CreateItemThumnail(disCharge);
		}

		// ScrollRect内の最下部の注意事項一覧生成
		GachaDisChargeExplain disChargeExplainItem = Instantiate(m_GachaBottomExplainItem, m_RootContent, false);
		// Added last, so it follows every rarity block.
		disChargeExplainItem.Init(GlobalText.GetText(GlobalTextID.GACHA_DISCHARGE_POPUP_BOTTOM_EXPLAIN));

		
		ScreenManager.touchGuardEnable = true;
		// Matches the LoadingAddCount in the two-argument Open.
		ScreenManager.LoadingSubCount();
		gameObject.SetActive(true);

		yield return null;
		// Hands the title and ClosePopup to the base popup's Open overload one frame after
		// activation.
		Open(title, ClosePopup);
	}

	/// <summary>
	/// ステップアップのサムネイル非同期読み込みの開始
	/// </summary>
	/// <param name="_disCharge">[In] ガチャ詳細データ </param>
	private void CreateDecisionItemThumnail(Data_GachaDisCharge _disCharge)
	{
		// Kept in a field so CloseCoroutine can stop it.
		m_DecisionResourceLoadCoroutine = SetDecisionThumnail(_disCharge.DecisionDisChargeList);
		StartCoroutine(m_DecisionResourceLoadCoroutine);
	}

	/// <summary>
	/// 通常のサムネイル非同期読み込みの開始
	/// </summary>
	/// <param name="_disCharge">[In] ガチャ詳細データ </param>
	private void CreateItemThumnail(Data_GachaDisCharge _disCharge)
	{
		// Kept in a field so CloseCoroutine can stop it.
		m_NormalResourceLoadCoroutine = SetNormalThumnail(_disCharge.DisChargeList);
		StartCoroutine(m_NormalResourceLoadCoroutine);
	}

	/// <summary>
	/// ステップアップガチャ時のレア毎排出確率
	/// </summary>
	/// <param name="_disCharge">[In] ガチャ詳細データ</param>
	private void CreateDecisionRareTypeListItem(Data_GachaDisCharge _disCharge)
	{
		GachaDecisionDisChargeRareTypeListItem rareTypeListItem = Instantiate
			(m_GachaDecisionDisChargeRareTypeListItem, m_RootContent, false);
		rareTypeListItem.DecisionInit();
		rareTypeListItem.Init();
		rareTypeListItem.SetExplain(GlobalText.GetText(GlobalTextID.GACHA_DISCHARGE_POPUP_TOP_EXPLAIN));

		// Step-up rates go into the summary first, then normal rates, on the same item.
		for (int i = 0; i < _disCharge.DecisionDisChargeList.Count; ++i)
		{
			Data_GachaDisChargeList disChargeList = _disCharge.DecisionDisChargeList[i];
			rareTypeListItem.SetDecisionRateLbl(disChargeList.RareType, disChargeList.RareRate);
		}

		for (int i = 0; i < _disCharge.DisChargeList.Count; ++i)
		{
			Data_GachaDisChargeList disChargeList = _disCharge.DisChargeList[i];
			rareTypeListItem.SetNormalRateLbl(disChargeList.RareType, disChargeList.RareRate);
		}
	}

	/// <summary>
	/// 通常ガチャ時のレア毎排出確率
	/// </summary>
	/// <param name="_disCharge">[In] ガチャ詳細データ</param>
	private void CreateRareTypeListIem(Data_GachaDisCharge _disCharge)
	{
		// Normal mode uses a different summary prefab that takes only one set of rates.
		GachaDisChargeRareTypeListItem rareTypeListItem = Instantiate(m_GachaDisChargeRareTypeItem, m_RootContent, false);
		rareTypeListItem.Init();

		for (int i = 0; i < _disCharge.DisChargeList.Count; ++i)
		{
			Data_GachaDisChargeList disChargeList = _disCharge.DisChargeList[i];
			rareTypeListItem.SetRateLabel(disChargeList.RareType, disChargeList.RareRate);
		}
	}

	/// <summary>
	/// ステップアップガチャ時のサムネイルリソース取得実処理
	/// </summary>
	/// <param name="paramList">カードパラメータデータ(フォーマットガチャと同じ為、ステップアップでも使用可能)</param>
	/// <param name="listDataIndex">再ログアウト復帰時用データ</param>
	/// <param name="paramDataIndex">再ログアウト復帰時用データ</param>
	/// <param name="thumIndex">再ログアウト復帰時用データ</param>
	/// <returns></returns>
	private IEnumerator SetDecisionThumnail(List<Data_GachaDisChargeList> paramList,
		int listDataIndex = 0, int paramDataIndex = 0, int thumIndex = 0)
	{
		// The row counter starts at the given row index instead of 0, so a resumed run keeps
		// writing past the rows already filled.
		int itemCount = thumIndex;
		// 再ログイン時のリスト、パラメータループ位置を指定できるように初期値はインデックスの数を受け取る
		for (int i = listDataIndex; i < paramList.Count; ++i)
		{
			// Saved on every pass so AddThumnailLoad can restart at this rarity entry.
			m_DecisionReadIndex.m_ThumReadListDataIndex = i;

			// i回目のループの時だけパラメータを一定数飛ばして処理
			for (int j = paramDataIndex; j < paramList[i].DisChargeListParam.Count; ++j)
			{
				m_DecisionReadIndex.m_ThumReadParamDataIndex = j;
				// Each icon load is awaited before the next starts, so rows fill one at a time in
				// data order.
				yield return StartCoroutine(ResourceLoad.LoadCharaIcon(paramList[i].DisChargeListParam[j].RewardId,
					(key, resObj, obj) =>
					{
						// The row index is recorded before the increment, so it names the row this
						// callback fills.
						m_DecisionReadIndex.m_ThumReadIndex = itemCount;

						// The row index is the running count, not j: entries of 3 and 2 items fill
						// rows 0 to 2, then 3 to 4.
						m_DecisionItem[itemCount].SetThumnail(obj, paramList[i].DisChargeListParam[j].RewardId);
						m_ResourceKeyList.Add(key);
						++itemCount;
					}));
			}

			// 複数回ループさせて同じパラメーターを使うとループ開始位置がずれて生成数が不整合になるので
			// 再ログイン時のパラメータ以外はループ位置を戻しておく
			paramDataIndex = 0;
		}
	}

	/// <summary>
	/// 通常ガチャ時のサムネイルリソース取得実処理
	/// </summary>
	/// <param name="paramList">カードパラメータデータ(フォーマットガチャと同じ為、ステップアップでも使用可能)</param>
	/// <param name="listDataIndex">再ログアウト復帰時用データ</param>
	/// <param name="paramDataIndex">再ログアウト復帰時用データ</param>
	/// <param name="thumIndex">再ログアウト復帰時用データ</param>
	/// <returns></returns>
	private IEnumerator SetNormalThumnail(List<Data_GachaDisChargeList> paramList,
		int listDataIndex = 0, int paramDataIndex = 0, int thumIndex = 0)
	{
		// Same walk as SetDecisionThumnail, but over the normal list, writing m_DisChargeReadIndex
		// and filling m_NormalItem.
		int itemCount = thumIndex;
		for (int i = listDataIndex; i < paramList.Count; ++i)
		{
			m_DisChargeReadIndex.m_ThumReadListDataIndex = i;

			for (int j = paramDataIndex; j < paramList[i].DisChargeListParam.Count; ++j)
			{
				m_DisChargeReadIndex.m_ThumReadParamDataIndex = j;
				yield return StartCoroutine(ResourceLoad.LoadCharaIcon(paramList[i].DisChargeListParam[j].RewardId,
				(key, resObj, obj) =>
				{
					m_DisChargeReadIndex.m_ThumReadIndex = itemCount;

					// The running count spans all rarity entries, matching the order
					// DisChargeItemCreate added the normal rows.
					m_NormalItem[itemCount].SetThumnail(obj, paramList[i].DisChargeListParam[j].RewardId);
					m_ResourceKeyList.Add(key);
					++itemCount;
				}));
			}

			// 複数回ループさせて同じパラメーターを使うとループ開始位置がずれて生成数が不整合になるので
			// 再ログイン時のパラメータ以外はループ位置を戻しておく
			paramDataIndex = 0;
		}
	}

	/// <summary>
	/// 排出確率表排出物アイテム排出処理
	/// </summary>
	/// <param name="type">ステップアップガチャかどうかの判定用</param>
	/// <param name="paramList">カードパラメータデータリスト</param>
	private void DisChargeItemCreate(eDisChargeType type, List<Data_GachaDisChargeParam> paramList)
	{
		// One row per param, in list order, which is the order the thumbnail loaders later walk.
		for (int i = 0; i < paramList.Count; ++i)
		{
			GachaDisChargeItem disChargeItem = Instantiate(m_GachaDisChargeItem, m_RootContent, false);
			disChargeItem.Init(paramList[i].RewardId, paramList[i].CardRate);
			// 種類毎に振り分け
			if (type == eDisChargeType.Normal)
			{
				m_NormalItem.Add(disChargeItem);
			}
			else
			{
				m_DecisionItem.Add(disChargeItem);
			}
			// Every row also goes into the combined list, whatever its type.
			m_GachaDisChargeItemList.Add(disChargeItem);
		}
	}

	/// <summary>
	/// 閉じるボタンを押して閉じる
	/// </summary>
	public void ClosePopup()
	{
		// Matched by the LoadingSubCount in the close handler registered in InitCoroutine.
		ScreenManager.LoadingAddCount();
		StartCoroutine(CloseCoroutine());
	}

	/// <summary>
	/// 閉じるボタンを押して閉じるCoroutine
	/// </summary>
	private IEnumerator CloseCoroutine()
	{
		m_ScrollRectSe.ActiveSe = false;
		ScreenManager.touchGuardEnable = false;
		SoundManager.PlaySE(6u);
		yield return null;
		// The loaders are stopped and cleared, while their read positions keep the last values
		// written, which AddThumnailLoad uses to resume.
		if (m_NormalResourceLoadCoroutine != null)
		{
			StopCoroutine(m_NormalResourceLoadCoroutine);
			m_NormalResourceLoadCoroutine = null;
		}

		if (m_DecisionResourceLoadCoroutine != null)
		{
			StopCoroutine(m_DecisionResourceLoadCoroutine);
			m_DecisionResourceLoadCoroutine = null;
		}
		NotDestroyClose();
	}

	/// <summary>
	/// 保持しているサムネイルのリソースを解放する
	/// </summary>
	/// <param name="endCallback">解放終了時のコールバック</param>
	public void DisChargeThumnailResource(Action endCallback)
	{
		// 保持しているキーを削除
		for (int index = 0; index < m_ResourceKeyList.Count; ++index)
		{
			// Keys equal to zero are skipped.
			if (m_ResourceKeyList[index] != 0)
			{
				ResourceLoad.Unload(m_ResourceKeyList[index]);
			}
		}
		if (endCallback != null)
		{
			// Runs after the unload loop; a null callback is simply skipped.
			endCallback();
		}
	}

	/// <summary>
	/// ポップアップ演出終了時呼び出し
	/// </summary>
	public override void OpenEnd()
	{
		base.OpenEnd();
		// Scroll sound turns back on only after the open animation has ended.
		m_ScrollRectSe.ActiveSe = true;
	}

	/// <summary>
	/// サムネイルを取得する Coroutineの再開位置(ログアウト検知用)
	/// </summary>
	private struct ThumReadIndex
	{
		/// <summary>
		/// Position in the rarity list where loading last was.
		/// </summary>
		public int m_ThumReadListDataIndex;
		/// <summary>
		/// Position in that rarity entry's param list.
		/// </summary>
		public int m_ThumReadParamDataIndex;
		/// <summary>
		/// Row last filled in m_NormalItem or m_DecisionItem.
		/// </summary>
		public int m_ThumReadIndex;
	}
}
