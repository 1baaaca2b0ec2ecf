using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 出撃選択管理
/// </summary>
public class QuestSelectGroup : MonoBehaviour {

	/// <summary>
	/// RectTransformのキャッシュ
	/// </summary>
	public RectTransform rectTransform { get; private set; }


	/// <summary>
	/// アルファ変化のアニメ時間
	/// </summary>
	private const float FADE_TIME = 0.1f;

	/// <summary>
	/// ボタン群
	/// </summary>
	[Header("--管理按鈕用")]
	[SerializeField]
	private MenuButtonGroup m_ButtonGroup = null;

	/// <summary>
	/// CanvasGroup
	/// </summary>
	[Header("--調整alpha用")]
	[SerializeField]
	private CanvasGroup m_CanvasGroup = null;

	[Header("--調整alpha用")]
	[SerializeField]
	private QuestSelectButton[] m_Button;

	/// <summary>
	/// ボタンUIアトラス
	/// </summary>
	[Header("圖表")]
	[SerializeField]
	private UnityUIAtlas m_Atlas = null;

	/// <summary>
	/// アニメ用
	/// </summary>
	private Coroutine m_AnimCoroutine;
	/// <summary>
	/// アニメ世代
	/// </summary>
	private int m_AnimVersion;
	/// <summary>
	/// ボタン群
	/// </summary>
	public MenuButtonGroup buttonGroup
	{
		get{ return m_ButtonGroup; }
	}

	/// <summary>
	/// 父要素
	/// </summary>
	private HorizontalLayoutGroup m_Layout;


	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// Starts fully transparent and unclickable; Show fades in and only re-enables raycasts
		// once the fade ends.
		m_CanvasGroup.alpha = 0;
		m_CanvasGroup.blocksRaycasts = false;

		rectTransform = GetComponent<RectTransform>();
		m_Layout = GetComponent<HorizontalLayoutGroup>();
	}


	/// <summary>
	/// alphaアニメ
	/// </summary>
	/// <param name='to'>目標値</param>
	/// <param name='onEnd'>アニメ終了時のコールバック</param>
	private IEnumerator AlphaCoroutine( float to, System.Action onEnd)
	{
		// Stops any fade still running so two coroutines never write alpha at once; a Hide during
		// a Show's fade takes over from the current alpha.
		int version = ++m_AnimVersion;
		if( m_AnimCoroutine != null )
		{
			StopCoroutine(m_AnimCoroutine);
		}

		// Captures the alpha at the start so a fade interrupted midway continues from where it
		// was, not from 0 or 1.
		float baseAlpha = m_CanvasGroup.alpha;
		bool finished = false;
		m_AnimCoroutine = StartCoroutine( 
		    Easing.RateTimeEasing(
			FADE_TIME,
			(float r)=>
			{
				m_CanvasGroup.alpha = Mathf.Lerp( baseAlpha, to, r );
			}) );
		StartCoroutine( WaitEnd( m_AnimCoroutine, ()=>{ finished = true; } ) );
		while( !finished && version == m_AnimVersion )
		{
			yield return null;
		}

		if( version == m_AnimVersion && onEnd != null )
		{
			onEnd();
		}
	}

	/// <summary>
	/// コルーチン終了待ち
	/// </summary>
	private IEnumerator WaitEnd( Coroutine target, System.Action onDone )
	{
		yield return target;
		onDone();
	}

	/// <summary>
	/// 表示する
	/// </summary>
	/// <returns>アニメ終了を待つ</returns>
	public YieldInstruction Show( Data_BattleQuest quest, System.Action<int> onDetailButtonCallback )
	{
		//クエストに対応した区画をUIにセットしていく
		MasterQuest master_quest = MasterBase<MasterQuest>.Get( quest.questID.ToString() );
		int areaCountMax = master_quest.GetAriaList().Count;

		// Spacing is reset here and then lowered by 100 per hidden button, e.g. 2 hidden buttons
		// give a spacing of -200.
		m_Layout.spacing = 0;

		for(int i = 0; i < m_ButtonGroup.contentsCount; i++ )
		{
			// A button is shown only when both the master quest's area list and the quest's own
			// area list have an entry at this index; the shorter list wins.
			if( i < areaCountMax && i < quest.areaList.Count )
			{
				m_Button[i].gameObject.SetActive( true );
				m_Button[i].Init(i, m_Atlas, quest.areaList[ i ], onDetailButtonCallback);
			}
			else
			{
				m_Button[i].gameObject.SetActive( false );
				m_Layout.spacing = m_Layout.spacing - 100;
			}
		}


		return StartCoroutine(AlphaCoroutine(
		    1,
		    ()=>
			{
				m_CanvasGroup.blocksRaycasts = true;
			}));
	}

	/// <summary>
	/// 隠れる
	/// </summary>
	/// <returns>アニメ終了を待つ</returns>
	public YieldInstruction Hide()
	{
		// Input is blocked at once, before the fade-out starts, so buttons can't be pressed while
		// fading.
		m_CanvasGroup.blocksRaycasts = false;
		return StartCoroutine(AlphaCoroutine(0, null));
	}

	/// <summary>
	/// すぐに隠れる
	/// </summary>
	public void HideImmediate()
	{
		// Skips the fade; any Show or Hide fade still running is stopped first.
		++m_AnimVersion;
		if( m_AnimCoroutine != null )
		{
			StopCoroutine(m_AnimCoroutine);
		}
		m_CanvasGroup.blocksRaycasts = false;
		m_CanvasGroup.alpha = 0;
	}
}
