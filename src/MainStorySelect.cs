/*
 * Runs the main story selection menu. It shows one page per army and lets the player switch army
 * by flicking or by tapping the army icon row. From the page item the player can start or unlock a
 * story. Init fetches the story list and loads the page item, then PageInit places that item under
 * the chosen army's page root. Later page changes go through OnArmyShift, which moves the item,
 * refreshes the icons and plays that army's BGM. m_PrevPageIndex and the static s_LastArmyID track
 * the current army, and s_LastArmyID keeps it across menu instances.
 */
using UnityEngine;

#pragma warning disable 649

/// <summary>
/// メインストーリー選択のメニュー
/// </summary>
public class MainStorySelect : BaseMenu
{
	/// <summary>
	/// 1-based army ID, equal to page index + 1. It is static, so it outlives this menu and is the
	/// default army when Init gets no "select_army_id".
	/// </summary>
	private static int s_LastArmyID = 1;

	[Header("--軍勢頁面")]
	[SerializeField] private PagingGrid		   m_ArmyPage;

	[Header("--軍勢頁面表格的父項")]
	[SerializeField] private Transform		   m_ArmyPageGridRoot;

	[Header("--軍勢頁面項目")]
	[SerializeField] private ArmyPageItem	   m_PageItem;

	[Header("--軍勢icon的群組")]
	[SerializeField] private MenuButtonGroup   m_ArmyIconGroup;

	/// <summary>
	/// One root per page, taken from the children of m_ArmyPageGridRoot in PageInit; the single
	/// page item is reparented between them.
	/// </summary>
	private Transform[]						   m_PageRoots = null;
	/// <summary>
	/// Page index the page item was last placed on, compared with m_ArmyPage.pageIndex to tell
	/// whether the page really changed.
	/// </summary>
	private int								   m_PrevPageIndex;
	private UtilImageOnOff[]				   m_ArmyIcons = null;
	private StorySelectItem					   m_SelectStory = null;

	private void Start()
	{
		m_ArmyIconGroup.onClickEvent += OnClickArmyIcon;
	}

	private void OnDestroy()
	{
		// Drops the cached story list, so the next InitCoroutine has to request it again.
		StoryListRequester.DeleteCache();
	}

	private void Update()
	{
		if (!Global.IsEnableFlick() || TutorialManager.IsFirstTutorial)
		{
			return;
		}

		switch (InputManager.GetFlickDir())
		{
			case TouchInput.eFlickDir.Left:
				ShiftPage(1);
				break;

			case TouchInput.eFlickDir.Right:
				ShiftPage(-1);
				break;

			default:
				Debug.LogError("not applicable");
				break;
		}
	}

	#region 操作

	/// <summary>
	/// Unlocked stories start at once. Locked ones ask for an unlock, and on success the item
	/// unlocks and the page refreshes through UpdatePage. During the first tutorial, the tutorial
	/// step is advanced both before asking and after the unlock.
	/// </summary>
	private void OnClickStory(StorySelectItem storyItem)
	{
		SoundManager.PlaySE(2u);

		//解鎖済み
		if (storyItem.isUnlocked)
		{
			StartStory(storyItem);
		}
		//未解鎖
		else
		{
			if (TutorialManager.IsFirstTutorial)
			{
				// 信じられない処理、分岐処理になっていない。最初は1個に見えるダミーみたいな印象を受ける。
				TutorialManager.TutorialProcessRun(m_PageItem.chapterGroup.storyGroup.Items[0].gameObject);
			}

			//解鎖リクエスト
			StartCoroutine(UnlockPopup.AskUnlockCoroutine(storyItem.mainStory.mstUnionID, storyItem.storyData.mstMainStoryID,
				() =>
				{
					if (TutorialManager.IsFirstTutorial)
					{
						storyItem.storyData.TutorialUpdateLockType();
						TutorialManager.TutorialProcessRun();
					}
					storyItem.Unlock(m_PageItem.UpdatePage);
				}));
		}
	}

	private void StartStory(StorySelectItem storyItem)
	{
		// Remembers the army shown now, so a later Init without an explicit army reopens it; for
		// example, page index 2 stores 3.
		s_LastArmyID = m_ArmyPage.pageIndex + 1;
		// MoveADV reads the chapter and union IDs from this after the request succeeds.
		m_SelectStory = storyItem;

		ReqStartStory(storyItem.mainStory.mstUnionID, storyItem.storyData.mstMainStoryID, OnSuccessStartStory);
	}

