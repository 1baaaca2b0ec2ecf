/*
 * Tracks one touch slot and turns its phase into per-frame flags for press, hold, release, repeat
 * and double tap, plus a flick direction on release. Update must be called once per frame; it
 * clears the flags and sets them again from Input.GetTouch at index m_Idx, so every query reflects
 * only the latest Update. Timers for repeat, double tap and the flick start point carry over
 * between frames, while m_uFlag does not.
 */
using UnityEngine;
using UnityEngine.UI;

// タッチ処理
// タッチによる処理にのみ合わせているので、Update後のタイミングで実行する
// Execution Orderを調整して使用するように
public class TouchInput
{
    public enum eFlickDir
    {
        None,
        Up,
        RightUp,
        Right,
        RightDown,
        Down,
        LeftDown,
        Left,
        LeftUp,
    }

    public TouchInput(int nIdx)
    {
        m_fRepeatTime = 1.0f;
        m_fDoubleTapTime = 0.3f;
        m_Idx = nIdx;
        Init();
    }

    /// <summary>
    /// An index into this frame's touch list, not a finger id, so it follows whichever touch sits
    /// at that position.
    /// </summary>
    public int m_Idx { get; private set; }
    public float m_fRepeatTime { get; set; }    //リピートされてるかの判定時間
    public float m_fDoubleTapTime { get; set; } //DoubleTapだよの判定時間

    public void Init()
    {
        m_uFlag = 0;
        m_fWorkRepeatTime = 0.0f;
        m_fWorkDoubleTapTime = 0.0f;

        m_vFlickDir = Vector2.zero;
        m_FlickDirKind = eFlickDir.None;
    }

    public void Update(float fdeltaTime)
    {
        // The double-tap window counts down to zero and never below; a press while it is above
        // zero is a double tap.
        if (m_fWorkDoubleTapTime > 0.0f)
        {
            m_fWorkDoubleTapTime -= fdeltaTime;
            if (m_fWorkDoubleTapTime < 0.0f)
            {
                m_fWorkDoubleTapTime = 0.0f;
            }
        }

        // Flags last one Update only, so Trigger and Release are each true for a single frame.
        m_uFlag = 0;
        if (IsTouchDown())          //押された瞬間
        {
            Util.SetBit(ref m_uFlag, (uint)eState.Trigger);
            if (m_fWorkDoubleTapTime > 0.0f)
            {
                Util.SetBit(ref m_uFlag, (uint)eState.DoubleTap);
            }
            // Zero makes the first held frame after a press report Repeat; later ones come every
            // m_fRepeatTime, e.g. 1.0 s at 60 fps gives about one Repeat per 60 frames.
            m_fWorkRepeatTime = 0.0f;
            m_vFlickWorkPos = GetTouchPos();
            m_fFlickUpdateTime = 0f;
        }
        else if (IsTouch())         //押されている＆押されてある
        {
            Util.SetBit(ref m_uFlag, (uint)eState.Down);
            
            m_fWorkRepeatTime -= fdeltaTime;
            if (m_fWorkRepeatTime <= 0.0f)
            {
                m_fWorkRepeatTime = m_fRepeatTime;
                Util.SetBit(ref m_uFlag, (uint)eState.Repeat);
            }

            // Re-sampling the start point every 0.3 s means the flick is measured from a point 0
            // to 0.3 s old at release, so a long slow drag counts only if its last stretch covers
            // the flick length.
            m_fFlickUpdateTime += fdeltaTime;                   //フリック開始位置の更新用タイマー
            if (m_fFlickUpdateTime >= m_fFlickMaxUpdateTime)    //一定時間ごとにフリック開始位置を更新
            {
                m_vFlickWorkPos = GetTouchPos();
                // Subtracting instead of zeroing keeps leftover time, e.g. 0.31 leaves 0.01 toward
                // the next sample.
                m_fFlickUpdateTime -= m_fFlickMaxUpdateTime;
            }
        }
        else if (IsTouchUp())       //Releaseされている方
        {
            Util.SetBit(ref m_uFlag, (uint)eState.Release);

            // Release opens the double-tap window, so a press within m_fDoubleTapTime seconds sets
            // DoubleTap.
            m_fWorkDoubleTapTime = m_fDoubleTapTime;

            // A move of 80 or more in screen pixels counts; 79 gives None.
            if (UtilMath.GetDistance2D(m_vFlickWorkPos, GetTouchPos()) >= m_fFlickCheckLength)  //フリックを取得時に状態を取得。移動距離が足りていればフリックOK
            {
                m_vFlickDir = (GetTouchPos() - m_vFlickWorkPos).normalized;
                m_FlickDirKind = GetDir(UtilMath.GetAngleToDeg(m_vFlickWorkPos, GetTouchPos()));
            }
            else
            {
                m_FlickDirKind = eFlickDir.None;
            }
        }
        else        //何もしてない時
        {
            m_FlickDirKind = eFlickDir.None;
        }
    }

