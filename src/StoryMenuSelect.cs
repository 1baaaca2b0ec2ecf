/*
 * Runs the story menu screen. Init starts a coroutine that sets the title, button layout and home
 * button, turns on the touch guard and fades in. During the first tutorial, that coroutine then
 * runs a tutorial step on the Main entry. A click on the button group arrives as an index, is cast
 * to eStoryMenu and sent to one handler. Each handler plays sound effect 2 and fades out, and the
 * target menu loads only inside the fade-out callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 劇情メニューセレクト
/// </summary>
public class StoryMenuSelect : BaseMenu
{
    /// <summary>
    /// メニュー種別
    /// </summary>
    private enum eStoryMenu
    {
        /// <summary>
        /// Declaration order matters: OnSelectStoryMenu casts the group's click index straight to
        /// this enum, so Main through Still must match button indices 0 to 3.
        /// </summary>
        Main,
        Card,
        Event,
        Still,
    }

    [Header("--劇情選單按鈕群組")]
    [SerializeField]
    private MenuButtonGroup m_StoryMenuGroup;

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        // The subscription is made once in Start, and every click index from the group goes
        // through OnSelectStoryMenu.
        m_StoryMenuGroup.onClickEvent += OnSelectStoryMenu;
    }

    /// <summary>
    /// 初期化コルーチン
    /// </summary>
    private IEnumerator InitCoroutine(Dictionary<string, object> hash)
    {
        CommonUI.ShowTitle(CommonUI.eMenuArea.Story, GlobalText.GetText(eTextFileId.Menu, "story_menu_select_title", string.Empty));
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutC);
        CommonUI.ShowHome();
        ScreenManager.touchGuardEnable = true;
        // The tutorial step starts only after the fade-in has finished.
        yield return ScreenManager.FadeIn();
        if( TutorialManager.IsFirstTutorial )
        {
            // The tutorial target is the group content at the index of Main, which is 0.
            TutorialManager.TutorialProcessRun(m_StoryMenuGroup.GetContent((int)(eStoryMenu.Main)).gameObject );
        }
    }

    /// <summary>
    /// メニュー選択
    /// </summary>
    private void OnSelectStoryMenu(int index)
    {
        // An index outside 0 to 3 casts to an undefined value and reaches default, which logs an
        // error and changes no screen.
        switch( (eStoryMenu)index )
        {
            case eStoryMenu.Main:
                OnClickMainStory();
                break;
            case eStoryMenu.Card:
                OnClickCardStory();
                break;
            case eStoryMenu.Event:
                OnClickEventStory();
                break;
            case eStoryMenu.Still:
                OnClickStill();
                break;
            default:
                Debug.LogError( "not applicable" );
                break;
        }
    }

    /// <summary>
    /// メインストーリー押下
    /// </summary>
    private void OnClickMainStory()
    {
        SoundManager.PlaySE( 2 );
        // The load runs in the fade-out callback, so the next menu appears only after the screen
        // has faded.
        ScreenManager.FadeOut( () => { UnitySceneManager.LoadMenu( eMenu.ArmySelect ); } );
    }

    /// <summary>
    /// カードストーリー押下
    /// </summary>
    private void OnClickCardStory()
    {
        SoundManager.PlaySE( 2 );

        var hash = new Dictionary<string, object>();
        // The dictionary handed to LoadMenu carries the card story type under "type" and this menu
        // under "back".
        hash.Add( "type", CardSelectBase.eType.CardStory );
        hash.Add( "back", eMenu.StoryMenuSelect );
        ScreenManager.FadeOut( () => { UnitySceneManager.LoadMenu( eMenu.CardSelectBase, hash ); } );
    }

    /// <summary>
    /// イベントストーリー押下
    /// </summary>
    private void OnClickEventStory()
    {
        SoundManager.PlaySE( 2 );
        ScreenManager.FadeOut( () => { UnitySceneManager.LoadMenu( eMenu.MenuEventSelect ); } );
    }

    /// <summary>
    /// クリア画像
    /// </summary>
    private void OnClickStill()
    {
        SoundManager.PlaySE( 2 );
        ScreenManager.FadeOut( () => { UnitySceneManager.LoadMenu( eMenu.MenuStillStory ); } );
    }

    /// <summary>
    /// 戻る処理
    /// </summary>
    protected override void OnBack()
    {
        base.OnBack();
        // base.OnBack runs before the fade-out that loads the main menu.
        ScreenManager.FadeOut( () => { UnitySceneManager.LoadMenu( eMenu.MainMenu, null, true ); } );
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="hash"></param>
    public override void Init( Dictionary<string, object> hash )
    {
        base.Init( hash );
        // base.Init runs first, and the coroutine then does the screen setup; the coroutine does
        // not read the hash.
        StartCoroutine( InitCoroutine( hash ) );
    }
}
