/*
 * Shows the story items of one chapter and fades them in or out. Init, called from Open or Show,
 * caches the child StorySelectItems on the first call and activates as many as the chapter has
 * stories. Open and Close animate the CanvasGroup alpha over FADE_TIME, and a version counter lets
 * only the newest fade write alpha. Show and Hide apply the same end states at once. Raycasts are
 * enabled only when a fade-in completes or on Show, and are disabled immediately on Close or Hide.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class StorySelectGroup : MonoBehaviour
{
    private const float FADE_TIME = 0.1f;

    public StorySelectItem[] Items { get { return m_Items; } }

    [Header("--調整alpha用")]
    [SerializeField]
    private CanvasGroup m_CanvasGroup;

    [Header("--圖表")]
    [SerializeField]
    private UnityUIAtlas m_Atlas;

    private Coroutine m_AnimCoroutine;
    /// <summary>
    /// Every fade and every Hide increments this counter; a running fade compares its captured
    /// value with it to drop stale alpha writes and end actions.
    /// </summary>
    private int m_AnimVersion;
    private StorySelectItem[] m_Items;
    private RectTransform m_RectTransform;

    public RectTransform rectTransform { get { return m_RectTransform ?? ( m_RectTransform = GetComponent< RectTransform >() ); } }

    public ChapterSelectItem chapterItem { get; private set; }

    private IEnumerator AlphaCoroutine( float to, System.Action onEnd )
    {
        // Example: Open takes version 1 and a Close right after takes version 2, so Open's lerp
        // stops writing and its raycast action is skipped.
        int version = ++m_AnimVersion;
        if( m_AnimCoroutine != null )
        {
            StopCoroutine( m_AnimCoroutine );
        }
        // The fade starts from the current alpha, so an interrupted fade continues from where it
        // stopped, e.g. from 0.4 up to 1 over 0.1 s.
        float baseAlpha = m_CanvasGroup.alpha;
        m_AnimCoroutine = StartCoroutine( Easing.RateTimeEasing
            (
                FADE_TIME,
                ( float r ) =>
                {
                    if( version == m_AnimVersion ) { m_CanvasGroup.alpha = Mathf.Lerp( baseAlpha, to, r ); }
                }
            )
        );
        yield return m_AnimCoroutine;
        // onEnd runs only when this fade completes and is still the latest (no later fade or Hide),
        // so raycasts are re-enabled only after a full fade-in.
        if( onEnd != null && version == m_AnimVersion ) { onEnd(); }
    }

    private void Init( ChapterSelectItem _chapterItem, System.Action< StorySelectItem > onSelect )
    {
        chapterItem = _chapterItem;
        // Caching matters here because GetComponentsInChildren skips inactive objects by default,
        // and later calls would miss slots hidden by an earlier chapter.
        if( m_Items == null ) { m_Items = GetComponentsInChildren< StorySelectItem >(); }
        for( int a = 0; a < m_Items.Length; ++a )
        {
            // Slots beyond the story count are hidden; with 6 slots and 4 stories, slots 4 and 5
            // become inactive.
            bool valid = ( a < chapterItem.chapterData.story.Count );
            m_Items[a].gameObject.SetActive( valid );
            if( valid )
            {
                m_Items[a].Init( chapterItem, a, onSelect );
            }
        }
    }

    public YieldInstruction Open( ChapterSelectItem _chapterItem, System.Action< StorySelectItem > onSelect )
    {
        Init( _chapterItem, onSelect );
        return StartCoroutine( AlphaCoroutine( 1.0f, () => { m_CanvasGroup.blocksRaycasts = true; } ) );
    }

    public YieldInstruction Close()
    {
        // Raycasts are turned off before the fade-out starts, so the group cannot be clicked while
        // it fades.
        m_CanvasGroup.blocksRaycasts = false;
        return StartCoroutine( AlphaCoroutine( 0.0f, null ) );
    }

    public void Show( ChapterSelectItem _chapterItem, System.Action< StorySelectItem > onSelect )
    {
        Init( _chapterItem, onSelect );
        m_CanvasGroup.blocksRaycasts = true;
        m_CanvasGroup.alpha = 1.0f;
    }

    public void Hide()
    {
        // A fade still running stops writing alpha and skips its end action.
        ++m_AnimVersion;
        m_CanvasGroup.blocksRaycasts = false;
        m_CanvasGroup.alpha = 0.0f;
    }

    public void UpdateItemsState()
    {
        // This needs a prior Open or Show, because m_Items is filled only by Init.
        for( int a = 0; a < m_Items.Length; ++a )
        {
            // Hidden slots were not set up for the current chapter.
            if( !m_Items[a].gameObject.activeSelf ) { continue; }
            m_Items[a].UpdateState();
        }
    }
}
