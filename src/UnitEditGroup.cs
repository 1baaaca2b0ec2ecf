/*
 * Edits the card decks in Global.cardDeckList, keeping one CardList per deck and showing only the
 * current deck's list under m_CardListRoot. m_EditingCards is the working copy of the current
 * deck: IsChangedUnit compares it with Global.DeckToCardParams, Save posts it and reloads the
 * globals from the reply, and CancelUnitChange restores it. InitCoroutine requests the unit list
 * unless returning from CardSelectBase, writes a card picked there into slot m_ReplaceIndex,
 * refreshes each card from Global.userCardList, then builds the lists and waits for them before
 * SwitchUnit. Navigation away should go through CheckUnitSave so edits are saved or dropped first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UnitEditGroup : MonoBehaviour
{
    [Header("--卡片一覽")]
    [SerializeField] CardList m_CardListPrefab;
    [Header("--卡片一覽的父物件")]
    [SerializeField] Transform m_CardListRoot;
    [Header("--部隊編號")]
    [SerializeField] Text m_UnitNum;
    [Header("--綜合能力")]
    [SerializeField] Text m_TotalPower;
    [Header("--CanvasGroup")]
    [SerializeField] CanvasGroup m_CanvasGroup;
    [Header("--選單畫面的路徑物件")]
    [SerializeField] Transform m_UnitEditRoot;
    List<Data_CardParam> m_EditingCards;
    /// <summary>
    /// Slot chosen in OnClickCard; ReplaceCardParam writes the picked card into it after card
    /// selection.
    /// </summary>
    int m_ReplaceIndex;

    /// <summary>
    /// Indexed by deck, sized to the deck count on first load; slots fill as lists are created.
    /// </summary>
    CardList[] m_CardList;

    RectTransform m_RectTransform;
    public RectTransform rectTransform
    {
        get{
            return m_RectTransform ?? (m_RectTransform = GetComponent<RectTransform>());
        }
    }

    public int nowDeckIndex{ get; private set; }
    public float alpha
    {
        get{
            return m_CanvasGroup.alpha;
        }
        set{
            m_CanvasGroup.alpha = value;
        }
    }

    void OnDestroy()
    {
        // Lists of decks not on screen are unparented, so destroying this object would not remove
        // them; each is destroyed here.
        for(int i = m_CardList.Length-1;i >= 0;i--)
        {
            if(m_CardList[i] != null)
            {
                Destroy(m_CardList[i].gameObject);
            }
        }
    }

    public YieldInstruction Init(Data_CardParam selectedCard)
    {
        return StartCoroutine(InitCoroutine(selectedCard));
    }

    public void OnSwitchDisp()
    {
        m_CardList[0].OnDispAddChange();

        for(int i = 1;i < m_CardList.Length;i++)
        {
            m_CardList[i].OnDispAddChange(false);
        }
    }

    public void OnAutoUnitEdit()
    {
        SoundManager.PlaySE(2u);
        PopupManager.ShowPopupAutoUnitEdit(OnAutoEdit);
    }

    public void OnClickSave()
    {
        SoundManager.PlaySE(2u);

        // Deck 0 emptiness is checked first and shows its own message; an unchanged deck is not
        // sent.
        if(!CheckUnitEmpty() && IsChangedUnit())
        {
            Save();
        }
    }

    public void SwitchUnit(int index, Action onFinish = null)
    {
        // Reloads the working copy only on a deck change, so unsaved edits survive calling this
        // again for the same deck.
        if(nowDeckIndex != index)
        {
            nowDeckIndex = index;
            m_EditingCards = Global.DeckToCardParams(nowDeckIndex);
        }

        UpdateTotalPowerLbl();

        // Remembers the deck so the next opening, here and in UnitEdit, starts on it.
        PlayerPrefsManager.SetInt(ePlayerPrefsKey.SelectingDeckIndex, nowDeckIndex);
        m_UnitNum.text = string.Format(GlobalText.GetText(eTextFileId.Menu, "unitedit_unit_number"), nowDeckIndex+1);
        for(int i = 0;i < m_CardList.Length;i++)
        {
            if(m_CardList[i] != null)
            {
                m_CardList[i].gameObject.SetActive(i == nowDeckIndex);

                if(i == nowDeckIndex)
                {
                    m_CardList[i].transform.SetParent(m_CardListRoot, false);
                    m_CardList[i].transform.localPosition = Vector3.zero;
                    m_CardList[i].transform.localScale = Vector3.one;
                }
                else if(m_CardList[i].transform.parent != null)
                {
                    m_CardList[i].transform.SetParent(null, false);
                }
            }
        }
    }

    public void Save(Action onFinish = null)
    {
        var hash = new Hashtable();
        hash["userID"]  = Global.UserId;
        // The server deck ID is one-based.
        hash["deckID"]  = nowDeckIndex+1;

        // Cards are packed before sending, so mstCardID1 onward hold the set cards in order and
        // empty slots come last.
        m_EditingCards = ArrangementEmptyCard(m_EditingCards);
        for(int i = 0;i < m_EditingCards.Count;i++)
        {
            hash["mstCardID"+(i+1)] = m_EditingCards[i].MstCardId;
        }

        ScreenManager.touchGuardEnable = true;
        Api.Request("unit/unitSave", hash, (result)=>{
            // Refreshes the globals and the working copy from the reply, then rebuilds the current
            // list from it.
            SuccessUnitList(result);
            CreateEditedCardList(()=>{
                ScreenManager.touchGuardEnable = false;
                if(onFinish != null)    onFinish();
            });
        },
        ()=>{
            // On failure only the touch guard is released; onFinish is not called.
            ScreenManager.touchGuardEnable = false;
            return null;
        });
    }

    IEnumerator InitCoroutine(Data_CardParam selectedCard)
    {
        nowDeckIndex = PlayerPrefsManager.GetInt(ePlayerPrefsKey.SelectingDeckIndex, 0);

        // Returning from CardSelectBase skips the request and uses the lists and working copy this
        // object already holds.
        if(UnitySceneManager.GetMenuLog(1) != eMenu.CardSelectBase)
        {
            yield return ReqUnitList();
            if(m_CardList == null)
            {
                // A failed first request builds the screen from the deck data already held.
                SetEditingDeck();
            }
        }

        if(selectedCard != null)
        {
            ReplaceCardParam(selectedCard);
        }

        {
            for(int i = 0;i < m_EditingCards.Count;i++)
            {
                // Swaps in the user's current copy of each card by MstCardId; a card no longer
                // owned becomes an empty Data_CardParam.
                var param = Global.userCardList.FirstOrDefault(c => (int)c.MstCardId == (int)m_EditingCards[i].MstCardId);
                m_EditingCards[i] = param ?? new Data_CardParam();
            }
        }

        {//一覧表示
            // Counts pending list builds; each finish callback decrements it, and the WaitWhile
            // below resumes at zero.
            int waitCount = 0;
            for(int i = 0;i < m_CardList.Length;i++)
            {
                // The current deck is built from the working copy so a replaced card shows; other
                // decks are built only once, from saved data.
                if(i == nowDeckIndex)
                {
                    waitCount++;
                    CreateEditedCardList(() => {
                        --waitCount;
                    });
                }
                else if(m_CardList[i] == null)
                {
                    waitCount++;
                    CreateCardList(Global.DeckToCardParams(i), i, () => {
                        --waitCount;
                    });
                }
            }
            yield return new WaitWhile(() => waitCount > 0);
        }
        // After the build loop every slot holds a list, so horizontal scrolling can be turned off
        // on all of them.
        for(int i = 0;i < m_CardList.Length;i++)
        {
            m_CardList[i].GetItemListCreator.GetScrollRectEx().horizontal = false;
        }

        SwitchUnit(nowDeckIndex);
    }

    CustomYieldInstruction ReqUnitList()
    {
        // Shared by both callbacks, so success or failure ends the returned wait.
        bool wait = true;
        var hash = new Hashtable();
        hash["userID"]  = Global.UserId;
        hash["deckID"]  = Global.UserId;
        Api.Request("unit/unitList", hash, (result)=>{
            SuccessUnitList(result);
            wait = false;
        },
        ()=>{
            wait = false;
            return null;
        });
        return new WaitWhile(()=>wait);
    }

    void SuccessUnitList(object result)
    {
        // A null reply leaves the global lists and working copy untouched.
        if(result != null)
        {
            var mcData      = new DataBase(result);
            Global.cardDeckList  = mcData.CreateList<Data_CardDeck>("userDeckDataList");
            Global.userCardList  = mcData.CreateList<Data_CardParam>("userCardDataList");

            SetEditingDeck();
        }
    }

    void SetEditingDeck()
    {
        // Keeps the saved index valid; e.g. index 4 with 3 decks becomes 2.
        nowDeckIndex = Mathf.Clamp(nowDeckIndex, 0, Global.cardDeckList.Count-1);
        m_EditingCards = Global.DeckToCardParams(nowDeckIndex);

        // Allocated once, so later loads keep the existing lists.
        if(m_CardList == null)
        {
            m_CardList = new CardList[Global.cardDeckList.Count];
        }
    }

    void CreateCardList(List<Data_CardParam> cardParams, int deckIndex, Action onFinish = null)
    {
        // One click and one long-click handler per card, all routed to this group.
        var executes = new List<Action<CardGridItem>>();
        for(int i = 0;i < cardParams.Count;i++)
        {
            executes.Add(OnClickCard);
        }

        var longClick = new List<Action<CardGridItem>>();
        for(int i = 0;i < cardParams.Count;i++)
        {
            longClick.Add(OnLongClickCard);
        }

        var create = false;
        // New lists get their scroll sound turned off and are filled with UserListCreate; existing
        // ones are refilled with UserListUpdate.
        if(m_CardList[deckIndex] == null)
        {
            var cardList = Instantiate(m_CardListPrefab);
            cardList.GetScrollRectSe.ActiveSe = false;
            m_CardList[deckIndex] = cardList;
            create = true;
        }
        m_CardList[deckIndex].gameObject.SetActive(true);
        if(create)
        {
            m_CardList[deckIndex].UserListCreate(cardParams, executes, 5, longClick, onFinish, false);
        }
        else
        {
            m_CardList[deckIndex].UserListUpdate(cardParams, executes, 5, longClick, onFinish);
        }
    }

    void CreateEditedCardList(Action onFinish = null)
    {
        CreateCardList(m_EditingCards, nowDeckIndex, onFinish);
    }

    /// <summary>
    /// If the picked card is already in the deck, its slot first receives the card being replaced,
    /// so the two swap. Example with slot 2 of [A,B,C]: picking B gives [A,C,C] then [A,C,B];
    /// picking C gives [A,B,empty]; picking D gives [A,B,D].
    /// </summary>
    void ReplaceCardParam(Data_CardParam selectedCard)
    {
        for(int i = 0;i < m_EditingCards.Count;i++)
        {
            if(m_EditingCards[i].MstCardId == selectedCard.MstCardId)
            {
                m_EditingCards[i] = m_EditingCards[m_ReplaceIndex];
                break;
            }
        }
        if(selectedCard.MstCardId == m_EditingCards[m_ReplaceIndex].MstCardId)
        {
            m_EditingCards[m_ReplaceIndex] = new Data_CardParam();
        }
        else
        {
            m_EditingCards[m_ReplaceIndex] = selectedCard;
        }
    }

    /// <summary>
    /// Stable pack: non-empty cards keep their order and empty ones follow, e.g. ids [0,5,0,7]
    /// become [5,7,0,0].
    /// </summary>
    List<Data_CardParam> ArrangementEmptyCard(List<Data_CardParam> cards)
    {
        var ret = new List<Data_CardParam>();

        for(int i = 0;i < cards.Count;i++)
        {
            if(cards[i].MstCardId != 0)
            {
                ret.Add(cards[i]);
            }
        }

        for(int i = 0;i < cards.Count;i++)
        {
            if(cards[i].MstCardId == 0)
            {
                ret.Add(cards[i]);
            }
        }

        return ret;
    }

    void OnLongClickCard(CardGridItem item)
    {
        var card = item.callbackData as Data_CardParam;
        var hash = new Dictionary<string, object>();
        hash.Add("back_menu", (int)eMenu.UnitEdit);
        // The card id is added only when the item carries a Data_CardParam.
        if(card != null)
        {
            hash.Add("mstCardId", card.MstCardId);
            hash.Add("targetUserId", Global.UserId);
        }

        ScreenManager.touchGuardEnable = true;
        ScreenManager.FadeOut(()=>{
            UnitySceneManager.LoadMenu(eMenu.CardStatus, hash, false);
        });
    }

    void OnClickCard(CardGridItem item)
    {
        // Remembered for ReplaceCardParam when card selection returns here.
        m_ReplaceIndex = item.index;

        var hash = new Dictionary<string, object>();
        // CardSelectBase reads "type" as its CardSelectBase.eType, so the mode is passed as eType.UnitEdit.
        hash.Add("type", CardSelectBase.eType.UnitEdit);
        hash.Add("replace_card_id", m_EditingCards[m_ReplaceIndex].MstCardId);
        // 編集中のカードリストを渡します.
        hash.Add("editing_card_List", m_EditingCards);
        hash.Add("back", eMenu.UnitEdit);
        hash.Add("unitEdit", 1);
        ScreenManager.FadeOut(()=>{
            UnitySceneManager.LoadMenu(eMenu.CardSelectBase, hash, false);
        });
    }

    public void CheckUnitSave(Action callBack)
    {
        // An unchanged deck continues at once with no popup.
        if(!IsChangedUnit())
        {
            callBack();
            return;
        }

        var isUnitEmpty = false;
        PopupManager.ShowTwoSelect(
            GlobalText.GetText(eTextFileId.Menu, "unitedit_not_save_title"),
            GlobalText.GetText(eTextFileId.Menu, "unitedit_not_save_text"),
            (yes, close)=>{
                if(yes)
                {
                    SoundManager.PlaySE(2u);

                    // An empty deck 0 sets the flag so the close handler skips callBack and the
                    // user stays on this deck.
                    if(CheckUnitEmpty())
                    {
                        isUnitEmpty = true;
                        close();
                        return;
                    }
                    // close runs only after the save request succeeds.
                    Save(close);
                }
                else
                {
                    SoundManager.PlaySE(3u);

                    CancelUnitChange();
                    close();
                }
            },
            GlobalText.GetText(eTextFileId.Menu, "common_yameru"),
            GlobalText.GetText(eTextFileId.Menu, "unitedit_save")
        ).onEndCloseEvent += (_)=>{
            // Runs once the popup has closed, after a save, a revert or an empty-deck refusal.
            if(!isUnitEmpty)    callBack();
        };
    }

    bool IsChangedUnit()
    {
        var nowDeckList = Global.cardDeckList[nowDeckIndex];
        // A count difference is a change without comparing ids; otherwise ids are compared slot by
        // slot, so reordering alone counts, e.g. saved [A,B] against edited [B,A].
        if(m_EditingCards.Count != nowDeckList.masterCardIDs.Count)
        {
            return true;
        }
        bool change = false;
        var originDeckList = Global.DeckToCardParams(nowDeckIndex);
        for(int i = 0;i < m_EditingCards.Count;i++)
        {
            if(m_EditingCards[i].MstCardId != originDeckList[i].MstCardId)
            {
                change = true;
                break;
            }
        }

        return change;
    }

    bool CheckUnitEmpty()
    {
        // Only deck 0 must hold at least one card; other decks may be saved empty.
        if(nowDeckIndex != 0)
        {
            return false;
        }
        if(m_EditingCards.All(c => c.MstCardId == 0))
        {
            PopupManager.ShowMessage(
                GlobalText.GetText(eTextFileId.Menu, "unitedit_deck_empty_title"),
                GlobalText.GetText(eTextFileId.Menu, "unitedit_deck_empty_text"),
                (c) => { c(); },
                null
            );
            return true;
        }
        return false;
    }

    void CancelUnitChange()
    {
        // Reverts to the saved deck and rebuilds its list.
        m_EditingCards = Global.DeckToCardParams(nowDeckIndex);
        CreateEditedCardList();
    }

    void OnAutoEdit(List<Data_CardParam> cards)
    {
        // The auto-edit result replaces the working copy, and the total is updated after the
        // rebuild.
        m_EditingCards = cards;
        CreateEditedCardList(() => {
            UpdateTotalPowerLbl();
        });
    }

    void UpdateTotalPowerLbl()
    {
        // Sums TotalScore over the working copy, formatted with group separators and no decimals,
        // e.g. 12345 as 12,345.
        m_TotalPower.text = m_EditingCards.Sum(c => c.TotalScore).ToString("#,0");
    }
}
