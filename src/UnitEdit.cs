/*
 * Hosts the deck editing screen: one UnitEditGroup is moved between the GroupRoot of each
 * PagingGrid page, and flicks shift pages. Paging, back and top navigation all first run
 * UnitEditGroup.CheckUnitSave, so unsaved edits are saved or discarded before the current deck is
 * left. InitCoroutine waits for the group's own Init before caching page roots and restoring the
 * last selected page. That page comes from the SelectingDeckIndex preference, which the group
 * writes whenever it switches deck.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitEdit : BaseMenu
{
    [Header("--部隊情報群組")]
    [SerializeField] UnitEditGroup m_UnitGroup;
    [Header("--頁面物件")]
    [SerializeField] PagingGrid m_UnitPage;
    [Header("--下方各點")]
    [SerializeField] PagePointerSwitch m_PagePointerSwitch;

    private Transform[] UnitGoupRoots;
    private eMenu m_BackMenu;

    void Update()
    {
        if(Global.IsEnableFlick())
        {
            switch(InputManager.GetFlickDir(0))
            {
                // A left flick moves to the next page, a right flick to the previous one.
                case TouchInput.eFlickDir.Left:     ShiftPage(1);   break;
                case TouchInput.eFlickDir.Right:    ShiftPage(-1);  break;
                default:    Debug.LogError("not applicable");   break;
            }
        }
    }

    public override void Init(Dictionary<string, object> hash)
    {
        base.Init(hash);

        CommonUI.ShowTitle(CommonUI.eMenuArea.Other, GlobalText.GetText(eTextFileId.Menu, "unitedit_menu_title"));
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
        CommonUI.ShowHome();

        bool isFromCardStatus = hash.ContainsKey("cardStatus");
        // Returning from CardStatus only fades in; the group and page roots are not rebuilt on
        // this path.
        if(isFromCardStatus)
        {
            ScreenManager.FadeIn(null);
        }
        else
        {
            TutorialManager.SeccondTutorialBackKeyLock(TutorialManager.eSecondProgress.EditUnit);
            StartCoroutine(InitCoroutine(hash));
        }

        // m_BackMenu is set only when arriving from neither card selection nor card status,
        // defaulting to MainMenu when the hash has no back_menu; otherwise it keeps its current
        // value.
        if(!hash.ContainsKey("cardSelectBase") && !isFromCardStatus)
        {
            m_BackMenu = (eMenu)DataGetter.GetDicValue<int>(hash, "back_menu", (int)eMenu.MainMenu);
        }
    }

    public void ShiftPage(int direction)
    {
        // Requests during a running shift animation are ignored.
        if(!m_UnitPage.isShifting)
        {
            m_UnitGroup.CheckUnitSave(()=>{
                StartCoroutine(ShiftPageCoroutine(direction));
            });
        }
    }

    protected override void OnBack()
    {
        m_UnitGroup.CheckUnitSave(()=>{
            ScreenManager.touchGuardEnable = true;
            InputManager.BackKeyEventLock(true);

            var bMainMenu = m_BackMenu == eMenu.MainMenu;
            var hash = new Dictionary<string, object>();
            // Tells the target menu it was reached from unit editing.
            hash.Add("unitedit", 1);
            ScreenManager.FadeOut(()=>{
                UnitySceneManager.LoadMenu(m_BackMenu, hash, bMainMenu);
            });
        });
    }

    protected override void OnMoveTop()
    {
        m_UnitGroup.CheckUnitSave(base.OnMoveTop);
    }

    IEnumerator InitCoroutine(Dictionary<string, object> hash)
    {
        var selectedCard = DataGetter.GetDicValue<Data_CardParam>(hash, "selected_card", null);
        yield return m_UnitGroup.Init(selectedCard);

        // Page roots are cached once; pages beyond the deck count are hidden, e.g. 5 pages with 3
        // decks hides pages 3 and 4.
        if(UnitGoupRoots == null)
        {
            UnitGoupRoots = new Transform[m_UnitPage.transform.childCount];
            for(int i = UnitGoupRoots.Length-1;i >= 0;i--)
            {
                UnitGoupRoots[i] = m_UnitPage.transform.GetChild(i).Find("GroupRoot");
                if(i >= Global.cardDeckList.Count)
                {
                    m_UnitPage.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        yield return null;

        m_PagePointerSwitch.Init();
        {
            var pageIndex = PlayerPrefsManager.GetInt(ePlayerPrefsKey.SelectingDeckIndex, 0);
            m_UnitPage.SetPage(pageIndex);
            // false keeps the group's local layout, and the anchored position then snaps it to the
            // new root's anchor point.
            m_UnitGroup.transform.SetParent(UnitGoupRoots[pageIndex], false);
            m_UnitGroup.rectTransform.anchoredPosition = Vector2.zero;
        }
        ScreenManager.FadeIn(()=>{
            TutorialManager.SeccondTutorialRun(TutorialManager.eSecondProgress.EditUnit);
        });
    }

    IEnumerator ShiftPageCoroutine(int direction)
    {
        SoundManager.PlaySE(4u);

        ScreenManager.touchGuardEnable = true;
        m_UnitPage.ShiftPage(direction, ()=>{
            ScreenManager.touchGuardEnable = false;
        });

        // Fades the group out over the first half of the centering time and, after reparenting to
        // the new page, back in over the second half; e.g. 0.4 s gives 0.2 s each way.
        yield return StartCoroutine(Easing.RateTimeEasing(m_UnitPage.m_CenteringTime * 0.5f, (r)=>{
            m_UnitGroup.alpha = 1f - r;
        }));

        m_UnitGroup.transform.SetParent(UnitGoupRoots[m_UnitPage.pageIndex], false);
        // Reloads the working cards for that deck and shows its card list.
        m_UnitGroup.SwitchUnit(m_UnitPage.pageIndex);
        yield return StartCoroutine(Easing.RateTimeEasing(m_UnitPage.m_CenteringTime * 0.5f, (r)=>{
            m_UnitGroup.alpha = r;
        }));
    }
}
