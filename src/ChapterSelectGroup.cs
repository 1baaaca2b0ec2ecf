/*
 * Shows the chapter list for one army page and a single story-selection group that is moved under
 * whichever chapter is open. Load must finish first, because Init reads the banner sprites that
 * Load gathers for every army's chapters. Init reuses one pool of chapter items across pages,
 * shows only chapters with an unlocked story, and opens the last one shown without animation.
 * Clicks open or close a chapter through coroutines, with m_AnimCoroutine acting as a busy flag
 * and the touch guard on while they run. A separate coroutine turns the ScrollRect off while a
 * touch moves sideways fast, and OnDestroy unloads the banners by their resource keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ChapterSelectGroup : MonoBehaviour
{
	[Header("--管理按鈕用")]
	[SerializeField]
	MenuButtonGroup		m_ButtonGroup;

	[Header("--章節項目prefab")]
	[SerializeField]
	ChapterSelectItem	m_ChapterItemPrefab;

	[Header("--捲動功能")]
	[SerializeField]
	UnityEngine.UI.ScrollRect	m_ScrollRect;

	[Header("--話數選擇群組")]
	[SerializeField]
	StorySelectGroup	m_StoryGroup;

	/// <summary>
	/// The speed is in touch-position units per second and is compared with the per-frame x
	/// movement. At 600 and 60 fps, the threshold is 10 units per frame.
	/// </summary>
	[Header("--橫向捲動時停止清單捲動的速度")]
	[SerializeField]
	float m_ScrollIgnoreSpeed;

	/// <summary>
	/// Created once, sized to the largest chapter count among all armies, so every page reuses the
	/// same items.
	/// </summary>
	ItemObjectList<ChapterSelectItem>	m_Items;
	System.Action<StorySelectItem>		m_OnSelectStory;
	System.Action<ChapterSelectItem>	m_OnSelectChapter;
	ChapterSelectItem					m_OpeningItem;
	/// <summary>
	/// Non-null while an open or close animation runs; clicks are ignored until it is cleared.
	/// </summary>
	Coroutine							m_AnimCoroutine;

	// 読み込び済みの画象リソース
	Dictionary<string,Sprite>	m_BannerSprites;
	/// <summary>
	/// Holds the resource key for each banner image name, so OnDestroy can unload what Load
	/// fetched.
	/// </summary>
	Dictionary<string,ulong>	m_BannerKeys;

	public	StorySelectGroup	storyGroup{get{return m_StoryGroup;}}
	public	int pageIndex{get;private set;}
	/// <summary>
	/// Depends on pageIndex, which Init sets.
	/// </summary>
	public	Data_MainStory mainStory{get{return Global.storyList.mainStory[pageIndex];}}

	void Start()
	{
		m_ButtonGroup.onClickEvent += OnClickCapter;
		StartCoroutine( ScrollControllCoroutine() );
		if( TutorialManager.IsFirstTutorial )
		{
			// During the first tutorial the list cannot be scrolled vertically.
			m_ScrollRect.vertical = false;
		}
	}

	void OnDestroy()
	{
		// テクスチャの破棄🙏
		foreach( ulong key in m_BannerKeys.Values )
		{
			ResourceLoad.Unload( key );
		}
	}

	IEnumerator ScrollControllCoroutine()
	{
		// Without an InputManager the coroutine ends and the ScrollRect keeps whatever enabled
		// state it has.
		if(!SingletonMonoBehaviour<InputManager>.isInstance )
		{
			yield break;
		}

		Vector2 nowPos = InputManager.GetTouchPos( 0 );
		Vector2 prevPos = nowPos;
		while( true )
		{
			prevPos = nowPos;
			nowPos = InputManager.GetTouchPos( 0 );
			Vector2 distance = nowPos - prevPos;

			// Any frame where the held touch moved sideways past the threshold disables scrolling
			// for that frame. Otherwise scrolling is re-enabled.
			if( InputManager.IsTouchDown( 0 ) && Mathf.Abs(distance.x) > m_ScrollIgnoreSpeed*Time.deltaTime )
			{
				m_ScrollRect.enabled = false;
			}
			else
			{
				m_ScrollRect.enabled = true;
			}
			yield return null;
		}
	}

	void OnClickCapter( int index )
	{
		// A click during an animation is dropped.
		if( m_AnimCoroutine != null )
		{
			return;
		}
		// 開いているのと同じならば閉じる
		if( m_OpeningItem == m_Items[index] )
		{
			SoundManager.PlaySE( 3u );
			CloseStory();
			if( m_OnSelectChapter != null )
			{
				// Passing null tells the listener that no chapter is open.
				m_OnSelectChapter(null);
			}
			return;
		}

		SoundManager.PlaySE( 2u );
		// The button index equals the chapter index, because ChapterSelectItem.Init sets buttonNum
		// to it.
		m_AnimCoroutine = StartCoroutine( ShowStoryCoroutine(m_Items[index]) );
	}

	IEnumerator ShowStoryCoroutine(ChapterSelectItem item)
	{
		RectTransform storyRect = m_StoryGroup.rectTransform;
		// The guard stays on for the whole sequence and is cleared only at the end.
		ScreenManager.touchGuardEnable = true;
		// 既に開いている場合は
		if( m_OpeningItem != null )
		{
			// とりあえず話数を閉じる
			yield return m_StoryGroup.Close();
			// 話数を閉じ終わったら現在開いてるものは閉じる
			m_OpeningItem.ResizeAnime( item.baseHeight, Easing.Type.OutQuad );
		}

		// The new item is recorded and reported before its expansion starts. For example, a base
		// height of 120 with a 300-high story group grows to 420.
		m_OpeningItem = item;
		if( m_OnSelectChapter != null )
		{
			m_OnSelectChapter.Invoke( m_OpeningItem );
		}
		// 開いた出ない場合は高さを伸ばしてやる
		yield return item.ResizeAnime(item.baseHeight + storyRect.sizeDelta.y,Easing.Type.OutQuad );

		//--- Tips：リストからはみ出てしまうので、生成したコンテンツ以下になるように調整するための処理 ---
		SetStoryGroupRoot(item);

		// The group is moved under the item only after the expansion, then opened;
		// SetStoryGroupRoot runs just before this.
		m_StoryGroup.Open( item, OnClickStory );
		ScreenManager.touchGuardEnable = false;
		// Clearing this re-enables chapter clicks.
		m_AnimCoroutine = null;
	}

	IEnumerator CloseStoryCoroutine(ChapterSelectItem item)
	{
		ScreenManager.touchGuardEnable = true;
		// その前に話数選択を閉じる
		yield return m_StoryGroup.Close();
		// 話数を閉じ終わったら
		yield return item.ResizeAnime( item.baseHeight,Easing.Type.OutQuad );
		ScreenManager.touchGuardEnable = false;
		m_AnimCoroutine = null;
	}

	void SetStoryGroupRoot( ChapterSelectItem item )
	{
		//--- Tips：リストからはみ出てしまうので、生成したコンテンツ以下になるように調整するための処理 ---
		RectTransform storyRect = m_StoryGroup.rectTransform;
		// Reparents without keeping the world position, pins the group to the item's origin, and
		// zeroes the width delta so its width follows the anchors while its height stays.
		storyRect.SetParent(item.rectTransform,false);
		storyRect.anchoredPosition = Vector2.zero;
		storyRect.sizeDelta = new Vector2(0,storyRect.sizeDelta.y);
	}

	void OnClickStory( StorySelectItem storyItem )
	{
		if( m_OnSelectStory != null )
		{
			m_OnSelectStory( storyItem );
		}
	}

	public YieldInstruction	Load(System.Action onFinish)
	{
		// A repeat call returns null and does not call onFinish; only the first call runs the
		// loads and the callback.
		if( m_BannerSprites != null )
		{
			return null;
		}
		m_BannerSprites = new Dictionary<string,Sprite>();
		m_BannerKeys = new Dictionary<string, ulong>();
		return StartCoroutine( LoadCoroutine(onFinish) );
	}

	IEnumerator LoadCoroutine(System.Action onFinish)
	{
		int waitCount = 0;
		for( int archive = 0; archive < Global.storyList.mainStory.Count; archive++ )
		{
			var chapterList = MasterMainStory.GetArmyChapterList(Global.storyList.mainStory[archive].mstUnionID);
			// Each army's chapter count is added before its loads start, so a callback that fires
			// at once cannot bring the counter to zero early.
			waitCount += chapterList.Count;
			for( int chapter = 0; chapter < chapterList.Count; chapter++ )
			{
				// Declared inside the loop so each callback captures its own image name.
				string bgName = chapterList[chapter].chapter_list_image;
				// 画像ローディング⏳
				StartCoroutine( ResourceLoad.LoadListBannerSprite(
					bgName,
					(key,resObj,sprite)=>
					{
						m_BannerSprites[bgName] = sprite;
						m_BannerKeys[bgName] = key;
						waitCount--;
					}
				));
			}
		}

		// onFinish runs only after every load callback has fired.
		yield return new WaitWhile( ()=>waitCount>0 );

		if( onFinish != null )
		{
			onFinish();
		}
	}

	public	void	Init(int _pageIndex, System.Action<ChapterSelectItem> onSelectChapter ,System.Action<StorySelectItem> _onSelectStory)
	{
		pageIndex = _pageIndex;
		m_OnSelectChapter = onSelectChapter;
		m_OnSelectStory = _onSelectStory;

		if( m_Items == null )
		{
			// The largest chapter count across all armies sets the pool size.
			int max=0;
			for( int i=0; i<Global.storyList.mainStory.Count; i++ )
			{
				if( max < Global.storyList.mainStory[i].chapter.Count )
				{
					max = Global.storyList.mainStory[i].chapter.Count;
				}
			}
			m_Items = new ItemObjectList<ChapterSelectItem>( m_ChapterItemPrefab, max, m_ScrollRect.content );
			// Lets the button group pick up the newly created items.
			m_ButtonGroup.ResetChildReference();
		}

		int lastVisibleIndex = 0;
		for( int i=0; i<m_Items.Count; i++ )
		{
			if( i < mainStory.chapter.Count )
			{
				// A chapter is shown only if at least one of its stories is not NotOpen.
				int storyCount = mainStory.chapter[i].story.Count( s => s.lockType != Data_MainStory.eLockType.NotOpen );
				if( storyCount > 0 )
				{
					uint mstID = mainStory.chapter[i].story[0].mstMainStoryID;
					MasterMainStory masterData = MasterMainStory.Get( mstID.ToString() );
					Sprite sprite = null;

					// A banner that was not loaded leaves the item with a null sprite.
					if( m_BannerSprites.ContainsKey(masterData.chapter_list_image ) )
					{
						sprite = m_BannerSprites[ masterData.chapter_list_image ];
					}

					m_Items[i].gameObject.SetActive( true );
					m_Items[i].Init(pageIndex,i,sprite );
					// If no chapter is shown this stays 0.
					lastVisibleIndex = i;
				}
				else
				{
					m_Items[i].gameObject.SetActive( false );
				}
			}
			else
			{
				m_Items[i].gameObject.SetActive( false );
			}
		}

		// Opens instantly and reports the item through onSelectChapter.
		ShowStory(lastVisibleIndex);

		StartCoroutine( ResetScrollCoroutine() );
	}

	IEnumerator ResetScrollCoroutine()
	{
		// Waits one frame before setting the position; 0 scrolls to the bottom end of the content.
		yield return null;
		m_ScrollRect.verticalNormalizedPosition = 0f;
	}

	public void CloseStory()
	{
		if( m_OpeningItem == null )
		{
			return;
		}

		if( m_AnimCoroutine != null )
		{
			// A running open animation is stopped so the close sequence takes over.
			StopCoroutine( m_AnimCoroutine );
		}

		m_AnimCoroutine = StartCoroutine( CloseStoryCoroutine(m_OpeningItem) );
		// Cleared at once, before the close animation ends, so the next click opens rather than
		// closes.
		m_OpeningItem = null;
	}

	void ShowStory(int index)
	{
		SetStoryGroupRoot(m_Items[index]);
		m_StoryGroup.Show( m_Items[index], OnClickStory );
		// Sets the height instantly, unlike the animated path in ShowStoryCoroutine.
		m_Items[index].Resize(m_Items[index].baseHeight + m_StoryGroup.rectTransform.sizeDelta.y);
		m_OpeningItem = m_Items[ index ];
		if( m_OnSelectChapter != null )
		{
			m_OnSelectChapter.Invoke( m_OpeningItem );
		}
	}

	public void HideStory()
	{
		if( m_OpeningItem == null )
		{
			return;
		}
		// Hides without animation and without notifying onSelectChapter.
		m_StoryGroup.Hide();
		m_OpeningItem.Resize( m_OpeningItem.baseHeight );
		m_OpeningItem = null;
	}

	public ChapterSelectItem GetOpeningItem()
	{
		return m_OpeningItem;
	}

}
