/*
 * One chapter row. Init records the page and chapter indices, caches the layout parts, resets the
 * height, and fills the title and number texts from master data. It also sets the banner and shows
 * the NEW icon when no story in the chapter has been read. Height changes go through
 * LayoutElement.minHeight, either at once through Resize or over ANIM_TIME with easing through
 * ResizeAnime, one animation at a time. Update makes the NEW icon blink.
 */
using UnityEngine;

using System.Linq;

public class ChapterSelectItem : MonoBehaviour
{
	const float ANIM_TIME = 0.2f;

	[Header("--章節編號")]
	[SerializeField]
	UnityEngine.UI.Text		m_ChapterNum;

	[Header("--章節標題")]
	[SerializeField]
	UnityEngine.UI.Text		m_ChapterText;

	[Header("--按鈕管理元件")]
	[SerializeField]
	MenuButtonContents		m_MenuContent;

	[Header("--背景圖像")]
	[SerializeField]
	UnityEngine.UI.Image	m_BaseImage;

	[Header("--NEW icon")]
	[SerializeField]
	UnityEngine.UI.Image	m_NewIcon;

	UnityEngine.UI.LayoutElement	m_LayoutElement;
	Coroutine						m_AnimCoroutine;


	public bool							isShowingStory{get;private set;}
	public MenuButtonContents			content{get{return m_MenuContent;}}

	// 扱う描画要素の大きさを扱うもの
	public RectTransform				rectTransform{get;private set;}
	/// <summary>
	/// Taken once from the layout's minHeight on the first Init and kept afterwards, even after
	/// later resizes.
	/// </summary>
	public float						baseHeight{get;private set;}

	// 章のものID
	public	int							chapterIndex{get;private set;}
	public	int							pageIndex{get;private set;}
	public	Data_MainStory				mainStory{get{return Global.storyList.mainStory[pageIndex];}}
	public	Data_MainStory.Data_Chapter	chapterData{get{return mainStory.chapter[chapterIndex];}}

	void Update()
	{
		// PingPong over 0.5 doubled gives alpha 0→1→0 each second; at t=0.25 the alpha is 0.5.
		m_NewIcon.SetAlpha( Mathf.PingPong(Time.time,0.5f) * 2f );
	}

	public void Init(int _pageIndex,int _chapterIndex,Sprite bannerSprite)
	{
		pageIndex = _pageIndex;
		chapterIndex = _chapterIndex;
		if( rectTransform == null )
		{
			rectTransform = GetComponent<RectTransform>();
		}
		if( m_LayoutElement == null )
		{
			m_LayoutElement = GetComponent<UnityEngine.UI.LayoutElement>();
			// Read only on the first Init, before any resize, so it is the height set on the
			// prefab.
			baseHeight = m_LayoutElement.minHeight;
		}
		Resize( baseHeight );

		content.buttonNum = _chapterIndex;
		// The chapter title comes from the master entry of the chapter's first story, which must
		// exist.
		MasterMainStory masterData = MasterMainStory.Get( chapterData.story[0].mstMainStoryID.ToString() );
		m_ChapterText.text = string.Format( GlobalText.GetText( eTextFileId.Menu, "mainstory_chapter_name_format" ), masterData.chapter_title );
		// The zero-based index is shown as a one-based chapter number.
		m_ChapterNum.text = string.Format( GlobalText.GetText( eTextFileId.Menu, "mainstory_chapter_num_format" ), _chapterIndex + 1 );
		m_BaseImage.sprite = bannerSprite;
		// NEW shows when every story is unread, and also for a chapter with no stories.
		m_NewIcon.enabled = chapterData.story.All(s=>s.readFlg==false);
	}

	public YieldInstruction ResizeAnime(float height,Easing.Type easing)
	{
		if( m_AnimCoroutine != null )
		{
			StopCoroutine( m_AnimCoroutine );
		}
		// Starting from the current height means an interrupted animation continues from where it
		// stopped.
		float prevHeight = m_LayoutElement.minHeight;
		m_AnimCoroutine = StartCoroutine(
			Easing.RateTimeEasing(
				ANIM_TIME,easing,
				(r)=>
				{
					m_LayoutElement.minHeight  = Mathf.Lerp( prevHeight, height, r );
				}
			)
		);

		// Returned so callers such as ChapterSelectGroup can yield until the resize ends.
		return m_AnimCoroutine;
	}

	public void Resize( float height )
	{
		m_LayoutElement.minHeight = height;
	}
}
