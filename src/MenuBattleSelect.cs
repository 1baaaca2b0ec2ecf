/*
 * Top battle-category menu. On Init it sets the title, button layout and the four button labels
 * from text keys, then runs the tutorial step on the main button once the fade-in ends. A button
 * touch passes an index that picks the next menu and, for stage menus, a battle type. Back fades
 * out to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuBattleSelect : BaseMenu
{
    private const string TXT_KEY_TITLE = "battleselect_title";
    private const string TXT_KEY_BTN_MAIN = "battleselect_main";
    private const string TXT_KEY_BTN_WEEK = "battleselect_week";
    private const string TXT_KEY_BTN_PVP = "battleselect_pvp";
    private const string TXT_KEY_BTN_EVENT = "battleselect_event";

    [SerializeField] private UnityEngine.UI.Text m_MainText;
    [SerializeField] private UnityEngine.UI.Text m_EventText;
    [SerializeField] private UnityEngine.UI.Text m_SpecialText;
    [SerializeField] private UnityEngine.UI.Text m_PvPText;
    [SerializeField] private GameObject m_MainButton;

    public override void Init(Dictionary<string, object> hash)
    {
        // The base menu is initialised before the common UI is configured.
        base.Init (hash);
        CommonUI.ShowTitle(CommonUI.eMenuArea.Battle, GlobalText.GetText(eTextFileId.Menu, TXT_KEY_TITLE));
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
		CommonUI.ShowHome ();

        m_MainText.text = GlobalText.GetText(TXT_KEY_BTN_MAIN);
        m_EventText.text = GlobalText.GetText(TXT_KEY_BTN_EVENT);
        m_SpecialText.text = GlobalText.GetText(TXT_KEY_BTN_WEEK);
        m_PvPText.text = GlobalText.GetText (TXT_KEY_BTN_PVP);

        // The tutorial starts only after the fade-in completes, with m_MainButton as its target.
        ScreenManager.FadeIn(() => {
            // チュートリアル
            TutorialManager.TutorialProcessRun(m_MainButton);
        });
    }

    /// <summary>
    /// 	メインバトルメニュー選択.
    /// </summary>
    /// <param name="_index">_index.</param>
    public void OnTouchMainBattle(int _index)
    {
        Dictionary<string, object> hash = new Dictionary<string, object>();

        // Index 0 selects Normal, 1 Special, 2 the PvP menu and 3 Event; any other index does
        // nothing, with no fade and no sound.
        switch(_index)
        {
        case 0:
            // The hash is captured by the fade-out callback, so the battle type reaches
            // MenuStageBattleSelect when the load runs.
            hash["type"] = Configuration.eBattleType.Normal;
            ScreenManager.FadeOut(()=>
                {
                    UnitySceneManager.LoadMenu(eMenu.MenuStageBattleSelect, hash);
                }
            );
            // The sound plays as soon as the fade starts, without waiting for it to finish.
            SoundManager.PlaySE (2);
            break;
        case 1:
            hash["type"] = Configuration.eBattleType.Special;
            ScreenManager.FadeOut(()=>
                {
                    UnitySceneManager.LoadMenu(eMenu.MenuStageBattleSelect, hash);
                }
            );
            SoundManager.PlaySE (2);
            break;
        case 2:
            ScreenManager.FadeOut(()=>
                {
                    // The PvP menu gets no hash, so the dictionary built above is left unused in
                    // this case.
                    UnitySceneManager.LoadMenu(eMenu.MenuPvPBattleSelect, null);
                }
            );
            SoundManager.PlaySE (2);
            break;
        case 3:
            hash["type"] = Configuration.eBattleType.Event;
            ScreenManager.FadeOut(()=>
                {
                    UnitySceneManager.LoadMenu(eMenu.MenuStageBattleSelect, hash);
                }
            );
            SoundManager.PlaySE (2);
            break;
        }
    }

    protected override void OnBack()
    {
        base.OnBack();

        // Touches are blocked for the fade so no other button can fire while leaving this menu.
        ScreenManager.touchGuardEnable = true;
        ScreenManager.FadeOut(()=>
            {
                // ユーザ情報は再度取得しないと戻れないので。
                UnitySceneManager.LoadMenu(eMenu.MainMenu, null, true);
            }
        );
    }
}
