/*
 * Shows one button per main-story army, with each army's chapter count and read progress, and
 * moves to other menus through a fade-out followed by a menu load. Init sets up the shared title,
 * buttons and BGM, then asks StoryListRequester for the story list from its cache or from the API.
 * When the list arrives, OnSuccessStoryList fills the count texts and fades the screen in. During
 * the first tutorial it also starts the tutorial on the button of the selected union and calls the
 * header update. OnDestroy deletes the requester's cache.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

public class ArmySelect : BaseMenu
{
	[Header("--軍勢選擇群組")]
	[SerializeField]
	MenuButtonGroup	m_ArmyGroup;

	[Header("--章節數文字")]
	[SerializeField]
	UnityEngine.UI.Text[]	m_ChapterNums;

	[Header("--進度文字")]
	[SerializeField]
	UnityEngine.UI.Text[]	m_ProgressNums;

	[Header("--圖表")]
	[SerializeField]
	UnityUIAtlas	m_Atlas;

	void Start()
	{
		// The button group passes the clicked button's index, which OnClickArmy uses directly as
		// an index into Global.storyList.mainStory.
		m_ArmyGroup.onClickEvent += OnClickArmy;
	}

	void OnDestroy()
	{
		// The cached story list is dropped when this menu is destroyed, so it does not outlive the
		// menu.
		StoryListRequester.DeleteCache();
	}

	void OnClickArmy( int num )
	{
		SoundManager.PlaySE( 2u );
		// The touch guard goes on before the fade so no further click can start a second
		// transition; nothing in this class turns it off again.
		ScreenManager.touchGuardEnable = true;
		var hash = new Dictionary<string,object>();
		// Button order must match the order of mainStory, since num picks the entry whose
		// mstUnionID is passed to the next menu.
		hash.Add( "select_army_id", Global.storyList.mainStory[ num ].mstUnionID );
		ScreenManager.FadeOut(
			()=>
			{
				UnitySceneManager.LoadMenu( eMenu.MainStorySelect, hash, false );
			}
		);
	}

	protected override void OnBack()
	{
		base.OnBack();
		ScreenManager.FadeOut(
			()=>
			{
				UnitySceneManager.LoadMenu( eMenu.StoryMenuSelect,null,true );
			}
		);
	}

	public override void Init(Dictionary<string,object> _Dict)
	{
		base.Init(_Dict);
		CommonUI.ShowTitle( CommonUI.eMenuArea.Story, GlobalText.GetText( eTextFileId.Menu, "mainstory_menu_title" ) );
		CommonUI.SetButtonLayout( CommonUI.eButtonLayout.LayoutC );
		CommonUI.ShowHome();

		StoryListRequester.GetCacheOrRunAPI( 0, OnSuccessStoryList, null );

		SoundManager.PlayBGM( Configuration.eBGMNo.MainMenu );
	}

	void OnSuccessStoryList()
	{
		var list = Global.storyList.mainStory;
		// The loop stops at the shorter of the story list and m_ProgressNums, and it also indexes
		// m_ChapterNums with i. m_ChapterNums must therefore be at least as long as
		// m_ProgressNums.
		for( int i=0; i<list.Count && i<m_ProgressNums.Length; i++ )
		{
			var chapter = list[i].chapter;
			// The count shown is the highest chapterID, not the number of entries: chapters with
			// IDs 1, 2 and 5 show 5.
			int chapterCount = (int)chapter.Max((c)=>c.chapterID);
			m_ChapterNums[i].text = chapterCount.ToString();
			// A chapter counts as read only when every one of its stories has readFlg set; a
			// chapter with no stories also counts, because All is true on an empty list.
			int progressCount = chapter.Count(c=>c.story.All(s=>s.readFlg==true));
			// This keeps the shown progress within the shown count. For example, 6 fully read
			// chapters with a highest ID of 5 display 5.
			progressCount = Mathf.Clamp(progressCount,0,chapterCount);
			m_ProgressNums[i].text = progressCount.ToString();
		}
		ScreenManager.FadeIn(
			()=>
			{
				// Runs once the fade-in ends. SelectUnionID 3 selects button index 2, and any
				// value of 0 or less falls back to index 0.
				if( TutorialManager.IsFirstTutorial )
				{
					//--- Tips：unionIDは1始まり ---
					int selectIndex
					  = SingletonMonoBehaviour<TutorialManager>.Instance.SelectUnionID <= 0
					  ? 0
					  : (int)SingletonMonoBehaviour<TutorialManager>.Instance.SelectUnionID - 1;
					//--- Tips：チュートリアル開始 ---
					TutorialManager.TutorialProcessRun(m_ArmyGroup.GetContent(selectIndex).transform.parent.gameObject);
				}
			}
		);
		// This runs straight away, without waiting for the fade-in callback above.
		if( TutorialManager.IsFirstTutorial )
		{
			SingletonMonoBehaviour<TutorialManager>.Instance.UpdateHeaderAPI();
		}
	}


	public void OnClickFriendShip()
	{
		SoundManager.PlaySE( 2u );
		var hash = new Dictionary<string,object>();
		// The target menu receives this menu's id under the "back" key.
		hash.Add( "back", eMenu.ArmySelect );
		ScreenManager.FadeOut(
			()=>
			{
				UnitySceneManager.LoadMenu( eMenu.MenuStoryCorrelation,hash,true );
			}
		);
	}
}
