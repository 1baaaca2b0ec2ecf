/*
 * Drives the battle's pause menu and its speed buttons. Opening the menu popup sets the battle to
 * the stop speed. The popup's close callback restores the speed and makes the back key reopen the
 * menu. Init must run first, because every other method uses the stored BattleManager.
 */
using UnityEngine;

public class BattleMenu : MonoBehaviour {
    [SerializeField] private GameObject m_MenuButton;
    [SerializeField] private GameObject m_StopButton;

    bool m_IsMenu;
    BattleManager m_BtlMgr;
    BattleManager.eBattleType m_BattleType;

    public void Init( BattleManager btlMgr, BattleManager.eBattleType battletype )
    {
        m_IsMenu = false;
        m_BtlMgr = btlMgr;
        m_BattleType = battletype;

        m_MenuButton.SetActive(true );
        m_StopButton.SetActive(false );
    }

    /// <summary>
    /// Does nothing during the first tutorial. Otherwise the popup gets ClosedMenuPopup as its
    /// close handler and OnHiSpeed for its speed control.
    /// </summary>
    public void OnMenu()
    {
        // チュートリアルの場合は動作させない
        if (TutorialManager.IsFirstTutorial) {
            return;
        }

        PopupManager.ShowPopupBattleMenu( m_BattleType, ClosedMenuPopup, OnHiSpeed );

        ChangeMenu();
    }

    /// <summary>
    /// Flips m_IsMenu, so the flag stays correct only while each OnMenu call is paired with exactly
    /// one ClosedMenuPopup call.
    /// </summary>
    private void ChangeMenu()
    {
        m_IsMenu = !m_IsMenu;
        if (m_IsMenu)
        {
            m_BtlMgr.ChangeSpeed(BattleConfig.s_READONLY_STOPSPEED);
        }
        else
        {
            m_BtlMgr.ChangeHiSpeed();
        }
    }

    void ClosedMenuPopup()
    {
        ChangeMenu( );
        InputManager.BackKeyEventPush(this.OnMenu);
        InputManager.BackKeyEventLock(false);
    }

    /// <summary>
    /// True shows the stop button in place of the menu button, and false restores the layout that
    /// Init sets.
    /// </summary>
    public void ChangeButton( bool hiSpeedFlag )
    {
        if( hiSpeedFlag )
        {
            m_MenuButton.SetActive( false );
            m_StopButton.SetActive( true );
        }
        else
        {
            m_MenuButton.SetActive(true);
            m_StopButton.SetActive(false);
        }
    }

    public void OnHiSpeed()
    {
        m_BtlMgr.ChangeHiSpeedFlag( );
    }

    public bool IsActiveMenu(){ return m_IsMenu; }
    public void ChangeActive( bool active ) { this.gameObject.SetActive( active ); }
}
