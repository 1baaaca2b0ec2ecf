/*
 * Routes touch and back-key input through one persistent singleton and opens the on-screen
 * keyboard. Start builds four TouchInput trackers and the back-key handler stack. Update advances
 * each tracker by Time.deltaTime, then polls the back key unless the keyboard flag is set, so the
 * static queries report what the last Update computed. OpenKeyboard is a coroutine that holds the
 * isOpenKeyboard flag while it runs, which keeps back-key handling off while typing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InputManager : SingletonMonoBehaviour<InputManager>
{
#region Static
    //------------------------------------------------------------------------------
    /// <summary>
    /// キーボード開閉か？
    /// </summary>
    public bool	isOpenKeyboard
    {
        get; private set;
    }

    /// <summary>
    /// Pushed actions stack up and only the most recent runs on a press; it stays on the stack
    /// until popped.
    /// </summary>
    public static void BackKeyEventPush( Action back )
    {
        Instance.m_BackKey.EventPush( back );
    }

    public static void BackKeyEventPop()
    {
        Instance.m_BackKey.EventPop();
    }

    /// <summary>
    /// Pops only when back is the current top, so a screen closing out of order leaves the newer
    /// handler in place.
    /// </summary>
    public static void BackKeyEventPop( Action back )
    {
        Instance.m_BackKey.EventPop( back );
    }

    public static void BackKeyEventClear()
    {
        Instance.m_BackKey.EventClear();
    }

    public static void BackKeyEventLock( bool bLock )
    {
        Instance.m_BackKey.EventLock( bLock );
    }

	/// <summary>
	/// WebViewポップアップ可能時限定のバックキーロック
	/// </summary>
    public static void BackKeyEventLock_WebViewPopup( bool bLock )
    {
		// The handler starts with this at true; setting it false lets Escape through even while
		// EventLock or the screen touch guard is on.
		Instance.m_BackKey.EventLock_WebViewPopup( bLock );
    }
#endregion

#region Lifecycle
    private void Awake()
    {
        // isInstance is read before base.Awake, so DontDestroyOnLoad runs only when this call is
        // the one that turned it true, not for a duplicate or for an object that already held it.
        bool isInstanced = isInstance;
        base.Awake();
        if (!isInstanced && isInstance)
        {
			DontDestroyOnLoad(this);
        }
    }

	void Start()
    {
        // The trackers and back-key handler are created here, not in Awake, so the static input
        // and back-key methods need Start to have run first.
        touchInputs = new TouchInput[TOUCH_INPUT_NUM];
        for (int i = 0; i < TOUCH_INPUT_NUM; ++i)
        {
            touchInputs[i] = new TouchInput(i);
        }

        m_BackKey = new BackKeyInput_Android();
	}

    void Update()
    {
        for (int i = 0; i < TOUCH_INPUT_NUM; ++i)
        {
            touchInputs[i].Update(Time.deltaTime);
        }

		// While OpenKeyboard holds the flag the back-key stack is not polled at all, so Escape
		// presses in that time run no action.
		if (!IsOpenKeyboard())
		{
			m_BackKey.OnClick();
		}
	}
#endregion

#region Keyboard
    //------------------------------------------------------------------------------
    //
    //　　キーボード周り
    //
    //------------------------------------------------------------------------------
    public class KeyBoardCallbackInfo
    {
        /// <summary>
        /// Callbacks see Start once, then Input on each frame the keyboard is still open, then one
        /// closing state; CloseError_CalledDouble is the only state reported when a keyboard is
        /// requested while another is open.
        /// </summary>
        public enum eState
        {
            None,
            Start,
            Input,
            CloseInterruption,
            CloseCancel,
            CloseOK,
            CloseError_CalledDouble,
        }
        public eState	state { get; set; }
        public string	text { get; set; }
    }

    public static bool IsOpenKeyboard()
    {
        return Instance.isOpenKeyboard;
    }

    /// <summary>
    /// Each value equals its TouchScreenKeyboardType counterpart, so the cast in OpenKeyboard
    /// passes it straight through.
    /// </summary>
    public enum eKeyboardType
    {
        Default = (int)TouchScreenKeyboardType.Default,					// キーボードタイプ：デフォルト
        ASCIICapable = (int)TouchScreenKeyboardType.ASCIICapable,		// キーボードタイプ：ASCII対応
        NumbersAndPunctuation = (int)TouchScreenKeyboardType.NumbersAndPunctuation,	// キーボードタイプ：ナンバー＆句読点
        URL = (int)TouchScreenKeyboardType.URL,							// キーボードタイプ：URL
        NumberPad = (int)TouchScreenKeyboardType.NumberPad,				// キーボードタイプ：テンキー
        PhonePad = (int)TouchScreenKeyboardType.PhonePad,				// キーボードタイプ：テレフォン
        NamePhonePad = (int)TouchScreenKeyboardType.NamePhonePad,		// キーボードタイプ：名前付き電話番号
        EmailAddress = (int)TouchScreenKeyboardType.EmailAddress,		// キーボードタイプ：Eメールアドレス
    };

    /// <summary>
    ///	キーボードをオープン
    /// </summary>
    /// <param name="text">キーボードにセットする初期テキスト</param>
    /// <param name="callback">コールバック関数</param>
    public static IEnumerator OpenKeyboard( string text="", eKeyboardType type=eKeyboardType.Default, Action<KeyBoardCallbackInfo> callback=null ) {
		// One info object is reused for every callback of a call, so a listener that keeps the
		// reference sees its state and text change.
		KeyBoardCallbackInfo	info = new KeyBoardCallbackInfo();
		info.text = string.Empty;

		TouchScreenKeyboard kb = null;

		// Nothing runs until the enumerator is stepped, for example by StartCoroutine, so the flag
		// is tested at that first step, not when OpenKeyboard is called.
		if( Instance.isOpenKeyboard ) {
			info.state = KeyBoardCallbackInfo.eState.CloseError_CalledDouble;
		} else {
			Instance.isOpenKeyboard = true;

			//開始
			if ( callback != null ) {
				info.state = KeyBoardCallbackInfo.eState.Start;
				callback( info );
			}

			// If Open returns null the loop is skipped and the final callback gets state Start
			// with empty text.
			kb = TouchScreenKeyboard.Open( text, (TouchScreenKeyboardType)type );
			if ( kb != null ) {
				while( true ) {
					// text is copied only when done is set, so CloseInterruption and
					// CloseError_CalledDouble report an empty string.
					if( kb.done ) {
						info.state = kb.wasCanceled ? KeyBoardCallbackInfo.eState.CloseCancel : KeyBoardCallbackInfo.eState.CloseOK;
						info.text = kb.text;
						break;
					}
					// The Input callback comes before the yield, so it fires on the opening frame
					// too; the active check after the yield catches a keyboard closed without done
					// being set.
					if ( callback != null ) {
						info.state = KeyBoardCallbackInfo.eState.Input;
						callback( info );
					}
					yield return null;
					if( !kb.done && !kb.active ) {
						info.state = KeyBoardCallbackInfo.eState.CloseInterruption;
						break;
					}
				}
			}
		}

		kb = null;
		//終了
		if ( callback != null ) {
			callback( info );
		}

		// Cleared on every path, so another OpenKeyboard can open once this one finishes.
		Instance.isOpenKeyboard = false;
    }
#endregion

#region Input
    //------------------------------------------------------------------------------
    //
    //　　入力関連
    //
    //------------------------------------------------------------------------------
    /// <summary>
    /// タッチなど入力管理の配列(複数で処理する時の為
    /// </summary>
    TouchInput[]	touchInputs;

    /// <summary>
    /// 管理するタッチインプットの数
    /// </summary>
    private const int TOUCH_INPUT_NUM = 4;

    /// <summary>
    /// Every per-index query below returns false, zero or None for nIdx outside 0 to 3 instead of
    /// indexing the array, and reports the flags from the latest Update.
    /// </summary>
    public static bool	IsTouch( int nIdx ) {
        if (nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)
        {
            return false;
        }
        return Instance.touchInputs[nIdx].IsTrigger();
    }

    public static bool	IsTouchDown(int nIdx)
    {
        if (nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)
        {
            return false;
        }
        return Instance.touchInputs[nIdx].IsDown();
    }

    public static bool	IsTouchUp(int nIdx)
    {
        if (nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)
        {
            return false;
        }
        return Instance.touchInputs[nIdx].IsRelease();
    }
    
    public static bool	IsRepeat(int nIdx) {
        if (nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)
        {
            return false;
        }
        return Instance.touchInputs[nIdx].IsRepeat();
    }

    /// <summary>
    /// リピートの判定時間設定
    /// </summary>
    public static void  SetRepeatTime(int nIdx, float fTime)
    {
        if (nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)
        {
            return;
        }

        Instance.touchInputs[nIdx].m_fRepeatTime = fTime;
    }

    public static bool  IsDoubleTap(int nIdx)
    {
        if (nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)
        {
            return false;
        }
        return Instance.touchInputs[nIdx].IsDoubleTap();
    }

    /// <summary>
    /// ダブルタップの判定時間設定
    /// </summary>
    public static void  SetDoubleTapTime(int nIdx, float fTime)
    {
        if (nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)
        {
            return;
        }

        Instance.touchInputs[nIdx].m_fDoubleTapTime = fTime;
    }

    public static Vector2   GetTouchPos(int nIdx = 0)
    {
        if (nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)
        {
            return Vector2.zero;
        }
        return Instance.touchInputs[nIdx].GetTouchPos();
    }

    public enum eScreenPivot
    {
        BottomLeft,
        Bottom,
        BottomRight,
        CenterLeft,
        Center,
        CenterRight,
        TopLeft,
        Top,
        TopRight
    }

    /// <summary>
    /// Adds a negative offset so the result is measured from the chosen screen point: on a 1080 by
    /// 1920 screen with pivot Center, a touch at (540, 960) gives (0, 0). Screen.width / 2 is
    /// integer division, so a width of 1081 gives 540. An out-of-range index yields zero plus the
    /// offset, here (-540, -960).
    /// </summary>
    public static Vector2	GetTouchPos( int nIdx, eScreenPivot pivot )
    {
        Vector2 pivotPos;
        switch ( pivot ) {
            case eScreenPivot.BottomLeft:	pivotPos = Vector2.zero;										break;
            case eScreenPivot.Bottom:		pivotPos = new Vector2( -Screen.width / 2,	0 );				break;
            case eScreenPivot.BottomRight:	pivotPos = new Vector2( -Screen.width,		0 );				break;
            // CenterLeft and TopLeft add no horizontal offset here, only a vertical one, like
            // BottomLeft.
            case eScreenPivot.CenterLeft:	pivotPos = new Vector2( 0,					-Screen.height / 2 );break;
            case eScreenPivot.Center:		pivotPos = new Vector2( -Screen.width / 2,	-Screen.height / 2 );break;
            case eScreenPivot.CenterRight:	pivotPos = new Vector2( -Screen.width,		-Screen.height / 2 );break;
            case eScreenPivot.TopLeft:		pivotPos = new Vector2( 0,					-Screen.height );	break;
            case eScreenPivot.Top:			pivotPos = new Vector2( -Screen.width / 2,	-Screen.height );	break;
            case eScreenPivot.TopRight:		pivotPos = new Vector2( -Screen.width,		-Screen.height );	break;
            default:						pivotPos = Vector2.zero;										break;
        }
        return GetTouchPos( nIdx ) + pivotPos;
    }

    public static bool  IsFlick(int nIdx = 0)
    {
        if (nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)
        {
            return false;
        }

        return Instance.touchInputs[nIdx].IsFlick();
    }

    public static TouchInput.eFlickDir    GetFlickDir(int nIdx = 0)
    {
        if (nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)
        {
            return TouchInput.eFlickDir.None;
        }
        return Instance.touchInputs[nIdx].GetFlickDir();
    }

    public static Vector2   GetFlickDirVec(int nIdx)
    {
        if (nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)
        {
            return Vector2.zero;
        }
        return Instance.touchInputs[nIdx].GetFlickDirVec();
    }

    public static bool  CheckFlickRange(int nIdx, Vector2 bottomLeftPos, Vector2 topRightPos)
    {
        if (nIdx < 0 || nIdx >= TOUCH_INPUT_NUM)
        {
            return false;
        }

        return Instance.touchInputs[nIdx].CheckFlickRange(bottomLeftPos, topRightPos);
    }

	/// <summary>
    /// 加速度
	/// </summary>
	public static Vector3				acceleration							{ get { return Input.acceleration; } }

	/// <summary>
    /// 加速度イベント数
	/// </summary>
	public static int					accelerationEventCount					{ get { return Input.accelerationEventCount; } }

	/// <summary>
    /// 加速度のイベントリストを取得します。
	/// </summary>
	/// <value>デバイスが持つ最新のフレームワークにおける加速度のリスト</value>
    public static AccelerationEvent[]	accelerationEvents						{ get { return Input.accelerationEvents; } }

	/// <summary>
    /// 現在の入力でキーやボタンが押されたか（読み込み専用）
	/// </summary>
	public static bool					anyKey									{ get { return Input.anyKey; } }

	/// <summary>
    /// 現在のフレームで、キーやボタンが押されているか（読み込み専用）
	/// </summary>
	public static bool					anyKeyDown								{ get { return Input.anyKeyDown; } }

	/// <summary>
    /// センサーの加速度のピークを検出する事でデバイスの回転を補正するかどうか
	/// </summary>
	public static bool					compensateSensors						{ get { return Input.compensateSensors; } set { Input.compensateSensors = value; } }

	/// <summary>
    /// モバイルデバイスの回転を報告
	/// </summary>
	public static DeviceOrientation		deviceOrientation						{ get { return Input.deviceOrientation; } }

	/// <summary>
    ///現在のフレームでのタッチ数（読み取り専用）
	/// </summary>
	public static int					touchCount								{ get { return Input.touchCount; } }

	/// <summary>
    /// マルチタッチのタッチパネルが有効かどうか
	/// </summary>
	public static bool					multiTouchEnabled						{ get { return Input.multiTouchEnabled; } set { Input.multiTouchEnabled = value; } }

	/// <summary>
    /// OSからの入力文字列取得（スマホであればスマホキーボードからの入力文字列）
	/// </summary>
	public static string				inputString								{ get { return Input.inputString; } }

#endregion

#region BackKey
    private BackKeyInput_Android m_BackKey;

    // バックキー処理
    public class BackKeyInput_Android
    {
        /// <summary>
        /// Peek gives the action for the current screen; null entries are allowed and make a press
        /// do nothing while on top.
        /// </summary>
        private Stack<Action> m_stckOnClick;

        public BackKeyInput_Android()
        {
            m_stckOnClick = new Stack<Action>();
            m_bLock = false;
			// Starting true means that by default either m_bLock or the screen touch guard blocks
			// the back key.
			m_bLock_WebViewPopup = true;
        }

        private bool m_bLock { get; set; }
        private bool m_bLock_WebViewPopup { get; set; }

        public void OnClick()
        {
            // The early return needs a lock and m_bLock_WebViewPopup together; with
            // m_bLock_WebViewPopup false, Escape is handled even while m_bLock or
            // ScreenManager.touchGuardEnable is set.
            if (m_bLock || ScreenManager.touchGuardEnable)
            {
				if( m_bLock_WebViewPopup ) {
	                return;
				}
            }
            // This runs once per frame and GetKeyDown is true only on the frame the key goes down,
            // so one press runs the top action once.
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                if (m_stckOnClick.Count > 0)
                {
                    // Peek leaves the action on the stack, so a second press runs it again unless
                    // something pops it.
                    Action act = m_stckOnClick.Peek();
                    if (act != null)
                    {
                        act();
                    }
                }
            }
        }

        public void EventPush(Action click)
        {
            m_stckOnClick.Push(click);
        }

        public void EventPop()
        {
            if (m_stckOnClick.Count == 0)
            {
                return;
            }
            m_stckOnClick.Pop();
        }

        public void EventPop(Action back)
        {
            if (m_stckOnClick.Count == 0)
            {
                return;
            }
            // Delegate equality compares method and target, so a new delegate for the same method
            // and object matches, and pushing one action twice needs two pops.
            if (m_stckOnClick.Peek() != back)
            {
                return;
            }
            m_stckOnClick.Pop();
        }

        public void EventClear()
        {
            m_stckOnClick.Clear();
        }

        public void EventLock(bool bLock)
        {
            m_bLock = bLock;
        }

		public void EventLock_WebViewPopup( bool bLock ) {
			m_bLock_WebViewPopup = bLock;
		}
    }
#endregion
}
