/*
 * Shows a co-op raid boss screen and starts a fight against it. Init asks the server for the boss,
 * then APISucsess loads the boss and card images, builds the deck pager and fills the boss panel.
 * Update refreshes the escape countdown each frame once boss data exists. The chosen deck page is
 * kept in m_SelectDeckIndex, which the battle request reads and OnExit saves. OnDestroy releases
 * every loaded resource key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuCoopRaid : BaseMenu
{
	[Header("--頭目圖像")]
	[SerializeField]
	private Image[] m_BossImage;

	[Header("--頭目屬性icon")]
	[SerializeField]
	private Image m_BossElementImage;

	[Header("--頭目演出")]
	[SerializeField]
	private Animator[] m_BossEffect;

	[Header("--逃亡時間")]
	[SerializeField]
	private Text m_EscapeTimeText;

	[Header("--逃亡文字")]
	[SerializeField]
	private Text m_EscapeText;

	[Header("--等級")]
	[SerializeField]
	private Text m_BossLv;

	[Header("--名稱")]
	[SerializeField]
	private Text m_BossName;

	[Header("--HP條")]
	[SerializeField]
	private GageController m_BossHPGauge;

	[Header("--攻略資訊")]
	[SerializeField]
	private Text m_BossMastering;

	[Header("--牌組初始化")]
	[SerializeField]
	private BattleDeck m_Deck;

	[Header("--下方各點")]
	[SerializeField]
	private PagePointerSwitch m_PagePointerSwitch;

	[Header("--屬性icon圖像")]
	[SerializeField]
	private Sprite[] m_BossElementImages;

	[Header("--特別頭目顯示路徑")]
	[SerializeField]
	private GameObject m_SpecialBossDispRoot;

	private static readonly string POPUP_TITLE = "raid_popup_retreat_title";

	private static readonly string POPUP_MSG = "raid_popup_retreat_message";

	private static readonly string COMMON_YES = "common_yes";

	private static readonly string COMMON_NO = "common_no";

	private static readonly string LVDOT = "status_lvl2";

	private static readonly string SLASH = "common_symbol_slash";

	private static readonly string TXT_KEY_COLON_HALF = "common_symbol_colon_half";

	private static readonly string TXT_KEY_TITLE = "raid_title";

	private static readonly string TXT_FORMAT_ESCAPETIME = "{0} : {1} : {2}";

	private static readonly string IMG_SPECIAL_RATE_KEY = "raid_text_number_{0}";

	private int m_SelectDeckIndex;

	private Data_CoopRaid m_Data;

	private List<Data_CardDeck> m_DeckData;

	private Dictionary<uint, Sprite> m_CardList;

	private bool m_IsBattle;

	/// <summary>
	/// Resource keys from every image load, kept so OnDestroy can unload them.
	/// </summary>
	private List<ulong> m_uKeyList = new List<ulong>();

	/// <summary>
	/// Formats time left until limit_time as hours, minutes and seconds; only the Hours part of the
	/// TimeSpan is shown, so 26 hours left shows as 02 : 00 : 00.
	/// </summary>
	private string m_EscapeTime
	{
		get
		{
			DateTime dateTime = m_Data.limit_time;
			// Clamps a passed deadline to now, so the span is zero and shows 00 : 00 : 00 instead
			// of negative values.
			if (dateTime <= Global.localDateTime)
			{
				dateTime = Global.localDateTime;
			}
			TimeSpan timeSpan = dateTime - Global.localDateTime;
			string text = GlobalText.GetText(TXT_KEY_COLON_HALF);
			return string.Format(TXT_FORMAT_ESCAPETIME, timeSpan.Hours.ToString("00"), timeSpan.Minutes.ToString("00"), timeSpan.Seconds.ToString("00"));
		}
	}

	private void OnDestroy()
	{
		for (int i = 0; i < m_uKeyList.Count; i++)
		{
			ResourceLoad.Unload(m_uKeyList[i]);
		}
		CommonUI.HideSp();
		CommonUI.ShowFooter();
		CommonUI.HideHome();
	}

	public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);
		// With "cardStatus" present, no boss request is made and m_Data stays null, so Update, the
		// deck save in OnExit and the boss panel are all skipped.
		if (hash.ContainsKey("cardStatus"))
		{
			CommonInit();
			ScreenManager.FadeIn(delegate
			{
				ScreenManager.touchGuardEnable = false;
			});
			return;
		}
		// Boss effects stay hidden until the fade-in ends, when only the one matching the boss
		// type is shown.
		for (int i = 0; i < m_BossEffect.Length; i++)
		{
			m_BossEffect[i].gameObject.SetActive(value: false);
		}
		m_Deck.DeckInit(10, 0);
		Hashtable post = new Hashtable();
		Api.Request("eventRaid/bossAppear", post, delegate(object result)
		{
			StartCoroutine(APISucsess(result));
		}, delegate
		{
			// A failed boss request sends the player back to the main menu.
			UnitySceneManager.LoadMenu(eMenu.MainMenu);
			return null;
		});
	}

	private IEnumerator APISucsess(object result)
	{
		DataBase data = new DataBase(result);
		m_Data = new Data_CoopRaid(data.getValue<object>("raidBossData"));
		m_DeckData = data.CreateList<Data_CardDeck>("userDeckDataList", null);
		// Card icons must be in m_CardList before DeckInit passes it to the deck, so this waits
		// for loading to finish.
		yield return StartCoroutine(LoadResource());
		// Restores the last saved deck page, defaulting to page 0.
		int pageIndex = PlayerPrefsManager.GetInt(ePlayerPrefsKey.SelectingDeckIndex, 0);
		DeckInit(pageIndex);
		m_Deck.MovePage(pageIndex, isPlayse: false);
		m_PagePointerSwitch.Init();
		CommonInit();
		UIInit();
		ScreenManager.FadeIn(delegate
		{
			ScreenManager.touchGuardEnable = false;
			// Indexes the effects by the boss type's enum value, so m_BossEffect must be ordered
			// to match that enum.
			m_BossEffect[(int)m_Data.raid_boss_type].gameObject.SetActive(value: true);
		});
	}

	private void UIInit()
	{
		if (m_Data.raid_boss_type == Data_CoopRaid.eBossType.Special)
		{
			m_SpecialBossDispRoot.SetActive(value: true);
			m_EscapeTimeText.color = UtilColor.HexadecimalToColor(16727100u);
			m_EscapeText.color = UtilColor.HexadecimalToColor(16727100u);
		}
		else
		{
			m_SpecialBossDispRoot.SetActive(value: false);
			m_EscapeTimeText.color = Color.white;
			m_EscapeText.color = Color.white;
		}
		m_BossName.text = m_Data.raid_boss_name;
		m_BossHPGauge.Initialize(m_Data.hp, m_Data.hp_max, Util.ThousandsSep(m_Data.hp) + GlobalText.GetText(SLASH) + Util.ThousandsSep(m_Data.hp_max));
		m_BossMastering.text = m_Data.guide;
		m_BossLv.text = GlobalText.GetText(LVDOT) + m_Data.level;
		// element_id counts from 1 while the sprite array counts from 0, so element 1 uses
		// m_BossElementImages[0].
		m_BossElementImage.sprite = m_BossElementImages[m_Data.element_id - 1];
	}

	private IEnumerator LoadResource()
	{
		// The boss image load is started but not awaited, so it may finish after the card icons;
		// its sprite goes to every boss Image.
		StartCoroutine(ResourceLoad.LoadEnemyCharaTexture(m_Data.raid_boss_image, delegate(ulong ukey, ResourceObj obj, Sprite sp)
		{
			for (int i = 0; i < m_BossImage.Length; i++)
			{
				m_BossImage[i].sprite = sp;
			}
			m_uKeyList.Add(ukey);
		}));
		m_CardList = new Dictionary<uint, Sprite>();
		for (int i = 0; i < m_DeckData.Count; i++)
		{
			for (int j = 0; j < m_DeckData[i].masterCardIDs.Count; j++)
			{
				// A card ID used in several decks is loaded only once; the yield loads icons one
				// at a time.
				if (!m_CardList.ContainsKey(m_DeckData[i].masterCardIDs[j]))
				{
					yield return StartCoroutine(ResourceLoad.LoadCharaIcon(m_DeckData[i].masterCardIDs[j], delegate(ulong ukey, ResourceObj obj, Sprite sp)
					{
						m_CardList.Add(m_DeckData[i].masterCardIDs[j], sp);
						m_uKeyList.Add(ukey);
					}));
				}
			}
		}
	}

	private void DeckInit(int pageIndex)
	{
		// The page callback keeps m_SelectDeckIndex in step with the page shown, for the battle
		// request and SaveDeck.
		m_Deck.Init(m_DeckData, null, m_CardList, pageIndex, delegate(int page)
		{
			m_SelectDeckIndex = page;
		}, delegate(uint mstCardId, uint cardUid)
		{
			Global.OnLongThumnailClick(mstCardId, cardUid, eMenu.MenuCoopRaid);
		});
	}

	private void Update()
	{
		if (m_Data != null)
		{
			m_EscapeTimeText.text = m_EscapeTime;
		}
	}

	private void CommonInit()
	{
		CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutD);
		CommonUI.ShowTitle(CommonUI.eMenuArea.Battle, GlobalText.GetText(TXT_KEY_TITLE));
		CommonUI.ShowHome();
		SoundManager.PlayBGM(Configuration.eBGMNo.RaidBattle);
	}

	public void OnClickGoBattle()
	{
		SoundManager.PlaySE(2u);
		// A battle needs at least 1 SP; otherwise a lack-of-stamina popup is shown and nothing is
		// sent.
		if (Global.UserSp < 1)
		{
			PopupManager.ShowPopupLackStamina(Configuration.ePointType.SP);
			return;
		}
		if (!Global.CheckDeck(m_SelectDeckIndex))
		{
			PopupManager.ShowMessage(GlobalText.GetText(GlobalTextID.COMMON_ALERT), GlobalText.GetText(GlobalTextID.BATTLEMENU_TROOPSELECT_NON_CARD), delegate(Action end)
			{
				end.Invoke();
			});
			return;
		}
		Hashtable hashtable = new Hashtable();
		hashtable["userID"] = Global.UserId;
		hashtable["mstEventRaidID"] = m_Data.mst_event_raid_id;
		// Sends mstCardID1 up to mstCardID{DECK_CARD_MAX}, with 0 for empty slots: a deck of 3
		// cards sends 0 from mstCardID4 on.
		for (int i = 0; i < Configuration.DECK_CARD_MAX; i++)
		{
			uint value = ((m_DeckData[m_SelectDeckIndex].masterCardIDs.Count <= i) ? 0u : m_DeckData[m_SelectDeckIndex].masterCardIDs[i]);
			hashtable["mstCardID" + (i + 1)] = value;
		}
		Api.Request("eventRaid/bossGenerator", hashtable, delegate(object result)
		{
			BattleAPISucsess(result);
		});
	}

	private void BattleAPISucsess(object result)
	{
		DataBase dataBase = new DataBase(result);
		uint value = dataBase.getValue<uint>("battleComeBackID");
		// A nonzero battleComeBackID goes to the battle-restart flow, and no SP is taken.
		if (value != 0)
		{
			SenkokuUtil.ConfBattleRestart(value, SenkokuUtil.BattleRestartSuccess);
		}
		else
		{
			// Takes the 1 SP locally and updates the header before the battle scene loads.
			Global.UserSp--;
			CommonUI.SetSP(Global.UserSp);
			Dictionary<string, object> dic = new Dictionary<string, object>
			{
				{ "coopBattleData", result }
			};
			ScreenManager.FadeOut(delegate
			{
				// Marks that a battle is starting, so OnExit stops the BGM instead of switching to
				// the main menu track.
				m_IsBattle = true;
				CommonUI.Hide();
				UnitySceneManager.LoadScene(eScene.Battle, dic);
			});
		}
	}

	public void OnClickRetreat()
	{
		SoundManager.PlaySE(1u);
		PopupManager.ShowMultiSelect(GlobalText.GetText(POPUP_TITLE), GlobalText.GetText(POPUP_MSG), delegate(int num, Action end)
		{
			end.Invoke();
			// The buttons are {No, Yes}, so index 1 is Yes and sends the give-up request.
			if (num == 1)
			{
				// Touch stays blocked while the give-up request runs; OnBack sets it again before
				// fading out.
				ScreenManager.touchGuardEnable = true;
				Hashtable post = new Hashtable
				{
					{ "mstEventRaidID", m_Data.mst_event_raid_id }
				};
				Api.Request("eventRaid/giveup", post, delegate
				{
					OnBack();
				});
			}
		}, new string[2]
		{
			GlobalText.GetText(COMMON_NO),
			GlobalText.GetText(COMMON_YES)
		});
	}

	public void OnClickUnit()
	{
		SoundManager.PlaySE(2u);
		// Gives the unit editor this menu's id under "back_menu".
		Dictionary<string, object> hash = new Dictionary<string, object>
		{
			{
				"back_menu",
				(int)eMenu.MenuCoopRaid
			}
		};
		ScreenManager.FadeOut(delegate
		{
			UnitySceneManager.LoadMenu(eMenu.UnitEdit, hash);
			SoundManager.PlayBGM(Configuration.eBGMNo.MainMenu);
		});
	}

	private void SaveDeck()
	{
		PlayerPrefsManager.SetInt(ePlayerPrefsKey.SelectingDeckIndex, m_SelectDeckIndex);
	}

	public override void OnExit()
	{
		base.OnExit();
		// Saves the deck page only if boss data loaded, so an empty screen does not overwrite the
		// saved index.
		if (m_Data != null)
		{
			SaveDeck();
		}
		if (!m_IsBattle)
		{
			SoundManager.PlayBGM(Configuration.eBGMNo.MainMenu);
		}
		else
		{
			SoundManager.StopBGM(false);
		}
	}

	protected override void OnBack()
	{
		base.OnBack();
		ScreenManager.touchGuardEnable = true;
		Dictionary<string, object> dic = new Dictionary<string, object>
		{
			{
				"id",
				m_Data.mst_event_raid_id
			}
		};
		ScreenManager.FadeOut(delegate
		{
			// Returns to the co-op main menu with this raid's id.
			UnitySceneManager.LoadMenu(eMenu.MenuCoopMain, dic);
		});
	}
}
