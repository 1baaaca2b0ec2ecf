/*
 * Lists a gacha's scout tickets as rows under m_RootContent, then loads each row's icon. Open
 * stores the gacha list data, type data and end callback, and ScoutListItemCreate hands all three
 * to every row. InitCoroutine builds all rows before the thumbnail coroutine starts, because the
 * loader indexes m_GachaScoutList by the same position as the source list. Closing stops the
 * loader and deactivates the rows, and OnDestroy unloads every icon resource key that was
 * recorded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gacha Scoutチケットの詳細表示ポップアップ
/// </summary>
public class PopupGachaScoutList : PopupBase
{
	// フォーマットガチャ スカウトチケットの表示用
	[SerializeField]
	private GachaScoutListItem m_GachaScoutListItem = null;

	// フォーマットガチャ スカウトチケット表示切り替え用の共通親オブジェクト
	[SerializeField]
	private Transform m_RootContent = null;

	// スクロールSE
	[SerializeField]
	private UtilScrollRectSe m_ScrollRectSe = null;

	// 初期位置戻し用
	[SerializeField]
	private ScrollRect m_ScrollRect = null;

	// 非同期
	private IEnumerator m_ResourceLoadCoroutine = null;

	// タイトル文字
	private string m_TitleText; //無駄では無い。openした時にタイトルが使われているのを最後にスピードアップされてボタン押した時に呼んでいる関数。時間差でおきるので。

	// ガチャ内容
	private Data_GachaListParam m_GachaListParam = null;
	/// <summary>
	/// Stored by Open and passed unchanged to every row.
	/// </summary>
	private Data_GachaTypeParam m_GachaTypeParam = null;
	private System.Action m_GachaEndCallback = null;

	// 非表示にしていたリストを一定間隔で再表示する際のインターバル数
	private const int SCOUT_OBJ_ACTIVE_INTERVAL_COUNT = 5;

	/// <summary>
	/// Rows in the same order as the scout list they were built from.
	/// </summary>
	private List<GachaScoutListItem> m_GachaScoutList = new List<GachaScoutListItem>();

	/// <summary>
	/// Filled by each finished icon load and released in OnDestroy.
	/// </summary>
	private List<ulong> m_ResourceKeyList = new List<ulong>();

	public PopupGachaScoutList()
	{
	}

	/// <summary>
	/// ポップアップ呼び出し
	/// </summary>
	/// <param name="title">タイトル文字列</param>
	/// <param name="scoutListData">多ガチャに使用しているスカウトデータリスト</param>
	public void Open(string title, Data_GachaScoutList scoutListData, Data_GachaListParam gachaListParam, Data_GachaTypeParam gachaTypeParam, System.Action gachaEndCallback)
	{
		// Lowered in InitCoroutine once the rows and the loader exist.
		ScreenManager.LoadingAddCount();
		m_ScrollRectSe.ActiveSe = false;
		m_TitleText = title;
		m_GachaListParam = gachaListParam;
		m_GachaTypeParam = gachaTypeParam;
		m_GachaEndCallback = gachaEndCallback;
		StartCoroutine(InitCoroutine(m_TitleText, scoutListData));
	}

	/// <summary>
	/// CullObjectで見れなくしてしまったベースオブジェクトやガチャ一覧を描画するCoroutine
	/// </summary>
	/// <returns></returns>
	private IEnumerator PopupActiveCoroutine()
	{
		// 非同期中はGachaPage Root以下をタッチさせない為tapGuardを呼んでおく
		tapGuard.gameObject.SetActive(true);
		// Waits one frame at every fifth child (indices 0, 5, 10, ...) to spread the activation
		// work.
		for (int i = 0; i < m_RootContent.childCount; ++i)
		{
			m_RootContent.GetChild(i).gameObject.SetActive(true);
			if (i % SCOUT_OBJ_ACTIVE_INTERVAL_COUNT == 0)
			{
				yield return null;
			}
		}

		GetRootObj().gameObject.SetActive(true);
	}

	/// <summary>
	/// 初期化用コルーチン
	/// </summary>
	/// <returns></returns>
	private IEnumerator InitCoroutine(string title, Data_GachaScoutList scoutListData)
	{
		// 閉じる時に状態戻し
		onEndCloseEvent += (pop) =>
		{
			// 閉じた際にオブジェクトを破棄しない様に非アクティブ化で戻しておく
			for (int i = 0; i < m_RootContent.childCount; ++i)
			{
				// Rows are deactivated rather than destroyed when the popup closes.
				m_RootContent.GetChild(i).gameObject.SetActive(false);
			}
			GetRootObj().gameObject.SetActive(false);
		};

		yield return null;

		// Rows must exist before CreateItemThumnail, since the loader writes into m_GachaScoutList
		// by index.
		ScoutListItemCreate(scoutListData.ScoutList);
		yield return null;
		CreateItemThumnail(scoutListData);

		// Touch guard turns on and the loading count started in Open drops before the popup is
		// shown.
		ScreenManager.touchGuardEnable = true;
		ScreenManager.LoadingSubCount();
		gameObject.SetActive(true);
		yield return null;
		// Hands the title and ClosePopup to the base popup's Open overload one frame after
		// activation.
		Open(title, ClosePopup);
	}

	/// <summary>
	/// サムネイルを取得する Coroutineの開始
	/// </summary>
	/// <param name="scoutListData"></param>
	private void CreateItemThumnail(Data_GachaScoutList scoutListData)
	{
		// Kept in a field so CloseCoroutine can stop it.
		m_ResourceLoadCoroutine = SetNormalThumnail(scoutListData.ScoutList);
		StartCoroutine(m_ResourceLoadCoroutine);
	}

	/// <summary>
	/// サムネイルを取得する Coroutine実処理
	/// </summary>
	private IEnumerator SetNormalThumnail(List<Data_GachaScoutListParam> paramList)
	{
		for (int i = 0; i < paramList.Count; ++i)
		{
			// Each icon load is awaited in turn; RewardTypeValue cast to uint serves as both the
			// icon id and the row id.
			yield return StartCoroutine(ResourceLoad.LoadCharaIcon((uint)paramList[i].RewardTypeValue,
				(key, resObj, obj) =>
				{
					// The row index equals the source index because ScoutListItemCreate built
					// exactly one row per entry, in order.
					m_GachaScoutList[i].SetThumnail(obj, (uint)paramList[i].RewardTypeValue);
					m_ResourceKeyList.Add(key);
				}));
		}
	}

	/// <summary>
	/// Scoutチケットのガチャ情報設置
	/// </summary>
	/// <param name="paramList"></param>
	private void ScoutListItemCreate(List<Data_GachaScoutListParam> paramList)
	{
		for (int i = 0; i < paramList.Count; ++i)
		{
			GachaScoutListItem scoutItem = Instantiate(m_GachaScoutListItem, m_RootContent, false);
			scoutItem.Init((uint)paramList[i].RewardTypeValue, paramList[i],m_GachaListParam,m_GachaTypeParam,m_GachaEndCallback);
			m_GachaScoutList.Add(scoutItem);
		}
	}


	/// <summary>
	/// 閉じるボタンを押して閉じる
	/// </summary>
	public void ClosePopup()
	{
		StartCoroutine(CloseCoroutine());
	}

	/// <summary>
	/// 閉じるボタンを押して閉じるCoroutine
	/// </summary>
	private IEnumerator CloseCoroutine()
	{
		m_ScrollRectSe.ActiveSe = false;
		SoundManager.PlaySE(6u);
		yield return null;
		// Stops icon loading before the base Close runs.
		if (m_ResourceLoadCoroutine != null)
		{
			StopCoroutine(m_ResourceLoadCoroutine);
			m_ResourceLoadCoroutine = null;
		}
		Close();
	}

	/// <summary>
	/// ポップアップ演出終了時呼び出し
	/// </summary>
	public override void OpenEnd()
	{
		base.OpenEnd();
		m_ScrollRectSe.ActiveSe = true;
	}

	/// <summary>
	/// 破棄処理
	/// </summary>
	private void OnDestroy()
	{
		// Unloads every recorded key before the base cleanup runs.
		foreach (ulong resourceKey in m_ResourceKeyList)
		{
			ResourceLoad.Unload(resourceKey);
		}
		base.OnDestroy();
	}

}
