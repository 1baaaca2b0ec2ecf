/*
 * Animates a RectTransform, and its Graphic color when there is one, through an ordered list of
 * keyframe states. Each Update interpolates from the state before status[index] (wrapping to the
 * last) to status[index] over the target's time, shaped by the target's easing. Play only stores a
 * callback and raises a flag. Update advances index and, past the end, either loops to 0 or stops
 * and fires the callback. Reset and SetAnimeProgress jump straight to one state and aim index at
 * the state after it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIEasing : MonoBehaviour
{
	[Serializable]
    public class Status
    {
		public Vector2 position;

		public Vector3 rotation;

		/// <summary>
		/// Seconds taken to reach this state from the previous one.
		/// </summary>
		public float time = 1f;

		public Easing.Type easing = Easing.Type.Linear;

		public Vector2 sizeDelta = Vector2.one * 100;

		public Vector3 scale = Vector3.one;

		public Color color = Color.white;
    }

	/// <summary>
	/// Keyframes in play order; Play does nothing unless there are at least two.
	/// </summary>
	public Status[] status = new Status[2];

	public bool m_PlayOnAwake;

	public bool m_Loop;

	/// <summary>
	/// True when Awake finds no Graphic; colors are then never applied.
	/// </summary>
	private bool m_IsNoneGraphic = false;

	private Action m_OnFinish;

	private RectTransform m_RectTransform;

	private Graphic m_Graphic;

	public RectTransform rectTransform
    {
        get
        {
            return m_RectTransform ?? (m_RectTransform = GetComponent<RectTransform>());
        }
    }

	public Graphic graphic
    {
        get
        {
            return m_Graphic ?? (m_Graphic = GetComponent<Graphic>());
        }
    }

	public int index { get; private set; }

	/// <summary>
	/// Seconds elapsed in the current segment, including time carried over from the last one.
	/// </summary>
	public float time { get; private set; }

	public bool isPlaying { get; private set; }

	public int length { get { return status.Length; } }

	private void Awake()
    {
        m_IsNoneGraphic = graphic == null;
    }

	private void Start()
    {
        //プレイオンアウェイ〇　→　スタートで再生開始
        if (m_PlayOnAwake)
        {
            // Starting at 1 makes the first segment run from status[0] to status[1].
            index = 1;

            Play(null);
        }
    }

	private void Update()
    {
        if (!isPlaying || !enabled) return;

        if (index >= status.Length)
        {
            // Looping back to 0 makes the next segment run from the last state to the first.
            if (m_Loop) index = 0;
            else
            {
                isPlaying = false;

                // Fires once, because isPlaying is now false and later Updates return early.
                if (m_OnFinish != null)
                {
                    m_OnFinish();
                }

                return;
            }
        }

        Status next = status[index];
        // Example: with three states and index 0, Repeat(-1, 3) gives 2, so the segment starts
        // from the last state.
        Status prev = status[(int)Mathf.Repeat(index - 1, status.Length)];

        // Leftover time is kept when a segment ends. With next.time 1 and time 1.2, the next
        // segment starts 0.2 seconds in.
        time += Time.deltaTime;

        //補間率
        float ratio = Easing.GetFunc(next.easing)(Mathf.Clamp01(time / next.time));

        rectTransform.anchoredPosition = Vector2.Lerp(prev.position, next.position, ratio);
        rectTransform.sizeDelta = Vector2.Lerp(prev.sizeDelta, next.sizeDelta, ratio);
        rectTransform.eulerAngles = Vector3.Lerp(prev.rotation, next.rotation, ratio);
        rectTransform.SetScale(Vector3.Lerp(prev.scale, next.scale, ratio));
        if (!m_IsNoneGraphic) graphic.color = Color.Lerp(prev.color, next.color, ratio);

        //目標地点に行ったとき
        if (time >= next.time)
        {
            //余った時間を繰り越す
            time -= next.time;

            //次に進む処理
            index++;
        }
    }

    private void SetState(int i)
    {
        rectTransform.anchoredPosition = status[i].position;
        rectTransform.sizeDelta = status[i].sizeDelta;
        rectTransform.eulerAngles = status[i].rotation;
        rectTransform.SetScale(status[i].scale);

        if (!m_IsNoneGraphic) graphic.color = status[i].color;
    }

    /// <summary>
	/// 再生開始
	/// </summary>
	/// <param name="onFinish">終了時の処理</param>
	public void Play(Action onFinish = null)
    {
        m_OnFinish = onFinish;

        // With fewer than two states the callback is stored, but isPlaying stays false, so Update
        // never runs it.
        if (status.Length < 2) return;

        isPlaying = true;
    }

    /// <summary>
    /// ストップ処理
    /// </summary>
    public void Stop()
    {
        isPlaying = false;
    }

    /// <summary>
    /// リセット処理
    /// </summary>
    public void Reset()
    {
        // Snaps to state 0 and targets state 1 without changing isPlaying.
        index = 1;

        SetState(0);
    }

    /// <summary>
    /// 値を指定して変更できる
    /// </summary>
    /// <param name="idx"></param>
    public void SetAnimeProgress(int idx)
    {
        // Example: with three states and idx 2, index becomes Repeat(3, 3) = 0, so playback goes
        // on from state 2 to state 0.
        index = (int)Mathf.Repeat(idx + 1, status.Length);

        SetState(idx);
    }

    /// <summary>
    /// 再生終了まで待機する
    /// </summary>
    public CustomYieldInstruction WaitForStop()
    {
        // In a coroutine, yielding this resumes once isPlaying is false, whether Stop was called
        // or a non-looping run ended.
        return new WaitWhile(() => isPlaying);
    }

    [ContextMenu("SetNowState")]
    public void SetNowState()
    {
        // Editor command that saves the current layout into status[0]. An empty array first gets
        // one default state. Only position, size and color are copied; rotation and scale keep
        // their old values.
        if (status.Length == 0) status = new Status[] { new Status() };

        status[0].position = rectTransform.anchoredPosition;
        status[0].sizeDelta = rectTransform.sizeDelta;
        if (graphic != null) status[0].color = graphic.color;
    }
}
