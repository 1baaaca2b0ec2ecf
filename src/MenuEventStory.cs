/*
 * Shows the story list for one event and starts the chosen story. Init reads the event type, event
 * id and a back flag from the incoming hash and requests story/eventStoryList. APISuccsess parses
 * the entries. If there are none, it returns to the main menu; otherwise it runs InitDisp, which
 * fills the texts, loads the key visual and banners, builds the scrolling list and fades in.
 * OnClickStory asks the server for the chosen story's script, rewards and voice data, then moves
 * to the story scene. OnExit releases every resource key collected along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuEventStory : BaseMenu
{
	const string TXT_KEY_TITLE = "eventstory_title";
    const string TXT_KEY_SYNOPSIS = "eventstory_synopsis";

    const string TXT_KEY_ERROR_TITLE = "eventstory_error_title";
    const string TXT_KEY_ERROR_STORY_NON = "eventstory_error_story_non";
    const string TXT_KEY_ERROR_EVENT_GET = "eventstory_error_event_get";

    [Header("--無限劇情")]
	[SerializeField] ItemListCreator m_List;

	[Header("--清單顯示道具")]
	[SerializeField] RectTransform m_ListItem;

	[Header("--主視覺形象")]
	[SerializeField] Image m_KeyImage;

	[Header("--概要")]
	[SerializeField] Text m_DescText;

	[Header("--期限")]
	[SerializeField] Text m_PeriodText;

    [Header("--按鈕管理")]
    [SerializeField]
    MenuButtonGroup m_ButtonGroup;

    /// <summary>
    /// Entries from eventList. The first entry supplies the description, period and key visual, and
    /// list positions index into this list.
    /// </summary>
    List<Data_EventStory> m_EventData;

	/// <summary>
	/// Resource keys from every key visual and banner load, released in OnExit.
	/// </summary>
	List<ulong> m_uKey;

	uint m_EventType;
	uint m_EventID;

	/// <summary>
	/// Banner sprites keyed by list_image, so entries that share an image load it once.
	/// </summary>
	Dictionary<string, Sprite> m_BannerImageDic;

	/// <summary>
	/// When set, OnBack returns to this event's Coop or UnionBattle main menu instead of the event
	/// select menu.
	/// </summary>
	bool m_IsBackEventPage;
	//-------------------------------------------------
	//-------------------------------------------------
	void Start()
	{
	}

	public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);
		CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
		CommonUI.ShowTitle(CommonUI.eMenuArea.Story, "活動劇情");
		CommonUI.ShowHome();
		m_BannerImageDic = new Dictionary<string, Sprite>();
		m_uKey = new List<ulong>();

		// OnClickStory writes these three keys into back_data, so coming back from the story
		// restores the same event.
		m_EventType = DataGetter.GetDicValue<uint>(hash, "event_type");
		m_EventID = DataGetter.GetDicValue<uint>(hash, "mst_event_id");
		m_IsBackEventPage = DataGetter.GetDicValue<bool>(hash, "back_eventpage");

		Hashtable ht = new Hashtable();
		ht["mstEventID"] = m_EventID;
		ht["eventType"] = m_EventType;

		Api.Request("story/eventStoryList", ht, new Action<object>((result) =>
        {
			APISuccsess(result);
		}), Failed);
	}

	public void APISuccsess(object _result)
	{
		DataBase getdata = new DataBase(_result);
		m_EventData = getdata.CreateList<Data_EventStory>("eventList");

		//期間外
		if (m_EventData.Count <= 0)
        {
			// An empty list ends the menu here: after the message the main menu is loaded and
			// InitDisp never runs.
			PopupManager.ShowMessage(GlobalText.GetText(TXT_KEY_ERROR_TITLE), GlobalText.GetText(TXT_KEY_ERROR_STORY_NON),
				(end) => {
					end.Invoke();
					UnitySceneManager.LoadMenu(eMenu.MainMenu);
				});
			return;
		}

		StartCoroutine(InitDisp(() =>
		{
			ScreenManager.FadeIn();
		}));
	}

	/// <summary>
	/// Passed to Api.Request as the failure handler; it shows the event error message and goes back
	/// to the main menu.
	/// </summary>
	IEnumerator Failed()
    {
		PopupManager.ShowMessage(GlobalText.GetText(TXT_KEY_ERROR_TITLE), GlobalText.GetText(TXT_KEY_ERROR_EVENT_GET),
				(end) => {
					end.Invoke();
					UnitySceneManager.LoadMenu(eMenu.MainMenu);
				});

		yield return null;
    }

	IEnumerator InitDisp(Action end = null)
    {
		Data_EventStory data = m_EventData[0];

		// 概要
		m_DescText.text = data.event_desc;
		m_PeriodText.text = data.event_time;

		// メインビジュアル
		switch ((Configuration.eEventType)m_EventType)
        {
			// Only Coop and UnionBattle load a key visual; any other event type leaves m_KeyImage
			// as it is.
			case Configuration.eEventType.Coop:
			{
				yield return StartCoroutine(ResourceLoad.LoadRaidKeyVisualTexture(data.background_image, (ulong ukey, ResourceObj obj, Sprite sp) =>
				{
					m_uKey.Add(ukey);
					m_KeyImage.sprite = sp;
					m_KeyImage.SetNativeSize();
				}));
			}
			break;
			case Configuration.eEventType.UnionBattle:
			{
				yield return StartCoroutine(ResourceLoad.LoadUnionBattleKeyVisualTexture(data.background_image, (ulong ukey, ResourceObj obj, Sprite sp) =>
				{
					m_uKey.Add(ukey);
					m_KeyImage.sprite = sp;
					m_KeyImage.SetNativeSize();
				}));
			}
			break;
			default:
			break;
		}

		// バナー
		for (int idx = 0; idx < m_EventData.Count; idx++)
		{
			// Each load is awaited before the next starts, so this check skips a name that an
			// earlier entry already added. OnUpdateItem looks banners up by list_image, so every
			// entry's image must be in the dictionary before the list is built.
			if (m_BannerImageDic.ContainsKey(m_EventData[idx].list_image))
			{
				continue;
			}

			yield return StartCoroutine(ResourceLoad.LoadListBannerSprite(m_EventData[idx].list_image, (ulong ukey, ResourceObj obj, Sprite sp) =>
			{
				m_BannerImageDic.Add(m_EventData[idx].list_image, sp);
				m_uKey.Add(ukey);
			}));
		}

		// 無限スクロール
		m_List.Init(m_EventData.Count, m_ListItem, OnUpdateItem, ()=>
		{
            // The click handler is subscribed inside the callback passed to m_List.Init, and
            // ResetChildReference is called after it.
            m_ButtonGroup.onClickEvent += OnClickStory;
            m_ButtonGroup.ResetChildReference();
        }, true);

		if (end != null) { end(); } yield break;
	}

	void OnUpdateItem(int index, GameObject obj)
	{
		MenuEventStoryItem item = obj.GetComponent<MenuEventStoryItem>();
		item.Init(index, m_EventData[index], m_BannerImageDic[m_EventData[index].list_image]);
	}

	/// <summary>
	/// _num indexes m_EventData; MenuEventStoryItem.Init sets each item's button number to its list
	/// index.
	/// </summary>
	void OnClickStory(int _num)
    {
		SoundManager.PlaySE(2);

		Hashtable ht = new Hashtable();
		ht["mstEventStoryID"] = m_EventData[_num].mst_event_story_id;
		ht["masterVersion"] = Global.master_version;

		Api.Request("story/selectEvent", ht, new Action<object>((result) =>
		{
			DataBase data = new DataBase(result);

			var scriptName = data.getValue<string>("scriptName");

			var list = data.CreateList<Data_RewardData>("rewardDataList");

			var voiceList = new Data_DownloadList(data.getValue<object>("voiceDownloadData"));

			var hash = new Dictionary<string, object>();
			hash.Add("story_name", scriptName);
			hash.Add("type", StoryScene.eStory_Type.EVENT);
			hash.Add("back_menu", eMenu.MenuEventStorySelect);
			hash.Add("first_rewards", list);
			hash.Add("story_id", m_EventData[_num].mst_event_story_id);
			hash.Add("id", m_EventID);

			// back_data repeats the keys Init reads, so the story scene can reopen this menu for
			// the same event.
			var backdata = new Dictionary<string, object>();
			backdata["mst_event_id"] = m_EventID;
			backdata["event_type"] = m_EventType;
			backdata["back_eventpage"] = m_IsBackEventPage;
			hash["back_data"] = backdata;

			ScreenManager.FadeOut(()=>
			{
				// When voice files need updating, the download scene runs first with the Story
				// scene and hash as its target; otherwise the Story scene loads directly.
				VoiceMangeUtil.CheckFilesUpdate(voiceList, (isUpdate) =>
				{
					if (isUpdate)
					{
						VoiceMangeUtil.MoveDLScene(voiceList, eScene.Story, hash);
					}
					else
					{
						UnitySceneManager.LoadScene(eScene.Story, hash);
					}
				});
			});
		}), () => { return null; });
	}
	//-------------------------------------------------
	//-------------------------------------------------
	protected override void OnBack()
	{
		base.OnBack();

		// Defaults to the event select menu with an empty argument dictionary. Example:
		// back_eventpage true and type UnionBattle gives UnionBattleMainMenu with id set to
		// m_EventID; any other type falls back to MenuEventSelect.
		eMenu menu = eMenu.MenuEventSelect;

		var dic = new Dictionary<string, object>();

		if (m_IsBackEventPage)
        {
			switch ((Configuration.eEventType)m_EventType)
            {
				case Configuration.eEventType.Coop:
					{
						menu = eMenu.MenuCoopMain;
						dic["id"] = m_EventID;
                    }
					break;
				case Configuration.eEventType.UnionBattle:
					{
						menu = eMenu.UnionBattleMainMenu;
						dic["id"] = m_EventID;
					}
					break;
				default:
					menu = eMenu.MenuEventSelect;
					break;
			}
        }

		ScreenManager.FadeOut(()=>
        {
			UnitySceneManager.LoadMenu(menu, dic);
        });
	}

	//-------------------------------------------------
	//-------------------------------------------------
	public override void OnExit()
	{
		base.OnExit();

		// Releases each key recorded by the key visual and banner loads in InitDisp.
		for (int idx = 0; idx < m_uKey.Count; idx++)
		{
			ResourceLoad.Unload(m_uKey[idx]);
		}
	}
}
