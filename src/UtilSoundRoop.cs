/*
 * Plays a sound effect again and again while m_PlayFlg is set. Each frame adds unscaled time to a
 * timer. Once the timer passes the interval, the sound plays and the timer is reset to
 * m_RoopSoundInitTime.
 */
using UnityEngine;

/// <summary>
/// 一定時間おきにSoundを再生するクラス
/// </summary>
public class UtilSoundRoop : MonoBehaviour
{

	[SerializeField]
	private float m_RoopSoundStartTime;
    [SerializeField]
    private float m_RoopSoundInitTime;
    [SerializeField]
    private bool m_PlayFlg = false;
    [SerializeField]
    private uint m_SoundNum;
    [SerializeField]
    private float m_RoopSoundIntervalTime = 3.5f;


    private void Update()
    {
        if (m_PlayFlg)
        {
            m_RoopSoundStartTime += TimeManager.unscaledDeltaTime;

            // With an interval of 3.5 and an init time of 1, sounds come every 2.5 s after the
            // first.
            if (m_RoopSoundIntervalTime < m_RoopSoundStartTime)
            {
                SoundManager.PlaySE(m_SoundNum);
                m_RoopSoundStartTime = m_RoopSoundInitTime;
            }
        }
    }
    

    public void Init(bool _playFlg = true)
    {
        m_RoopSoundStartTime = m_RoopSoundInitTime;
        m_PlayFlg = _playFlg;
    }

    public void Init(float _startTime,float _intervalTime,bool _playFlg = true)
    {
        // The start time sets how soon the first sound comes; later cycles still reset to the
        // unchanged init time.
        m_RoopSoundStartTime = _startTime;
        m_RoopSoundIntervalTime = _intervalTime;
        m_PlayFlg = _playFlg;
    }
}
