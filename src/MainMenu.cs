/*
 * Drives the main menu screen. Init starts a coroutine that may first send a bite-mark update,
 * then requests tutorial or main-menu data and hands the response to MainMenuCoroutine. That
 * coroutine can leave at once for an event movie, a login bonus or a bite-mark story. Otherwise it
 * fills the mission and present badges, the top and bottom banners, the commander set, the
 * background, the header and the news icon, and then fades in. The button groups report clicks as
 * indexes, which the two private enums map to handlers; most handlers play a sound and fade out to
 * another menu. OnExit stops the commander voice and releases the background loaded during setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : BaseMenu
{
	[Header("--主選單按鈕群組")]
	[SerializeField]
	private MenuButtonGroup m_MainMenuGroup;

	[Header("--通知按鈕群組")]
	[SerializeField]
	private MenuButtonGroup m_InfoButtonGroup;

	[Header("--顯示的領隊武將組")]
	[SerializeField]
	private MainMenuCommanderSet m_CommanderSet;

	[Header("--Banner頁面")]
	[SerializeField]
	private PagingGrid m_BannerPage;

	[Header("--Banner RectTransform")]
	[SerializeField]
	private RectTransform m_BannerTrans;

	[Header("--宣傳Banner RectTransform")]
	[SerializeField]
	private RectTransform m_CheerBannerTrans;

	[Header("--主選單按鈕的特效生成元件")]
	[SerializeField]
	private InstantiatePrefab[] m_MainButtonEffects;

	[Header("--切換任務按鈕用")]
	[SerializeField]
	private SwitchObject m_MissionButttonSwitch;

	[Header("--任務按鈕徽章物件")]
	[SerializeField]
	private GameObject m_MissionBadge;

	[Header("--任務按鈕徽章數量")]
	[SerializeField]
	private Text m_MissionBadgeNum;

	[SerializeField]
	private GameObject[] m_ButtonObj;

	[Header("--未領取禮物icon")]
	[SerializeField]
	private GameObject m_PresentBadge;

	[Header("--通知icon")]
	[SerializeField]
	private GameObject m_NewsIcon;

	[Header("--據點標頭")]
	[SerializeField]
	private MainMenuHeader m_MainMenuHeader;

	[Header("--上段Banner清單")]
	[SerializeField]
	private MenuBannerList m_TopBannerList;

	[Header("--下段Banner清單")]
	[SerializeField]
	private MenuBannerList m_BottomBannerList;

	[Header("--背景")]
	[SerializeField]
	private Image m_BackGroundImg;

	[Header("--下段Banner配置")]
	[SerializeField]
	private GridLayoutGroup m_BottomBannerGridLayout;

	[Header("--故事icon")]
	[SerializeField]
	private GameObject m_StoryBadge;

	[Header("--交流icon")]
	[SerializeField]
	private GameObject m_SkinShipBadge;

	/// <summary>
	/// Key returned by the background loader in MainMenuCoroutine; OnExit passes it to
	/// ResourceLoad.Unload.
	/// </summary>
	private ulong m_MainMenuBackgroundResourceKey;

	/// <summary>
	/// Bottom banner heights in pixels: SMALL is used when the top cheer banner is shown and LARGE
	/// when it is hidden (see SetBannerLayout).
	/// </summary>
	private const int SMALL_BANNER_HEIGHT = 148;

	private const int LARGE_BANNER_HEIGHT = 248;

	private void Start()
	{
		m_MainMenuGroup.onClickEvent += OnClickMainMenu;
		m_InfoButtonGroup.onClickEvent += OnClickInfoButton;
		// Auto scroll stays off until MainMenuCoroutine has filled the bottom banners and switches
		// it back on.
		m_BottomBannerList.GetPagingGrid.m_AutoScroll = false;
	}

	/// <summary>
	/// Runs the requests in sequence. The bite-mark update is sent only when the incoming hash has
	/// the biteMarkFinish key, which BiteMarkScenario places in back_data. Then the tutorial
	/// endpoint is called during the first tutorial, and the regular main-menu endpoint otherwise.
	/// </summary>
	private IEnumerator InitCoroutine(Dictionary<string, object> hash)
	{
		if (hash.ContainsKey("biteMarkFinish"))
		{
			yield return ReqBiteMarkFinish();
		}
		if (TutorialManager.IsFirstTutorial)
		{
			yield return ReqTutorialAPI();
		}
		else
		{
			yield return ReqMainMenuAPI();
		}
	}

	/// <summary>
	/// Each Req method turns a callback-based API call into a yield instruction. Both the success
	/// and the failure callback clear the captured wait flag, so the WaitWhile ends either way. On
	/// failure no menu setup runs.
	/// </summary>
	private CustomYieldInstruction ReqBiteMarkFinish()
	{
		bool wait = true;
		Hashtable hashtable = new Hashtable();
		hashtable["userID"] = Global.UserId;
		Api.Request("bitemark/userUpdate", hashtable, delegate(object r)
		{
			OnSuccessBiteMarkFinished(r);
			wait = false;
		}, delegate
		{
			wait = false;
			return null;
		});
		return new WaitWhile(() => wait);
	}

	private void OnSuccessBiteMarkFinished(object result)
	{
	}

	private CustomYieldInstruction ReqTutorialAPI()
	{
		bool wait = true;
		Hashtable hashtable = new Hashtable();
		hashtable["userID"] = Global.UserId;
		// Tutorial data goes through the same handler as the regular main-menu response.
		Api.Request("tutorial/main", hashtable, delegate(object r)
		{
			OnSuccessMainMenuAPI(r);
			wait = false;
		}, delegate
		{
			wait = false;
			return null;
		});
		return new WaitWhile(() => wait);
	}

	private CustomYieldInstruction ReqMainMenuAPI()
	{
		bool wait = true;
		Hashtable hashtable = new Hashtable();
		hashtable["userID"] = Global.UserId;
		Api.Request("main/alwaysProcess", hashtable, delegate(object r)
		{
			OnSuccessMainMenuAPI(r);
			wait = false;
		}, delegate
		{
			wait = false;
			return null;
		});
		return new WaitWhile(() => wait);
	}

	private void OnSuccessMainMenuAPI(object result)
	{
		// MainMenuCoroutine runs as its own coroutine, so InitCoroutine's wait ends when the
		// response arrives, not when the menu has finished building.
		StartCoroutine(MainMenuCoroutine(result));
	}

	private IEnumerator MainMenuCoroutine(object result)
	{
		Data_MainMenu dataMainMenu = new Data_MainMenu(result);
		// The redirect checks run in this order, and each leaves with yield break. When several
		// apply, the event movie wins first, then the login bonus, then the bite-mark story.
		if (dataMainMenu.EventMovieData != null)
		{
			Dictionary<string, object> hash = new Dictionary<string, object>();
			hash["eventMovieData"] = dataMainMenu.EventMovieData;
			ScreenManager.FadeOut(0f, Color.black, delegate
			{
				UnitySceneManager.LoadMenu(eMenu.MenuEventAnnounce, hash, true);
			});
			yield break;
		}
		if (dataMainMenu != null)
		{
			if (dataMainMenu.IsLoginBonusFlg)
			{
				ScreenManager.FadeOut(0f, Color.black, delegate
				{
					UnitySceneManager.LoadMenu(eMenu.LoginBonus, null, false);
				});
				yield break;
			}
			if (!string.IsNullOrEmpty(dataMainMenu.BiteMarkScript))
			{
				BiteMarkScenario(dataMainMenu.BiteMarkScript);
				yield break;
			}
			MissionButtonSet(dataMainMenu.MissionDataList.missionType, dataMainMenu.MissionDataList.receivableCount);
			m_PresentBadge.SetActive(dataMainMenu.IsPresentIconFlg);
			List<Data_Banner> bottomBannerList = new List<Data_Banner>();
			List<Data_Banner> topBannerList = new List<Data_Banner>();
			// BOTTOM banners go to the paging list and every other type goes to the top list. For
			// example, the types BOTTOM, other, BOTTOM give two bottom banners and one top banner.
			for (int i = 0; i < dataMainMenu.BannerList.Count; i++)
			{
				if (dataMainMenu.BannerList[i].BannerType == (int)Data_Banner.eBannerType.BOTTOM)
				{
					bottomBannerList.Add(dataMainMenu.BannerList[i]);
				}
				else
				{
					topBannerList.Add(dataMainMenu.BannerList[i]);
				}
			}
			if (bottomBannerList.Count != 0)
			{
				m_BottomBannerList.Init(bottomBannerList, delegate
				{
					OnClickBanner();
				});
			}
			// Auto scroll is switched on even when no bottom banner arrived.
			m_BottomBannerList.GetPagingGrid.m_AutoScroll = true;
			// The bottom area shrinks to 148 when at least one top banner exists and stays at 248
			// otherwise.
			SetBannerLayout(topBannerList.Count != 0);
			if (topBannerList.Count != 0)
			{
				m_TopBannerList.InitNotPage(topBannerList, delegate
				{
					OnClickCheerBanner();
				});
			}
			// Waits for the commander set to install its voice bank and load its character before
			// loading the background.
			yield return m_CommanderSet.Init(dataMainMenu);
			yield return StartCoroutine(ResourceLoad.LoadMainMenuBackgroundTexture(dataMainMenu.BackGroundImgName, delegate(ulong key, ResourceObj resObj, Sprite obj)
			{
				m_BackGroundImg.SetSprite(obj);
				m_MainMenuBackgroundResourceKey = key;
			}));
			m_MainMenuHeader.HeaderItemUpdate();
			m_MainMenuHeader.OnUpdateUserData();
			m_MainMenuHeader.OnUpdateStoneCount();
			m_SkinShipBadge.SetActive(Global.MagicQuartz1Count > 0 || Global.MagicQuartz2Count > 0 || Global.MagicQuartz3Count > 0 || Global.MagicQuartz4Count > 0);
			m_StoryBadge.SetActive(Global.KeyCount > 0);
			SoundManager.PlayBGM(Configuration.eBGMNo.MainMenu);
			CommonUI.Hide();
			// The back key opens the exit popup only outside the first tutorial.
			if (!TutorialManager.IsFirstTutorial)
			{
				InputManager.BackKeyEventPush(Global.ShowPopupApplicationExit);
			}
			// Global.openNewsflag is set here, so news opens by itself only while the flag is
			// still false. In that case the commander speaks when the news popup closes (see
			// OpenNews), not at once as in the else branch.
			if (!Global.openNewsflag && !TutorialManager.IsFirstTutorial)
			{
				Global.openNewsflag = true;
				m_NewsIcon.SetActive(false);
				OpenNews(true);
			}
			else
			{
				m_NewsIcon.SetActive(dataMainMenu.IsInfoIconFlg);
				m_CommanderSet.OnClickChara();
			}
			ScreenManager.FadeIn(FadeInEnd);
		}
	}

	/// <summary>
	/// After the fade-in, the first tutorial gets a highlight target chosen by its progress step;
	/// any other step passes null. Outside the tutorial the back key is unlocked.
	/// </summary>
	private void FadeInEnd()
	{
		if (TutorialManager.IsFirstTutorial)
		{
			GameObject tutorialTarget = null;
			switch (SingletonMonoBehaviour<TutorialManager>.Instance.FirstProgress)
			{
			case TutorialManager.eFirstProgress.SkinshipMenuStartDesc:
				tutorialTarget = m_MainMenuGroup.GetContent((int)eMainMenuButton.SkinShip).gameObject;
				break;
			case TutorialManager.eFirstProgress.CreditDesc:
				tutorialTarget = m_InfoButtonGroup.GetContent((int)eInfoButton.Option).gameObject;
				break;
			}
			TutorialManager.TutorialProcessRun(tutorialTarget);
		}
		else
		{
			InputManager.BackKeyEventLock(false);
		}
	}

	/// <summary>
	/// Clamps the count for the badge: 150 shows 99, and 0 hides the badge. Mission type 2 turns
	/// the switch off, and OnClickMission reads the switch to open the daily missions instead of
	/// the beginner ones.
	/// </summary>
	private void MissionButtonSet(int missionType, int receivableCount)
	{
		receivableCount = Mathf.Clamp(receivableCount, 0, 99);
		m_MissionButttonSwitch.isOn = (missionType != 2);
		m_MissionBadge.SetActive(receivableCount != 0);
		m_MissionBadgeNum.text = receivableCount.ToString();
	}

	/// <summary>
	/// Starts an event story with MainMenu as the return menu and back_data holding the
	/// biteMarkFinish key, which is the key InitCoroutine checks before sending the bite-mark
	/// update.
	/// </summary>
	private void BiteMarkScenario(string script)
	{
		Dictionary<string, object> hash = new Dictionary<string, object>();
		Dictionary<string, object> backData = new Dictionary<string, object>();
		backData.Add("biteMarkFinish", null);
		hash.Add("story_name", script);
		hash.Add("type", StoryScene.eStory_Type.EVENT);
		hash.Add("back_menu", eMenu.MainMenu);
		hash.Add("back_data", backData);
		ScreenManager.FadeOut(0f, Color.black, delegate
		{
			UnitySceneManager.LoadScene(eScene.Story, hash, true);
		});
	}

	/// <summary>
	/// The width is taken from the banner RectTransform. Grid cells get that width and the chosen
	/// height, so one bottom banner cell fills the banner area.
	/// </summary>
	private void SetBannerLayout(bool isEnableCheerBanner)
	{
		m_CheerBannerTrans.gameObject.SetActive(isEnableCheerBanner);
		float height = (!isEnableCheerBanner) ? LARGE_BANNER_HEIGHT : SMALL_BANNER_HEIGHT;
		m_BannerTrans.sizeDelta = new Vector2(m_BannerTrans.sizeDelta.x, height);
		m_BottomBannerGridLayout.cellSize = new Vector2(m_BannerTrans.sizeDelta.x, height);
	}

	private void OnClickMainMenu(int index)
	{
		// Any commander voice is stopped before switching. Indexes outside eMainMenuButton do
		// nothing.
		m_CommanderSet.StopVoice();
		switch ((eMainMenuButton)index)
		{
		case eMainMenuButton.Story:
			OnClickStory();
			break;
		case eMainMenuButton.Gacha:
			OnClickGacha();
			break;
		case eMainMenuButton.SkinShip:
			OnClickSkinShip();
			break;
		case eMainMenuButton.Battle:
			OnClickBattle();
			break;
		}
	}

	private void OnClickStory()
	{
		SoundManager.PlaySE(2u);
		ScreenManager.FadeOut(delegate
		{
			UnitySceneManager.LoadMenu(eMenu.StoryMenuSelect, null, false);
		});
	}

	private void OnClickGacha()
	{
		SoundManager.PlaySE(2u);
		ScreenManager.FadeOut(delegate
		{
			UnitySceneManager.LoadMenu(eMenu.GachaMenu, null, false);
		});
	}

	private void OnClickSkinShip()
	{
		SoundManager.PlaySE(2u);
		Dictionary<string, object> hash = new Dictionary<string, object>
		{
			{
				"type",
				CardSelectBase.eType.SkinShip
			}
		};
		ScreenManager.FadeOut(delegate
		{
			UnitySceneManager.LoadMenu(eMenu.CardSelectBase, hash, false);
		});
	}

	private void OnClickBattle()
	{
		SoundManager.PlaySE(2u);
		ScreenManager.FadeOut(delegate
		{
			UnitySceneManager.LoadMenu(eMenu.MenuBattleSelect, null, false);
		});
	}

	private void OnClickInfoButton(int index)
	{
		// Indexes outside eInfoButton do nothing.
		switch ((eInfoButton)index)
		{
		case eInfoButton.Edit:
			OnClickEdit();
			break;
		case eInfoButton.Option:
			OnClickOption();
			break;
		case eInfoButton.Present:
			OnClickPresent();
			break;
		case eInfoButton.Mission:
			OnClickMission();
			break;
		case eInfoButton.News:
			OnClickNews();
			break;
		case eInfoButton.Correlation:
			OnClickCorrelation();
			break;
		case eInfoButton.Serial:
			OnClickSerial();
			break;
		}
	}

	private void OnClickEdit()
	{
		SoundManager.PlaySE(2u);
		ScreenManager.FadeOut(delegate
		{
			UnitySceneManager.LoadMenu(eMenu.UnitEdit, null, false);
		});
	}

	private void OnClickShop()
	{
		SoundManager.PlaySE(2u);
		ShopManager.OpenShop();
	}

	private void OnClickOption()
	{
		// Option uses a different sound and opens a popup instead of changing scenes.
		// SetPresentIconDisp is handed to that popup and turns the present badge on when called.
		SoundManager.PlaySE(3u);
		PopupManager.ShowPopupOption(SetPresentIconDisp);
	}

	private void OnClickPresent()
	{
		SoundManager.PlaySE(2u);
		ScreenManager.FadeOut(delegate
		{
			UnitySceneManager.LoadMenu(eMenu.PresentBox, null, false);
		});
	}

	private void OnClickMission()
	{
		SoundManager.PlaySE(2u);
		// The switch is set by MissionButtonSet from the mission type in the main-menu response.
		if (m_MissionButttonSwitch.isOn)
		{
			ScreenManager.FadeOut(delegate
			{
				UnitySceneManager.LoadMenu(eMenu.MissionBeginner, null, false);
			});
		}
		else
		{
			ScreenManager.FadeOut(delegate
			{
				UnitySceneManager.LoadMenu(eMenu.MissionDaily, null, false);
			});
		}
	}

	private void OnClickCorrelation()
	{
		SoundManager.PlaySE(2u);
		// Passes MainMenu under the back key to the correlation menu.
		Dictionary<string, object> hash = new Dictionary<string, object>
		{
			{
				"back",
				eMenu.MainMenu
			}
		};
		ScreenManager.FadeOut(delegate
		{
			UnitySceneManager.LoadMenu(eMenu.MenuStoryCorrelation, hash, false);
		});
	}

	private void OnClickSerial()
	{
		SoundManager.PlaySE(2u);
		// Builds the serial-code page URL from the API base URL, a fixed port and path, and the
		// user id as account_id, then shows it in a web view popup.
		string uRL = Api.GetURL();
		string url = uRL + ":5004/app/serial_code.php?account_id=" + Global.UserId;
		PopupManager.ShowFTWebview("序號系統", url);
	}

	public override void Init(Dictionary<string, object> hash)
	{
		// Runs the base setup first, then the request chain.
		base.Init(hash);
		StartCoroutine(InitCoroutine(hash));
	}

	private IEnumerator GetBiteMarkFaild()
	{
		yield return null;
	}

	public void OnClickBanner()
	{
		SoundManager.PlaySE(2u);
	}

	public void OnClickCheerBanner()
	{
		SoundManager.PlaySE(2u);
	}

	public void OnClickBPPlus()
	{
		SoundManager.PlaySE(2u);
		// The BP plus button opens the recovery popup for BP, while the stone plus button opens
		// the shop.
		PopupManager.ShowPopupRecovery(Configuration.ePointType.BP);
	}

	public void OnClickCoinPlus()
	{
		SoundManager.PlaySE(3u);
	}

	public void OnClickStonePlus()
	{
		SoundManager.PlaySE(2u);
		ShopManager.OpenShop();
	}

	public void OnClickNews()
	{
		SoundManager.PlaySE(2u);
		OpenNews();
	}

	private void OpenNews(bool isFirst = false)
	{
		// Only the automatic first opening passes this close callback, which starts the
		// commander's speech. Opening from the News button passes null.
		System.Action onClose = delegate
		{
			m_CommanderSet.OnClickChara();
		};
		PopupManager.ShowPopupNews(isFirst ? onClose : null);
	}

	private void BackGroundResourceRelease()
	{
		ResourceLoad.Unload(m_MainMenuBackgroundResourceKey);
	}

	public override void OnExit()
	{
		// Stops the commander voice and releases the background sprite loaded in
		// MainMenuCoroutine.
		m_CommanderSet.StopVoice();
		BackGroundResourceRelease();
	}

	public void SetPresentIconDisp()
	{
		m_PresentBadge.SetActive(true);
	}

	/// <summary>
	/// Values are the indexes the info button group reports to OnClickInfoButton; FadeInEnd also
	/// passes them to GetContent.
	/// </summary>
	private enum eInfoButton
	{
		Edit = 0,
		Option = 1,
		Present = 2,
		Mission = 3,
		News = 4,
		Correlation = 5,
		Serial = 6
	}

	/// <summary>
	/// Values are the indexes the main button group reports to OnClickMainMenu; FadeInEnd also
	/// passes them to GetContent.
	/// </summary>
	private enum eMainMenuButton
	{
		Story = 0,
		Gacha = 1,
		SkinShip = 2,
		Battle = 3
	}
}
