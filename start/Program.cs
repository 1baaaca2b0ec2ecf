// The start: does the host's part and no more. Registers the scene table and the prefab names that are not a class
// name, starts the server stand-in on 127.0.0.1, points the engine's address setting at it and runs the host loop,
// which reads commands from standard input (see README).
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
	public static class Program
	{
		// The common objects of the boot scene. In the game they outlive every scene load (UnitySceneManager runs
		// scene loads as its own coroutines; StoryScene hands objects to its root); the stand-in builds one root
		// per type, so the start keeps these roots across loads.
		private static readonly Type[] Common =
		{
			typeof(MainManager), typeof(UnitySceneManager), typeof(ScreenManager), typeof(PopupManager), typeof(CommonUI),
			typeof(SoundManager), typeof(CommonObjectSingleton), typeof(CriObjectSingleton),
		};

		public static int Main(string[] args)
		{
			// A group of buttons numbered in order (MenuButtonContents.buttonNum) and a group of toggles numbered in order (ToggleContents.Id).
			void Buttons(Type owner, string field, int count) =>
				EngineHost.AddChildren(owner, field, typeof(MenuButtonContents), count, (c, i) => ((MenuButtonContents)c).buttonNum = i);
			void Toggles(Type owner, string field, int count) =>
				EngineHost.AddChildren(owner, field, typeof(ToggleContents), count, (c, i) => ((ToggleContents)c).Id = i);
			// A group of filter buttons numbered in order, each with its switch, on as a filter popup starts.
			void SwitchButtons(Type owner, string field, int count) =>
				EngineHost.AddChildren(owner, field, typeof(MenuButtonContents), count, (c, i) =>
				{
					((MenuButtonContents)c).buttonNum = i;
					c.gameObject.AddComponent<SwitchObject>().isOn = true;
				});
			EngineHost.RegisterScene("Startup", typeof(Startup));
			EngineHost.RegisterScene("Boot", Common.Prepend(typeof(Boot)).ToArray());
			EngineHost.RegisterScene("Splash", typeof(Splash));
			EngineHost.RegisterScene("Title", typeof(TitleMenu), typeof(WebviewManager), typeof(hk.com.fennera.FenneraSDKInit));
			EngineHost.RegisterScene("Blank", typeof(BlankScene));
			EngineHost.RegisterScene("MainMenu", typeof(MainMenuScene));
			EngineHost.RegisterScene("Story", typeof(StoryScene));
			EngineHost.RegisterScene("Battle", typeof(BattleScene), typeof(BattleManager), typeof(BattleDataFactory), typeof(BattleCutInManager));
			EngineHost.RegisterScene("Download", typeof(DownloadScene));
			// The server code the boot scenes hold: Release, or the one given as `--server-cd <name>` (e.g. InReview, whose
			// start asks common/checkInReview which server to use).
			int cdArg = Array.IndexOf(args, "--server-cd");
			var serverCd = cdArg >= 0 && cdArg + 1 < args.Length ? Enum.Parse<Elnotec.ServerCd>(args[cdArg + 1], true) : Elnotec.ServerCd.Release;
			EngineHost.SetSerialized(typeof(Startup), "serverCd", serverCd);
			EngineHost.SetSerialized(typeof(Boot), "serverCd", serverCd);
			SceneManager.sceneLoaded += (scene, mode) =>
			{
				foreach (Type type in Common)
				{
					if (UnityEngine.Object.FindObjectOfType(type) is Component c)
					{
						UnityEngine.Object.DontDestroyOnLoad(c);
					}
				}
			};

			// Prefab names (UnitySceneManager's menus, PopupManager's popups, Resources.Load paths) whose root is another class.
			EngineHost.RegisterPrefab("MenuPrefabs/LoginBonus", typeof(LoginBonusMenu));
			EngineHost.RegisterPrefab("MenuPrefabs/MenuCardStorySelect", typeof(MenuCardStory));
			EngineHost.RegisterPrefab("MenuPrefabs/PresentBox", typeof(PresentBoxMenu));
			EngineHost.RegisterPrefab("MenuPrefabs/SkinShipCardStatus", typeof(SkinShipCardStatusMenu));
			EngineHost.RegisterPrefab("MenuPrefabs/SkinShipTransferPerfume", typeof(SkinShipTransferPerfumeMenu));
			EngineHost.RegisterPrefab("MenuPrefabs/MenuEventStorySelect", typeof(MenuEventStory));
			EngineHost.RegisterPrefab("MenuPrefabs/MenuCoopAllReward", typeof(MenuCoopOverallReward));
			EngineHost.RegisterPrefab("MenuPrefabs/BeginnerMissionMenu", typeof(MissionMenuBeginner));
			EngineHost.RegisterPrefab("MenuPrefabs/DailyMissionMenu", typeof(MissionMenuDaily));
			EngineHost.RegisterPrefab("MenuPrefabs/VoiceManageMenu", typeof(VoiceMangeMenu));
			EngineHost.RegisterPrefab("MenuPrefabs/MenuEventAnnounce", typeof(EventAnnounce));
			EngineHost.RegisterPrefab("MenuPrefabs/TroopItem", typeof(BattleCardDeck));
			EngineHost.RegisterPrefab("MenuPrefabs/TroopItemMini", typeof(BattleCardDeck));
			EngineHost.RegisterPrefab("MenuPrefabs/TroopItem2", typeof(BattleCardDeck));
			EngineHost.RegisterPrefab("MenuPrefabs/TroopItemMiniPvp", typeof(BattleCardDeck));
			EngineHost.RegisterPrefab("MenuPrefabs/CardThumnail", typeof(BattleCardThum));
			EngineHost.RegisterPrefab("Util/RnderTextureCamera", typeof(RenderTextureCreate));
			EngineHost.RegisterPrefab("PopupPrefabs/PopupBattleHelpSelect", typeof(PopupHelpSelect));
			EngineHost.RegisterPrefab("PopupPrefabs/PopupCommonCustomeMessage", typeof(PopupCommonConfirmMessage));
			EngineHost.RegisterPrefab("PopupPrefabs/PopupAppExit", typeof(PopupCommonConfirmMessage));
			EngineHost.RegisterPrefab("PopupPrefabs/PopupUnionBattleUnionSelect", typeof(PopupUnionSelect));

			// The popups' own buttons (their button group, read by OnClickButton): cancel (0) and OK (1), or the stone (0) and
			// key (1) of a story unlock, close (0) and shop (1) of the lack of cubes, reset (0) and OK (1) of the game options;
			// one button; the share popup's close, Twitter, LINE and OK.
			foreach (Type popup in new[] { typeof(PopupPresentFilter), typeof(PopupCardFilter), typeof(PopupStillFilter), typeof(PopupCharaFilter),
				typeof(PopupAutoUnitEdit), typeof(PopupSelectPeriod), typeof(PopupNameList), typeof(PopupCheckList), typeof(PopupUnlockStory),
				typeof(PopupLackCube), typeof(PopupGameOption), typeof(PopupUnionSelect) })
			{
				Buttons(popup, "m_ButtonGroup", 2);
			}
			Buttons(typeof(PopupCorrelationRead), "m_ButtonGroup", 1);
			Buttons(typeof(PopupOptionSnsRecieved), "m_ButtonGroup", 1);
			Buttons(typeof(PopupOptionSns), "m_ButtonGroup", 4);

			// Registration, login and main menu: prefab contents the code relies on.
			// The BP count labels carry an outline effect whose colour SetBpText changes.
			EngineHost.AddComponents(typeof(CommonUI), "m_BPNumText2", typeof(CircleOutline));
			EngineHost.AddComponents(typeof(MainMenuHeader), "m_Bplbl2", typeof(CircleOutline));
			// The header's buttons, one per CommonUI.eButton, numbered in order as MenuButtonGroup reads them.
			Buttons(typeof(CommonUI), "m_ButtonGroup", (int)CommonUI.eButton.Length);

			// The home screen's button groups: Story, Gacha, SkinShip, Battle; Edit, Option, Present, Mission, News, Correlation, Serial.
			Buttons(typeof(MainMenu), "m_MainMenuGroup", 4);
			Buttons(typeof(MainMenu), "m_InfoButtonGroup", 7);

			// The home screen's character stand (a downloaded bundle's prefab) with one form, whose object shows the stand image.
			EngineHost.RegisterPrefab("st_00101", typeof(StoryChara));
			EngineHost.SetElementCount(typeof(StoryChara), "m_FormList", 1);
			EngineHost.AddComponents(typeof(StoryChara), "m_FormList", typeof(UnityEngine.UI.Image));
			// A banner list's parent of the banners is its button group and its paging grid.
			EngineHost.ShareObject(typeof(MenuBannerList), "m_ButtonParent", "m_ButtonGroup");
			EngineHost.ShareObject(typeof(MenuBannerList), "m_PageGridLayout", "m_ButtonGroup");
			// Paging grids hold the editor's defaults (PagingGrid.Reset): 0.2 s centring, a page every 4 s when scrolling by itself.
			EngineHost.SetSerialized(typeof(PagingGrid), "m_CenteringTime", 0.2f);
			EngineHost.SetSerialized(typeof(PagingGrid), "m_AutoScrollPace", 4.0f);
			// The title's contact button (hidden for the in-review server).
			EngineHost.AddComponents(typeof(TitleMenu), "m_ContactBtn", typeof(UnityEngine.UI.Button));
			// The news popup (opened once a session by the home screen): its item template is a news item; the items are made
			// in its list, which is its scroll list's button group.
			EngineHost.AddComponents(typeof(PopupNews), "m_NewsItem", typeof(PopupNewsItem));
			EngineHost.ShareObject(typeof(PopupNews), "m_ScrollListBtnGroup", "m_NewsItemListCreator");

			// Home extras, present box and missions. The event announcement's character animator goes from
			// the opening through the text to the member cut-in and its two loops, each state after the other.
			EngineHost.SetAnimatorStates(typeof(EventAnnounce), "m_CharaAnimator", "Start", "Text", "Bushou", "Bushou_Roop_A", "Bushou_Roop_B");
			// Its rarity icon template is a star image.
			EngineHost.AddComponents(typeof(EventAnnounce), "m_RareIcon", typeof(UnityEngine.UI.Image));
			// The present box's two tabs, not received (on at first) and history, are the toggles of its group.
			EngineHost.FillObject(typeof(PresentBoxList), "m_TgglHistoryReceive", go =>
			{
				var group = go.transform.parent.GetComponent<UnityEngine.UI.ToggleGroup>();
				UnityEngine.UI.Toggle notReceived = go.transform.parent.Find("m_TgglNotReceive").GetComponent<UnityEngine.UI.Toggle>();
				notReceived.isOn = true;
				notReceived.group = group;
				go.GetComponent<UnityEngine.UI.Toggle>().group = group;
			});
			// The beginner mission menu's rows are children of its item root (one per mission of the set).
			EngineHost.AddChildren(typeof(MissionMenuBeginner), "m_ItemRoot", typeof(MissionItemBeginner), 5);
			// A daily mission row's claim button is the second object of its switch, the one a cleared mission shows
			// (Switch(state - 1)); the first and third are the looks of a mission not cleared and of a reward received.
			EngineHost.FillObject(typeof(MissionItemDaily), "m_GetButtonSwitch", go =>
			{
				var looks = go.GetComponent<SwitchMultiObject>().GetSwitchObjects();
				UnityEngine.Object.DestroyImmediate(looks[1]);
				looks[1] = go.transform.parent.Find("m_GetButton").gameObject;
				looks[1].transform.SetParent(go.transform, false);
			});
			// The present filter popup: its first button (All) is the template of the others and sits in their button group;
			// a filter button is a text and a button with a switch, on at first (every kind shown, as RunFilter starts).
			EngineHost.ShareObject(typeof(PopupPresentFilter), "m_TypeButtonParent", "m_TypeButtonGroup");
			EngineHost.SetElementCount(typeof(FilterButtonItem), "m_Text", 1);
			EngineHost.SetElementCount(typeof(FilterButtonItem), "m_Button", 1);
			EngineHost.AddComponents(typeof(FilterButtonItem), "m_Button", typeof(SwitchObject));
			EngineHost.FillObject(typeof(PopupPresentFilter), "m_TypeButton", go =>
			{
				go.transform.SetParent(go.transform.parent.Find("m_TypeButtonGroup"), false);
				foreach (SwitchObject item in go.GetComponentsInChildren<SwitchObject>(true))
				{
					item.isOn = true;
				}
			});

			// Card list, card detail, deck edit: a card list's cell template is a card grid item. The card list's
			// buttons, numbered as its eButton (sort, order, filter, display, run, leave, album): the fifth is its run button.
			Buttons(typeof(CardSelectBase), "m_ButtonGroup", 7);
			FieldInfo runButton = typeof(CardSelectBase).GetField("m_RunButton", BindingFlags.NonPublic | BindingFlags.Instance);
			EngineHost.FillObject(typeof(CardSelectBase), "m_ButtonGroup", go =>
			{
				Transform run = go.transform.GetChild(4);
				run.name = "m_RunButton";
				runButton.SetValue(go.transform.parent.GetComponent<CardSelectBase>(), run.GetComponent<UnityEngine.UI.Button>());
			});
			EngineHost.AddComponents(typeof(CardList), "m_CardGridItemRect", typeof(CardGridItem));
			// A card cell's mask for the card being replaced in a unit starts hidden (only unit edit shows it).
			EngineHost.FillObject(typeof(CardGridItem), "m_RemoveMaskObj", go => go.SetActive(false));
			// A list's scroll view also carries the extended scroll rect that GetScrollRectEx finds.
			EngineHost.AddComponents(typeof(ItemListCreator), "m_ScrollRect", typeof(UtilScrollRectEx));
			// The card picture (CardInfo) of the card detail and the awakening result is a button with a long press.
			EngineHost.AddComponents(typeof(CardStatus), "m_PrefabCardInfo", typeof(CardInfo), typeof(UnityEngine.UI.Button), typeof(UtilLongPress));
			EngineHost.AddComponents(typeof(SkinShipEvolutionResult), "m_CardInfoPrefabObj", typeof(UnityEngine.UI.Button), typeof(UtilLongPress));
			// The card detail's zoom tap guard is a button.
			EngineHost.AddComponents(typeof(CardStatus), "m_PrefabCardZoomTapGuard", typeof(UnityEngine.UI.Button));
			// The deck edit pages one unit a page (three units), each with the root its unit group moves to.
			EngineHost.AddChildren(typeof(UnitEdit), "m_UnitPage", typeof(UnityEngine.UI.Image), 3,
				(c, i) => new GameObject("GroupRoot").transform.SetParent(c.transform, false));
			// The union buttons of the card, still and character filters and of the auto unit edit: the template, the "all"
			// entry, first under the union button group, a copy per union after it, each with its one switch, all on as the
			// popup starts. The card filter and the auto unit edit have element switches too ("all" and the three elements).
			foreach (Type filter in new[] { typeof(PopupCardFilter), typeof(PopupStillFilter), typeof(PopupCharaFilter), typeof(PopupAutoUnitEdit) })
			{
				EngineHost.FillObject(filter, "m_UnionButton", go =>
				{
					go.transform.SetParent(go.transform.parent.Find("m_ArmyButtonGroup"), false);
					foreach (SwitchObject item in go.GetComponentsInChildren<SwitchObject>(true))
					{
						item.isOn = true;
					}
				});
				EngineHost.ShareObject(filter, "m_UnionButtonParent", "m_ArmyButtonGroup");
			}
			SwitchButtons(typeof(PopupCardFilter), "m_ElementButtonGroup", 4);
			SwitchButtons(typeof(PopupAutoUnitEdit), "m_ElementButtonGroup", 4);
			// The card sort popup's tabs, one a sort (rarity, level, bond, HP, ATK, DEF, SPD, newest, member): a switch between
			// the tab's two looks, not picked and picked, each a button of the group numbered as the tab and named m_Button (a
			// tap reaches the look shown); the popup turns off the picked look's button.
			FieldInfo onLooks = typeof(SwitchObject).GetField("m_OnObjects", BindingFlags.NonPublic | BindingFlags.Instance);
			FieldInfo offLooks = typeof(SwitchObject).GetField("m_OffObjects", BindingFlags.NonPublic | BindingFlags.Instance);
			EngineHost.AddChildren(typeof(PopupCardSort), "m_ButtonGroup", typeof(SwitchObject), 9, (c, i) =>
			{
				foreach (FieldInfo looks in new[] { offLooks, onLooks })
				{
					var look = new GameObject("m_Button");
					look.transform.SetParent(c.transform, false);
					look.AddComponent<MenuButtonContents>().buttonNum = i;
					looks.SetValue(c, new[] { look });
				}
			});
			// The card detail's personal map labels, one per personal axis of a card (five).
			EngineHost.SetElementCount(typeof(CardStatus), "m_PersonalmapNameLbls", 5);

			// Skinship: the personal map has five categories (labels, buttons and their images, the roots of
			// their bonus marks); the perfume screen has one item per magic crystal (four).
			EngineHost.SetElementCount(typeof(PersonalMapMenu), "m_TextLbls", 5);
			EngineHost.SetElementCount(typeof(PersonalMapMenu), "m_CategoryBtnImgs", 5);
			EngineHost.SetElementCount(typeof(PersonalMapMenu), "m_CategoryButtons", 5);
			EngineHost.SetElementCount(typeof(PersonalParameterCategory), "m_CategoryRoots", 5);
			// Item i is crystal category i + 1 (red, yellow, blue, green).
			FieldInfo perfumeCategory = typeof(SkinShipTransferPerfumeItem).GetField("m_CategoryNum", BindingFlags.NonPublic | BindingFlags.Instance);
			EngineHost.SetElementCount(typeof(SkinShipTransferPerfumeMenu), "m_TransferPefumeItems", 4, (c, i) => perfumeCategory.SetValue(c, i + 1));
			// The perfume screen's mix button and the crystal count popup's up and down buttons.
			EngineHost.AddClick(typeof(SkinShipTransferPerfumeMenu), "m_MixButton", nameof(SkinShipTransferPerfumeMenu.OnMix));
			EngineHost.AddClick(typeof(PopupTransferPerfumeSlider), "m_CountUpButton", nameof(PopupTransferPerfumeSlider.OnCountUp));
			EngineHost.AddClick(typeof(PopupTransferPerfumeSlider), "m_CountDownButton", nameof(PopupTransferPerfumeSlider.OnCountDown));

			// Gacha: a page tab is a group button, the draw buttons are buttons; the result animator's transitions:
			// the first tap's "start" leads to "Result" (a single draw waits for it while it plays), the ten-draw's "multi"
			// and "multi_next" to the transition state, "multi_start" to the next card's result; a state plays half a second.
			EngineHost.AddComponents(typeof(GachaMenu), "m_ButtonContent", typeof(GachaGroupBtn));
			EngineHost.AddComponents(typeof(GachaPageItem), "m_SingleGachaBtnItem", typeof(UnityEngine.UI.Button));
			EngineHost.AddComponents(typeof(GachaPageItem), "m_MultiGachaBtnItem", typeof(UnityEngine.UI.Button));
			EngineHost.AddComponents(typeof(GachaPageItem), "m_ScoutGachaBtnItem", typeof(UnityEngine.UI.Button));
			EngineHost.SetAnimatorTransitions(typeof(GachaResultAnimation), "m_GachaResultAnimator",
				"start", "Result", "multi", "10Ren_Trantision", "multi_next", "10Ren_Trantision", "multi_start", "10Ren_Result");
			EngineHost.SetAnimatorSeconds(typeof(GachaResultAnimation), "m_GachaResultAnimator", 0.5f);
			// The price popup's frame tiles a raw image; a result's card and the rates' card detail are buttons.
			EngineHost.AddComponents(typeof(PopupGachaConsumeConfirm), "m_FlameImagePattern", typeof(UnityEngine.UI.RawImage));
			EngineHost.AddComponents(typeof(GachaResultStatus), "m_CardInfo", typeof(UnityEngine.UI.Button));
			EngineHost.AddComponents(typeof(PopupGachaDisChargeDetail), "m_CardInfoPrefabObj", typeof(UnityEngine.UI.Button));
			// The union gacha's union change popup makes its union buttons in its button group (a tap closes it); each calls its item.
			EngineHost.ShareObject(typeof(PopupGachaUnionChange), "m_GachaUnionBtnRoot", "m_ButtonGroup");
			EngineHost.AddComponents(typeof(GachaUnionChangeBtnItem), "m_UnionChangeBtn", typeof(MenuButtonContents));
			EngineHost.AddClick(typeof(GachaUnionChangeBtnItem), "m_UnionChangeBtn", nameof(GachaUnionChangeBtnItem.OnClick));
			// A message popup (PopupMultiSelect, PopupAlert) lays out its buttons on its button grid, which is its button group;
			// a yes/no question (PopupManager.ShowTwoSelect: the scout of a member held already, a recovery) has a no (0) and
			// a yes (1) button.
			foreach (Type message in new[] { typeof(PopupMultiSelect), typeof(PopupAlert) })
			{
				EngineHost.ShareObject(message, "m_ButtonGroup", "m_ButtonGridTrans");
				EngineHost.AddComponents(message, "m_NoButton", typeof(MenuButtonContents));
				EngineHost.AddComponents(message, "m_YesButton", typeof(MenuButtonContents));
				EngineHost.FillObject(message, "m_YesButton", go => go.GetComponent<MenuButtonContents>().buttonNum = 1);
			}
			// The rates popup: a rate label (and a name and stars) for each of the five rarities.
			EngineHost.SetElementCount(typeof(GachaDisChargeRareTypeListItem), "m_RareRateLbl", 5);
			EngineHost.SetElementCount(typeof(GachaDisChargeRareTypeLbl), "m_RareNameLbls", 5);
			EngineHost.SetElementCount(typeof(GachaDisChargeRareTypeLbl), "m_RareValueLbls", 5);
			EngineHost.SetElementCount(typeof(GachaDisChargeRareItem), "m_RareObjs", 5);
			// The result's card list blinks the limit-break marks of its cards through their canvas groups.
			EngineHost.AddComponents(typeof(CardGridItem), "m_LimitBreakObj", typeof(CanvasGroup));
			EngineHost.AddComponents(typeof(CardGridItem), "m_MaxLimitBreakPerfumeItem", typeof(CanvasGroup));

			// Stone shop, item packs, BP/SP recovery: a recovery choice's button has its two looks (stone, item).
			// The recovery popup is the button group of its choices, each itself the button and its group entry.
			EngineHost.SetElementCount(typeof(PopupRecoveryItem), "m_ButtonSprites", 2);
			EngineHost.ShareObject(typeof(PopupRecovery), "m_ButtonGroup", "");
			EngineHost.ShareObject(typeof(PopupRecoveryItem), "m_Button", "");

			// First tutorial, and the story player it plays story 0-1 on: the two background images move
			// by their UtilObjectMove.
			EngineHost.AddComponents(typeof(StoryComBack), "m_Image1", typeof(UtilObjectMove));
			EngineHost.AddComponents(typeof(StoryComBack), "m_Image2", typeof(UtilObjectMove));
			// The first-read reward popup after a story: its item template is a reward item.
			EngineHost.AddComponents(typeof(PopupADVReward), "m_Item", typeof(RewardItem));
			// A reward item's count sits in a frame of its own, the one RewardItem.Init hides for a count of 0.
			EngineHost.FillObject(typeof(RewardItem), "m_Num", go =>
			{
				var frame = new GameObject("NumFrame");
				frame.transform.SetParent(go.transform.parent, false);
				go.transform.SetParent(frame.transform, false);
			});
			// The crystal slider's cancel button is a button (the tutorial turns it off while it explains) that closes it.
			EngineHost.AddComponents(typeof(PopupTransferPerfumeSlider), "m_CancelButton", typeof(UnityEngine.UI.Button));
			EngineHost.AddClick(typeof(PopupTransferPerfumeSlider), "m_CancelButton", nameof(PopupTransferPerfumeSlider.ClosePopup));
			// The story menu's four buttons (Main, Card, Event, Still), numbered as its eStoryMenu.
			Buttons(typeof(StoryMenuSelect), "m_StoryMenuGroup", 4);
			// The main story's union buttons, one per union in union order, as are the main story voice menu's.
			Buttons(typeof(ArmySelect), "m_ArmyGroup", 6);
			Buttons(typeof(MainStoryVoiceMenu), "m_ArmyGroup", 6);

			// Options: the option popup's 16 button labels and its 17 buttons, numbered as PopupOptionMain.eBUTTONID.
			EngineHost.SetElementCount(typeof(PopupOptionMain), "m_Texts", 16);
			Buttons(typeof(PopupOptionMain), "m_ButtonGroup", 17);
			// The game options' layout anchors (three a group, after the group's own), the volume sliders' 0-100 range and a
			// slider's handle image (UtilSlider swaps its sprite).
			EngineHost.AddChildren(typeof(OptionGameOption), "m_TrnsPrmParts", typeof(RectTransform), 3);
			EngineHost.AddChildren(typeof(OptionGameOption), "m_TrnsOnOffParts", typeof(RectTransform), 3);
			EngineHost.FillObject(typeof(GameOptionParameterSlider), "m_Slider", go => go.GetComponent<UnityEngine.UI.Slider>().maxValue = 100);
			EngineHost.AddComponents(typeof(UnityEngine.UI.Slider), "m_HandleRect", typeof(UnityEngine.UI.Image));
			// The text speed buttons, one per PlayerConfigData.eTextSpeed (fastest to slow), of the game options and of the
			// game option popup in story and battle (with its three volume sliders).
			Toggles(typeof(OptionGameOption), "m_ToggleGroupContents", 4);
			Toggles(typeof(PopupGameOption), "m_TextSpeedToggle", 4);
			EngineHost.SetElementCount(typeof(PopupGameOption), "m_SoundSliders", 3);
			// Another player's profile page: its follow buttons and their labels, left, centre and right.
			EngineHost.SetElementCount(typeof(FriendProfilePageUI), "m_BtnImgs", 3);
			EngineHost.SetElementCount(typeof(FriendProfilePageUI), "m_Labels", 3);
			// The friend list's row template is a friend list item.
			EngineHost.AddComponents(typeof(FriendListMenu), "m_FriendListRectItem", typeof(FriendListItem));
			// The album's character roll: five places and five portraits going round them; the card pages: eight cards a page,
			// on two grids (the page shown and the next).
			EngineHost.SetElementCount(typeof(UIPositionRoll), "m_PositionObjects", 5);
			EngineHost.SetElementCount(typeof(UIPositionRoll), "m_MoveObjects", 5);
			EngineHost.AddComponents(typeof(UIPositionRoll), "m_MoveObjects", typeof(AlbumCharaItem));
			EngineHost.SetSerialized(typeof(CharaCardList), "m_PageItemNum", 8);
			EngineHost.SetElementCount(typeof(CharaCardList), "m_Grids", 2);
			EngineHost.AddComponents(typeof(CharaCardList), "m_Prefab", typeof(UnityEngine.UI.Button));
			// The share popup's two button labels, its contents' two messages and the no-reward contents' message.
			EngineHost.SetElementCount(typeof(PopupOptionSns), "m_Texts", 2);
			EngineHost.SetElementCount(typeof(OptionSnsContents), "m_Texts", 2);
			EngineHost.AddComponents(typeof(PopupOptionSns), "m_ContentsNoReward", typeof(UnityEngine.UI.Text));

			// Stage battle and PvP: a stage of the quest list is a laid-out item; the quest panel lays out
			// in a row a button for each of the three areas a quest may have, each with its three mission stars, as has
			// the troop select's mission row.
			EngineHost.AddComponents(typeof(BattleSelectGroup), "m_StageSelectPref", typeof(UnityEngine.UI.LayoutElement));
			EngineHost.AddComponents(typeof(BattleSelectGroup), "m_QuestGroup", typeof(UnityEngine.UI.HorizontalLayoutGroup));
			EngineHost.SetElementCount(typeof(QuestSelectGroup), "m_Button", 3);
			// The stages sit in the stage list's button group (its scroll view). The quest panel is the button group of its
			// area buttons, the one the stage list listens to; an area button is itself the button and its group entry.
			EngineHost.ShareObject(typeof(BattleSelectGroup), "m_StageButtonGroup", "m_ScrollRect");
			EngineHost.ShareObject(typeof(BattleSelectGroup), "m_QuestButtonGroup", "m_QuestGroup");
			EngineHost.ShareObject(typeof(QuestSelectGroup), "m_ButtonGroup", "");
			EngineHost.ShareObject(typeof(QuestSelectButton), "m_Button", "");
			EngineHost.ShareObject(typeof(QuestSelectButton), "m_ButtonContents", "");
			EngineHost.SetElementCount(typeof(QuestSelectButton), "m_IconImage", 3);
			EngineHost.SetElementCount(typeof(PopupTroopSelect), "m_MissionImage", 3);
			// The area detail and mission popups: a text and a mark per area mission, the detail's three subtitles, and
			// its reward template, a reward item.
			EngineHost.SetElementCount(typeof(PopupAreaDetail), "m_MissionText", 3);
			EngineHost.SetElementCount(typeof(PopupAreaDetail), "m_MissionImage", 3);
			EngineHost.SetElementCount(typeof(PopupAreaDetail), "m_SubTitleText", 3);
			EngineHost.AddComponents(typeof(PopupAreaDetail), "m_Item", typeof(RewardItem));
			EngineHost.SetElementCount(typeof(PopupBattleMissionDic), "m_MissionText", 3);
			EngineHost.SetElementCount(typeof(PopupBattleMissionDic), "m_MissionImage", 3);
			// The helper list's item template is a helper item, itself the button and its group entry; the list's rows sit
			// in the popup's button group.
			EngineHost.AddComponents(typeof(PopupHelpSelect), "m_HelperPref", typeof(HelpSelectItem));
			EngineHost.ShareObject(typeof(HelpSelectItem), "m_button", "");
			EngineHost.ShareObject(typeof(PopupHelpSelect), "m_HelpParent", "m_ButtonGroup");
			// The troop select's reward template is a reward item. A unit list's units are the pages of its paging grid;
			// the troop select reads the page (the unit chosen) from its unit list's grid, the one the arrows turn.
			EngineHost.AddComponents(typeof(PopupTroopSelect), "m_RewardItem", typeof(RewardItem));
			EngineHost.ShareObject(typeof(BattleDeck), "m_DeckParent", "m_Page");
			EngineHost.ShareObject(typeof(PopupTroopSelect), "m_Page", "m_Deck.m_Page");
			// A PvP opponent of the list is a button (turned off once fought) and its group entry, in the opponents' button
			// group; the confirm's two buttons (fight, home); its card template is a button with a long press; the
			// confirm's effects of each side: its circle and its card group.
			EngineHost.AddComponents(typeof(MenuPvPBattleSelect), "m_EnemyItem", typeof(UnityEngine.UI.Button));
			EngineHost.ShareObject(typeof(PvPListItem), "m_Button", "");
			EngineHost.ShareObject(typeof(MenuPvPBattleSelect), "m_EnemyParent", "m_EnemyButtonGroup");
			Buttons(typeof(MenuPvPBattleConfirm), "m_MenuButtonGroup", 2);
			EngineHost.AddComponents(typeof(PvPConfirmContent), "m_CardOrigin", typeof(UnityEngine.UI.Button), typeof(UtilLongPress));
			EngineHost.SetElementCount(typeof(MenuPvPBattleConfirm), "m_EfectP", 2);
			EngineHost.SetElementCount(typeof(MenuPvPBattleConfirm), "m_EfectE", 2);
			// The Battle scene: the win and lose cut-ins are their own kinds; each cut-in's effect template carries the
			// cut-in child it drives (the VS and raid ones with their animator). The factory's templates are a player, an
			// enemy, a PvP opponent and an HP gauge; the player and enemy panels fade by a canvas group. The result pages
			// are their own kinds, with their labels (and three mission rows).
			EngineHost.AddComponents(typeof(BattleCutInManager), "m_CutInWin", typeof(BattleCutInWin));
			EngineHost.AddComponents(typeof(BattleCutInManager), "m_CutInLose", typeof(BattleCutInLose));
			EngineHost.AddComponents(typeof(BattleCutInBossStart), "m_CutInBossPref", typeof(CutInChild));
			EngineHost.AddComponents(typeof(BattleCutInAllWin), "m_CutInWinPref", typeof(CutInChild));
			EngineHost.AddComponents(typeof(BattleCutInEnemyAppear), "m_CutInEnemyApperPref", typeof(CutInChild));
			EngineHost.AddComponents(typeof(BattleCutInHeal), "m_CutInEnemyApperPref", typeof(CutInChild));
			EngineHost.AddComponents(typeof(BattleCutInLose), "m_CutInLosePref", typeof(CutInChild));
			EngineHost.AddComponents(typeof(BattleCutInWin), "m_CutInWinPref", typeof(CutInChild));
			EngineHost.AddComponents(typeof(BattleCutInPvPVS), "m_CutInRaidApperPref", typeof(Animator), typeof(CutInChild));
			EngineHost.AddComponents(typeof(BattleCutInRaidAppear), "m_CutInRaidApperPref", typeof(Animator), typeof(CutInChild));
			EngineHost.AddComponents(typeof(BattleCutInEvoRaidAppear), "m_CutInRaidApperPref", typeof(Animator), typeof(CutInChild));
			EngineHost.AddComponents(typeof(BattleCutInUnitSkill), "m_CutInSkillNamePref", typeof(CutInChild));
			// A cut-in child's wave number sprite, and its two character places (the VS cut-in's two sides).
			EngineHost.SetElementCount(typeof(CutInChild), "m_SpriteRenderers", 1);
			EngineHost.SetElementCount(typeof(CutInChild), "m_CharaParents", 2);
			EngineHost.SetElementCount(typeof(CutInChild), "m_CharaImgs", 2);
			EngineHost.AddComponents(typeof(BattleDataFactory), "playerCharaPref", typeof(BattlePlayer));
			EngineHost.AddComponents(typeof(BattleDataFactory), "enemyCharaPref", typeof(BattleEnemy));
			EngineHost.AddComponents(typeof(BattleDataFactory), "pvpEnemyCharaPref", typeof(BattlePvPEnemy));
			EngineHost.AddComponents(typeof(BattleDataFactory), "hpGaugePref", typeof(BattleHPGauge));
			EngineHost.AddComponents(typeof(BattleUI), "m_PlayerUI", typeof(CanvasGroup));
			EngineHost.AddComponents(typeof(BattleUI), "m_EnemyUI", typeof(CanvasGroup));
			EngineHost.AddComponents(typeof(BattleResultManager), "m_RewardPref", typeof(BattleResultReward));
			EngineHost.AddComponents(typeof(BattleResultManager), "m_MilitaryCommanderPref", typeof(BattleResultMilitarycommander));
			EngineHost.AddComponents(typeof(BattleResultManager), "m_MissonPref", typeof(BattleResultMission));
			EngineHost.AddComponents(typeof(BattleResultManager), "m_FriendPref", typeof(BattleResultFriend));
			EngineHost.AddComponents(typeof(BattleResultManager), "m_EventPref", typeof(BattleResultEvent));
			// The wave-end, area-reward and retreat popups' reward templates are reward items; a mission row's clear
			// effect plays by its animator.
			EngineHost.AddComponents(typeof(BattleResultWaveEnd), "m_Item", typeof(RewardItem));
			EngineHost.AddComponents(typeof(BattleResultAreaRewardPopup), "m_Item", typeof(RewardItem));
			EngineHost.AddComponents(typeof(PopupBattleRetireConf), "m_Item", typeof(RewardItem));
			EngineHost.AddComponents(typeof(BattleDataFactory), "m_MissonClearEffPref", typeof(Animator));
			// The result page templates sit inactive in the scene (the manager shows one copy at a time).
			EngineHost.FillObject(typeof(BattleResultManager), "m_RewardPref", go => go.SetActive(false));
			EngineHost.FillObject(typeof(BattleResultManager), "m_MissonPref", go => go.SetActive(false));
			EngineHost.SetElementCount(typeof(BattleResultReward), "m_Texts", 4);
			EngineHost.SetElementCount(typeof(BattleResultMission), "m_Texts", 3);
			EngineHost.SetElementCount(typeof(BattleResultFriend), "m_Texts", 6);
			EngineHost.SetElementCount(typeof(BattleResultBushoItem), "m_Texts", 2);

			// Story menu, main story, story player. The alliance select's chapter and progress labels, one
			// per union; the main story select's pages (children of its paging grid, which is also the page root) and
			// its union icon buttons (GetContent(6) is the one after the unions).
			EngineHost.SetElementCount(typeof(ArmySelect), "m_ChapterNums", 6);
			EngineHost.SetElementCount(typeof(ArmySelect), "m_ProgressNums", 6);
			EngineHost.AddChildren(typeof(MainStorySelect), "m_ArmyPage", typeof(RectTransform), 6);
			EngineHost.ShareObject(typeof(MainStorySelect), "m_ArmyPageGridRoot", "m_ArmyPage");
			Buttons(typeof(MainStorySelect), "m_ArmyIconGroup", 7);
			// A chapter banner's height is its layout element's; the banners are made in its scroll view, which is its button group.
			EngineHost.AddComponents(typeof(ChapterSelectGroup), "m_ChapterItemPrefab", typeof(UnityEngine.UI.LayoutElement));
			EngineHost.ShareObject(typeof(ChapterSelectGroup), "m_ButtonGroup", "m_ScrollRect");
			// A chapter's episode list holds five episode items; an episode's lock switch shows one of three objects,
			// one per Data_MainStory.eLockType from Open, each a button.
			EngineHost.AddChildren(typeof(ChapterSelectGroup), "m_StoryGroup", typeof(StorySelectItem), 5);
			EngineHost.SetElementCount(typeof(SwitchMultiObject), "m_SwitchObjects", 3);
			EngineHost.AddComponents(typeof(SwitchMultiObject), "m_SwitchObjects", typeof(UnityEngine.UI.Button));
			// A story effect (a downloaded adv_effect/<name> bundle's prefab): the effect with its animator, which stays
			// until the story hides it (m_EnactiveEffect): Hide sets the bool "next", whose transition plays the end
			// animation the effect waits for.
			EngineHost.RegisterPrefab("ef_adv_smoke", typeof(StoryEffect));
			EngineHost.AddComponents(typeof(StoryEffect), null, typeof(Animator));
			EngineHost.SetSerialized(typeof(StoryEffect), "m_EnactiveEffect", true);
			EngineHost.SetSerialized(typeof(StoryEffect), "m_EnactiveAnimHash", "out");
			EngineHost.SetAnimatorTransitions(typeof(StoryEffect), null, "next", "out");
			// The story player's menu calls the scenario through its events (menu, speed-up, text hide, skip, log).
			EngineHost.FillObject(typeof(StoryScene), "m_Scenario", go =>
			{
				StoryScenario scenario = go.GetComponent<StoryScenario>();
				object menu = typeof(StoryScenario).GetField("m_Menu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scenario);
				UnityEngine.Events.UnityEvent Event(string name) =>
					(UnityEngine.Events.UnityEvent)typeof(StoryMenu).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
				Event("m_MenuTouchCall").AddListener(scenario.TouchMenu);
				Event("m_SpeedUpCall").AddListener(scenario.TouchSpeedUp);
				Event("m_MessageHideCall").AddListener(scenario.TouchFull);
				Event("m_SkipCall").AddListener(scenario.ToucnSkip);
				Event("m_LogCall").AddListener(scenario.TouchLogShow);
				Event("m_LogCloseCall").AddListener(scenario.TouchLogHide);
			});

			// Card stories, event stories, stills, correlations: the list row templates of the card story and
			// event story menus are their rows, made in their list, which is their button group.
			EngineHost.AddComponents(typeof(MenuCardStory), "m_ListItem", typeof(MenuCardStoryItem));
			// A card story row's number sits in its opened look, its locked number and unlock condition in its locked look.
			EngineHost.FillObject(typeof(MenuCardStoryItem), "m_RelaseNum", go => go.transform.SetParent(go.transform.parent.Find("m_ReleaseRoot"), false));
			EngineHost.FillObject(typeof(MenuCardStoryItem), "m_NotRelaseNum", go => go.transform.SetParent(go.transform.parent.Find("m_NotReleaseRoot"), false));
			EngineHost.FillObject(typeof(MenuCardStoryItem), "m_ReleaseConf", go => go.transform.SetParent(go.transform.parent.Find("m_NotReleaseRoot"), false));
			EngineHost.AddComponents(typeof(MenuEventStory), "m_ListItem", typeof(MenuEventStoryItem));
			EngineHost.ShareObject(typeof(MenuCardStory), "m_ButtonGroup", "m_List");
			EngineHost.ShareObject(typeof(MenuEventStory), "m_ButtonGroup", "m_List");
			// The event select's labels (filter, slash, none), and its banner list: six banners a page on two page grids
			// (the paging grid's two pages) in its button group.
			EngineHost.SetElementCount(typeof(MenuEventSelect), "m_Texts", 3);
			EngineHost.SetSerialized(typeof(EventStoryBannerList), "m_PageItemNum", 6);
			EngineHost.SetElementCount(typeof(EventStoryBannerList), "m_Grids", 2, (c, i) => c.transform.SetParent(c.transform.parent.Find("m_ButtonGroup"), false));
			EngineHost.AddChildren(typeof(EventStoryBannerList), "m_PagingGrid", typeof(RectTransform), 2);
			// Its period filter popup: the "all" switch and the period item (the template of the others: a switch, its
			// label, its button), on as the popup starts, in the items' button group; its "all" label and its two button labels.
			EngineHost.AddComponents(typeof(PopupSelectPeriod), "m_Item", typeof(SwitchObject), typeof(UnityEngine.UI.Text), typeof(MenuButtonContents));
			EngineHost.AddComponents(typeof(PopupSelectPeriod), "m_AllButton", typeof(MenuButtonContents));
			EngineHost.FillObject(typeof(PopupSelectPeriod), "m_ItemButtonGroup", go =>
			{
				go.transform.parent.Find("m_AllButton").SetParent(go.transform, false);
				go.transform.parent.Find("m_Item").SetParent(go.transform, false);
			});
			EngineHost.FillObject(typeof(PopupSelectPeriod), "m_Item", go => go.GetComponent<SwitchObject>().isOn = true);
			EngineHost.FillObject(typeof(PopupSelectPeriod), "m_AllButton", go => go.GetComponent<SwitchObject>().isOn = true);
			EngineHost.SetElementCount(typeof(PopupSelectPeriod), "m_BtnAllTexts", 1);
			EngineHost.SetElementCount(typeof(PopupSelectPeriod), "m_BtnTexts", 2);
			// The still filter popup (its union buttons are the filters' own): its kind switches ("all", story, awakening), on
			// as the popup starts; its kind labels (two a kind) and its two button labels.
			SwitchButtons(typeof(PopupStillFilter), "m_TypeButtonGroup", 3);
			EngineHost.SetElementCount(typeof(PopupStillFilter), "m_TextsKind", 6);
			EngineHost.SetElementCount(typeof(PopupStillFilter), "m_TextsPopupButton", 2);
			// The correlation diagram's two page items are the pages of its paging grid.
			EngineHost.ShareObject(typeof(MenuStoryCorrelation), "m_ItemPare", "m_ArmyPage");

			// Raid and union battle events: the raid page's quest and story buttons show their image, with
			// its two looks (open, closed).
			EngineHost.AddComponents(typeof(MenuCoopMain), "m_QuestButton", typeof(UnityEngine.UI.Image));
			EngineHost.AddComponents(typeof(MenuCoopMain), "m_StoryButton", typeof(UnityEngine.UI.Image));
			EngineHost.SetElementCount(typeof(MenuCoopMain), "m_QuestButtonSprites", 2);
			EngineHost.SetElementCount(typeof(MenuCoopMain), "m_StoryButtonSprites", 2);
			// The raid screen: the boss picture, an effect per boss type (normal, special) and an icon per element.
			EngineHost.SetElementCount(typeof(MenuCoopRaid), "m_BossImage", 1);
			EngineHost.SetElementCount(typeof(MenuCoopRaid), "m_BossEffect", 2);
			EngineHost.SetElementCount(typeof(MenuCoopRaid), "m_BossElementImages", 3);
			// The reward lists' row templates (a point reward row, a rank reward row with its reward item template) and a
			// row's button looks, one per receive state (not reached, receive, received); the ranking's row template.
			EngineHost.AddComponents(typeof(MenuCoopReward), "m_PointListItem", typeof(MenuRewardListItem));
			EngineHost.AddComponents(typeof(MenuCoopReward), "m_RankingListItem", typeof(MenuRewardRankingListItem));
			EngineHost.AddComponents(typeof(MenuCoopOverallReward), "m_ListItem", typeof(MenuRewardListItem));
			EngineHost.AddComponents(typeof(MenuRewardRankingListItem), "m_RewardItem", typeof(RewardItem));
			EngineHost.SetElementCount(typeof(MenuRewardListItem), "m_ButtonSprites", 3);
			EngineHost.SetElementCount(typeof(MenuRewardRankingListItem), "m_ButtonSprites", 3);
			EngineHost.AddComponents(typeof(MenuRanking), "m_ListItem", typeof(MenuRankingItem));
			// The ranking's sort popup: its row template (inactive; a row's two looks, picked and not) and the grid the rows
			// are made in, its button group.
			EngineHost.AddComponents(typeof(PopupRankingSort), "m_ItemObj", typeof(MenuRankingSortItem));
			EngineHost.FillObject(typeof(PopupRankingSort), "m_ItemObj", go => go.SetActive(false));
			EngineHost.SetElementCount(typeof(MenuRankingSortItem), "m_ButtonImages", 2);
			EngineHost.ShareObject(typeof(PopupRankingSort), "m_Grid", "m_ButtonGroup");
			// The raid reward menu's two tabs (rank rewards, point rewards); its point list shows four rows at once (the
			// list makes that many rows, and its receive-all goes through every row made).
			Toggles(typeof(MenuCoopReward), "m_Toggle", 2);
			FieldInfo shownRows = typeof(ItemListCreator).GetField("m_MaxDispCount", BindingFlags.NonPublic | BindingFlags.Instance);
			EngineHost.FillObject(typeof(MenuCoopReward), "m_PointList", go => shownRows.SetValue(go.GetComponent<ItemListCreator>(), 4));
			// A raid boss's coming (after an event quest won) plays for three seconds: the cut-in starts the white fade-out to
			// the raid screen two seconds in.
			EngineHost.SetAnimatorSeconds(typeof(BattleCutInRaidAppear), "m_CutInRaidApperPref", 3f);
			EngineHost.SetAnimatorSeconds(typeof(BattleCutInEvoRaidAppear), "m_CutInRaidApperPref", 3f);
			// The union battle page's blinking battle button is an image.
			EngineHost.AddComponents(typeof(UnionBattleMainMenu), "m_ImgBlink", typeof(UnityEngine.UI.Image));
			// The union battle's reward list: three tabs with their labels and three lists (rank rewards, the first and second
			// half's point rewards, which show four rows at once), each half's receive-all button with its image and label,
			// and the row templates; the union reward menu's two tabs (winning union, other unions) and row templates.
			EngineHost.AddChildren(typeof(MenuUnionBattleRewardList), "m_Toggle", typeof(ToggleContents), 3, (c, i) =>
			{
				((ToggleContents)c).Id = i;
				new GameObject("m_Label").AddComponent<UnityEngine.UI.Text>().transform.SetParent(c.transform, false);
			});
			EngineHost.SetElementCount(typeof(MenuUnionBattleRewardList), "m_ItemListCreators", 3, (c, i) => shownRows.SetValue(c, i == 0 ? 16 : 4));
			EngineHost.SetElementCount(typeof(MenuUnionBattleRewardList), "m_AllRecieveButton", 2);
			EngineHost.SetElementCount(typeof(MenuUnionBattleRewardList), "m_ImgAllReceive", 2);
			EngineHost.SetElementCount(typeof(MenuUnionBattleRewardList), "m_TxtAllReceive", 2);
			EngineHost.AddComponents(typeof(MenuUnionBattleRewardList), "m_rctRewardItem", typeof(MenuRewardListItem));
			EngineHost.AddComponents(typeof(MenuUnionBattleRewardList), "m_rctRewardRankingItem", typeof(MenuRewardRankingListItem));
			Toggles(typeof(UnionBattleUnionRewardMenu), "m_ToggleGroup", 2);
			EngineHost.AddComponents(typeof(UnionBattleUnionRewardMenu), "m_UnionWinRewardItem", typeof(MenuRewardRankingListItem));
			EngineHost.AddComponents(typeof(UnionBattleUnionRewardMenu), "m_UnionLoseRewardItem", typeof(MenuRewardRankingListItem));

			// The open menu (UnitySceneManager's active one, else a scene's own, such as TitleMenu), the open popups, and the
			// address the web view shows while it is open.
			FieldInfo popups = typeof(PopupManager).GetField("s_ShowList", BindingFlags.NonPublic | BindingFlags.Static);
			EngineHost.ScreenExtra = () =>
				"menu: " + ((UnitySceneManager.GetMenuList().FirstOrDefault(m => m != null && m.gameObject.activeInHierarchy) ??
					UnityEngine.Object.FindObjectOfType<BaseMenu>())?.GetType().Name ?? "-") +
				"\npopups: " + string.Join(", ", ((IList)popups.GetValue(null)).Cast<PopupBase>().Select(p => p.GetType().Name)) +
				(WebviewManager.isInstance && WebviewManager.Instance.Url.Length > 0 ? "\nwebview: " + WebviewManager.Instance.Url : "");

			// Debug entry points. `--launcher` begins with the debug launcher's scene (a button per server code)
			// instead of the released Startup, and its boot scene is a development one: Boot's own code is Develop, so it
			// waits on its debug buttons, with the server code dropdown (its DebugBoot is the label) and the debug managers
			// beside it. Boot's debug button OnMoveBattle loads "MenuBattle", the scene of TestBattle.
			bool launcher = args.Contains("--launcher");
			if (launcher)
			{
				Elnotec.ServerCd[] codes = { Elnotec.ServerCd.Release, Elnotec.ServerCd.Staging, Elnotec.ServerCd.InReview, Elnotec.ServerCd.Develop, Elnotec.ServerCd.Gl001 };
				EngineHost.RegisterScene("Launcher", typeof(Startup_Launcher));
				EngineHost.SetSerialized(typeof(Startup_Launcher), "serverCdArray", codes);
				EngineHost.AddComponents(typeof(Startup_Launcher), "buttonOrg", typeof(UnityEngine.UI.Text));
				EngineHost.RegisterScene("Boot", Common.Prepend(typeof(Boot)).Concat(new[] { typeof(DebugServerCdSelection),
					typeof(ElnotecDebugManager), typeof(DebugCheckFPS), typeof(DebugBuildTime), typeof(DebugDownloadModifiedData) }).ToArray());
				EngineHost.SetSerialized(typeof(Boot), "serverCd", Elnotec.ServerCd.Develop);
				EngineHost.SetSerialized(typeof(DebugServerCdSelection), "m_serverCds", codes.Skip(3).ToArray());
				EngineHost.RegisterScene("MenuBattle", typeof(TestBattle));
			}

			int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out int port);
			using (var server = new GameServer.StandInServer(Application.persistentDataPath, port))
			{
				server.Start();
				Environment.SetEnvironmentVariable("UNITY_URL_BASE", server.BaseUrl);
				return EngineHost.Run(launcher ? "Launcher" : "Startup", Console.In, Console.Out);
			}
		}
	}
}