	/// <summary>
	/// Posts story/selectMain with the touch guard on. The success and failure callbacks both clear
	/// the guard and the wait flag, so the returned WaitWhile ends either way. onSuccess runs only
	/// on success.
	/// </summary>
	private static CustomYieldInstruction ReqStartStory(uint mstUnionID, uint mstMainStoryID, System.Action<object> onSuccess)
	{
		bool wait = true;

		ScreenManager.touchGuardEnable = true;

		System.Collections.Hashtable postData = new System.Collections.Hashtable();
		postData["userID"] = Global.UserId;
		postData["mstUnionID"] = mstUnionID;
		postData["mstMainStoryID"] = mstMainStoryID;
		postData["masterVersion"] = Global.master_version;

		Api.Request("story/selectMain", postData,
			result =>
			{
				wait = false;
				ScreenManager.touchGuardEnable = false;
				onSuccess.Invoke(result);
			},
			() =>
			{
				wait = false;
				ScreenManager.touchGuardEnable = false;
				return null;
			});

		return new WaitWhile(() => { return wait; });
	}

	/// <summary>
	/// Reads the script name, first-clear rewards and voice download list from the response, then
	/// fades out before switching scene.
	/// </summary>
	private void OnSuccessStartStory(object result)
	{
		var reqData = new DataBase(result);

		string scriptName = reqData.getValue<string>("scriptName");
		var rewards = reqData.CreateList<Data_RewardData>("rewardDataList");
		var voiceList = new Data_DownloadList(reqData.getValue<object>("voiceDownloadData"));

		ScreenManager.FadeOut(() =>
		{
			MoveADV(scriptName, rewards, voiceList);
		});
	}

	private void MoveADV(string scriptName, System.Collections.Generic.List<Data_RewardData> rewards, Data_DownloadList voiceList)
	{
		//音楽を止める
		SoundManager.StopBGM(false);

		// Parameters for the Story scene; "back_menu" leads back to this menu afterwards.
		var hash = new System.Collections.Generic.Dictionary<string, object>();
		hash.Add("story_name", scriptName);
		hash.Add("type", StoryScene.eStory_Type.MAIN);
		hash.Add("back_menu", eMenu.MainStorySelect);
		hash.Add("first_rewards", rewards);
		hash.Add("story_id", m_SelectStory.chapterItem.chapterData.chapterID);					// StoryAdv でチャプター討伐数ロード時に参照している
		hash.Add("id", m_SelectStory.mainStory.mstUnionID);

		// If voice files need updating, the download scene runs first and passes the same
		// parameters on to the Story scene. Otherwise the Story scene loads directly and all menus
		// are destroyed.
		VoiceMangeUtil.CheckFilesUpdate(voiceList, (bool isUpdate) =>
		{
			if (isUpdate)
			{
				VoiceMangeUtil.MoveDLScene(voiceList, eScene.Story, hash);
			}
			else
			{
				UnitySceneManager.LoadScene(eScene.Story, hash, destroyAllMenu: true);
			}
		});
	}

	#endregion

	#region clone baseMenu

	private void OnClickArmyIcon(int index)
	{
		// Clicks are ignored while the page item is still scrolling, and on the army already
		// shown.
		if (m_PageItem.isScrollEffecting)
		{
			return;
		}

		if (m_ArmyPage.pageIndex == index)
		{
			return;
		}

		SoundManager.PlaySE(1u);

		MovePage(index);
	}

	private void MovePage(int index)
	{
		// Clamped to a valid page; with a page length of 4, index 7 becomes 3.
		index = Mathf.Clamp(index, 0, m_ArmyPage.pageLength - 1);

		if (m_PrevPageIndex == index)
		{
			return;
		}

		m_ArmyPage.MovePage(index);

		OnArmyShift();
	}

	public void ShiftPage(int direction)
	{
		m_ArmyPage.ShiftPage(direction);

		// This compares before OnArmyShift updates m_PrevPageIndex, so a shift that leaves the
		// page unchanged plays no sound.
		if (m_PrevPageIndex != m_ArmyPage.pageIndex)
		{
			SoundManager.PlaySE(4u);
		}

		OnArmyShift();
	}

	private void OnArmyShift()
	{
		int nowPageIndex = m_ArmyPage.pageIndex;

		// Stored even when the page did not change.
		s_LastArmyID = nowPageIndex + 1;

		if (m_PrevPageIndex == nowPageIndex)
		{
			return;
		}

		// Needs m_PageRoots, which PageInit builds.
		m_PageItem.ScrollPage(nowPageIndex, m_PageRoots[nowPageIndex]);

		UpdateArmyIcons();

		// Updated only after the move, so the early return above stops repeated calls for the same
		// page.
		m_PrevPageIndex = nowPageIndex;
		PlayArmyBGM(nowPageIndex);
	}

