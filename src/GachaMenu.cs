/*
 * A Unity menu that requests the gacha list from the server in Init, loads one key-visual sprite
 * per entry, then builds one page and one tab button per entry and opens a starting page. Pages
 * change through flicks in Update, arrow buttons via ArrowChangePage, and tab clicks via MovePage.
 * Each of these calls TabButtonActiveChange, which highlights the open tab and may start the union
 * tutorial. Back and Home fade out and load the main menu. OnDestroy unloads the loaded sprites
 * and has each page release its own resources, popups and event handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaMenu : BaseMenu
{
	[SerializeField]
	private PagingGrid m_PageGridLayout;

	[SerializeField]
	private GachaPageItem m_GachaPageItem;

	[SerializeField]
	private UnityUIAtlas m_GachaUIAtlas;

	[SerializeField]
	private MenuButtonGroup m_ButtonGroup;

	[SerializeField]
	private MenuButtonContents m_ButtonContent;

	private Data_GachaList m_GachaList;

	private uint m_GachaDisplayId;

	private int m_GachaPageIndex;

	private Sprite[] m_KeyVisualResourceSprite;

	private List<ulong> m_KeyVisualResourceKeyList;

	private ItemObjectList<GachaPageItem> m_GachaPageItemList;

	private const int LEFT_FLICK_VALUE = 1;

	private const int RIGHT_FLICK_VALUE = -1;

	/// <summary>
	/// Stays -1 unless the Init hash supplies "unionDisplayIndex". It is passed only to pages of
	/// union type.
	/// </summary>
	private int m_UnionDisplayIndex = -1;

	private void Update()
	{
		if (IsEnableFlick())
		{
			// For any other flick direction num stays 0, so ShiftPage(0) still runs and the tabs
			// are refreshed.
			int num = 0;
			switch (InputManager.GetFlickDir())
			{
			case TouchInput.eFlickDir.Left:
				num = LEFT_FLICK_VALUE;
				SoundManager.PlaySE(4u);
				break;
			case TouchInput.eFlickDir.Right:
				num = RIGHT_FLICK_VALUE;
				SoundManager.PlaySE(4u);
				break;
			}
			m_PageGridLayout.ShiftPage(num);
			TabButtonActiveChange(m_PageGridLayout.pageIndex);
		}
	}

	public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);
		SoundManager.PlayBGM(Configuration.eBGMNo.MainMenu);
		if (hash.ContainsKey("gachaDisplayId"))
		{
			m_GachaDisplayId = (uint)hash["gachaDisplayId"];
		}
		if (hash.ContainsKey("unionDisplayIndex"))
		{
			m_UnionDisplayIndex = (int)hash["unionDisplayIndex"];
		}
		Hashtable hashtable = new Hashtable();
		hashtable["userID"] = Global.UserId;
		// The success path starts a coroutine. touchGuardEnable is cleared only when that
		// coroutine's fade-in completes.
		Api.Request("gacha/gachaList", hashtable, delegate(object result)
		{
			GetGachaListSuccess(result);
		}, GetGachaListFaild, true);
	}

	public void ArrowChangePage(int shift)
	{
		SoundManager.PlaySE(4u);
		m_PageGridLayout.ShiftPage(shift);
		TabButtonActiveChange(m_PageGridLayout.pageIndex);
	}

	private void MovePage(int index)
	{
		if (m_PageGridLayout.pageIndex != index)
		{
			SoundManager.PlaySE(1u);
			m_PageGridLayout.MovePage(index);
			TabButtonActiveChange(m_PageGridLayout.pageIndex);
		}
	}

	/// <summary>
	/// Tab i is highlighted when i equals index. Tabs flagged as new show their New icon except the
	/// one just opened.
	/// </summary>
	private void TabButtonActiveChange(int index)
	{
		for (int i = 0; i < m_ButtonGroup.contentsCount; i++)
		{
			GachaGroupBtn component = m_ButtonGroup.GetContent(i).GetComponent<GachaGroupBtn>();
			component.SetActiveImg(i == index);
			if (component.NewFlg)
			{
				component.SetNewIcon(i != index);
			}
		}
		// The m_GachaList check covers calls made before the list has arrived. index goes straight
		// into GachaListParam, so it must be a valid entry position.
		if (!TutorialManager.IsSeccondProgress(TutorialManager.eSecondProgress.GachaArmy) && m_GachaList != null && m_GachaList.GachaListParam[index].GachaType == (int)Data_GachaList.eGachaType.UNION)
		{
			InputManager.BackKeyEventLock(bLock: true);
			TutorialManager.SeccondTutorialRun(TutorialManager.eSecondProgress.GachaArmy);
		}
	}

	private bool IsEnableFlick()
	{
		return SingletonMonoBehaviour<InputManager>.isInstance && InputManager.IsFlick() && !ScreenManager.touchGuardEnable && PopupManager.showingCount == 0;
	}

	private void GetGachaListSuccess(object result)
	{
		StartCoroutine(GachaListSuccessCoroutine(result));
	}

	private IEnumerator GachaListSuccessCoroutine(object result)
	{
		if (result != null)
		{
			m_GachaList = new Data_GachaList(result);
			if (m_GachaList != null)
			{
				m_KeyVisualResourceKeyList = new List<ulong>();
				// The sprite array is sized to the entry count so each load callback can store its
				// sprite by position. The key list collects only the loads whose callback ran, for
				// unloading in OnDestroy.
				m_KeyVisualResourceSprite = new Sprite[m_GachaList.GachaListParam.Count];
				yield return GetGachaKeyVisual(m_GachaList.GachaListParam);
				Global.SetItemListData(m_GachaList.UserItemList);
				ItemObjectList<GachaPageItem> pageItemList = new ItemObjectList<GachaPageItem>(m_GachaPageItem, m_GachaList.GachaListParam.Count, m_PageGridLayout.transform);
				for (int i = 0; i < pageItemList.Count; i++)
				{
					if (m_GachaList.GachaListParam[i].GachaType == (int)Data_GachaList.eGachaType.UNION)
					{
						pageItemList[i].Init(m_GachaList.GachaListParam[i], m_KeyVisualResourceSprite[i], m_UnionDisplayIndex);
					}
					else
					{
						pageItemList[i].Init(m_GachaList.GachaListParam[i], m_KeyVisualResourceSprite[i]);
					}
				}
				m_GachaPageItemList = pageItemList;
				// A display id of 0 means no entry was requested and page 0 stays. If several
				// entries share the id, the last match wins. If none matches, m_GachaPageIndex
				// keeps its previous value.
				if (m_GachaDisplayId != 0)
				{
					for (int j = 0; j < m_GachaList.GachaListParam.Count; j++)
					{
						if (m_GachaList.GachaListParam[j].MstGachaDisplayId == m_GachaDisplayId)
						{
							m_GachaPageIndex = j;
						}
					}
				}
				// The fallback to page 0 happens only when m_GachaPageIndex is greater than
				// pageLength. For example, with pageLength 3, index 5 gives 0 and index 2 gives 2.
				m_PageGridLayout.SetPage((m_PageGridLayout.pageLength < m_GachaPageIndex) ? 0 : m_GachaPageIndex);
				ItemObjectList<MenuButtonContents> gachaBtnContentList = new ItemObjectList<MenuButtonContents>(m_ButtonContent, m_GachaList.GachaListParam.Count, m_ButtonGroup.transform);
				for (int k = 0; k < gachaBtnContentList.Count; k++)
				{
					// Each button gets its entry position k, the same order used to build the
					// pages.
					gachaBtnContentList[k].buttonNum = k;
					GachaGroupBtn component = gachaBtnContentList[k].GetComponent<GachaGroupBtn>();
					component.SetNewIcon(m_GachaList.GachaListParam[k].NewFlg == 1);
					component.SetBtn(m_GachaList.GachaListParam[k].GachaDisplaySubName, isMultiLine: false);
				}
			}
		}
		// These steps also run when result is null, so the menu still fades in with no pages or
		// tabs.
		m_ButtonGroup.ResetChildReference();
		m_ButtonGroup.onClickEvent += MovePage;
		TabButtonActiveChange(m_PageGridLayout.pageIndex);
		CommonUIInitialize();
		ScreenManager.FadeIn(delegate
		{
			ScreenManager.touchGuardEnable = false;
		});
	}

	private IEnumerator GetGachaKeyVisual(List<Data_GachaListParam> gachaParamList)
	{
		for (int idx = 0; idx < gachaParamList.Count; idx++)
		{
			// Loads run one after another, because each load coroutine is awaited before idx
			// advances.
			yield return StartCoroutine(ResourceLoad.LoadGachaKeyVisualTexture(gachaParamList[idx].MainImage, delegate(ulong key, ResourceObj reobj, Sprite obj)
			{
				m_KeyVisualResourceSprite[idx] = obj;
				m_KeyVisualResourceKeyList.Add(key);
			}));
		}
	}

	/// <summary>
	/// The failure handler yields once and does nothing else. The menu is not faded in on this
	/// path.
	/// </summary>
	private IEnumerator GetGachaListFaild()
	{
		yield return null;
	}

	private void CommonUIInitialize()
	{
		CommonUI.ShowTitle(CommonUI.eMenuArea.Gacha, GlobalText.GetText(GlobalTextID.GACHA_WINDOW_TITLE));
		CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutB);
		CommonUI.HideFooter();
		CommonUI.ShowHome();
	}

	protected override void OnBack()
	{
		base.OnBack();
		// The touch guard is raised before the fade-out so input is blocked during the transition.
		// OnHome does the same.
		ScreenManager.touchGuardEnable = true;
		ScreenManager.FadeOut(delegate
		{
			UnitySceneManager.LoadMenu(eMenu.MainMenu);
		});
	}

	public void OnHome()
	{
		SoundManager.PlaySE(2u);
		ScreenManager.touchGuardEnable = true;
		ScreenManager.FadeOut(delegate
		{
			UnitySceneManager.LoadMenu(eMenu.MainMenu);
		});
	}

	public void onStoneShop()
	{
	}

	public override void OnExit()
	{
		base.OnExit();
		// Restores the footer that CommonUIInitialize hid.
		CommonUI.ShowFooter();
	}

	private void OnDestroy()
	{
		// Each cleanup step skips a null list, as happens when the object is destroyed before the
		// gacha list has arrived.
		KeyVisualResouceUnLoad();
		GachaPageItemResourceUnLoad();
		GachaPageDisChargePopupDelete();
		GachaPageStoneItemUpdateEventDelete();
	}

	private void KeyVisualResouceUnLoad()
	{
		if (m_KeyVisualResourceKeyList != null)
		{
			for (int i = 0; i < m_KeyVisualResourceKeyList.Count; i++)
			{
				ResourceLoad.Unload(m_KeyVisualResourceKeyList[i]);
			}
		}
	}

	private void GachaPageItemResourceUnLoad()
	{
		if (m_GachaPageItemList != null)
		{
			for (int i = 0; i < m_GachaPageItemList.Count; i++)
			{
				m_GachaPageItemList[i].GachaBtnResourceUnload();
			}
		}
	}

	private void GachaPageStoneItemUpdateEventDelete()
	{
		if (m_GachaPageItemList != null)
		{
			for (int i = 0; i < m_GachaPageItemList.Count; i++)
			{
				m_GachaPageItemList[i].StoneItemUpdateEventDelete();
			}
		}
	}

	private void GachaPageDisChargePopupDelete()
	{
		if (m_GachaPageItemList != null)
		{
			for (int i = 0; i < m_GachaPageItemList.Count; i++)
			{
				m_GachaPageItemList[i].DisChargePopupDelete();
			}
		}
	}
}
