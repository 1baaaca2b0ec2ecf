/*
 * Drives a card grid screen that serves three modes chosen by the "type" entry of the Init hash:
 * unit editing, card story and skinship. Init reads the navigation hash, or on a repeat visit
 * without "unitEdit" keeps its stored settings. CreateList then loads card data, applies the saved
 * filter and sort, and calls CreateCardList. CreateCardList reorders or trims userCardList for the
 * mode and hands it to a CardList instance, with OnInitCardGridItem as the per-item setup callback
 * and OnSelectCard as each item's click action. A tap opens a mode-specific menu, unless the Leave
 * or Album button has switched on select mode; taps then toggle cards into m_SelectCardParams, and
 * Run calls the action stored in m_OnClickRun. Skinship mode also fetches break-away card IDs,
 * lists them once in a popup, and lets a release-pending card send a release request that opens a
 * story scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class CardSelectBase : CharaSelectBase
{
    [Header("--卡片一覽prefab")]
    [SerializeField]
    private CardList m_CardListPrefab = null;

    [Header("--卡片一覽的父物件")]
    [SerializeField]
    private Transform m_CardListRoot = null;

    [Header("--選單按鈕管理")]
    [SerializeField]
    private MenuButtonGroup m_ButtonGroup = null;

    [Header("--執行按鈕")]
    [SerializeField]
    private Button m_RunButton = null;

    [Header("--無顯示卡片時的顯示")]
    [SerializeField]
    private GameObject m_NoneShowObj = null;

    [Header("--卡片張數")]
    [SerializeField]
    private Text m_NowCardNum = null;

    [Header("--選擇退出開關物件")]
    [SerializeField]
    private SwitchObject m_LeaveSwitchObject = null;

    [Header("--相簿登錄開關物件")]
    [SerializeField]
    private SwitchObject m_AddAlbumSwitchObject = null;

    /// <summary>
    /// Master card ID from "replace_card_id". In UnitEdit mode that card is moved to the front of
    /// the list and gets the remove mask. Zero matches no card.
    /// </summary>
    private uint m_ReplaceID = 0;

    private CardList m_CardList = null;
    /// <summary>
    /// Cards toggled on in select mode. Cleared whenever select mode is switched and after a
    /// successful leave or album run. The Run button is only made interactable while this holds at
    /// least one card.
    /// </summary>
    private List<Data_CardParam> m_SelectCardParams = new List<Data_CardParam>();
    /// <summary>
    /// Cards of the deck being edited, from "editing_card_List". UnitEdit mode masks those that are
    /// neither empty slots nor the card being replaced.
    /// </summary>
    private List<Data_CardParam> m_EditingCards = null;
    /// <summary>
    /// Master card IDs from every deck in Global.cardDeckList, rebuilt by CreateList. In select
    /// mode these cards receive the editing mask.
    /// </summary>
    private List<uint> m_EditingCardsAll = null;
    /// <summary>
    /// Action run by the Run button. The Leave button sets it to OnRunLeave and the Album button
    /// sets it to OnRunAlbum.
    /// </summary>
    private Action m_OnClickRun = null;
    /// <summary>
    /// Built in Start in the same order as eButton. A click reported with index n runs
    /// m_ButtonFuncs[n].
    /// </summary>
    private Action[] m_ButtonFuncs = null;
    private eType m_Type = eType.UnitEdit;
    /// <summary>
    /// Menu OnBack returns to. Read from "back" and defaulting to MainMenu.
    /// </summary>
    private eMenu m_BackMenu;

    public enum eType
    {
        UnitEdit, //ユニット編集
        CardStory, //カードストーリー
        SkinShip //SKINSHIP
    } 

    private enum eButton
    {
        Sort, //並び
        SortOrder, //並び順
        Filter,  //絞込み
        SwitchDisp, //表示切替
        Run, //実行
        Leave, //退去
        Album, //アルバム
    }

    /// <summary>
    /// Denominator of the card count text. For example, 57 owned cards display as 57, then
    /// SLASH_FORMAT, then 200.
    /// </summary>
    private const int CARD_LIST_MAX_COUNT = 200;
    /// <summary>
    /// Passed to UserListCreate as its initial creation count.
    /// </summary>
    private const int CARD_LIST_CREATE_INIT_COUNT = 8;

    /// <summary>
    /// Saved in OnExit and written back to the scroll rect after CreateList rebuilds the grid, so a
    /// return visit keeps the previous scroll position.
    /// </summary>
    private float m_HorizontalScrollValue = 0f;
    //SKINSHIP断ち切り解放リスト
    private List<uint> m_BreakAwayIdList = new List<uint>();

    /// <summary>
    /// Select mode is stored as the Run button's visibility rather than in a field. Because
    /// activeInHierarchy is read, hiding any parent of the button also reads as select mode off.
    /// </summary>
    private bool isSelectMode
    {
        get { return m_RunButton.gameObject.activeInHierarchy; }
        set { m_RunButton.gameObject.SetActive(value); }
    }

    //絞込み
    private bool m_FilterInit = true;
    /// <summary>
    /// These three are filled by GetSelectCard from m_SelectCardParams just before a leave or album
    /// run.
    /// </summary>
    private string m_SelectAddCardNames = string.Empty;
    private int m_SelectTotalPrice = 0;
    private List<uint> m_SelectMstCardIds = new List<uint>();
    /// <summary>
    /// Set after the first full Init. Later Init calls whose hash lacks "unitEdit" keep the stored
    /// type, back menu, replace ID and editing cards, and only rebuild the list.
    /// </summary>
    private bool m_IsInit = false;

    /// <summary>
    /// Skinship mode returns with no data and passes true as the last LoadMenu argument. The other
    /// modes send a hash holding "cardSelectBase" and pass false.
    /// </summary>
    protected override void OnBack()
    {
        base.OnBack();

        //SKINSHIPからの戻り
        if (m_Type == eType.SkinShip)
        {
            ScreenManager.FadeOut(() =>
            {
                UnitySceneManager.LoadMenu(m_BackMenu, null, true);
            });
        }
        else
        {
            Dictionary<string, object> hash = new Dictionary<string, object>();
            hash.Add("cardSelectBase", 1);
            ScreenManager.FadeOut(() =>
            {
                UnitySceneManager.LoadMenu(m_BackMenu, hash, false);
            });
        }
    }

    private void Start()
    {
        m_ButtonFuncs = new Action[]
        {
            OnClickSort,
            OnClickSortOrder,
            OnClickFilter,
            OnClickSwitchDisp,
            OnClickRun,
            OnClickLeave,
            OnClickAlbum
        };

        // The group reports a button index. An index outside 0..6 would throw
        // IndexOutOfRangeException.
        m_ButtonGroup.onClickEvent += n => m_ButtonFuncs[n]();
    }

    public override void Init(Dictionary<string, object> hash)
    {
        base.Init(hash);

        // While this is true, Filtering only fills userCardList and does not rebuild the grid,
        // because CreateList builds it afterwards with its own completion callback. CreateList
        // clears the flag.
        m_FilterInit = true;

        if (m_CardList != null && m_CardList.GetItemListCreator.GetScrollRectEx() != null)
        {
            // Clears any drag left over from a previous visit, since the CardList instance is
            // reused.
            m_CardList.GetItemListCreator.GetScrollRectEx().DragReset();
        }

        if (m_CardList != null)
        {
            // The scroll sound stays off until the fade-in after the rebuild switches it back on.
            m_CardList.GetScrollRectSe.ActiveSe = false;
        }
        // Both select-mode toggles are reset here. The Run button, and with it isSelectMode, is
        // hidden again by CreateList.
        m_LeaveSwitchObject.isOn = false;
        m_AddAlbumSwitchObject.isOn = false;

        if (m_IsInit && !hash.ContainsKey("unitEdit"))
        {
            StartCoroutine(CreateList());
        }
        else
        {
            m_BackMenu = DataGetter.GetDicValue<eMenu>(hash, "back", eMenu.MainMenu);
            m_Type = DataGetter.GetDicValue<eType>(hash, "type", CardSelectBase.eType.UnitEdit);
            m_ReplaceID = DataGetter.GetDicValue<uint>(hash, "replace_card_id", 0);
            // Stays null when the key is absent. UnitEdit mode reads it in OnInitCardGridItem.
            m_EditingCards = DataGetter.GetDicValue<List<Data_CardParam>>(hash, "editing_card_List", null);

            //SKINSHIPの場合は断ち切りリストを取得する
            if (m_Type == eType.SkinShip)
            {
                // The request runs in the background and fills m_BreakAwayIdList when it answers.
                // PopupBreakAwayList shows a popup only if the list is non-empty by the time the
                // fade-in completes.
                StartCoroutine(CheckBreakAwayList());

                // Paired with InputManager.BackKeyEventLock(false) in CreateList, on the path
                // where no separation tutorial runs.
                TutorialManager.SeccondTutorialBackKeyLock(TutorialManager.eSecondProgress.SkinshipSeparation);
            }

            m_IsInit = true;
            StartCoroutine(CreateList());
        }

        switch (m_Type)
        {
            case eType.SkinShip:
                CommonUI.ShowTitle(CommonUI.eMenuArea.Relation, GlobalText.GetText(GlobalTextID.SKINSHIP_WINDOW_TITLE));
                break;
            case eType.CardStory:
                CommonUI.ShowTitle(CommonUI.eMenuArea.Story, GlobalText.GetText(GlobalTextID.CARDSTORY_TITLE));
                break;
            case eType.UnitEdit:
                CommonUI.ShowTitle(CommonUI.eMenuArea.Other, GlobalText.GetText(GlobalTextID.UNITEDIT_MENU_TITLE));
                break;
        }

        CommonUI.SetButtonLayout(m_Type == eType.SkinShip ? CommonUI.eButtonLayout.LayoutE : CommonUI.eButtonLayout.LayoutA);
        CommonUI.HideFooter();
        CommonUI.ShowHome();
    }

    /// <summary>
    /// SKINSHIPの断ち切りカードリスト取得
    /// </summary>
    /// <returns></returns>
    private IEnumerator CheckBreakAwayList()
    {
        Hashtable hash = new Hashtable();
        hash["userID"] = Global.UserId;

        Action<object> success = result =>
        {
            DataBase json = new DataBase(result);
            //断ち切り状態にあるカードIDリストを取得
            if (json.Contains("breakawayCardIDs"))
            {
                // The list is replaced only when the key is present, so a response without it
                // keeps the previous list.
                m_BreakAwayIdList = new List<uint>();
                List<object> objs = json.getValue<List<object>>("breakawayCardIDs");
                if (objs != null)
                {
                    for (int x = 0; x < objs.Count; x++)
                    {
                        if (objs[x] != null)
                        {
                            // Null entries are skipped, and each other entry is parsed from its
                            // string form; a numeric 1024 becomes 1024u. A non-numeric entry would
                            // throw FormatException.
                            m_BreakAwayIdList.Add(uint.Parse(objs[x].ToString()));
                        }
                    }
                }
            }
        };

        Api.Request("skinship/breakawayCardList", hash, success, BreakAwayListCheckFaild, true);
        // Ends at once: the coroutine only issues the request and does not wait for the answer.
        yield break;
    }

    /// <summary>
    /// 断ち切りカードリスト取得失敗
    /// </summary>
    private IEnumerator BreakAwayListCheckFaild()
    {
        // Failure handler for the list request. It waits one frame and leaves m_BreakAwayIdList as
        // it was.
        yield return null;
    }

    /// <summary>
    /// カードリストを作成
    /// </summary>
    /// <returns></returns>
    private IEnumerator CreateList()
    {
        //チュートリアルの場合、ユーザー情報を更新する
        if (TutorialManager.IsFirstTutorial)
        {
            // Set by the response callback. WaitUntil polls it each frame, so the code below runs
            // only after the global deck and card lists hold the tutorial data.
            bool end = false;

            //チュートリアルユニット情報取得
            string unitApi = "tutorial/cardList";
            Api.Request(unitApi, null, (result) =>
            {
                DataBase json = new DataBase(result);
                List<Data_CardDeck> dummyCardDecks = json.CreateList<Data_CardDeck>("userDeckDataList");
                List<Data_CardParam> cardDatas = json.CreateList<Data_CardParam>("userCardDataList");
                Global.cardDeckList = dummyCardDecks;
                Global.userCardList = cardDatas;
                if (json.Contains("userItemDataList"))
                {
                    List<Data_UserItem> userItems = json.CreateList<Data_UserItem>("userItemDataList");
                    Global.SetItemListData(userItems);
                    Global.CommonUIHeaderMagicQuartzUpdate();
                }
                end = true;
            });

            yield return new WaitUntil(()=>{return end;});
        }

        //編集中のカードを更新
        m_EditingCardsAll = new List<uint>();
        // Collects every master card ID used in any deck. Duplicates across decks are kept, which
        // only adds loop steps in OnInitCardGridItem.
        for (int d = 0; d < Global.cardDeckList.Count; d++)
        {
            m_EditingCardsAll.AddRange(Global.cardDeckList[d].masterCardIDs.ToArray());
        }

        // Sorted full list first; Filtering below replaces it with the filtered subset.
        userCardList = PopupCardSort.Sort(Global.userCardList);

        // Applies the saved filter to every owned card ID. m_FilterInit is still true here, so
        // Filtering skips the sort-direction step. The direction is ascending anyway, because
        // CharaSelectBase.Init resets it.
        Filtering(PopupCardFilter.Filtering(Global.userCardList.Select(c => c.MstCardId).ToList()));
        m_FilterInit = false;
        // Every rebuild starts outside select mode.
        isSelectMode = false;

        // True when any listed card is in the BREAK_AWAY state and the separation tutorial has not
        // run yet. The loop does not stop at the first match, but the result is the same.
        bool isTutoSeparation = false;
        //SKINSHIP 断ち切りチュートリアル開始
        if (m_Type == eType.SkinShip && !TutorialManager.IsSeccondProgress(TutorialManager.eSecondProgress.SkinshipSeparation))
        {
            for (int i = 0; i < userCardList.Count; i++)
            {
                if (userCardList[i].BreakAwayState == (int)Configuration.eCardBreakAwayState.BREAK_AWAY)
                {
                    isTutoSeparation = true;
                }
            }
        }

        CreateCardList(() =>
        {
            // Restores the position saved in OnExit. The first visit uses 0.
            m_CardList.GetItemListCreator.GetScrollRectEx().horizontalNormalizedPosition = m_HorizontalScrollValue;
            ScreenManager.FadeIn(() =>
            {
                if (m_CardList != null)
                {
                    m_CardList.GetScrollRectSe.ActiveSe = true;
                }

                //カード表情チュートリアルを実行
                if (m_Type == eType.SkinShip)
                {
                    if (TutorialManager.IsFirstTutorial)
                    {
                        // The first-tutorial step removes the long-press callback of the first
                        // grid item before the tutorial process is pointed at it.
                        CardGridItem item = m_CardList.GetItemList()[0];
                        item.SetOnLongClickCallback(null);
                        TutorialManager.TutorialProcessRun(item.normalObj);
                    }
                    else
                    {
                        if (isTutoSeparation)
                        {
                            // The break-away list popup waits until the separation tutorial
                            // finishes. The mode is checked again because the callback runs later.
                            TutorialManager.SeccondTutorialRun(TutorialManager.eSecondProgress.SkinshipSeparation, () =>
                            {
                                if (m_Type == eType.SkinShip)
                                {
                                    PopupBreakAwayList();
                                }
                            });
                        }
                        else
                        {
                            PopupBreakAwayList();
                            InputManager.BackKeyEventLock(false);
                        }
                    }
                }
            });
        });
    }

    /// <summary>
    /// 断ち切り解放リストの表示
    /// </summary>
    private void PopupBreakAwayList()
    {
        //断ち切り状態にあるカードIDリストを取得
        if (m_BreakAwayIdList != null && m_BreakAwayIdList.Count > 0)
        {
            // Joins full names with CANNMA_FORMAT between them: IDs for A, B and C give A, sep, B,
            // sep, C. IDs without master data are skipped. If the first ID is skipped, the next
            // name still starts with the separator, because the check uses i rather than the
            // builder length.
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < m_BreakAwayIdList.Count; i++)
            {
                MasterCardData tmpData = MasterBase<MasterCardData>.Get(m_BreakAwayIdList[i].ToString());
                if (tmpData != null)
                {
                    if (i != 0)
                    {
                        builder.Append(GlobalTextID.CANNMA_FORMAT + tmpData.GetFullName());
                    }
                    else
                    {
                        builder.Append(tmpData.GetFullName());
                    }
                }
            }

            //一回のみ表示の断ち切りリストを開く
            PopupManager.ShowSkinShipBreakAwayList(GlobalText.GetText(GlobalTextID.SKINSHIP_BREAKAWAY_LIST_POPUP_TITLE)
                , builder.ToString()
                , () =>
            {
                // Clearing on close means later rebuilds find the list empty, so the popup appears
                // at most once per fetched list.
                m_BreakAwayIdList.Clear();
            });
        }
    }

    /// <summary>
    /// 編集中の引き剥がし元のカードを先頭に強制ソートする
    /// </summary>
    private void ShiftReplaceCard(uint cardID)
    {
        // Moves the first card with a matching master ID to index 0: [5, 9, 3] with cardID 3
        // becomes [3, 5, 9]. With no match, the order is unchanged.
        for (int i = 0; i < userCardList.Count; i++)
        {
            if (userCardList[i].MstCardId == cardID)
            {
                Data_CardParam preReplacedCard = userCardList[i];
                userCardList.RemoveAt(i);
                userCardList.Insert(0, preReplacedCard);
                break;
            }
        }
    }

    /// <summary>
    /// 最大ストーリー開放数が無いカードを削除
    /// </summary>
    private void RemoveNoStoryCard()
    {
        // Iterates over a copy, because removing from userCardList while indexing it would skip
        // the element after each removal.
        List<Data_CardParam> tempCardParams = new List<Data_CardParam>(userCardList);
        for (int i = 0; i < tempCardParams.Count; i++)
        {
            if (tempCardParams[i].max_story_count == 0)
            {
                userCardList.Remove(tempCardParams[i]);
            }
        }
    }

    /// <summary>
    /// Rebuilds the grid from userCardList. It first clears isChangeSortOrder, so the sort-order
    /// button is ignored until UserListCreate reports completion. It then applies the mode's
    /// reordering or trimming, builds one click action and one long-tap action per card, and
    /// creates the CardList on first use.
    /// </summary>
    protected override void CreateCardList(Action createEndCallback = null)
    {
        isChangeSortOrder = false;
        base.CreateCardList();

        // Counts all owned cards rather than the filtered list. With 57 owned and 10 shown, the
        // text still starts with 57.
        m_NowCardNum.text = Global.userCardList.Count + GlobalTextID.SLASH_FORMAT + CARD_LIST_MAX_COUNT;

        switch (m_Type)
        {
            case eType.UnitEdit:
                ShiftReplaceCard(m_ReplaceID);
                break;
            case eType.CardStory:
                // Cards whose max_story_count is 0 stay out of userCardList until the next filter
                // or CreateList rebuild.
                RemoveNoStoryCard();
                break;
        }

        // Shows the empty-state object when filtering or mode trimming leaves no card.
        m_NoneShowObj.SetActive(userCardList.Count <= 0);

        List<Action<CardGridItem>> clickActions = new List<Action<CardGridItem>>();

        // These action lists run parallel to userCardList, one entry per card.
        for (int i = 0; i < userCardList.Count; i++)
        {
            clickActions.Add(OnSelectCard);
        }

        if (m_CardList == null)
        {
            m_CardList = Instantiate(m_CardListPrefab);
            m_CardList.transform.SetParent(m_CardListRoot, false);
            m_CardList.transform.localPosition = Vector3.zero;
        }

        m_CardList.GetScrollRectSe.SeWaitFlg = userCardList.Count > 0;

        List<Action<CardGridItem>> longTapAction = new List<Action<CardGridItem>>();
        // During the first tutorial every long-tap slot is null, so long press does not open card
        // status.
        if (TutorialManager.IsFirstTutorial)
        {
            for (int i = 0; i < userCardList.Count; i++)
            {
                longTapAction.Add(null);
            }
        }
        else
        {
            for (int i = 0; i < userCardList.Count; i++)
            {
                longTapAction.Add(OnLongClickSelectCard);
            }
        }

        m_CardList.UserListCreate(userCardList, clickActions, OnInitCardGridItem, CARD_LIST_CREATE_INIT_COUNT, longTapAction, () =>
        {
            if (createEndCallback != null)
            {
                createEndCallback();
            }
            // Runs after each rebuild. isChangeSortOrder is restored last, so a sort-order tap
            // cannot reverse a list that is still being created.
            m_CardList.OnDispChange(false);

            isChangeSortOrder = true;
        });
    }

    /// <summary>
    /// 長タップした時にカードステータスショーに遷移する
    /// </summary>
    /// <param name="gridItem"></param>
    private void OnLongClickSelectCard(CardGridItem gridItem)
    {
        // Card status opens with back_menu set to this screen. If callbackData is not a
        // Data_CardParam, only back_menu is sent.
        Data_CardParam cardParam = gridItem.callbackData as Data_CardParam;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("back_menu", (int)eMenu.CardSelectBase);
        if(cardParam != null)
        {
            data.Add("mstCardId", cardParam.MstCardId);
            data.Add("targetUserId", Global.UserId);
        }
        ScreenManager.touchGuardEnable = true;
        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadMenu(eMenu.CardStatus, data, false);
        });
    }

    /// <summary>
    /// Sets masks, lock, icons and click sound for the grid item at index. It is passed to
    /// UserListCreate and to UpdataDispItem. An index past the end of userCardList is ignored.
    /// </summary>
    private void OnInitCardGridItem(int index, CardGridItem gridItem)
    {
        if (userCardList.Count <= index)
        {
            return;
        }

        // The card ID comes from userCardList[index], while cardParam comes from the item's own
        // callbackData. The break-away checks use cardParam and are skipped when it is null.
        uint mstCardId = userCardList[index].MstCardId;

        Data_CardParam cardParam = gridItem.callbackData as Data_CardParam;

        if (m_Type == eType.UnitEdit)
        {
            // Marks the card being replaced. A zero replace ID never matches.
            gridItem.SetRemoveMaskEnbale(m_ReplaceID != 0 && m_ReplaceID == mstCardId);

            bool isEditingCard = false;
            for (int i = 0; i < m_EditingCards.Count; i++)
            {
                // A deck card is masked unless it is an empty slot (ID 0) or the replaced card.
                // Deck [12, 0, 7] with replace ID 7 masks only card 12.
                if (m_EditingCards[i].MstCardId != 0 && m_EditingCards[i].MstCardId != m_ReplaceID
                    && m_EditingCards[i].MstCardId == mstCardId)
                {
                    isEditingCard = true;
                    break;
                }
            }
            gridItem.SetEditingMaskEnbale(isEditingCard);
            gridItem.SetLock(userCardList[index].LockFlg);
        }
        else if (m_Type == eType.CardStory)
        {
            gridItem.SetEditingMaskEnbale(false);
            gridItem.SetLock(false);

            // The lock is cleared first, then shown only in select mode, so browsing ignores
            // LockFlg.
            gridItem.SetLock(userCardList[index].LockFlg && isSelectMode);
        }
        else if (m_Type == eType.SkinShip)
        {
            gridItem.SetEditingMaskEnbale(false);
            gridItem.SetLock(false);

            //断ち切りのマークを付ける
            if (cardParam != null)
            {
                gridItem.SetBreakAwayReleseIcon(cardParam.BreakAwayState == (int)Configuration.eCardBreakAwayState.BREAK_AWAY_RELEASE);
            }

            gridItem.SetLock(userCardList[index].LockFlg && isSelectMode);
        }

        // The selection mask follows m_SelectCardParams only in select mode, so the next refresh
        // after leaving select mode clears every selection mask.
        bool isSelectingCard = false;
        for (int c = 0; c < m_SelectCardParams.Count; c++)
        {
            if (isSelectMode && m_SelectCardParams[c].MstCardId == mstCardId)
            {
                isSelectingCard = true;
                break;
            }
        }
        gridItem.SetSelectingMaskEnbale(isSelectingCard);

        if (isSelectMode)
        {
            bool isEditingCard = false;
            // In select mode, any card found in any deck is marked editing. OnSelectCard checks
            // isEditing and isLocking before toggling a card.
            for (int i = 0; i < m_EditingCardsAll.Count; i++)
            {
                if (userCardList[index].MstCardId == m_EditingCardsAll[i])
                {
                    isEditingCard = true;
                    break;
                }
            }

            // A deck card in the release-pending state loses its release icon while it is marked
            // editing.
            if (m_Type == eType.SkinShip && isEditingCard
                && cardParam != null && cardParam.BreakAwayState == (int)Configuration.eCardBreakAwayState.BREAK_AWAY_RELEASE)
            {
                //編集中にする場合、断ち切りマークを消す
                gridItem.SetBreakAwayReleseIcon(false);
            }
            
            gridItem.SetEditingMaskEnbale(isEditingCard);
            // Editing and locked items get no click sound in select mode.
            gridItem.SetSeEnable(!gridItem.isEditing && !gridItem.isLocking);
        }
        else if (m_Type == eType.SkinShip)
        {
            //断ち切りしているカードは押下不可にする
            if (cardParam != null)
            {
                // Outside select mode, BREAK_AWAY cards get no click sound, and OnSelectCard also
                // takes no action for them.
                if (cardParam.BreakAwayState == (int)Configuration.eCardBreakAwayState.BREAK_AWAY)
                {
                    gridItem.SetSeEnable(false);
                }
                else
                {
                    gridItem.SetSeEnable(true);
                }
                gridItem.SetBreakAwayReleseIcon(cardParam.BreakAwayState == (int)Configuration.eCardBreakAwayState.BREAK_AWAY_RELEASE);
            }
            else
            {
                gridItem.SetSeEnable(true);
            }
        }
        else
        {
            gridItem.SetSeEnable(true);
        }
    }

    /// <summary>
    /// In select mode, toggles the tapped card in m_SelectCardParams unless it is editing or
    /// locked. Otherwise it opens the menu for the current mode.
    /// </summary>
    private void OnSelectCard(CardGridItem item)
    {
        Data_CardParam cardParam = item.callbackData as Data_CardParam;
        if (isSelectMode)
        {
            //選択状態の場合
            if (!item.isEditing && !item.isLocking)
            {
                // The mask is flipped first, and the new isSelecting state then decides add or
                // remove. The Run button is enabled while at least one card is selected.
                item.SetSelectingMaskEnbale(!item.isSelecting);

                if (item.isSelecting)
                {
                    m_SelectCardParams.Add(cardParam);
                }
                else
                {
                    m_SelectCardParams.Remove(cardParam);
                }

                m_RunButton.interactable = m_SelectCardParams.Count > 0;
            }
        }
        else
        {
            Dictionary<string, object> hash = new Dictionary<string, object>();

            switch (m_Type)
            {
                case eType.UnitEdit:
                    hash.Add("cardSelectBase", 1);
                    hash.Add("selected_card", cardParam);
                    ScreenManager.FadeOut(() =>
                    {
                        UnitySceneManager.LoadMenu(eMenu.UnitEdit, hash, false);
                    });
                    break;
                case eType.CardStory:
                    //カードIDを渡して鑑賞メニューにシーン遷移する
                    hash.Add("selected_card_param", cardParam);
                    ScreenManager.FadeOut(() =>
                    {
                        UnitySceneManager.LoadMenu(eMenu.MenuCardStorySelect, hash, false);
                    });
                    break;
                case eType.SkinShip:
                    // The first-tutorial step advances before the tapped card is handled.
                    if (TutorialManager.IsFirstTutorial)
                    {
                        TutorialManager.TutorialProcessRun();
                    }

                    //断ち切りカードの場合、何もできない
                    if (cardParam.BreakAwayState == (int)Configuration.eCardBreakAwayState.BREAK_AWAY)
                    {
                    }
                    else if (cardParam.BreakAwayState == (int)Configuration.eCardBreakAwayState.BREAK_AWAY_RELEASE)
                    {
                        //断ち切り解放
                        BreakAwayRelease(cardParam);
                    }
                    else
                    {
                        // Reached only for cards in neither the BREAK_AWAY nor the
                        // BREAK_AWAY_RELEASE state. BREAK_AWAY cards fall through the empty branch
                        // and nothing happens.
                        hash.Add("userCardParamData", cardParam);
                        ScreenManager.FadeOut(() =>
                        {
                            UnitySceneManager.LoadMenu(eMenu.SkinShipCardStatus, hash, false);
                        });
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 断ち切り解放確認
    /// </summary>
    /// <param name="cardParam"></param>
    private void BreakAwayRelease(Data_CardParam cardParam)
    {
        // Missing master data leaves the name empty, so the message is formatted with an empty
        // name.
        MasterCardData tmpData = MasterBase<MasterCardData>.Get(cardParam.MstCardId.ToString());
        string cardName = string.Empty;
        if (tmpData != null)
        {
            cardName = tmpData.GetFullName();
        }
        string content = string.Format(GlobalText.GetText(GlobalTextID.SKINSHIP_BREAKAWAY_RELEASE_POPUP_CONTENT)
        , cardName);

        PopupManager.ShowSkinShipBreakAwayConfirm(GlobalText.GetText(GlobalTextID.SKINSHIP_BREAKAWAY_RELEASE_POPUP_TITLE)
            ,content,
            () =>{
                Hashtable hash = new Hashtable();
                hash["userID"] = Global.UserId;
                hash["mstCardID"] = cardParam.MstCardId;

                // Sent only from the confirm popup's callback. Success moves to the story scene;
                // failure leaves the screen as it is.
                Api.Request("skinship/releaseBreakaway",hash, BreakAwayReleaseRequestSuccess,BreakAwayReleaseRequestFailed, true); 
            });
    }

    /// <summary>
    /// 断ち切り解放リクエスト成功
    /// </summary>
    /// <param name="result"></param>
    private void BreakAwayReleaseRequestSuccess(object result)
    {
        if(result != null)
        {
            // The story scene gets the script name from the response, this menu as back_menu, and
            // back data with type SkinShip for the return.
            DataBase json = new DataBase(result);
            if(json != null)
            { 
                Dictionary<string, object> hash = new Dictionary<string, object>();
                hash.Add("story_name", json.getValue<string>("scriptName"));
                hash.Add("type", StoryScene.eStory_Type.AWAY);
                hash.Add("back_menu", eMenu.CardSelectBase);

                //戻るためのData生成
                Dictionary<string, object> backDatas = new Dictionary<string, object>();
                backDatas.Add("type", eType.SkinShip);
                hash.Add("back_data", backDatas);

                //断ち切りストーリーシーンに遷移する
                StoryScene.Hash = hash;
                ScreenManager.FadeOut(() =>
                {
                    // The same hash is set on StoryScene.Hash and passed to LoadScene.
                    UnitySceneManager.LoadScene(eScene.Story, hash, true);
                });
            }
        }
    }
    
    /// <summary>
    /// 断ち切り解放リクエスト失敗
    /// </summary>
    /// <returns></returns>
    private IEnumerator BreakAwayReleaseRequestFailed()
    {
        // Failure handler. It waits one frame and leaves the screen unchanged.
        yield return null;
    }

    private void OnClickFilter()
    {
        SoundManager.PlaySE(2u);

        PopupManager.ShowPopupCardFilter(Global.userCardList.Select(c => c.MstCardId).ToList(), Filtering);
    }

    /// <summary>
    /// Rebuilds userCardList from the filtered IDs in filter order, looking each ID up in
    /// Global.userCardList, then sorts it. After the first CreateList pass it also applies the
    /// current sort direction and rebuilds the grid.
    /// </summary>
    private void Filtering(List<uint> filterList)
    {
        userCardList.Clear();
        for (int i = 0; i < filterList.Count; i++)
        {
            // First throws InvalidOperationException if a filtered ID has no owned card.
            userCardList.Add(Global.userCardList.First(c => c.MstCardId == filterList[i]));
        }

        userCardList = PopupCardSort.Sort(userCardList);

        if (!m_FilterInit)
        {
            SortOrderListUpdate(userCardList);
            CreateCardList();
        }
    }

    private void OnClickSwitchDisp()
    {
        m_CardList.OnDispAddChange(true);
    }

    private void OnClickRun()
    {
        SoundManager.PlaySE(2u);

        // Nothing runs until Leave or Album has stored an action.
        if (m_OnClickRun != null) m_OnClickRun();
    }

    private void OnClickLeave()
    {
        SoundManager.PlaySE(2u);

        // Index 0 marks the leave toggle. The run action is stored even when this tap turned
        // select mode off; the Run button is hidden then.
        OnSwitchSelectMode(0);
        m_OnClickRun = OnRunLeave;
    }

    private void OnClickAlbum()
    {
        SoundManager.PlaySE(2u);

        // Each button flips select mode. Tapping Leave and then Album leaves select mode off with
        // both toggles off, and m_OnClickRun set to OnRunAlbum.
        OnSwitchSelectMode(1);
        m_OnClickRun = OnRunAlbum;
    }

    private void OnSwitchSelectMode(int selectState)
    {
        m_SelectCardParams.Clear();
        m_RunButton.interactable = false;

        isSelectMode = !isSelectMode;

        m_LeaveSwitchObject.isOn = (selectState == 0) && isSelectMode;
        m_AddAlbumSwitchObject.isOn = (selectState == 1) && isSelectMode;

        // Refreshes the visible items through OnInitCardGridItem, so masks, locks and sounds
        // follow the new mode.
        m_CardList.UpdataDispItem(OnInitCardGridItem);
    }

    private void OnRunLeave()
    {
        GetSelectCard();

        // CharaLeave shows the confirmation and sends the sale request. Only on success are the
        // chosen cards dropped from the list and the grid rebuilt.
        StartCoroutine(CharaLeave.LeaveMemberCoroutine(m_SelectAddCardNames, m_SelectTotalPrice, m_SelectMstCardIds, (success) =>
        {
            if (success)
            {
                RemoveSelectingCard();
            }
        }));
    }
    private void OnRunAlbum()
    {
        GetSelectCard();

        // Same flow as OnRunLeave but without a price, using the album request.
        StartCoroutine(AddAlbum.AddAlbumCoroutine(m_SelectAddCardNames, m_SelectMstCardIds, (success) =>
        {
            if (success)
            {
                RemoveSelectingCard();
            }
        }));
    }

    /// <summary>
    /// Fills the IDs, the joined names and the SelfSaleCount total for the selection. Two cards
    /// with 100 and 250 give 350. A card without master data still sends its ID but adds no name or
    /// price, and the name-separator rule matches PopupBreakAwayList.
    /// </summary>
    private void GetSelectCard()
    {
        m_SelectMstCardIds.Clear();
        m_SelectTotalPrice = 0;
        m_SelectAddCardNames = string.Empty;

        StringBuilder addNameBuilder = new StringBuilder();
        for (int x = 0; x < m_SelectCardParams.Count; x++)
        {
            m_SelectMstCardIds.Add(m_SelectCardParams[x].MstCardId);
            var masterData = MasterBase<MasterCardData>.Get(m_SelectCardParams[x].MstCardId.ToString());
            if (masterData != null)
            {
                if (x != 0)
                {
                    addNameBuilder.Append(GlobalTextID.CANNMA_FORMAT + masterData.GetFullName());
                }
                else
                {
                    addNameBuilder.Append(masterData.GetFullName());
                }

                m_SelectTotalPrice += masterData.SelfSaleCount;
            }
        }
        m_SelectAddCardNames = addNameBuilder.ToString();
    }

    private void RemoveSelectingCard()
    {
        uint[] mstCardIds = new uint[m_SelectCardParams.Count];

        for (int i = 0; i < m_SelectCardParams.Count; i++)
        {
            mstCardIds[i] = m_SelectCardParams[i].MstCardId;
        }

        // Drops the chosen cards from userCardList only; the count text reads Global.userCardList.
        userCardList.RemoveAll(c => mstCardIds.Contains(c.MstCardId));

        CreateCardList();
        m_RunButton.interactable = false;
        m_SelectCardParams.Clear();
    }

    public override void OnExit()
    {
        base.OnExit();
        // Saved for CreateList to restore on the next visit.
        m_HorizontalScrollValue = m_CardList.GetItemListCreator.GetScrollRectEx().horizontalNormalizedPosition;
    }
}