    /// <summary>
    /// Maps an angle in degrees to eight 45-degree sectors; -22.5 through 22.5 is Right, 30 is
    /// RightUp, and anything outside the seven tested ranges, such as 170, -170 or exactly -157.5,
    /// falls through to Left.
    /// </summary>
    private eFlickDir GetDir(float fDeg)
    {
        if (Mathf.Abs(fDeg) <= 22.5f)
        {
            return eFlickDir.Right;
        }
        else if (fDeg < -22.5f && fDeg > -67.5f)
        {
            return eFlickDir.RightDown;
        }
        else if (fDeg <= -67.5f && fDeg > -112.5f)
        {
            return eFlickDir.Down;
        }
        else if (fDeg <= -112.5f && fDeg > -157.5f)
        {
            return eFlickDir.LeftDown;
        }
        else if (fDeg > 22.5f && fDeg < 67.5f)
        {
            return eFlickDir.RightUp;
        }
        else if (fDeg >= 67.5f && fDeg < 112.5f)
        {
            return eFlickDir.Up;
        }
        else if (fDeg >= 112.5f && fDeg < 157.5f)
        {
            return eFlickDir.LeftUp;
        }
        return eFlickDir.Left;
    }

    /// <summary>
    /// Stays true after a flick until a later Update finds no touch or a release shorter than the
    /// flick length.
    /// </summary>
    public bool IsFlick()
    {
        return (m_FlickDirKind != eFlickDir.None);
    }

    public eFlickDir GetFlickDir()
    {
        return m_FlickDirKind;
    }

    public Vector2 GetFlickDirVec()
    {
        return m_vFlickDir;
    }

    //------------------------------------------------------------------------------
    //　　判定調査
    //------------------------------------------------------------------------------

    //押された
    public bool IsTrigger()
    {
        return Util.IsBit(m_uFlag, (uint)eState.Trigger);
    }

    //押されっぱなし
    public bool IsDown()
    {
        return Util.IsBit(m_uFlag, (uint)eState.Down);
    }

    //離された
    public bool IsRelease()
    {
        return Util.IsBit(m_uFlag, (uint)eState.Release);
    }

    //リピート
    public bool IsRepeat()
    {
        return Util.IsBit(m_uFlag, (uint)eState.Repeat);
    }

    //ダブルタップかどうかの判定
    public bool IsDoubleTap()
    {
        return Util.IsBit(m_uFlag, (uint)eState.DoubleTap);
    }

    //------------------------------------------------------------------------------
    //
    //　　privateで使用してる関数
    //
    //------------------------------------------------------------------------------
    //状態区別
    private enum eState
    {
        None = 0,
        Trigger = 2,        // フラグ：押された
        Down = 4,           // フラグ：押されているか？
        Release = 8,        // フラグ：離した時
        DoubleTap = 16,     // フラグ：ダブルタップか?
        Repeat = 32,        // フラグ：リピートしているか？
    }

    //タッチ判定
    // 通常仕様＝押しているときにtrueを返す
    private bool IsTouch()
    {
        if (Input.touchCount <= m_Idx)
        {
            return false;
        }
        TouchPhase tp = Input.GetTouch(m_Idx).phase;
        // Moved and Stationary both count as held; Began and Ended or Canceled go to the other two
        // checks, so each phase lands in one branch of Update.
        if (tp == TouchPhase.Moved || tp == TouchPhase.Stationary)         //ここでAndroid or iOSのそれぞれ環境のタッチを取得
        {
            return true;
        }
        return false;
    }

    //タッチしたときにtrueを返す
    private bool IsTouchDown()
    {
        if (Input.touchCount <= m_Idx)
        {
            return false;
        }
        TouchPhase tp = Input.GetTouch(m_Idx).phase;
        if (tp == TouchPhase.Began)
        {
            return true;
        }
        return false;
    }

    // 離したときにtrue
    private bool IsTouchUp()
    {
        if (Input.touchCount <= m_Idx)
        {
            return false;
        }

        TouchPhase tp = Input.GetTouch(m_Idx).phase;
        // Canceled counts as a release, so a touch ended by the system still opens the double-tap
        // window and can produce a flick.
        if (tp == TouchPhase.Ended || tp == TouchPhase.Canceled)            // ここでAndroid or iOSの判定を受けて決めてる
        {
            return true;
        }
        return false;
    }
    
    // タッチ位置を返す
    public Vector2 GetTouchPos()
    {
        if (Input.touchCount <= m_Idx)
        {
            return Vector2.zero;
        }

        // On the release frame the touch is still listed with phase Ended, so its position is
        // still read here.
        return Input.GetTouch(m_Idx).position;
    }

    // フリックの範囲を返す
    public bool CheckFlickRange(Vector2 bottomLeftPos, Vector2 topRightPos)
    {
        // Tests the flick's start sample, not where it ended, with strict bounds, so a start
        // exactly on an edge is outside.
        if (IsFlick())
        {
            if (bottomLeftPos.x < m_vFlickWorkPos.x && m_vFlickWorkPos.x < topRightPos.x &&
                bottomLeftPos.y < m_vFlickWorkPos.y && m_vFlickWorkPos.y < topRightPos.y)
            {
                return true;
            }
        }
        return false;
    }

    private const float m_fFlickMaxUpdateTime = 0.3f;   //フリック開始位置の更新間隔
    private const float m_fFlickCheckLength = 80f;      //フリックと判定する移動距離

    private float m_fWorkRepeatTime;            //リピート用時間だよ
    private float m_fWorkDoubleTapTime;         //ダブルタップタイム

    private eFlickDir m_FlickDirKind;           //フリックのタイプ保持

    private float m_fFlickUpdateTime;

    /// <summary>
    /// Bits from eState, set through Util.SetBit and zeroed at the top of every Update.
    /// </summary>
    private uint m_uFlag;
    private Vector2 m_vFlickDir;
    private Vector2 m_vFlickWorkPos;
}
