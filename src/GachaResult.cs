/*
 * Shows what a gacha draw returned. Init reads the result list, the page param and the union index
 * from the menu hash, then opens either a single card status view or a grid of cards. The grid and
 * status view share m_GachaResultType, which records whether a card's status is open over the grid
 * so back closes it before leaving. Leaving by the top button or back reloads the gacha menu with
 * the display id and, for union gachas, the union index. Draw-again buttons send the matching
 * single or multi data back through GachaManager.GachaCheck unless the result is flagged
 * once-only.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaResult : BaseMenu
{
	/// <summary>
	/// View state of this screen, separate from Data_GachaResultList.eGachaResultType, which only
	/// picks the view to open.
	/// </summary>
	public enum eGachaResultType
	{
		None = 0,
		SingleResult,
		MultiResult,
		MultiResultStatus,
	}

	eGachaResultType m_GachaResultType;
	Data_GachaResultList m_GachaResultList;
	List<Data_RewardData> m_GachaResultRewardList = new List<Data_RewardData>();
	Data_GachaListParam m_GachaListParam;

	[SerializeField] GachaResultStatus m_GachaResultStatus;
	[SerializeField] CardList m_CardList;
	[SerializeField] GameObject m_OkButton;

	/// <summary>
	/// Copied from the result only when nonzero, else stays 0; passed to every status view.
	/// </summary>
	int m_LimitMaxAddLevel;
	string m_PresentText = string.Empty;

	const int CARD_LIST_CREATE_INIT_COUNT = 8;
	const int UNION_SELECT_INIT_INDEX = -1;
	/// <summary>
	/// -1 means a non-union gacha; otherwise it indexes the param's UnionGachaList.
	/// </summary>
	int m_UnionSelectIndex = UNION_SELECT_INIT_INDEX;

	#region INIT
	public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);

		if (hash.ContainsKey("gachaResultList"))
		{
			m_GachaResultList = (Data_GachaResultList)hash["gachaResultList"];
		}

		if (hash.ContainsKey("gachaListParam"))
		{
			m_GachaListParam = (Data_GachaListParam)hash["gachaListParam"];
		}

		if (hash.ContainsKey("unionSelectIndex"))
		{
			m_UnionSelectIndex = (int)hash["unionSelectIndex"];
		}

		// gachaResultList must be in the hash; the lines below read it without a null check.
		if(!string.IsNullOrEmpty(m_GachaResultList.PresentText)) 
		{
			m_PresentText = m_GachaResultList.PresentText;
		}

		if(m_GachaResultList.LimitAddMaxLevel != 0) 
		{
			m_LimitMaxAddLevel = m_GachaResultList.LimitAddMaxLevel;
		}
		
		// Result types other than Single and Multi open neither view, so CreateEnd and the fade-in
		// never run.
		switch (m_GachaResultList.ResultType)
		{
			case (int)Data_GachaResultList.eGachaResultType.Single:
				ShowSingleStatus();
				break;
			case (int)Data_GachaResultList.eGachaResultType.Multi:
				ShowMultiList();
				break;
		}
	}

	private void ShowSingleStatus()
	{
		m_GachaResultType = eGachaResultType.SingleResult;

		m_GachaResultStatus.Init(m_GachaResultList.GachaResultParam[0],
									m_GachaResultType, m_LimitMaxAddLevel, Configuration.CARD_MAX_LIMITBREAK_COUNT,
								() =>
								{
									CreateEnd();
								});
		if (m_GachaListParam != null)
		{
			// Scout gachas hide the one-more button.
			m_GachaResultStatus.SetOneMoreButton(!(m_GachaListParam.GachaType == (int)Data_GachaList.eGachaType.SCOUT));
		}
	}

	private void ShowMultiList()
	{
		m_GachaResultType = eGachaResultType.MultiResult;
		m_CardList.gameObject.SetActive(true);

		List<System.Action<CardGridItem>> clickActions = new List<System.Action<CardGridItem>>();
		// Every card gets the same click handler; the list builds 8 items at first and calls
		// CreateEnd when done.
		for(int i = 0; i < m_GachaResultList.GachaResultParam.Count; i++) 
		{
			clickActions.Add(OnCardClick);
		}
		m_CardList.UserListCreate(m_GachaResultList.GachaResultParam, clickActions, CARD_LIST_CREATE_INIT_COUNT,
									null, () => { CreateEnd(); }, true);
	}
	#endregion

	#region MENU_INIT
	/// <summary>
	/// Runs once the first view is built; the OK button goes to the tutorial only after the fade-in
	/// completes.
	/// </summary>
	private void CreateEnd()
	{
		CommonUIInitialize();
		ScreenManager.FadeIn(() =>
		{
			FadeInEnd();
		});
	}

	private void FadeInEnd()
	{
		TutorialManager.TutorialProcessRun(m_OkButton);
	}
	#endregion

	#region LIST_INITIALIZE
	/// <summary>
	/// The status view's callback hides the grid and sets MultiResultStatus only once it has
	/// loaded, with touch blocked until then.
	/// </summary>
	private void OnCardClick(CardGridItem cardParam)
	{
		ScreenManager.touchGuardEnable = true;
		var param = cardParam.callbackData as Data_CardParam;
		m_GachaResultStatus.Init(param, m_GachaResultType, m_LimitMaxAddLevel, cardParam.GetMaxLimitBreakCount, () =>
		{
			m_CardList.gameObject.SetActive(false);
			m_GachaResultType = eGachaResultType.MultiResultStatus;
			ScreenManager.touchGuardEnable = false;
		});

	}
	#endregion

	#region INPUT_CLICK
	public void OnGachaTop()
	{
		SoundManager.PlaySE(2u);
		ScreenManager.touchGuardEnable = true;

		var sendKeyValuePairs = new Dictionary<string, object>();
		sendKeyValuePairs.Add("gachaDisplayId", m_GachaListParam.MstGachaDisplayId);
		if (m_GachaListParam.GachaType == (int)Data_GachaList.eGachaType.UNION)
		{
			sendKeyValuePairs.Add("unionDisplayIndex", m_UnionSelectIndex);
		}
		ScreenManager.FadeOut(() =>
		{
			UnitySceneManager.LoadMenu(eMenu.GachaMenu, sendKeyValuePairs, true);
		});
	}

	/// <summary>
	/// The union index picks between the page's own single data and the selected union's; the name
	/// is used only by the once-limit popup.
	/// </summary>
	public void OnAgainSingleGachaClick()
	{
		SoundManager.PlaySE(2u);
		string gachaName = string.Empty;
		if (m_UnionSelectIndex == UNION_SELECT_INIT_INDEX)
		{
			gachaName = m_GachaListParam.SingleGachaData.GachaName;
		}
		else
		{
			gachaName = m_GachaListParam.UnionGachaList[m_UnionSelectIndex].SingleGachaData.GachaName;
		}

		//名前と初回ガチャフラグ持ってくる
		if (m_GachaResultList.OnceLimitFlg)
		{
			GachaManager.ShowGachaOnceLimitResultPopup(gachaName);
			return;
		}
		
		if(m_UnionSelectIndex == UNION_SELECT_INIT_INDEX)
		{
			GachaManager.GachaCheck(m_GachaListParam, m_GachaListParam.SingleGachaData, m_UnionSelectIndex);
		}
		else
		{
			GachaManager.GachaCheck(m_GachaListParam, m_GachaListParam.UnionGachaList[m_UnionSelectIndex].SingleGachaData, m_UnionSelectIndex);
		}
	}

	/// <summary>
	/// Same flow as the single version but with the multi data.
	/// </summary>
	public void OnAgainMultiGachaClick()
	{
		SoundManager.PlaySE(2u);

		ScreenManager.touchGuardEnable = true;
		string gachaName = string.Empty;
		if (m_UnionSelectIndex == UNION_SELECT_INIT_INDEX)
		{
			gachaName = m_GachaListParam.MultiGachaData.GachaName;
		}
		else
		{
			gachaName = m_GachaListParam.UnionGachaList[m_UnionSelectIndex].MultiGachaData.GachaName;
		}

		//名前と初回ガチャフラグ持ってくる
		if (m_GachaResultList.OnceLimitFlg)
		{
			GachaManager.ShowGachaOnceLimitResultPopup(gachaName);
			return;
		}

		if (m_UnionSelectIndex == UNION_SELECT_INIT_INDEX)
		{
			GachaManager.GachaCheck(m_GachaListParam, m_GachaListParam.MultiGachaData, m_UnionSelectIndex);
		}
		else
		{
			GachaManager.GachaCheck(m_GachaListParam, m_GachaListParam.UnionGachaList[m_UnionSelectIndex].MultiGachaData, m_UnionSelectIndex);
		}
	}

	/// <summary>
	/// Returns to the grid; OnBack calls this while a status view is open.
	/// </summary>
	public void CloseStatus()
	{
		SoundManager.PlaySE(2u);
		//ステータスが開いている時に戻るボタンを押した時。
		m_CardList.gameObject.SetActive(true);
		m_GachaResultType = eGachaResultType.MultiResult;
	}
	#endregion

	#region
	public static void CommonUIInitialize()
	{
		CommonUI.ShowTitle(CommonUI.eMenuArea.Gacha, GlobalText.GetText(GlobalTextID.GACHA_WINDOW_TITLE));
		CommonUI.ShowHeader();
		CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutB);
		CommonUI.HideFooter();
	}

	/// <summary>
	/// Restores the footer that CommonUIInitialize hid.
	/// </summary>
	public override void OnExit()
	{
		base.OnExit();
		CommonUI.ShowFooter();
	}
	#endregion

	/// <summary>
	/// Releases status view resources, then runs two collection passes around pending finalizers
	/// before unloading unused assets.
	/// </summary>
	private void OnDestroy()
	{
		m_GachaResultStatus.ResourceRelease();
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	protected override void OnBack()
	{
		ScreenManager.touchGuardEnable = true;
		// Only an open status view is closed in place; any other state reloads the gacha menu,
		// with the back key locked during the fade.
		switch (m_GachaResultType)
		{
			case eGachaResultType.MultiResultStatus:
				CloseStatus();
				ScreenManager.touchGuardEnable = false;
				break;
			default:
				var sendKeyValuePairs = new Dictionary<string, object>();
				sendKeyValuePairs.Add("gachaDisplayId", m_GachaListParam.MstGachaDisplayId);
				if (m_GachaListParam.GachaType == (int)Data_GachaList.eGachaType.UNION)
				{
					sendKeyValuePairs.Add("unionDisplayIndex", m_UnionSelectIndex);
				}
				InputManager.BackKeyEventLock(true);
				ScreenManager.FadeOut(() =>
				{
					UnitySceneManager.LoadMenu(eMenu.GachaMenu, sendKeyValuePairs, true);
				});
				break;
		}
	}
}
