/*
 * Controls the story's menu panel and its auto, speed-up, hide-text, skip, log and option buttons,
 * each reporting through a UnityEvent. Opening the panel pushes OnTouch onto the back-key stack
 * and closing pops a handler. When auto, speed-up or hidden text stays on after closing,
 * OnTouchTextEnd is pushed instead so the back key cancels that mode. OnTouchTextEnd turns off
 * hidden text, auto and speed-up. MoveCoroutine scales the panel, blocks touches while it animates
 * and runs the end callback afterwards.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System;

/// <summary>
/// メニュー画面
/// </summary>
public class StoryMenu : MonoBehaviour
{

    /// <summary>
    /// Seconds the panel takes to scale open or closed.
    /// </summary>
    private static readonly float WINDOW_MOTION_TIME = 0.3f;

    /// <summary>メニューのタッチで呼び出す</summary>
    [SerializeField]
    private UnityEvent m_MenuTouchCall = null;

    /// <summary>早送りのタッチで呼び出す</summary>
    [SerializeField]
    private UnityEvent m_SpeedUpCall = null;

    /// <summary>テキスト非表示のタッチで呼び出す</summary>
    [SerializeField]
    private UnityEvent m_MessageHideCall = null;

    /// <summary>スキップのタッチで呼び出す</summary>
    [SerializeField]
    private UnityEvent m_SkipCall = null;

    /// <summary>ログ見るタップされたとき</summary>
    [SerializeField]
    private UnityEvent m_LogCall = null;

    /// <summary>ログを閉じるタップされたとき</summary>
    [SerializeField]
    private UnityEvent m_LogCloseCall = null;

    /// <summary>メニューボタン全体</summary>
    [SerializeField]
    private GameObject m_MenuButton = null;

    /// <summary>自動と逆速で表記される「」</summary>
    [SerializeField]
    private GameObject m_StopObj;

    /// <summary>メニューのオブジェクト</summary>
    [SerializeField]
    private GameObject m_MenuObj = null;
    [SerializeField]
    private Transform m_MenuTransform = null;
    [SerializeField]
    private UtilObjectMove m_Move;

    /// <summary>元の座標を保持</summary>
    private Vector3 m_LocalPosition;

    /// <summary>開いているか</summary>
    private bool m_isOpen = false;
    /// <summary>自動再生ON</summary>
    private bool m_isAut = false;
    /// <summary>倍速再生ON</summary>
    private bool m_isSpeed = false;
    /// <summary>テキスト非表示ON</summary>
    private bool m_isFull = false;

    /// <summary>開いているか</summary>
    public bool IsOpen
    {
        get { return m_isOpen; }
    }

    /// <summary>自動再生ON</summary>
    public bool IsAut
    {
        get { return m_isAut; }
        set { m_isAut = value; }
    }

    /// <summary>倍速再生ON</summary>
    public bool IsSpeedUp
    {
        get { return m_isSpeed; }
        set { m_isSpeed = value; }
    }

    /// <summary>テキスト非表示ON</summary>
    public bool IsFull
    {
        get { return m_isFull; }
    }

    void Start()
    {
        // All modes and the open flag start off.
        IsSpeedUp = false;
        IsAut = false;
        m_isFull = false;
        m_isOpen = false;
        //ローカル座標セット
        m_LocalPosition = m_Move.transform.localPosition;
    }

    /// <summary>
    /// メニューのタッチ
    /// </summary>
    public void OnTouch()
    {
        // Closing pops the handler pushed on the last open and locks the back key. Opening pushes
        // OnTouch so the back key closes the menu again.
        if (m_isOpen)
        {
            //戻るキー操作を抑制
            InputManager.BackKeyEventPop();
            InputManager.BackKeyEventLock(true);
        }
        else
        {
            //戻るキー操作を抑制
            InputManager.BackKeyEventPush(OnTouch);
            InputManager.BackKeyEventLock(false);
        }

        //開閉フラグの切替
        m_isOpen = !m_isOpen;
        // The animation runs in a coroutine, so the event and mode changes below happen before it
        // finishes.
        MenuActive(m_isOpen);
        //メニューのタッチで呼び出すイベントを呼ぶ
        m_MenuTouchCall.Invoke();
        //SE再生
        SoundManager.PlaySE(m_isOpen ? 5u : 6u);
        //開いた場合に倍速、自動の再生をOFF
        if( m_isOpen )
        {
            // Opening the menu cancels auto and speed-up and hides the stop indicator.
            IsAut = false;
            IsSpeedUp = false;
            m_StopObj.SetActive( false );
        }
    }

    /// <summary>
    /// 倍速ボタンのタッチ
    /// </summary>
    public void OnTouchSpeedUp()
    {
        SoundManager.PlaySE(2u);
        // Speed-up toggles, but auto is always switched on with it. Screen sleep stays disabled
        // until OnTouchTextEnd restores the system setting.
        IsSpeedUp = !m_isSpeed;
        IsAut = true;
        m_StopObj.SetActive( true );

        //スピードアップのタッチで呼び出すイベントを呼ぶ
        m_SpeedUpCall.Invoke();
        //スリープさせない
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        //メニューを閉じる
        CloseMenu();
    }

    /// <summary>
    /// 自動ボタンのタッチ
    /// </summary>
    public void OnTouchAut()
    {
        SoundManager.PlaySE(2u);
        // Only auto toggles; speed-up keeps its current state.
        IsAut = !m_isAut;
        m_StopObj.SetActive(true);
        //スリープさせない
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        //メニューを閉じる
        CloseMenu();
    }

    /// <summary>
    /// テキストの非表示ボタンのタッチ
    /// </summary>
    public void OnTouchMessageHide()
    {
        SoundManager.PlaySE(2u);
        MessageHide();
    }

    /// <summary>
    /// テキストの非表示ボタンと同じ処理
    /// </summary>
    public void MessageHide(bool isAnim = true)
    {
        // The menu closes with animation only when entering hidden mode with isAnim true. The
        // close callback deactivates this menu object, or reactivates it when leaving hidden mode.
        m_isFull = !m_isFull;
        //メニューを閉じる
        CloseMenu(m_isFull && isAnim, () =>
        {
            gameObject.SetActive(!m_isFull);
        });

        //常に開始状態に
        IsAut = false;
        IsSpeedUp = false;

        m_MessageHideCall.Invoke();
        m_MenuButton.SetActive(!m_isFull);
    }

    /// <summary>
    /// スキップタッチ時処理
    /// </summary>
    public void OnTouchSkip()
    {
        SoundManager.PlaySE(2u);
        // The confirm popup appears after the close animation. Index 1, the second button, fires
        // the skip event; either answer closes the menu without animation and then runs the
        // popup's action.
        MenuActive(false, () =>
        {
            PopupManager.ShowMultiSelect(GlobalText.GetText(GlobalTextID.ADV_OPTION_SKIP), GlobalText.GetText(GlobalTextID.ADV_SKIP_CONF_MESSAGE),
                (index, action) =>
                {
                    if (index == 1)
                    {
                        m_SkipCall.Invoke();
                    }
                    CloseMenu(false);
                    action();
                }, new string[] { GlobalText.GetText(GlobalTextID.COMMON_NO), GlobalText.GetText(GlobalTextID.COMMON_YES) });
        });
    }

    /// <summary>
    /// ログを見るときの処理
    /// </summary>
    public void OnTouchLog()
    {
        SoundManager.PlaySE(2u);
        // After the panel closes, the menu button is hidden and OnTouchLogClose is registered for
        // the back key.
        MenuActive(false, ()=> 
        {
            m_MenuButton.SetActive(false);
            m_LogCall.Invoke();
            InputManager.BackKeyEventPush(OnTouchLogClose);
            InputManager.BackKeyEventLock(false);
        });
    }

    /// <summary>
    /// ログを閉じる処理
    /// </summary>
    public void OnTouchLogClose()
    {
        SoundManager.PlaySE(3u);
        CloseMenu( false );
        m_MenuButton.SetActive(true);
        m_LogCloseCall.Invoke();
    }

    /// <summary>
    /// オプションのタッチ
    /// </summary>
    public void OnTouchOption()
    {
        SoundManager.PlaySE(2u);
        MenuActive(false, () =>
        {
            PopupManager.ShowPopupGameOption(() =>
            {
                CloseMenu(false);
            });
        });
    }

    /// <summary>
    /// メニュー表示
    /// </summary>
    private void OpenMenu()
    {
        MenuActive(true);
        m_isOpen = true;
    }

    /// <summary>
    /// メニュー非表示
    /// </summary>
    private void CloseMenu(bool isCloseAnim = true, Action callback = null)
    {
        // Every close pops one back-key handler and locks the back key before anything else.
        InputManager.BackKeyEventPop();
        InputManager.BackKeyEventLock(true);

        // Runs after the panel is hidden, whether or not the close is animated.
        Action endCallBack = () =>
        {
            m_isOpen = false;
            m_MenuTouchCall.Invoke();
            //どれかONの場合は戻るキーを登録
            if( m_isAut || m_isSpeed || m_isFull )
            {
                // Lets the back key cancel an active mode once the menu is gone.
                InputManager.BackKeyEventPush(OnTouchTextEnd);
                InputManager.BackKeyEventLock(false);
            }

            if(callback != null)
            {
                callback();
            }
        };

        if (isCloseAnim)
        {
            MenuActive(false, endCallBack);
        }
        else
        {
            // Without animation, the panel is hidden at once and the callback runs synchronously.
            m_MenuObj.SetActive(false);
            endCallBack();
        }
    }

    /// <summary>
    /// 自動、倍速有効中にテキストをタッチ
    /// </summary>
    public void OnStopTouch()
    {
        SoundManager.PlaySE(2u);
        OnTouchTextEnd();
    }

    /// <summary>
    /// メニューボタンの振動
    /// </summary>
    public void Shake( float _x, float _y, float _time )
    {
        // The shake runs only while the button object is active.
        if (m_Move.gameObject.activeSelf)
        {
            //表示時のみ
            m_Move.ShakeObj( _x, _y, _time, () =>
            {
                // The button is put back at the position read in Start once the shake ends.
                m_Move.transform.localPosition = m_LocalPosition;
            });
        }
    }

    /// <summary>
    /// メニューボタンの表示切替
    /// </summary>
    public void MenuButtonSetActiev( bool _isActive )
    {
        m_MenuButton.SetActive( _isActive );
    }

    /// <summary>
    /// 文章が進んだ時のバイブレーション解除
    /// </summary>
    public void OnTouchTextEnd()
    {
        // Any running shake is stopped first.
        m_Move.StopMove();
        //全文非表示状態のみ解除
        if ( m_isFull )
        {
            SoundManager.PlaySE(1u);
            // This leaves hidden mode and shows this object and the menu button again. Auto and
            // speed-up are cleared here, so the second block below does not also run in the same
            // call.
            m_isFull = !m_isFull;
            //メニューを閉じる
            CloseMenu(false);

            IsAut = false;
            IsSpeedUp = false;

            m_MessageHideCall.Invoke();
            gameObject.SetActive(!m_isFull);
            m_MenuButton.SetActive(!m_isFull);

            //戻るキー操作を抑制を解除
            InputManager.BackKeyEventLock(true);
        }
        //倍速のみONもしくは自動のみON時に解除
        if ((m_isSpeed ) || ( m_isAut))
        {
            // Cancels auto or speed-up, hides the stop indicator and fires the speed-up event so
            // listeners see the new state.
            IsSpeedUp = false;
            IsAut = false;

            m_StopObj.SetActive(false);
            m_SpeedUpCall.Invoke();
            //スリープ設定を端末の設定に戻す
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            //メニューを閉じる
            CloseMenu(false);
        }
    }

    /// <summary>
    /// メニューのアクティブ設定
    /// </summary>
    private void MenuActive(bool _isOpen ,Action _end = null)
    {
        StartCoroutine(MoveCoroutine(_isOpen, _end));
    }

    /// <summary>
    /// 移動時のコルーチン
    /// </summary>
    private IEnumerator MoveCoroutine(bool _isOpen, Action _endCallback = null)
    {
        // The panel is activated even when closing, so the closing animation can be seen.
        m_MenuObj.SetActive(true);
        //タッチ不可
        ScreenManager.touchGuardEnable = true;
        // Each eased rate r sets the panel's y scale, r when opening and 1 - r when closing, while
        // x stays 1.
        yield return StartCoroutine(Easing.RateTimeEasing(WINDOW_MOTION_TIME,
                                                         _isOpen ? Easing.Type.OutQuad : Easing.Type.InQuad,
                                                         (r) => { m_MenuTransform.localScale = new Vector3(1, _isOpen ? r : 1.0f - r, m_MenuTransform.localScale.z); }));
        // The panel's final active state follows the direction of the animation.
        m_MenuObj.SetActive(_isOpen);
        //タッチ可能
        ScreenManager.touchGuardEnable = false;
        if (_endCallback != null)
        {
            _endCallback();
        }
    }

}