	private void UpdateArmyIcons()
	{
		// Only the current page's icon is switched on, and that page's button is disabled so it
		// can't be clicked again.
		for (int i = 0; i < m_ArmyIcons.Length; i++)
		{
			m_ArmyIcons[i].ImageSet(i == m_ArmyPage.pageIndex);
		}

		for (int i = 0; i < m_ArmyIconGroup.contentsCount; i++)
		{
			m_ArmyIconGroup.GetContent(i).button.enabled = (i != m_ArmyPage.pageIndex);
		}

		// The content at index 6, after the six army icons, is always hidden here.
		m_ArmyIconGroup.GetContent(6).gameObject.SetActive(false);
	}

	#endregion

	#region BaseMenu

	/// <summary>
	/// 戻る
	/// </summary>
	protected override void OnBack()
	{
		base.OnBack();

		ScreenManager.FadeOut(() =>
		{
			UnitySceneManager.LoadMenu(eMenu.ArmySelect, null, false);
		});
	}

	/// <summary>
	/// BRメニュー初期化
	/// </summary>
	/// <param name="hash"></param>
	public override void Init(System.Collections.Generic.Dictionary<string, object> hash)
	{
		base.Init(hash);

		// CommonUI の表示を切り替える
		CommonUI.ShowTitle(CommonUI.eMenuArea.Story, GlobalText.GetText(eTextFileId.Menu, "mainstory_menu_title"));
		CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutC);
		CommonUI.ShowHome();

		StartCoroutine(InitCoroutine(hash));
	}

	private System.Collections.IEnumerator InitCoroutine(System.Collections.Generic.Dictionary<string, object> hash)
	{
		// Falls back to the statically stored last army. IDs are 1-based, so PageInit gets armyId
		// - 1.
		int armyId = DataGetter.GetDicValue(hash, "select_army_id", s_LastArmyID);

		//ストーリー情報の取得
		yield return StoryListRequester.GetCacheOrRunAPI(0);

		// 先にデータ読込処理をジャンプさせる。（生成遅延）
		yield return m_PageItem.Load();

		// Icons are collected once and reused if Init runs again.
		if (m_ArmyIcons == null)
		{
			m_ArmyIcons = m_ArmyIconGroup.GetComponentsInChildren<UtilImageOnOff>();
		}
		PageInit(armyId - 1);

		UpdateArmyIcons();

		yield return new WaitForSeconds(0.5f);

		ScreenManager.FadeIn(() =>
		{
			// The tutorial pointer targets the first story item only after the fade-in ends.
			if (TutorialManager.IsFirstTutorial)
			{
				TutorialManager.TutorialProcessRun(m_PageItem.chapterGroup.storyGroup.Items[0].gameObject);
			}
		});
	}

	/// <summary>
	/// 軍勢のページを初期化
	/// </summary>
	private void PageInit(int armyIndex)
	{
		// Built once, with one entry per child of the grid root, in child order.
		if (m_PageRoots == null)
		{
			m_PageRoots = new Transform[m_ArmyPageGridRoot.childCount];
			for (int i = 0; i < m_ArmyPageGridRoot.childCount; ++i)
			{
				m_PageRoots[i] = m_ArmyPageGridRoot.GetChild(i);
			}
		}
		int nowPageIndex = armyIndex;

		// armyIndex is not clamped here, so it must be a valid page index.
		m_ArmyPage.SetPage(nowPageIndex);

		// Passing false keeps the page item's local layout under its new root.
		m_PageItem.transform.SetParent(m_PageRoots[nowPageIndex].transform, false);

		// 今のコードだと毎回 m_PageItem を再初期化しているので この格好で OK. 
		m_PageItem.Init(nowPageIndex, OnClickStory);
		m_PrevPageIndex = nowPageIndex;
		PlayArmyBGM(armyIndex);
	}

	private void PlayArmyBGM(int index)
	{
		// Each army's BGM follows BGM 5 in enum order: page 0 plays BGM 5, page 2 plays BGM 5 +
		// 2.
		SoundManager.PlayBGM((Configuration.eBGMNo)((int)Configuration.eBGMNo.ADVOda + index));
	}

	#endregion
}
