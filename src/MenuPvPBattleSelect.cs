/*
 * Lists PvP opponents and the player's decks so the player can pick a deck and an opponent. On a
 * fresh entry, Init requests the opponent list and then runs APISucsess, which loads the icons and
 * fills the enemy list, deck pager, page dots and leader image. The selected deck page is kept in
 * m_UnitSelect and in PlayerPrefs under SelectingDeckIndex. PageShift updates both whenever the
 * deck view changes page. Choosing an opponent packs the player data, enemy data and PvP id under
 * eTransferData names and opens MenuPvPBattleConfirm, which reads them with the same keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public class MenuPvPBattleSelect : BaseMenu
{
    #region Constant Variable
    private const string TXT_KEY_TITLE = "pvpmenu_title";
    private const string TXT_KEY_UNIT = "unitedit_menu_title";
    /// <summary>
    /// Presence of this key in the incoming hash marks a return from the card status view, which
    /// skips the API request.
    /// </summary>
    private const string KEY_CARDSTATUS = "cardStatus";
    private const string API_REQ_BATTLE_PLAYER_LIST = "pvp/battlePlayerList";
    #endregion

    #region Member Variable
    [Header("--敵方出現地點")]
    [SerializeField] private Transform m_EnemyParent;
    [Header("--敵方顯示物體")]
    [SerializeField] private PvPListItem m_EnemyItem;
    [Header("--玩家牌組")]
    [SerializeField] private BattleDeck m_UserDeck;
    [Header("--角色顯示")]
    [SerializeField] private UnityEngine.UI.Image m_CharaImage;
    [Header("--牌組顯示的icon")]
    [SerializeField] private PvPDeckPageIcon m_Icon;
    [SerializeField] private MenuButtonGroup m_EnemyButtonGroup;

    [Header("--部隊編制按鈕文字")]
    [SerializeField] private Text m_BtnTexUnit;

    private Data_PvP m_PvPData;

    /// <summary>
    /// Index of the chosen deck, used both for m_PvPData.userData.deckDataList and for
    /// Global.cardDeckList.
    /// </summary>
    private int m_UnitSelect;

    /// <summary>
    /// Maps a master card id to its icon sprite; it is filled once per id and shared by the enemy
    /// list and the deck view.
    /// </summary>
    private Dictionary<uint, Sprite> m_CardList;
    /// <summary>
    /// Maps each deck leader's master card id to the texture shown in m_CharaImage.
    /// </summary>
    Dictionary<uint, Sprite> m_CharaList;
    #endregion

    #region Enum
    /// <summary>
    /// Names of these values are used as string keys in the hash passed to MenuPvPBattleConfirm,
    /// which looks them up the same way.
    /// </summary>
    public enum eTransferData
    {
        eUserData,
        eEnemyData,
        eMstIdData,
    }
    #endregion

    #region MenuScene Function
    public override void Init(Dictionary<string, object> hash)
    {
        base.Init(hash);

        CommonUI.Show(CommonUI.eMenuType.PvPSelect);
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
        CommonUI.ShowTitle(CommonUI.eMenuArea.Battle, GlobalText.GetText(TXT_KEY_TITLE));
        CommonUI.ShowHome();
        CommonUI.HideFooter();

        if (hash.ContainsKey(KEY_CARDSTATUS))
        {
            // カードステータスから戻ってきたときはAPI通信しない
            ScreenManager.FadeIn(() =>
            {
                ScreenManager.touchGuardEnable = false;
            });
        }
        else
        {
            // The same eSecondProgress value is passed to SeccondTutorialRun after the fade-in in
            // APISucsess.
            TutorialManager.SeccondTutorialBackKeyLock(TutorialManager.eSecondProgress.BattlePvP);
            // The selected deck starts on the saved page, the same page the deck view opens on.
            m_UnitSelect = PlayerPrefsManager.GetInt(ePlayerPrefsKey.SelectingDeckIndex, 0);

            // The request has no parameters; on success the screen is built in a coroutine, and on
            // failure Failed leaves the menu.
            Api.Request(API_REQ_BATTLE_PLAYER_LIST, null
                           , result =>
                           {
                               StartCoroutine(APISucsess(result));
                           }
                          , Failed);
        }
    }

    private IEnumerator APISucsess(object result)
    {
        m_PvPData = new Data_PvP(result);

        //カードリストの作成
        m_CardList = new Dictionary<uint,Sprite>();
        m_CharaList= new Dictionary<uint,Sprite>();
        for (int i = 0; i < m_PvPData.enemyDataList.Count; i++)
        {
            // Each opponent is shown with the first card of its deck. The ContainsKey check
            // together with the awaited load loads each id once; two opponents led by the same
            // card share one sprite.
            uint id = m_PvPData.enemyDataList[i].deckDataList.masterCardIDs[0];
            if (!m_CardList.ContainsKey(id))
            {
                yield return StartCoroutine(ResourceLoad.LoadCharaIcon(id, (ukey, obj, sp) =>
                {
                    m_CardList.Add(id, sp);
                }));
            }

            //敵リストにプレハブを適用
            PvPListItem item = Instantiate(m_EnemyItem);
            Util.Attach(m_EnemyParent, item.transform);
            // The loop index i is the same index OnEnemyButton later uses to pick from
            // enemyDataList.
            item.Init(m_PvPData.enemyDataList[i],m_CardList[id],i);
        }

        m_EnemyButtonGroup.onClickEvent += OnEnemyButton;
        // Called after every item is attached, so the button group picks up the newly created list
        // entries.
        m_EnemyButtonGroup.ResetChildReference();

        //デッキリストの作成
        for (int i = 0; i < m_PvPData.userData.deckDataList.Count; ++i)
        {
            for (int j = 0; j < m_PvPData.userData.deckDataList[i].masterCardIDs.Count; ++j)
            {
                uint id = m_PvPData.userData.deckDataList[i].masterCardIDs[j];
                if (!m_CardList.ContainsKey(id))
                {
                    yield return StartCoroutine(ResourceLoad.LoadCharaIcon(id, (ukey, obj, sp) =>
                    {
                        m_CardList.Add(id, sp);
                    }));
                }
                //１キャラ目がリーダーになるので、キャラ一覧の表示判別に使う
                if (j == 0)
                {
                    if (!m_CharaList.ContainsKey(id))
                    {
                        // Only a deck's first card, its leader, gets the larger status texture,
                        // loaded once per id.
                        yield return StartCoroutine(ResourceLoad.LoadCardStatusTextrure(id, (ukey, obj, sp) =>
                        {
                            m_CharaList.Add(id, sp);
                        }));
                    }
                }
            }
        }


        // 人数のドットを作成
        m_Icon.Init(m_PvPData.userData.deckDataList.Count);

        // デッキ
        int pageIndex = PlayerPrefsManager.GetInt(ePlayerPrefsKey.SelectingDeckIndex, 0);
        m_UserDeck.Init(m_PvPData.userData.deckDataList, null, m_CardList, pageIndex, PageShift,
        (mstCardId, cardUserId) =>
        {
            Global.OnLongThumnailClick(mstCardId, cardUserId, eMenu.MenuPvPBattleSelect);
        });
        // A menu shown again keeps its deck view, so the view is set to the saved page (SetPage runs PageShift).
        m_UserDeck.SetPage(pageIndex);


        // Relies on the loops above having loaded the leader texture of every deck, including the
        // deck on the saved page.
        m_CharaImage.sprite = m_CharaList[m_PvPData.userData.deckDataList[pageIndex].masterCardIDs[0]];

        m_BtnTexUnit.text = GlobalText.GetText(TXT_KEY_UNIT);

        ScreenManager.FadeIn(() =>
        {
            TutorialManager.SeccondTutorialRun(TutorialManager.eSecondProgress.BattlePvP);
        });
    }

    private IEnumerator Failed()
    {
        // Returns to the battle select menu at once, without a fade, and leaves the touch guard on
        // for the loading menu.
        base.OnBack();
        ScreenManager.touchGuardEnable = true;
        UnitySceneManager.LoadMenu(eMenu.MenuBattleSelect);
        yield return null;
    }

    protected override void OnBack()
    {
        base.OnBack();
        ScreenManager.touchGuardEnable = true;
        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadMenu(eMenu.MenuBattleSelect);
        });
    }
    #endregion

    #region OnClink Event
    public void OnEditButton()
    {
        SoundManager.PlaySE(2u);
        ScreenManager.touchGuardEnable = true;

        Dictionary<string, object> hash = new Dictionary<string, object>();
        // Tells the unit edit menu which menu to return to, stored as the enum's int value.
        hash.Add("back_menu",(int)(eMenu.MenuPvPBattleSelect));
        ScreenManager.FadeOut(() => { UnitySceneManager.LoadMenu(eMenu.UnitEdit, hash); });
    }

    private void OnEnemyButton(int id)
    {
        SoundManager.PlaySE(2u);
        ScreenManager.touchGuardEnable = true;

        // The player's side is built from the list response plus Global.cardDeckList at the chosen
        // page; deckId stays zero-based here.
        PvP_UserData myPlayerData = new PvP_UserData();
        myPlayerData.UserName = m_PvPData.userData.name;
        myPlayerData.UserLevel = m_PvPData.userData.level;
        myPlayerData.deckDataList = Global.cardDeckList[m_UnitSelect];
        myPlayerData.deckId = (uint)m_UnitSelect;
        
        Dictionary<string, object> hash = new Dictionary<string, object>();
        hash.Add(eTransferData.eUserData.ToString(),myPlayerData);
        hash.Add(eTransferData.eEnemyData.ToString(), m_PvPData.enemyDataList[id].pvpUserData);
        hash.Add(eTransferData.eMstIdData.ToString(),m_PvPData.mstPvpID);
        ScreenManager.FadeOut(() => { UnitySceneManager.LoadMenu(eMenu.MenuPvPBattleConfirm, hash, false); });
    }

    /// <summary>
    /// Runs when the deck view changes page, including from SetPage in APISucsess. It keeps the
    /// selection, the page dots, the saved index and the leader image in step.
    /// </summary>
    private void PageShift(int page)
    {
        m_UnitSelect = page;
        m_Icon.PageSet(page);
        PlayerPrefsManager.SetInt(ePlayerPrefsKey.SelectingDeckIndex, page);
        m_CharaImage.sprite = m_CharaList[m_PvPData.userData.deckDataList[m_UnitSelect].masterCardIDs[0] ];
        
    }
    #endregion
}
