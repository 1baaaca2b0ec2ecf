/*
 * Builds the PvP deck confirmation screen: a five-card button group, a rotating card drum, an info
 * panel, page indicator icons, opponent list rows and a quest area button. PvPConfirmContent.Init
 * creates the cards from the user's deck data and passes the same CardInfo array to PvPCardGroup,
 * which puts each card under a button. When a group card is pressed, the same array goes to
 * PvPCardDrum, which lays the cards out around a drum with the pressed card in front. Flicks or
 * the drum's buttons turn the drum one slot through a short coroutine animation. A release inside
 * the front card area calls back so the group takes the cards again. Long presses on group cards
 * open a card detail view through Global.OnLongThumnailClick, guarded by a flag that its
 * completion callback clears.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using System;
///////////////////////////////////////////
///////////////////////////////////////////
/// <summary>
/// PvPカードドラム本体
/// </summary>
public class PvPCardDrum : MonoBehaviour
{
	/// <summary>
	/// カードドラム上での座標のラジウスXY
	/// </summary>
	const float RADIUSX = 195f; // ドラムの横幅半径
	/// <summary>
	/// Slot positions are x = sin(angle) * RADIUSX and y = (1 - cos(angle)) * RADIUSY, so slot 0 at
	/// 0 degrees sits at (0, 0) and slot 2 at 144 degrees sits at about (115, 118).
	/// </summary>
	const float RADIUSY = 65f; // ドラムの半径

	/// <summary>
	/// ドラムの表示限界角度
	/// </summary>
	private static readonly float[] m_fMoveAngles = {
		0f, 
		109f, 
		144f,
		216f,
		251f,
	};

	/// <summary>
	/// ドラムの表示限界判定
	/// </summary>
	private float[] m_fMoveRads; // 可視判定

	/// <summary>
	/// ページシフトの時間
	/// </summary>
	const float ANIM_TIME = 0.2f;	// シフト時間

	/// <summary>
	/// 押下時のスライドポジション
	/// </summary>
	enum eButtonId{
		eLeft,	// ページを1つ前に戻す
		eRight,	// ページを1つ先に戻す
	}
	/// <summary>
	/// ページ移動方向
	/// </summary>
	enum eShift{
		/// <summary>
		/// The numeric value is added to m_iPage when a shift ends and subtracted from a slot index
		/// to find the slot a card moves toward, so eShiftL advances the page by one and eShiftR
		/// moves it back by one.
		/// </summary>
		eNone = 0,
		eShiftL = 1,	// ページを1つ前に戻す
		eShiftR = -1,	// ページを1つ先に戻す
	}
	/// <summary>
	/// 各サイズ
	/// </summary>
	private static readonly float[] CardScale = {
		0.42f,
		0.28f,
		0.26f,
		0.26f,
		0.28f,
	};
	/// <summary>
	/// 各アルファ
	/// </summary>
	private static readonly float[] ALPHA = {
		0.00f,
		0.6f, 
		0.7f,
		0.7f,
		0.6f,
	};

	//////////////////////////////////
	// prefabセット
	//////////////////////////////////
	[SerializeField] RectTransform m_CardRoot = null;		// カード機軸

	/// <summary>
	/// Its onClickEvent is subscribed in Start, and onClick turns the received index into a page
	/// shift.
	/// </summary>
	[Header("切換頁面按鈕")]
	[SerializeField] MenuButtonGroup m_Button = null;

	/// <summary>
	/// The front card, and during a shift also the incoming card, are parented here; all other
	/// cards sit under m_CardRoot.
	/// </summary>
	[Header("置頂顯示CanvasTransform")]
	[SerializeField] Transform m_trnsTop = null;			// トップにおくCanvasTrns
	//////////////////////////////////
	// カード情報
	//////////////////////////////////
	private CardInfo[] m_CardList = null;		// カード配列
	/// <summary>
	/// Transforms of m_CardList in the same order; the array is allocated on the first CardInit
	/// only, so later decks must not be longer than the first.
	/// </summary>
	private Transform[] m_CardListTrns = null;	// カードTrns配列情報
	/// <summary>
	/// Card transforms re-sorted after each placement by ZSortCard so that sibling order follows z.
	/// </summary>
	private List<Transform> m_ZSortCardList;	// Z座標のソート用

	/// <summary>
	/// Index of the card in the front slot; slot i holds card (m_iPage + i) % length.
	/// </summary>
	private int m_iPage = 0;					// 現在のページ数
	/// <summary>
	/// Non-zero only while AnimationShiftPage runs; CardSet reads it to interpolate each card
	/// toward a neighbouring slot.
	/// </summary>
	private eShift m_eShift = eShift.eNone;				// シフトするかんどうほうこう
	private GameObject m_EfeCircle = null;			// 背後にあるCircleの白
	
	/// <summary>
	/// Last touch position recorded in Update; flicks and releases are accepted only when this
	/// point lies inside m_RectRootCard.
	/// </summary>
	private Vector2 m_beforTouch;				// スワイプの始
	private Action m_OnClickTopCard;				// カードドラムからトップのカード表示時に押された際のメソッド

	/// <summary>
	/// Black with an alpha changed per call; Color is a struct, so SetBlackout receives a copy of
	/// the current value.
	/// </summary>
	private Color m_ColorCacheCard = Color.black;
	/// <summary>
	/// Screen-space rectangle of m_CardRoot, computed once in Start.
	/// </summary>
	private Rect m_RectRootCard;			// 現在表示してるカードのフリック判定

	/// <summary>
	/// True from the first step of AnimationShiftPage until it ends; blocks new shifts and flick or
	/// release handling.
	/// </summary>
	private bool m_IsPageShift;

	//キャッシュ用Trans
	private Transform m_Trns = null;	// 自Transform

	//最適化用キャッシュ
	private Vector3 m_VecCache = new Vector3();	

	//////////////////////////////////////
	/// プロパティ
	//////////////////////////////////////
	
	//自Transform
	Transform Trns{
		get{
			return m_Trns ?? (m_Trns = this.transform); }
	}

	void Start(){
		//イベント登録
		m_Button.onClickEvent += onClick;
		// The corners of m_CardRoot's local rect are taken to world space through this object's
		// transform, then to screen pixels with the main camera, giving the rect later compared
		// with touch positions.
		Vector3 LeftBottom = Trns.TransformPoint ( m_CardRoot.rect.xMin, m_CardRoot.rect.yMin, 0f );
		Vector3 RightTop = Trns.TransformPoint ( m_CardRoot.rect.xMax, m_CardRoot.rect.yMax, 0f );

		Vector2 pos0 = SingletonMonoBehaviour<CommonObjectSingleton>.Instance.m_MainCamera.WorldToScreenPoint ( LeftBottom );
		Vector2 pos1 = SingletonMonoBehaviour<CommonObjectSingleton>.Instance.m_MainCamera.WorldToScreenPoint ( RightTop );
		m_RectRootCard.Set ( pos0.x, pos0.y, pos1.x - pos0.x, pos1.y - pos0.y );

	}
	//////////////////////////////////////////////////
	//////////////////////////////////////////////////

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="eff"></param>
	public void Init(GameObject eff, Action onClickTopCard)
	{
		// Attaches the given effect under this drum and shows it; AllStopEffect hides it again.
		m_EfeCircle = eff;
		Util.Attach(Trns, m_EfeCircle.transform);	// エフェクトのサイズを変更できるように設定
		m_EfeCircle.SetActive(true);
		m_OnClickTopCard = onClickTopCard;
		m_eShift = eShift.eNone;                             // 各動作を０に
		// A fresh sort list per Init; CardInit appends every card transform to it.
		m_ZSortCardList = new List<Transform>();
		m_IsPageShift = false;
	}

	/// <summary>
	/// カード初期化
	/// </summary>
	/// <param name="deckData"></param>
	/// <param name="id"></param>
	public void CardInit(CardInfo[] deckData, int id)
	{
		// Takes over the shared CardInfo array; id becomes the page, so the chosen card starts in
		// the front slot.
		m_CardList = deckData;
		m_iPage = id;
		// カードを格納する配列
		if (m_CardListTrns == null)
        {
			m_CardListTrns = new Transform[m_CardList.Length];	// 機軸を指定
		}
		// for分でカードをカード機軸の子供にしていく
		for (int i = 0; i < m_CardList.Length; i++)
        {
			Transform trns = deckData[i].transform;
			m_CardListTrns[i] = trns;

			// Scale by card index is provisional, since CardSet below recomputes every scale by
			// slot. CardScale and m_fMoveAngles have five entries each, so the deck must hold at
			// most five cards.
			m_VecCache.Set(CardScale[i],CardScale[i],1f);

			// 存在するカードのRootと存在しないカードのRootを区別
			if (i == m_iPage)
            {
				// The starting front card goes to the top canvas so it draws above the drum.
				m_CardList[i].transform.parent = m_trnsTop;
			}else{
				m_CardList[i].transform.parent = m_CardRoot;
			}
			// スケール値
			m_CardListTrns[i].localScale = m_VecCache;

			//ロングタッチリセット
			m_CardList[i].LongCallbackComponentSet(true);

			// ZソートようにList追加
			m_ZSortCardList.Add(m_CardListTrns[i]);
		}
        // 各移動角度
        m_fMoveRads = new float[this.m_CardList.Length];
        for (int i = 0; i < this.m_CardList.Length; i++)
        {
            // Degrees to radians, e.g. 109 becomes about 1.902.
            m_fMoveRads[i] = m_fMoveAngles[i] / 180f * Mathf.PI;
        }

        // カード配置開始
        CardSet();
	}

	/// <summary>
	/// ロング情報のリセット
	/// </summary>
	private void LongCallbackReset()
    {
		// Turns long-press handling off on every card when the drum closes; CardInit turns it back
		// on.
		for (int i = 0; i < m_CardList.Length; i++)
        {
			m_CardList[i].LongCallbackComponentSet(false);
		}
    }

	/// <summary>
	/// カードの色
	/// </summary>
	/// <param name="a">A.</param>
	/// <param name="card">Card.</param>
	private void setCardColor(CardInfo card, float a)
	{
		m_ColorCacheCard.a = a;
		card.SetBlackout(m_ColorCacheCard, true);
	}

	/// <summary>
	/// カードの状態まとめ
	/// </summary>
	void CardSet(float count=0f)
	{
		// count is seconds into the shift, so frame runs from 0 toward 1 over ANIM_TIME; the
		// default 0 places every card exactly on its slot.
		float  frame = count/ANIM_TIME;
		// カード移動
		for (int i = 0; i < m_CardList.Length; i++)
		{

			// i is the slot and iCardID the card in it; with 5 cards and page 3, slot 2 holds card
			// 0.
			int iCardID = (m_iPage+i)%m_CardList.Length;    // カードのID
			// CalcId is the slot this one moves toward: i - 1 for eShiftL, i + 1 for eShiftR,
			// wrapping with the card count. DeltaAngle takes the shorter signed way, so with
			// eShiftL slot 0 goes from 0 to 251 as -109 degrees, turning the same way as slot 1
			// going from 109 to 0.
			int CalcId = (i - (int)m_eShift + m_CardList.Length) % m_CardList.Length;			// 計算用ID

			// 今の移動角度の変化量
			float dMove = Mathf.DeltaAngle(m_fMoveAngles[i], m_fMoveAngles[CalcId]) * frame / 180f * Mathf.PI;
			
			// 今のラジアン値
			float fRadX = m_fMoveRads[i] + dMove;
			
			// sin値からラジウスXすれば今の座標
			float x = Mathf.Sin(fRadX) * RADIUSX;

			// 正弦値を採用して、移動から１が引けた値＝値分Yの座標で何個分下がったか　×　ラジウスYした値
			float fRadYRaw = (1f - Mathf.Cos(fRadX));
			// y is 0 in front and grows as the slot turns away, e.g. about 86 at 109 degrees and
			// 118 at 144; the raw 1 - cos value is passed to SetPos as its third value.
			float y = fRadYRaw * RADIUSY;

			//ポジション設定
			m_CardListTrns[iCardID].SetPos(x, y, fRadYRaw);								// 座標セット

            // アルファ値の設定
            if (m_eShift == 0)
            {
                // With no shift each card takes its slot's blackout alpha: 0 in front, 0.6 to 0.7
                // behind.
                if (iCardID == m_iPage)
                {
                    setCardColor(m_CardList[iCardID], ALPHA[i]);
                }
                else
                {
                    setCardColor(m_CardList[iCardID], ALPHA[i]);
                }
            }else{
				// During a shift the leaving front card goes from ALPHA[0] to ALPHA[1] and the
				// incoming card at page + shift goes from ALPHA[1] to ALPHA[0]; at frame 0.5 both
				// are at 0.3.
				if (iCardID == m_iPage)
				{
					float a = Mathf.Lerp(ALPHA[0], ALPHA[1], frame);
					setCardColor(m_CardList[iCardID], a);
				}else if(iCardID == (m_iPage + (int)m_eShift + m_CardList.Length) % m_CardList.Length)
				{
					float a = Mathf.Lerp(ALPHA[1], ALPHA[0], frame);
					setCardColor(m_CardList[iCardID], a);
				}else{
					// Other cards keep their current slot's alpha until the final CardSet assigns
					// the new slot's value.
					setCardColor(m_CardList[iCardID], ALPHA[i]);
				}
			}
			// スケール値の設定
			float scale = (Mathf.Lerp(CardScale[i], CardScale[(this.m_CardList.Length + i - (int)m_eShift) % this.m_CardList.Length], frame));
			// Scale blends from this slot's CardScale to that of the CalcId slot; with eShiftL
			// slot 1 goes from 0.28 toward 0.42, reaching 0.35 at frame 0.5.
			m_VecCache.Set(scale, scale, 1f);
			m_CardListTrns[iCardID].localScale = m_VecCache;
		}
		//zソート
		m_ZSortCardList.Sort((a, b) => { return this.ZSortCard(a, b); });	// Z軸でソート
		// Cards with larger z get lower sibling indices, and lower sibling indices draw first in
		// Unity UI, so they end up behind cards with smaller z.
		for (int i = 0; i < this.m_ZSortCardList.Count; i++)
        {
			m_ZSortCardList[i].SetSiblingIndex(i);
		}
	}

	/// <summary>
	/// Zソート
	/// </summary>
	/// <param name="trnsA">A.</param>
	/// <param name="trnsB">B.</param>
	public int ZSortCard(Transform trnsA, Transform trnsB)
	{
		// Orders by z descending: returns 1 when A is smaller, -1 when it is larger, 0 when equal.
		float posZ = trnsA.GetPosZ() - trnsB.GetPosZ();
		int ret = 0;
		if (posZ < 0)
        {
			ret = 1;
		}else if (posZ == 0)
        {
			ret = 0;
		}else
        {
			ret = -1;
		}
		return ret;
	}
	/// <summary>
	/// Update 
	/// </summary>
	void Update()
	{
		// Input is ignored until the InputManager exists and while the screen's touch guard is on.
		if (!InputManager.isInstance)
        {
			return;
		}
		if (ScreenManager.touchGuardEnable == true)
        {
			return;
		}

		if (InputManager.IsTouch(0))
        {
			// Stored before the shift check so the position stays current during an animation.
			m_beforTouch = InputManager.GetTouchPos(0);
		}

		if (m_IsPageShift == true)
        {
			return;
		}


		// フリック
		if (InputManager.IsFlick(0))
        {
			//範囲外ならＲｅｔｕｒｎ
			if (m_RectRootCard.Contains(m_beforTouch) == false)
			{
				// A flick that started outside the front card area does nothing.
				return;
			}


			// どの方向にページを動かすか
			eShift nodeShift = eShift.eNone;
			// Left flicks advance the page with eShiftL, right flicks go back with eShiftR; other
			// directions are ignored.
			switch (InputManager.GetFlickDir(0))
            {
			case TouchInput.eFlickDir.LeftDown:
			case TouchInput.eFlickDir.Left:
			case TouchInput.eFlickDir.LeftUp:
				nodeShift = eShift.eShiftL;
				break;
			case TouchInput.eFlickDir.RightDown:
			case TouchInput.eFlickDir.Right:
			case TouchInput.eFlickDir.RightUp:
				nodeShift = eShift.eShiftR;
				break;
			default:
				return;
			}
			ShiftPage(nodeShift);


		// タッチを離したとき
		}else if (InputManager.IsTouchUp(0))
        {
			//タッチ範囲外ならリターン
			if (m_RectRootCard.Contains (m_beforTouch) == false){
				return;
			}

			//離した場所の判定
			Vector2 pos = InputManager.GetTouchPos(0);
			// A release counts as a tap on the front card only if both the recorded touch and the
			// release point lie inside m_RectRootCard.
			if (m_RectRootCard.Contains (pos) == false){
				return;
			}

			//コールバックを呼び出して後片付け
			m_OnClickTopCard();
			this.gameObject.SetActive(false);
			LongCallbackReset();
		}
	}
    private void onClick(int idx)
    {
        // The button index is cast straight to eShift: 1 gives eShiftL, -1 gives eShiftR and 0
        // gives eNone, which plays the animation with no card moving.
        ShiftPage((eShift)idx);
    }
	//////////////////////////////////////////////////
	//////////////////////////////////////////////////
	/// <summary>
	/// ページシフトのメソッド集
	/// </summary>
	/// <param name="shift"></param>
	void ShiftPage(eShift shift)
	{
		// Shifts requested while one is running are dropped, sound included.
		if (m_IsPageShift == true)
		{
			return;
		}
		SoundManager.PlaySE(4);
		m_eShift = shift;
		// StartCoroutine runs the coroutine up to its first yield at once, so m_IsPageShift is
		// already true when this call returns.
		this.StartCoroutine(this.AnimationShiftPage());
	}
	IEnumerator AnimationShiftPage()
	{
		m_IsPageShift = true;
		// Before the loop, the card at page + shift is parented to the top canvas so it draws
		// above the others while it moves to the front.
		float count = 0f;	// たいむのかんうｔ
		//シフトしたやつを一個上にもってくる
		m_CardList[((m_CardList.Length + m_iPage) + (int)m_eShift) % m_CardList.Length].transform.parent = m_trnsTop;
		while (true)
		{
			// The loop exits as soon as count reaches ANIM_TIME, so frame in CardSet stays below
			// 1; the CardSet after the loop snaps the cards into their new slots.
			if ((count += Time.deltaTime) >= ANIM_TIME)
			{
				break;
			}
			CardSet(count);
			yield return null;
		}
		//親をもとにもどす
		m_CardList[m_iPage].transform.parent = m_CardRoot;
		// Wraps the page: with 5 cards, page 0 and eShiftR give (5 + 0 - 1) % 5 = 4.
		m_iPage = ((m_CardList.Length + m_iPage) + (int)m_eShift) % m_CardList.Length;
		// Clearing the shift first makes CardSet place cards on their slots with no interpolation.
		m_eShift = eShift.eNone;
		CardSet();

		m_IsPageShift = false;
		yield break;
	}

	public void AllStopEffect(){
		m_EfeCircle.SetActive (false);
	}
	//////////////////////////////////////////////////
	//////////////////////////////////////////////////
}
///////////////////////////////////////////
///////////////////////////////////////////
/// <summary>
/// PvPカードドラム用のカードを並べる用のスクリプト
/// </summary>
[RequireComponent(typeof(MenuButtonGroup))]
public  class PvPCardGroup : MonoBehaviour
{
	/// <summary>
	/// One button per card; CardInit walks this array, so the cards passed in must have at least as
	/// many entries.
	/// </summary>
	[SerializeField] MenuButtonContents[] m_CardButtons;		// カードをはりつけるボタンの配列

	///////////////////////////////
	// プロパティ 
	///////////////////////////////
	MenuButtonGroup m_ButtonGroup;									// 付けているコンポネント
	MenuButtonGroup ButtonGroup{
		get{ 
			return m_ButtonGroup ?? (m_ButtonGroup = GetComponent<MenuButtonGroup>());
		}
	}

	/// <summary>
	/// Called with the button index on a tap, with no null check, so Init must run before a tap.
	/// </summary>
	private Action<int> m_OnClick;		// 押下時のコールバック
	private Action<int> m_OnLongClick;	// 長押し時のコールバック

	///////////////////////////////
	// メソッド本体
	///////////////////////////////
	/// <summary>
	/// スタート
	/// </summary>
	void Start()
	{
		//メソッド登録
		ButtonGroup.onClickEvent += Onclick;
	}

	/// <summary>
	/// 初期化（実行したときに）
	/// </summary>
	/// <param name="OnClick"></param>
	/// <param name="OnLongClick"></param>
	public void Init(Action<int> OnClick, Action<int> OnLongClick)
	{
		m_OnClick = OnClick;
		m_OnLongClick = OnLongClick;
	}

	/// <summary>
	/// カード初期化
	/// </summary>
	/// <param name="cards"></param>
	public void CardInit(CardInfo[] cards)
	{
		for (int i = 0; i < m_CardButtons.Length; i++)
		{
			Transform trns = cards[i].transform;
			// Places card i under button i through Util.Attach.
			Util.Attach(m_CardButtons[i].transform, trns);

			//フレームのボタンに番号を振る
			MenuButtonContents contents = ButtonGroup.GetContent(i);
			// Button numbers follow the array index, and that index is what both callbacks
			// receive.
			contents.buttonNum = i;

			// ロング要素に番号を振りなおす
            UtilLongPress LongPress = contents.gameObject.GetComponent<UtilLongPress>();
			LongPress.SetButtonIndex = i;
            // Long presses on this button reach OnLongClick with index i.
            LongPress.m_LongClickCallback += this.OnLongClick;

			// ブラックアウト初期化
			cards[i].SetBlackout(Color.black,false);
		}
		// 参照取り直し
		ButtonGroup.ResetChildReference();
	}

	/// <summary>
	/// 押下時のコールバック
	/// </summary>
	/// <param name="index"></param>
	void Onclick(int index)
	{
		//コールバック呼び出し
		m_OnClick(index);
		//リストを消す
		this.gameObject.SetActive(false);
		// The callback runs before the group hides itself, so OnClickCardGroup shows the drum
		// while this group is still active.
		SoundManager.PlaySE(1);
	}
	/// <summary>
	/// 長押し時のコールバック
	/// </summary>
	/// <param name="index"></param>
	void OnLongClick(int index)
	{
		// The long-press callback may be null, unlike m_OnClick.
		if (m_OnLongClick != null)
		{
			m_OnLongClick(index);
		}
	}
}
///////////////////////////////////////////
///////////////////////////////////////////
/// <summary>
/// カードドラム画面のメイン
/// </summary>
public class PvPConfirmContent : MonoBehaviour
{
	const string STATIC_LAYER = "CommonUI";
	// パーツポジ
	enum ePartsPos{
		/// <summary>
		/// Indices into the Effect array passed to Init: 0 is the background circle, 1 the effect
		/// handed to the drum.
		/// </summary>
		eEffCircle,
		eCardGroup,
		eWindow,
		eConfirm,
	};

	enum eViewMode{
		List,				// リスト表示
		Drum,				// ドラム表示
	}

	[Header("卡片prefab")]
	[SerializeField]CardInfo m_CardOrigin;			// カードオリジナル

	[Header("卡片群組")]
	[SerializeField]PvPCardGroup m_CardGroup;	// 5枚のカード表示
	
	[Header("資訊視窗")]
	[SerializeField]PvPInfoWindow m_ConfirmInfoWindow; // 右横の情報表示
	
	[Header("卡片確認鼓聲")]
	[SerializeField]PvPCardDrum m_CardsDrum;	// カードドラム

	/// <summary>
	/// Number of cards created in InitCoro, matching the five drum slots.
	/// </summary>
	const int CardNum = 5;

	//-------------------------------------------------------
	private CardInfo[] m_Cards;
	private GameObject m_EfeCircle;		// 背景白エフェクト
	private PvP_UserData m_pvpUserData;
	/// <summary>
	/// Set while a detail view opened by a long press is showing; cleared by that view's completion
	/// callback.
	/// </summary>
	private bool m_isLongClick;

	/// <summary>
	/// パーツのセット
	/// </summary>
	/// <param name="trns"></param>
	/// <param name="parent"></param>
	/// <param name="trnsData"></param>
	public void InitTransform(Transform trns, Transform parent, Transform trnsData)
	{
		// Reparents trns and copies local position and scale from trnsData; rotation is left as
		// is.
		trns.SetParent(parent);
		trns.localPosition = trnsData.localPosition;
		trns.localScale = trnsData.localScale;
	}

	/// <summary>
	/// Init
	/// </summary>
	public YieldInstruction Init(PvP_UserData userData, MenuPvPBattleConfirm.eUserType userType, GameObject[] Effect)
    {
		m_pvpUserData = userData;
		// Returns the coroutine so callers can yield on it until every card has loaded.
		return this.StartCoroutine(InitCoro(userType, Effect));
	}

	public IEnumerator InitCoro(MenuPvPBattleConfirm.eUserType userType, GameObject[] Effect)
    {

		//エフェクト触る
		m_EfeCircle = Effect[(int)ePartsPos.eEffCircle];

		m_isLongClick = false;

		// ドラムにいろいろセット
		m_CardsDrum.Init(Effect[(int)ePartsPos.eCardGroup], OnClickDrumTopCard);

		// ドラムは最初に表示させない
		m_CardsDrum.gameObject.SetActive(false);

        m_Cards = new CardInfo[CardNum];

		// Player decks are converted with Global.DeckToCardParams; other users' data already carry
		// userCardList.
		List<Data_CardParam> cards = (userType == MenuPvPBattleConfirm.eUserType.Player) ? Global.DeckToCardParams(m_pvpUserData.deckDataList) : m_pvpUserData.deckDataList.userCardList;

        for (int i = 0; i < CardNum; i++)
        {
			
            // インスタンス生成
            m_Cards[i] = GameObject.Instantiate(m_CardOrigin);
            // カードID取得
			uint id = m_pvpUserData.deckDataList.masterCardIDs.Count > i ? m_pvpUserData.deckDataList.masterCardIDs[i] : 0;
			
			// Slots past the end of masterCardIDs get id 0 and evolution 0; cards[i] is read only
			// for non-zero ids, so it needs an entry for each of those.
			int evo = id != 0 ? cards[i].EvolutionState : 0;	//カードが入っているぽしょんであれば

			//カード初期化
			yield return m_Cards[i].Init(id, evo);
			// Each card's Init is awaited before the next card is created, so cards load one at a
			// time. The detail callback opens the card view only for non-zero ids and falls back
			// to Global.UserId when the card's user id is 0.
			m_Cards[i].CardDetailSetCallback (id, m_pvpUserData.UserID,
				(mstCardId, cardUserId) => {
					if (mstCardId != 0)
					{
						// メニューのビュー切り替え
                        uint userId = cardUserId;
                        if (userId == 0)
                        {
                            userId = Global.UserId;
                        }
                        Global.OnLongThumnailClick(mstCardId, userId, eMenu.MenuPvPBattleConfirm);
						SoundManager.PlaySE (2);
					}
				});
			// Long presses start disabled; the drum's CardInit enables them and closing the drum
			// disables them again.
			m_Cards[i].LongCallbackComponentSet (false);
        }

		// カードグループの初期化
		m_CardGroup.Init (OnClickCardGroup, OnLongClickCardGroup);
		// The group receives the same CardInfo instances that the drum later uses.
		m_CardGroup.CardInit(m_Cards);
		
		// 右のパネル
		m_ConfirmInfoWindow.Init (m_pvpUserData, userType);
	}
	
	/// <summary>
	/// カードグループの一つが押されたら
	/// </summary>
	/// <param name="cardIdx"></param>
	public void OnClickCardGroup(int cardIdx)
	{
		// ドラムをアクティブ化
		m_CardsDrum.gameObject.SetActive(true);

		// 押されたカードのIDでドラムも初期化
		m_CardsDrum.CardInit(m_Cards, cardIdx);

		// エフェクト非表示
		m_EfeCircle.gameObject.SetActive(false);
	}	

	/// <summary>
	/// 一番上のカードもしくはカード以外なら戻る
	/// </summary>
	void OnClickDrumTopCard(){
		
		//長押し中なら通らない
		if (m_isLongClick == true)
        {
			// While a long-press detail view is showing, a tap on the drum's top card does not
			// bring the group back.
			return;
		}

		// 戻る
		m_CardGroup.gameObject.SetActive(true);

		// 全カードを再初期化
		m_CardGroup.CardInit(m_Cards);

		//戻る
		m_EfeCircle.SetActive (true);

		// By here the group is active again, its CardInit has run again on all cards and the
		// background circle is shown.
		SoundManager.PlaySE (1);
	}
	/// <summary>
	/// 長押し中のコールバック
	/// </summary>
	/// <param name="cardIdx"></param>
	void OnLongClickCardGroup(int cardIdx){
		// An index past masterCardIDs counts as id 0, which is ignored like a stored 0.
		uint mstCardId = m_pvpUserData.deckDataList.masterCardIDs.Count > cardIdx ? m_pvpUserData.deckDataList.masterCardIDs [cardIdx] : 0;

		// CardIDが有効値かどうか
		if (mstCardId == 0) {
			return;
		}
		if (m_isLongClick == true) {
			return;
		}

		// Set before opening the view so further long presses and drum taps are ignored until the
		// completion callback clears it.
		m_isLongClick = true;

 		// メニューのビュー切り替え
		uint userId = m_pvpUserData.UserID;
		// A user id of 0 falls back to the global user id.
		if (userId == 0) {
			userId = Global.UserId;
		}
		Global.OnLongThumnailClick(mstCardId, userId, eMenu.MenuPvPBattleConfirm, null,
			()=>{
				m_isLongClick = false;
		});
		SoundManager.PlaySE (2);
	}
	
	public void StopDrumEffect(){
		m_CardsDrum.AllStopEffect ();
	}
}
///////////////////////////////////////////
///////////////////////////////////////////
/// <summary>
/// 現在のPageに合わせてPageを表す爪を更新
/// </summary>
public class PvPDeckPageIcon : MonoBehaviour
{
    // インスペクタに登録された画像
    [SerializeField] private Image m_IconOrigin = null;

    [SerializeField] private UnityUIAtlas m_UnityAtlas = null;

    // 生成された爪
    private Image[] m_Icons;

    private const string SPR_NAME_ICON_ON = "btl_unit_icon_on";
    private const string SPR_NAME_ICON_OFF = "btl_unit_icon_off";

    private Sprite m_SpriteOn = null;
    private Sprite m_SpriteOff = null;

    /// <summary>
    /// Creates num icons from m_IconOrigin under this object with the first one lit. Sprites are
    /// looked up from the atlas here, so Init must run before PageSet.
    /// </summary>
    public void Init(int num)
    {

        m_SpriteOn = m_UnityAtlas.GetSprite(SPR_NAME_ICON_ON); 
        m_SpriteOff = m_UnityAtlas.GetSprite(SPR_NAME_ICON_OFF); 

		m_Icons = new Image[num];
		Transform trnsMe = this.transform;
		for (int i = 0; i < num; i++)
		{
			m_Icons[i] = GameObject.Instantiate(m_IconOrigin);
			Transform trns = m_Icons[i].transform;
			trns.SetParent(trnsMe);
			trns.localPosition = Vector3.zero;
			trns.localScale = Vector3.one;
			// 0ページ目に設定
			m_Icons[i].sprite = (i == 0) ? m_SpriteOn : m_SpriteOff;
		}
	}

	/// <summary>
	/// ページ変更機
	/// </summary>
	/// <param name="page"></param>
	public void PageSet(int page)
    {
		for (int i = 0; i < m_Icons.Length; i++)
		{
			// Exactly one icon shows the on sprite, the one at page; a page outside 0 to num - 1
			// lights none.
			m_Icons[i].sprite = (page == i) ? m_SpriteOn : m_SpriteOff;
		}
	}
	//////////////////////////////////////////////////
	//////////////////////////////////////////////////
}
///////////////////////////////////////////
///////////////////////////////////////////
/// <summary>
/// カードドラム画面の右窓
/// </summary>
public class PvPInfoWindow : MonoBehaviour
{
     [SerializeField]
    private UnityUIAtlas m_Atlas = null;     // アイコン画像
    
    private const string FrameName = "com_list_base";
    [SerializeField]
    private Image m_Frame;        // フレーム枠
    [SerializeField]
    private Text m_TextUserName;   // ユーザー名
    [SerializeField]
    private Text m_TextRank;       // ランク
    [SerializeField]
    private Text m_TextRankPoint;  // ランクポイント
    [SerializeField]
    private Text m_TextTotalPower;      // どれだけ強いか
    [SerializeField]
    private Text m_TextTotalPowerPoint; // どれだけ強いか数値

    private const string TEXT_KEY_RANK = "status_rank";
    private const string TEXT_KEY_TOTALPOWER = "status_total_power";
    private const string TEXT_KEY_CAMMA_FORMAT = "result_reward_cammaformat";

    /// <summary>
    /// Only the player's panel gets the com_list_base frame sprite; for the enemy the frame keeps
    /// its Inspector sprite. Labels come from GlobalText, and total power is inserted into a
    /// localized format string.
    /// </summary>
    public void Init(PvP_UserData data, MenuPvPBattleConfirm.eUserType playerEnemye)
    {
        // playerの枠のみ色違いにする
        if (playerEnemye == MenuPvPBattleConfirm.eUserType.Player)
        {
            // 枠色変更
            m_Frame.sprite = m_Atlas.GetSprite(FrameName);
        }
        // データのセット
        m_TextUserName.text = data.UserName;                                         // ユーザー名
        m_TextRank.text = GlobalText.GetText(TEXT_KEY_RANK);                         // ランク文字
        m_TextRankPoint.text = data.UserLevel.ToString();                            // ランク数値
        m_TextTotalPower.text = GlobalText.GetText(TEXT_KEY_TOTALPOWER);            // 総合評価文字
        m_TextTotalPowerPoint.text = string.Format(
            GlobalText.GetText(TEXT_KEY_CAMMA_FORMAT),                               // 結果画面等のカンマ入り文字列
            data.deckDataList.totalPower);                                           // 総合評価数値
    }
}
///////////////////////////////////////////
///////////////////////////////////////////
/// <summary>
/// PvP_Unit_Selectシーンの対戦リストPrefabスクリプト
/// </summary>
public class PvPListItem : MonoBehaviour
{
    const string TEXT_KEY_TOTALPOWER = "status_total_power"; 
    // 使っているテキストと場所
    const string TEXT_KEY_RANK = "status_rank"; // R
    const string TEXT_KEY_TOTALPOWER_FORMAT = "result_reward_cammaformat";
      
    enum E_BATTLE_STATE { eNon, eWin, eLose }                       // プレイヤーの勝負状態
    /// <summary>
    /// Indexed by battleState: 1 and 2 name the two result icons, and the empty entry at 0 is never
    /// looked up.
    /// </summary>
    private static readonly string[] IssuLabelImageName =           // プレイヤーの勝負状態を表す画像
    {
        string.Empty, "pvp_icon_victory", "pvp_icon_lose",
    };

    // Common画像
    [Header("--圖表")] [SerializeField]
    UnityUIAtlas m_Atlas;
    [Header("--icon"), SerializeField] BattleCardThum m_Card;
    [Header("--icon trance"), SerializeField] Transform m_CardParent;
    [Header("--玩家名稱"), SerializeField] Text m_TxtUserName;
    [Header("--Rank"), SerializeField] Text m_TxtRank;      // Rank
    [Header("--Rank數值"), SerializeField] Text m_TxtRankPoint; // RankPoint
    [Header("--綜合能力文字"), SerializeField] Text m_TxtTotal; // Total
    [Header("--綜合能力數值"), SerializeField] Text m_TxtTotalPoint; // TotalPoint
    [Header("--勝負"), SerializeField] Image m_ImgResult; // 勝ったやつ、負けたやつ
    [Header("分割線") , SerializeField] Image m_Ceparator; // 分割線
    [Header("按鈕"), SerializeField] MenuButtonContents m_Button;
    // エフェクト用の定数

    const float fAlredyAlpha = 0.5f;                                // ALPHA値処理用 
    const float fAlredyImgSlidePosX = -111.6f;                      // ALPHAの文字寄せ調整用
    const float fAlredySeparaterWitdth = 357.3f;                    // 線を短くするためのサイズ
           

    //-----------------------------------------------
    // ロード用の処分
    //-----------------------------------------------
    public void Init(Data_PvP_EnemyDataList _pvpEnemyData, Sprite _card, int num)
    {
		// num is stored as this row's button number, as PvPCardGroup does for its card buttons.
		m_Button.buttonNum = num;
        m_TxtTotal.text = GlobalText.GetText(TEXT_KEY_TOTALPOWER);      // 「おおよその総合ポイント」
        m_TxtUserName.text = _pvpEnemyData.enemyUserName;               // ユーザーネーム
        m_TxtRank.text = GlobalText.GetText(TEXT_KEY_RANK);             // Rank文字
        m_TxtRankPoint.text = _pvpEnemyData.enemyUserLevel.ToString();  // Rank数値
        m_TxtTotalPoint.text = string.Format(GlobalText.GetText(
            TEXT_KEY_TOTALPOWER_FORMAT), _pvpEnemyData.deckDataList.totalPower); // 総合値数値
        // カード管理ようのクローンスクリプト

		BattleCardThum loadCard = Instantiate(this.m_Card);

        // A fresh copy of the thumbnail template goes under m_CardParent on each Init; its card
        // type and id come from masterCardIDs[0], so that list must not be empty.
        Util.Attach(this.m_CardParent, loadCard.transform);
        // カードアイコンを設定
		loadCard.Init(_card, true
            , Global.GetCardType(_pvpEnemyData.deckDataList.masterCardIDs[0]), _pvpEnemyData.deckDataList.masterCardIDs[0]
            , 0, 0 , null, 1, 0, null);
        // 試合の状態
        switch((E_BATTLE_STATE)_pvpEnemyData.battleState)
        {
            // 勝った負けた時のみALPHA値を変更
            case E_BATTLE_STATE.eWin :  
            // Finished battles show the result icon, disable the row's Button and fade every text
            // and the separator to alpha 0.5.
            case E_BATTLE_STATE.eLose:
                // 表示マネージャーの指示に従い、画像を設定
                m_ImgResult.sprite = m_Atlas.GetSprite(IssuLabelImageName[(int)_pvpEnemyData.battleState]);
                m_ImgResult.gameObject.SetActive(true);
                // もし試合が終了している場合ボタンタップできなくする
                this.gameObject.GetComponent<Button>().enabled = false;
                // ユーザーネーム
                m_TxtUserName.color = new Color(m_TxtUserName.color.r, m_TxtUserName.color.g, m_TxtUserName.color.b, fAlredyAlpha);
                // ランク文字
                m_TxtRank.color = new Color(m_TxtRank.color.r, m_TxtRank.color.g, m_TxtRank.color.b, fAlredyAlpha);
                // ランク数値
                m_TxtRankPoint.color = new Color(m_TxtRankPoint.color.r, m_TxtRankPoint.color.g, m_TxtRankPoint.color.b, fAlredyAlpha);
                // 総合値文字
                m_TxtTotal.color = new Color(m_TxtTotal.color.r, m_TxtTotal.color.g, m_TxtTotal.color.b, fAlredyAlpha);
                // 総合値数値
                m_TxtTotalPoint.color = new Color(m_TxtTotalPoint.color.r, m_TxtTotalPoint.color.g, m_TxtTotalPoint.color.b, fAlredyAlpha);
                // 分割線
                m_Ceparator.color = new Color(m_Ceparator.color.r, m_Ceparator.color.g, m_Ceparator.color.b, fAlredyAlpha);
                
                // 文字寄せ調整
                m_TxtRank.transform.localPosition = new Vector3(m_TxtRank.transform.localPosition.x + fAlredyImgSlidePosX
                    , m_TxtRank.transform.localPosition.y, m_TxtRank.transform.localPosition.z);

                // Rank text and value move 111.6 units left of their current position, so each
                // Init that takes this branch moves them again; the separator is set to width
                // 357.3.
                m_TxtRankPoint.transform.localPosition = new Vector3(m_TxtRankPoint.transform.localPosition.x + fAlredyImgSlidePosX
                    , m_TxtRankPoint.transform.localPosition.y, m_TxtRankPoint.transform.localPosition.z);

                RectTransform ceparatorSizeD = m_Ceparator.GetComponent<RectTransform>();
                ceparatorSizeD.sizeDelta = new Vector2(fAlredySeparaterWitdth, ceparatorSizeD.sizeDelta.y);

                break;
            // そのた
            default         :
                // Any other state, 0 included, hides the result icon and leaves alpha and layout
                // untouched.
                m_ImgResult.gameObject.SetActive(false);
                break;
        }
    }
}
///////////////////////////////////////////
///////////////////////////////////////////
public class QuestSelectButton : MonoBehaviour
{
    [SerializeField]
    private Image m_ButtonImage = null;
    [SerializeField]
    private Text m_ButtonAreaText = null;
    [SerializeField]
    private Text m_ButtonBPText = null;
    [SerializeField]
    private Image[] m_IconImage = null;
    [SerializeField]
    private Button m_Button;
	[SerializeField]
	private MenuButtonContents m_ButtonContents = null;
    [SerializeField]
    private Text m_TextDetailsButton;

    private int m_ButtonNum;
    private Action<int> m_OnDetailButtonCallback;

    private string m_ButtonFormat = "btl_btn_area_choice_{0}";
    private string m_MissionFormat = "btl_icon_s_mission_star_{0}";

    private const string TEXT_ID_DETAILSBUTTON = "battlemenu_questselect_details";// 詳細ボタン
    private const string TEXT_ID_AREA = "battlemenu_troopselect_area";
    private const string TEXT_ID_BP = "battlemenu_troopselect_bp_consumption";

    /// <summary>
    /// A null area counts as unavailable: the button is disabled, every mission star uses the off
    /// sprite and the BP text ends with an empty string. When the area is available, star i follows
    /// mission_complete_flg[i], which must have at least as many entries as m_IconImage.
    /// </summary>
    public void Init(int num, UnityUIAtlas _atlas, Data_BattleArea _area, Action<int> onDetailButtonCallback)
    {
        // バトルがあるかどうか
        var possibleFlg = _area != null ? _area.possibleFlg : false;
        // 有効化
        m_Button.enabled = possibleFlg; 
        // 番号入れる
        m_ButtonNum = num;
        // クリックメソッドを取っておく
        m_OnDetailButtonCallback = onDetailButtonCallback;
        // アクティブ
        this.gameObject.SetActive(true);

        // ミッション周り
        for (int i = 0; i < this.m_IconImage.Length; i++)
        {
            var format = string.Empty;
            if (possibleFlg)
            {
                format = string.Format(this.m_MissionFormat, (possibleFlg && _area.mission_complete_flg[i]) ? "on" : "off");
            }else{
                format = "btl_icon_s_mission_star_off";
            }
            this.m_IconImage[i].SetSprite(_atlas, format);
        }
        this.m_ButtonContents.buttonNum = num;
        // ボタンタイプ
        var format2 = string.Format(this.m_ButtonFormat, possibleFlg ? "on" : "off");
        // The button sprite is the on or off variant according to availability. The area label
        // below shows num + 1 through Global.GetToKansuuji, so button 0 is labelled as area 1.
        this.m_ButtonImage.SetSprite(_atlas, format2, false);
        // 地域
        this.m_ButtonAreaText.text = string.Format(GlobalText.GetText(TEXT_ID_AREA), (Global.GetToKansuuji(num + 1)).ToString());
        // battle point
        this.m_ButtonBPText.text = GlobalText.GetText(TEXT_ID_BP) + (_area != null ? _area.use_ap.ToString() : string.Empty);

        // テキスト
		this.m_TextDetailsButton.text = GlobalText.GetText(TEXT_ID_DETAILSBUTTON);
    }

    public void OnClickDetail ()
    {
		SoundManager.PlaySE (1);
        // The callback receives the number stored in Init; the sound plays even when no callback
        // is set.
        if (this.m_OnDetailButtonCallback != null)
        {
            this.m_OnDetailButtonCallback(this.m_ButtonNum);
        }
    }
}
