/*
 * Drives one entry of the stage select list. Init caches the RectTransform and LayoutElement,
 * starts an asynchronous banner load, fills the title from master quest data and shows or hides
 * the remaining-time label. ResizeAnime animates the LayoutElement minimum height, and baseHeight
 * keeps the height seen at Init so callers can return to it. OnDestroy releases the banner
 * resource through the key captured in the load callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステージ選択画面のボタン
/// </summary>
public class StageSelectItem : MonoBehaviour {

	/// <summary>
	/// 章数
	/// </summary>
	public int chapterIndex { get; private set; }
	/// <summary>
	/// クエストのデータ
	/// </summary>
	public Data_BattleQuest m_dataQest { get; private set; }
	/// <summary>
	/// 話を表示中か
	/// </summary>
	public bool isShowingStory { get; private set; }
	/// <summary>
	/// ボタン管理
	/// </summary>
	public MenuButtonContents content{ get{ return m_MenuContent; } }


	/// <summary>
	/// アニメ時間
	/// </summary>
	private const float ANIM_TIME = 0.2f;


	/// <summary>
	/// タイトル数字
	/// </summary>
	[Header("--舞台的名稱")]
	[SerializeField]
	private Text m_TitleNum = null;
	/// <summary>
	/// ボタン群
	/// </summary>
	[Header("--按鈕管理元件")]
	[SerializeField]
	private MenuButtonContents m_MenuContent;
	/// <summary>
	/// 背景
	/// </summary>
	[Header("--按鈕背景")]
	[SerializeField]
	private Image m_Back;
	/// <summary>
	/// 残り時間オブジェクト
	/// </summary>
	[Header("--剩餘時間物件")]
	[SerializeField]
	private GameObject m_LastTimeGameObject = null;
	/// <summary>
	/// 残り時間表示テキスト
	/// </summary>
	[Header("--剩餘時間標籤")]
	[SerializeField]
	private Text m_LastTimeText = null;
	/// <summary>
	/// 残り時間のテキストキー名
	/// </summary>
	private const string LAST_TIME_TEXT_KEY = "unionbattle_list_last_time";


	/// <summary>
	/// RectTramsform
	/// </summary>
	public RectTransform rectTransform { get; private set; }

	/// <summary>
	/// LayoutElementのキャッシュ
	/// </summary>
	private LayoutElement m_LayoutElement;

	/// <summary>
	/// Captured once in Init, before any ResizeAnime call changes minHeight.
	/// </summary>
	public float baseHeight{ get; private set; }

	/// <summary>
	/// The running resize, kept so a new ResizeAnime call can stop it first.
	/// </summary>
	private Coroutine m_AnimCoroutine;

	/// <summary>
	/// リソース破棄用Key
	/// </summary>
	private ulong	m_uKey;
	
	private void OnDestroy()
	{
		// Uses the key written by the banner load callback in Init.
		ResourceLoad.Unload( m_uKey	);
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name='_stageIndex'>Index番号</param>
	/// <param name='quest'>クエストのデータ</param>
	public void Init( int _stageIndex, Data_BattleQuest quest )
	{
		// Init must run before ResizeAnime, because ResizeAnime relies on the LayoutElement cached
		// here.
		rectTransform = GetComponent<RectTransform>();
		m_LayoutElement = GetComponent<LayoutElement>();
		chapterIndex = _stageIndex;
		m_dataQest = quest;

		content.buttonNum = _stageIndex;

		// Sprite and resource key are assigned inside the callback, which can run after Init has
		// already returned.
		StartCoroutine(ResourceLoad.LoadListBannerSprite(quest.listImage, (ulong ukey, ResourceObj obj, Sprite sp)=>
		{
			m_Back.sprite = sp;
			m_uKey = ukey;
		}
		));
		baseHeight = m_LayoutElement.minHeight;

		MasterQuest master_quest = MasterBase<MasterQuest>.Get( quest.questID.ToString() );
		m_TitleNum.text = master_quest.quest_name;

		if (quest.HasRemainingSeconds()) {
			setLastTimeLabel(quest.GetRemainingMinutes());
		} else if (m_LastTimeGameObject != null) {
			m_LastTimeGameObject.SetActive(false);
		}
	}

	/// <summary>
	/// おーぷんくーぷ
	/// </summary>
	/// <param name='height'>高さ</param>
	/// <param name='easing'>イージング</param>
	/// <param name='enable'>ボタンを押せない状態に</param>
	public YieldInstruction ResizeAnime( float height, Easing.Type easing, bool enable )
	{
		if( m_AnimCoroutine != null )
		{
			StopCoroutine(m_AnimCoroutine);
		}

		// Starts from the current height rather than baseHeight, so an interrupted resize
		// continues smoothly: stopped at 150 on the way to 300, a new call toward 100 lerps from
		// 150 to 100 over 0.2 seconds.
		float prevHeight = m_LayoutElement.minHeight;
		m_AnimCoroutine = StartCoroutine(
		    Easing.RateTimeEasing(
			ANIM_TIME,
			easing,
			(float r)=>
			{
				m_LayoutElement.minHeight = Mathf.Lerp( prevHeight, height, r );
			}));

		// Returning the coroutine lets a caller yield on it to wait for the resize to finish.
		return m_AnimCoroutine;
	}

	/// <summary>
	/// 残り時間ラベルを表示
	/// </summary>
	private void setLastTimeLabel(int lastMinute)
	{
		if (m_LastTimeGameObject == null) return;

		m_LastTimeGameObject.SetActive(true);
		// The localized format, or the built-in fallback when the key is missing, gets the minute
		// count in place of {0}.
		m_LastTimeText.text = string.Format(GlobalText.GetText(LAST_TIME_TEXT_KEY, "剩餘<size=28>{0}</size>分鐘"), lastMinute);
		// Three minutes or fewer turns the text red; at 4 or more the existing color is left
		// untouched.
		if (lastMinute <= 3) {
			m_LastTimeText.color = Color.red;
		}
	}

}
