/*
 * Controls a shared screen overlay made of a fade image, touch guards, a scrolling background and
 * a Loading indicator. Static members reach these through CommonBehaviour's Access. FadeIn and
 * FadeOut set the fade colour and start FadeCoroutine, which blocks touches and eases the image
 * alpha over the given time. After a fade out the screen is left covered and guarded; after a fade
 * in it is left uncovered. The static fadeState tracks this cycle and decides whether a fade pair
 * also lowers and raises the Loading count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/*---------------------------------------------------------------------------------------*/
// Des  : 画面周り
/*---------------------------------------------------------------------------------------*/
public class ScreenManager : CommonBehaviour<ScreenManager>
{
	/*---------------------------------------------------------------------------------------*/

	public const float DEFAULT_FADE_TIME = 0.5f;						// デフォルトのフェード時間
	
	public const int SCREEN_WIDTH	= 1334;								// 画面の幅
	public const int SCREEN_HEIGHT	= 750;								// 画面の高さ
	

	/* Unity使用(Editer)
	 *************************************************/
	
	[SerializeField]		private UnityEngine.UI.Image	m_FadeImage = null;			// フェード用	
	[SerializeField]		private UnityEngine.UI.Image	m_TouchGuard = null;		// タッチガード用
	[SerializeField]		private UnityEngine.UI.Image	m_TutorialTapGuard = null;	// タッチガード用

	[SerializeField]		private UIUVTilingScroll		m_BGScroll = null;			// スクロール背景

	[SerializeField]		private Loading					m_Loading = null;			// ローディング
	
	/// <summary>
	/// None is set after a fade in ends, FadeIn while revealing, FadeOut while covering, and
	/// FinishFadeOut once covered.
	/// </summary>
	public enum eFadeStatus
	{
		None,
		FadeIn,
		FinishFadeOut,
		FadeOut,
	}

	
	/* private
	 *************************************************/

	// RectTransform
	private RectTransform							m_CanvasRectTrans;
	
	/* プロパティ
	 *************************************************/

	public static bool touchGuardEnable { get{
			// Starts false, so the getter reports false if Access does not run its callback.
			bool enable = false;
			Access( ( ScreenManager ins ) => { enable = ins.m_TouchGuard.enabled; } );
			return enable;
		} set {
			Access( ( ScreenManager ins ) => { ins.m_TouchGuard.enabled = value; } );
		}
	}
	public static bool tutorialTouchGuardEnable { get{
			bool enable = false;
			Access( ( ScreenManager ins ) => { enable = ins.m_TutorialTapGuard.enabled; } );
			return enable;
		} set {
			Access( ( ScreenManager ins ) => { ins.m_TutorialTapGuard.enabled = value; } );
		}
	}

	public static eFadeStatus fadeState { get; private set; }

	/*-------------------------------------------------------------------------------------------*/
	// フェード
	/*-------------------------------------------------------------------------------------------*/

	/* -----------------------------------------
	 * コルーチン
	 *----------------------------------*/
	
	/*
     * @param isIn			フェードイン(true)かフェードアウト(false)か
     * @param time			所要時間(秒)
     * @param onFinish		フェード終了時処理
     */
	private IEnumerator FadeCoroutine( bool isIn, float time, System.Action onFinish ) {

		// The guard goes up before the first frame so taps cannot land during any part of the
		// fade.
		touchGuardEnable = true;

		// Loadingより前の可能性がある場合フェードインにした時にローディング出す
		bool bLoading = false;
		// bLoading marks a fade that changes direction rather than repeating one: fading in after
		// FadeOut or FinishFadeOut, or fading out after None or FadeIn. For example, None followed
		// by FadeOut sets it, while a second FadeOut during FadeOut does not.
		if( isIn && ( fadeState != eFadeStatus.FadeIn ) && ( fadeState != eFadeStatus.None ) ) bLoading = true;
		if( !isIn && ( fadeState != eFadeStatus.FadeOut ) && ( fadeState != eFadeStatus.FinishFadeOut ) ) bLoading = true;
		
		fadeState = isIn ? eFadeStatus.FadeIn : eFadeStatus.FadeOut;
		// A fade in that ends a cover lowers the Loading count, pairing with the raise at the end
		// of a fade out.
		if( isIn && bLoading ) {
			LoadingSubCount();
		}

		yield return null;

		m_FadeImage.enabled = true;
		yield return StartCoroutine( Easing.RateTimeEasing( time, ( float rate ) => {
			Color color = m_FadeImage.color;
			// For a given rate, fade in uses 1 - rate and fade out uses rate, so at rate 0.25 the
			// alpha is 0.75 when fading in and 0.25 when fading out.
			color.a = isIn ? 1 - rate : rate;
			m_FadeImage.color = color;
		} ) );

		// After a fade out the image stays enabled, covering the screen until a fade in or
		// DispFadeBoad clears it.
		m_FadeImage.enabled = ( isIn == false );

		touchGuardEnable = ( isIn == false );
		
		// ロード中補助の表示
		if( !isIn && bLoading && IsIsEnableLoading() ) {
			// The Loading count is raised only when IsIsEnableLoading allows it, that is, outside
			// the Story scene.
			LoadingAddCount();
		}
		
		fadeState = isIn ? eFadeStatus.None : eFadeStatus.FinishFadeOut;

		// onFinish runs after fadeState and the guard are final, so it sees the settled state.
		if( onFinish != null ) {
			onFinish();
		}
	}
	
