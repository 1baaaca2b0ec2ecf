/*
 * Represents one story button in a chapter list. Init binds the item to a chapter item and a story
 * index, and storyData is read live from the chapter's story list on every access. The lock type,
 * minus one, chooses which m_LockSwitch object is shown and which object's Button forwards clicks
 * to the select callback. Unlock plays a key effect under the touch guard, then switches to object
 * 0 and moves the click listener to that object's button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class StorySelectItem : MonoBehaviour
{
    [SerializeField]
    private Image m_BaseImage;

    [SerializeField]
    private Text m_StoryNum;

    [SerializeField]
    private SwitchMultiObject m_LockSwitch;

    [SerializeField]
    private Animator m_KeyPrefab;

    private Button m_Button;
    private Animator m_KeyAnime;
    private System.Action< StorySelectItem > m_OnClick;

    public bool isUnlocked { get { return storyData.lockType == Data_MainStory.eLockType.Open; } }
    public bool isLocking { get { return !isUnlocked; } }

    public ChapterSelectItem chapterItem { get; private set; }
    public int storyIndex { get; private set; }

    public Data_MainStory mainStory { get { return chapterItem.mainStory; } }
    public Data_MainStory.Data_Chapter chapterData { get { return chapterItem.chapterData; } }
    public Data_MainStory.Data_Story storyData { get { return chapterItem.chapterData.story[storyIndex]; } }

    private void Start()
    {
        // The key effect is created as a child that keeps its local transform, and it stays hidden
        // until Unlock.
        m_KeyAnime = GameObject.Instantiate( m_KeyPrefab );
        m_KeyAnime.transform.SetParent( transform, false );
        m_KeyAnime.gameObject.SetActive( false );
    }

    private void OnDisable()
    {
        // Hiding the effect here stops a disabled slot from showing a leftover effect when it is
        // enabled again.
        m_KeyAnime.gameObject.SetActive( false );
    }

    private void OnClick()
    {
        ( m_OnClick ?? delegate( StorySelectItem s ) {} )( this );
    }

    private IEnumerator UnlockCoroutine( System.Action _onFinish )
    {
        m_KeyAnime.gameObject.SetActive( true );
        m_KeyAnime.Play( "ef_story_unlock_01" );
        SoundManager.PlaySE( 1007 );
        ScreenManager.touchGuardEnable = true;
        // The visuals are swapped only after a fixed 1.1 s of the key effect.
        yield return new WaitForSeconds( 1.1f );
        m_LockSwitch.Switch( 0 );
        // The old button loses its listener so it no longer fires OnClick. Removing before adding
        // on the new button avoids a double listener when both are the same object.
        if( m_Button != null )
        {
            m_Button.onClick.RemoveListener( OnClick );
        }
        m_Button = m_LockSwitch.GetSwitchObjects()[0].GetComponent< Button >();
        if( m_Button != null )
        {
            m_Button.onClick.RemoveListener( OnClick );
            m_Button.onClick.AddListener( OnClick );
        }
        SoundManager.PlaySE( 1008 );

        // 第5章の場合
        if( storyIndex == 4 )
        {
            // Waiting one frame first lets the animator enter the played state before
            // WaitForAnimation on layer 0 is checked.
            yield return null;
            yield return new WaitForAnimation( m_KeyAnime, 0 );
        }

        // The touch guard is released before _onFinish and the tutorial step run.
        ScreenManager.touchGuardEnable = false;
        ( _onFinish ?? delegate() {} )();

        // チュートリアル
        if( TutorialManager.IsFirstTutorial )
        {
            TutorialManager.TutorialProcessRun();
        }
    }

    public void Init( ChapterSelectItem _chapterItem, int _index, System.Action< StorySelectItem > _onClick )
    {
        chapterItem = _chapterItem;
        m_OnClick = _onClick;
        storyIndex = _index;

        // The index is lockType minus one, so lockType must be at least 1 and within the switch
        // object count; a lockType of 2 picks object 1.
        m_Button = m_LockSwitch.GetSwitchObjects()[(int)storyData.lockType - 1].GetComponent< Button >();
        if( m_Button != null )
        {
            if( storyData.lockType == Data_MainStory.eLockType.NotOpen )
            {
                // A NotOpen button is disabled instead of given a listener.
                m_Button.enabled = false;
            }
            else
            {
                m_Button.onClick.RemoveListener( OnClick );
                m_Button.onClick.AddListener( OnClick );
            }
        }
        UpdateState();
    }

    public YieldInstruction Unlock( System.Action _onFinish = null )
    {
        return StartCoroutine( UnlockCoroutine( _onFinish ) );
    }

    public void UpdateState()
    {
        bool valid = ( storyData.lockType != Data_MainStory.eLockType.NotOpen );
        // This uses the same index rule as Init, so the shown object and the clickable button
        // agree.
        m_LockSwitch.Switch( (int)storyData.lockType - 1 );
        m_StoryNum.enabled = valid;
        // The label shows storyIndex + 1, so index 0 reads as 1, and it is hidden while the story
        // is NotOpen.
        m_StoryNum.text = string.Format( GlobalText.GetText( eTextFileId.Menu, "mainstory_story_num_format", string.Empty ), storyIndex + 1 );
    }
}
