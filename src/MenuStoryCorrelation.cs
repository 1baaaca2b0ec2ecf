/*
 * Builds the relationship screen. It requests the correlation list, creates one header icon per
 * union, loads every character's master data, thumbnail and standing picture, and then shows the
 * first union. Two page items are created and reused: each page move refills the item at the
 * paging grid's current page index with the selected union index. Header clicks, flicks and
 * ShiftPage each shift the grid, update m_UnionIndex and call OnArmyShift. Keys from every
 * resource load are collected and unloaded when the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>関係値画面</summary>
public class MenuStoryCorrelation : BaseMenu
{
	[Header("--軍勢顯示道具")]
	[SerializeField] MenuStoryCorrelationItem m_Item;
	[Header("--軍勢道具的父項")]
	[SerializeField] GameObject m_ItemPare;

	[Header("--軍勢icon")]
	[SerializeField] ArmyIcon m_Icon;
	[Header("--軍勢標題的群組")]
	[SerializeField] MenuButtonGroup m_HederArmyGroup;
	[Header("--軍勢頁面")]
	[SerializeField] PagingGrid m_ArmyPage;

	private static readonly string TXT_KEY_TITLE = "correlation_title";//!< タイトルテキスト

	/// <summary>
	/// Per-character bundle handed to the page items through GetCharaData; the entry is added first
	/// and its sprites are filled by the load coroutines afterwards.
	/// </summary>
	public class CharaData
	{
		public MasterCharaData mstChara;
		public Sprite stand;
		public Sprite icon;
		public List<Data_Correlation_Chara> correlationData;
	}

	/// <summary>
	/// Keyed by character master ID and filled once in InitLoat.
	/// </summary>
	private Dictionary<uint, CharaData> m_CharaDataDic = new Dictionary<uint, CharaData>();
	private List<MasterUnionData> m_UnionMasterList = new List<MasterUnionData>();

	private CharaData m_NowCharaData;

	/// <summary>
	/// Receives every key from icon and stand loads, so OnDestroy can unload them.
	/// </summary>
	private List<ulong> m_uKeyList = new List<ulong>(); //!< 管理番号リスト

	private eMenu m_BackMenu;//!< 戻るメニュー番号

	private ItemObjectList<MenuStoryCorrelationItem> m_TipsItems; //!< ページアイテム
	private int m_UnionIndex; //!< 選択中の軍勢インデックス
	/// <summary>
	/// Starts at -1 so the first OnArmyShift never matches and always fills a page item.
	/// </summary>
	private int m_PrevPageIndex = -1; //!< 前回のページ番号
	private List<Data_Correlation> m_Data = new List<Data_Correlation>(); //!< 関係値データ
	private List<ArmyIcon> m_ArmyIcomList = new List<ArmyIcon>(); //!< 軍勢アイコンリスト

	void OnDestroy()
	{
		for(int i = 0; i < m_uKeyList.Count;i++)
		{
			ResourceLoad.Unload(m_uKeyList[i]);
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
		CommonUI.ShowTitle(CommonUI.eMenuArea.Relation, GlobalText.GetText(TXT_KEY_TITLE));
		CommonUI.ShowHome();
	}

	/// <summary>
	/// 初期化.
	/// 遷移時に必要なデータがあればここで受けとる.
	/// </summary>
	/// <param name="hash"></param>
	public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);
		// 戻りメニューを取得
		m_BackMenu = DataGetter.GetDicValue(hash, "back", eMenu.MainStorySelect);

		//チュートリアル画面遷移制限
		TutorialManager.SeccondTutorialBackKeyLock(TutorialManager.eSecondProgress.StoryCorrelation);

		// The response is handled in a coroutine because setup has to wait on sprite loads.
		Api.Request("correlation/correlationList", null, (result) =>
		{
			StartCoroutine(ApiSuccess(result));
		});
	}

	/// <summary>
	/// 通信成功.
	/// </summary>
	/// <param name="result">通信結果</param>
	private IEnumerator ApiSuccess(object result)
	{
		DataBase data = new DataBase(result);
		m_Data = data.CreateList<Data_Correlation>("correlation");

		//軍勢icon作成
		for(int i = 0; i < m_Data.Count; i++)
		{
			ArmyIcon icon = GameObject.Instantiate(m_Icon);
			Util.Attach(m_HederArmyGroup.gameObject, icon.gameObject);
			// Each icon is given its position in m_Data, the same index space as m_UnionIndex.
			icon.Init(i, m_Data[i].mst_union_id);
			m_ArmyIcomList.Add(icon);
		}

		//イベント設定
		m_HederArmyGroup.onClickEvent += OnClickHeaderArmy;
		//リセット
		m_HederArmyGroup.ResetChildReference();

		// Page items are created and the first page is shown only after every character is in the
		// dictionary, since the items read sprites through GetCharaData.
		yield return StartCoroutine(InitLoat());

		//アイテム作成
		m_TipsItems = new ItemObjectList<MenuStoryCorrelationItem>(m_Item, 2, m_ItemPare.transform);

		//ページ設定
		MovePage(0);

		yield return null;

		//フェードイン
		ScreenManager.FadeIn(
			()=>
			{
				TutorialManager.SeccondTutorialRun(TutorialManager.eSecondProgress.StoryCorrelation);
			});
	}

	/// <summary>
	/// キャラデータ取る
	/// </summary>
	/// <returns>キャラデータ</returns>
	private CharaData GetCharaData(uint _charaId)
	{
		// Uses the indexer, so an ID not loaded in InitLoat throws KeyNotFoundException.
		return m_CharaDataDic[_charaId];
	}

	/// <summary>
	/// 読み込み
	/// </summary>
	/// <returns> The loat.</returns>
	private IEnumerator InitLoat()
	{
		for(int uni_idx = 0;uni_idx < m_Data.Count;uni_idx++)
		{
			//軍勢マスター取る
			m_UnionMasterList.Add(MasterBase<MasterUnionData>.Get((uni_idx + 1).ToString()));

			for(int chara_idx = 0; chara_idx < m_Data[uni_idx].charaList.Count; chara_idx++)
			{
				Data_Correlatiom_Army army_data = m_Data[uni_idx].charaList[chara_idx];

				//キャラマスター取る
				MasterCharaData mst = MasterBase<MasterCharaData>.Get(army_data.mst_chara_id.ToString());

				CharaData data = new CharaData();
				data.mstChara = mst;
				data.correlationData = army_data.correlationList;
				// Add throws if the same character ID appears twice across the union lists.
				m_CharaDataDic.Add(army_data.mst_chara_id, data);

				// Icon and stand load one after the other for each character, so setup time grows
				// with the total character count.
				yield return StartCoroutine(LoadCharaIcon(army_data.mst_chara_id));
				yield return StartCoroutine(LoadCharaStand(army_data.mst_chara_id));
			}
		}
	}

	/// <summary>
	/// キャラの立絵読み込み
	/// </summary>
	/// <returns>The chara stand.</returns>
	/// <param name="charaID">Chara I.</param>
	/// <param name="callback">Callback.</param>
	private IEnumerator LoadCharaStand(uint charaID, System.Action<Sprite> callback = null)
	{
		// A cached sprite skips loading and is passed to the callback at once.
		if (m_CharaDataDic[charaID].stand != null)
		{
			if (callback != null)
			{
				callback(m_CharaDataDic[charaID].stand);
			}
			yield break;
		}
		yield return StartCoroutine(ResourceLoad.LoadCharaStandSprite(charaID, (ukey, obj, sp) =>
		{
			m_CharaDataDic[charaID].stand = sp;
			m_uKeyList.Add(ukey);
			if(callback != null)
			{
				callback(sp);
			}
		}));
	}

	/// <summary>
	/// キャラのサムネイル読み込み
	/// </summary>
	/// <returns>The chara icon.</returns>
	/// <param name="charaID">Chara I.</param>
	/// <param name="callback">Callback.</param>
	private IEnumerator LoadCharaIcon(uint charaID, System.Action<Sprite> callback = null)
	{
		if(m_CharaDataDic[charaID].icon != null)
		{
			if (callback != null)
			{
				callback(m_CharaDataDic[charaID].icon);
			}
			yield break;
		}
		
		// The loader's enumerator is yielded directly, which Unity runs as a nested coroutine.
		yield return ResourceLoad.LoadCharaThumTexture(charaID, (ukey, obj, sp) =>
		{
			m_CharaDataDic[charaID].icon = sp;
			if (callback != null)
			{
				callback(sp);
			}
			m_uKeyList.Add(ukey);
		});
	}


	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		//フリック
		if (IsEnableFlick())
		{
			// A left flick moves to the next union and a right flick to the previous one.
			switch (InputManager.GetFlickDir(0))
			{
				case TouchInput.eFlickDir.Left:
					{
						ShiftPage(1);
						break;
					}
				case TouchInput.eFlickDir.Right:
					{
						ShiftPage(-1);
						break;
					}
			}
		}
	}

	/// <summary>
	/// フリックが有効かどうか.
	/// </summary>
	/// <returns>フリックが有効かどうか.</returns>
	private bool IsEnableFlick()
	{
		// Flicks are ignored while the input manager is missing, the screen is touch-guarded, any
		// popup is open, or the grid is still shifting.
		return SingletonMonoBehaviour<InputManager>.isInstance
			&& InputManager.IsFlick(0)
			&& ScreenManager.touchGuardEnable == false
			&& PopupManager.showingCount == 0
			&& m_ArmyPage.isShifting == false;
	}

	/// <summary>
	/// ヘッダー軍勢のクリックチェック.
	/// </summary>
	/// <param name="index"></param>
	private void OnClickHeaderArmy(int index)
	{
		//移動途中なら終了
		if (m_ArmyPage.isShifting)
		{
			return;
		}
		//現在選択中なら終了
		if (m_UnionIndex == index)
		{
			return;
		}
		SoundManager.PlaySE(1);
		MovePage(index);
	}

	/// <summary>
	/// 右移動のチェック.
	/// </summary>
	private void MovePage(int index)
	{
		// Picks the grid's shift direction and wraps at the ends. With three unions, 0 to 2 shifts
		// -1, 2 to 0 shifts +1, and 2 to 1 shifts -1. On the first call, from 0 to 0 with several
		// unions, no earlier branch matches and dir is 1.
		int dir = 0;
		if (m_UnionIndex == 0 && index == m_Data.Count - 1)
		{
			dir = -1;
		}
		else
			if (m_UnionIndex == m_Data.Count - 1 && index == 0)
		{
			dir = 1;
		}
		else
			if (m_UnionIndex > index)
		{
			dir = -1;

		}
		else
		{
			dir = 1;
		}
		m_UnionIndex = index;
		m_ArmyPage.ShiftPage(dir);

		//ページの移動されたら
		OnArmyShift();
	}

	/// <summary>
	/// ページ移動.
	/// </summary>
	private void OnArmyShift()
	{
		// Only two page items exist, so the grid's page index, not the union index, chooses which
		// item gets refilled.
		int pageIndex = m_ArmyPage.pageIndex;

		//ページIDが同じなら処理を中止
		if (m_PrevPageIndex == pageIndex)
		{
			return;
		}
		SetItem(m_TipsItems[pageIndex]);
		m_PrevPageIndex = pageIndex;

		UpdateArmyIcons();
	}

	/// <summary>
	/// アイテム設定.
	/// </summary>
	private void SetItem(MenuStoryCorrelationItem _item)
	{
		_item.Init(m_Data, m_UnionMasterList, GetCharaData);
		_item.DispUpdate(m_UnionIndex);
	}

	/// <summary>
	/// 軍勢ヘッダーのアイコン更新.
	/// </summary>
	private void UpdateArmyIcons()
	{
		for (int i = 0; i < m_ArmyIcomList.Count; i++)
		{
			m_ArmyIcomList[i].SetSellect(m_UnionIndex == i);
		}
	}

	/// <summary>
	/// ページをシフト.
	/// </summary>
	public void ShiftPage(int direction)
	{
		if (m_ArmyPage.isShifting)
		{
			return;
		}

		SoundManager.PlaySE(4);
		// Mathf.Repeat wraps the index: with four unions, 3 + 1 gives 0 and 0 - 1 gives 3.
		m_UnionIndex = (int)Mathf.Repeat(m_UnionIndex + direction, m_Data.Count);
		m_ArmyPage.ShiftPage(direction);

		//ページの移動されたら
		OnArmyShift();
	}

	/// <summary>
	/// ←走行チェック
	/// </summary>
	protected override void OnBack()
	{
		//ここで共通チェックが来る
		base.OnBack();
		// Returns to the menu read from the back key in Init, which defaults to MainStorySelect.
		ScreenManager.FadeOut(
			() =>
			{
				UnitySceneManager.LoadMenu(m_BackMenu);
			});
	}

	/// <summary>
	/// メニュー終了時のコールバック.
	/// </summary>
	public override void OnExit()
	{
		SingletonMonoBehaviour<ResourceManager>.Instance.DidReceiveMemoryWarning(string.Empty);
		base.OnExit();
		CommonUI.ShowFooter();
		CommonUI.HideHome();
	}
}