	/*----------------------------------------------------------------*/
	/*! @brief	フェードボードの有効無効
	*/
	public static void DispFadeBoad( bool disp, Color color ) {
		// Sets fadeState directly without animating. A FadeIn after showing the board therefore
		// counts as a change of direction and lowers the Loading count.
		fadeState = disp ? eFadeStatus.FinishFadeOut : eFadeStatus.None;
		Access( ( ScreenManager ins )=>{
			ins.m_FadeImage.color = color;
			ins.m_FadeImage.enabled = disp;
		} );
	}
	public static void DispFadeBoad( bool disp ) {
		DispFadeBoad( disp, Color.black );
	}
	/*
     * フェードイン
     * @param time			所要時間(秒)
     * @param color			フェードの色
     * @param onFinish		フェード終了時処理
     */
	public static YieldInstruction FadeIn( float time, Color color, System.Action onFinish = null ) {
		YieldInstruction instruction = null;
		Access( ( ScreenManager ins ) => {
			ins.m_FadeImage.color = color;
			// The colour is set before the coroutine starts, and instruction stays null if Access
			// does not run the callback.
			instruction = ins.StartCoroutine( ins.FadeCoroutine( true, time, onFinish ) );
		} );
		return instruction;
	}
	/// <summary>
	/// Defaults to black over DEFAULT_FADE_TIME, 0.5 seconds; FadeOut's overload below uses the
	/// same defaults.
	/// </summary>
	public static YieldInstruction FadeIn( System.Action onFinish = null ) {
		return FadeIn( DEFAULT_FADE_TIME, Color.black, onFinish );
	}
	/*
     * フェードアウト
     * @param time			所要時間(秒)
     * @param color			フェードの色
     * @param onFinish		フェード終了時処理
     */
	public static YieldInstruction FadeOut( float time, Color color, System.Action onFinish = null ) {
		YieldInstruction instruction = null;
		Access( ( ScreenManager ins ) => {
			ins.m_FadeImage.color = color;
			instruction = ins.StartCoroutine( ins.FadeCoroutine( false, time, onFinish ) );
		} );
		return instruction;
	}
	public static YieldInstruction FadeOut( System.Action onFinish = null ) {
		return FadeOut( DEFAULT_FADE_TIME, Color.black, onFinish );
	}
	
	/*----------------------------------------------------------------*/
	/*! @brief	フェード中か検出
	*/
	public static bool IsFade() {
		// Returns CommonBehaviour's instance check; the fade image's state is read by IsFadeout
		// instead.
		return CommonBehaviour<ScreenManager>.IsHaveInstance();
	}

	/*----------------------------------------------------------------*/
	/*! @brief	Loading取得
	*/
	public static Loading Loading
	{
		get
		{
			Loading load = null;			

			Access( ( ScreenManager ins ) => {
				load = ins.m_Loading;
			} );
			return load;
		}
	}
	
	/*----------------------------------------------------------------*/
	/*! @brief	ローディングのカウント足す
	*/
	public static void LoadingAddCount()
	{
		// Goes through the Loading property, whose result is null if Access does not supply the
		// instance.
		Loading.AddCount();
	}
	
	/*----------------------------------------------------------------*/
	/*! @brief	ローディングのカウント引く
	*/
	public static void LoadingSubCount()
	{
		Loading.SubCount();
	}

	/// タップガード
	public void OnTouchTutorialTouchGurad()
	{
		// Taps on the tutorial guard are forwarded only when a TutorialManager instance exists.
		if ( SingletonMonoBehaviour<TutorialManager>.isInstance == true )
		{
			SingletonMonoBehaviour<TutorialManager>.Instance.OnTouchTouchGuard();
		}
	}


	/*----------------------------------------------------------------*/
	/*! @brief	スクロール背景の非表示
	*/
	public static void ScrollEnable( bool bEnable )
	{
		Access( ( ScreenManager ins ) => {
			// Shows or hides the scrolling background by activating or deactivating its whole
			// GameObject.
			ins.m_BGScroll.gameObject.SetActive( bEnable );
		} );
	}

	/*/*----------------------------------------------------------------*/
	/*! @brief	フェード中かどうか取得
	*/
	public static bool IsFadeout()
	{
		bool isFade = false;
		Access( ( ScreenManager ins ) => {
			// The image stays enabled during any fade and after a completed fade out, so this is
			// true in both cases.
			isFade = ins.m_FadeImage.enabled;
		} );

		return isFade;
	}
		
	/*/*----------------------------------------------------------------*/
	/*! @brief	ローディング表示状態を確認
	*/
	public static bool IsIsEnableLoading()
	{
		// Loading is treated as enabled in every scene except Story.
		return UnitySceneManager.CheckSceneNo( eScene.Story ) == false;
	}
}
