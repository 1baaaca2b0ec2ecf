/*
 * One entry in the story log list. SetLog reparents it under m_Parent, fills in the speaker name
 * and text, and shows the voice button when a voice name is set. Touching the voice button plays a
 * sound effect, runs the optional callback and plays the story voice. The voice id is kept so
 * StopVoice and HideLog can stop it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// ログを扱う
/// </summary>
public class StoryLog : MonoBehaviour
{
    /// <summary>テキスト</summary>
    [SerializeField]
    private Text m_Text = null;
    /// <summary>キャラ名</summary>
    [SerializeField]
    private Text m_SpeakName = null;
    /// <summary>スピーカー名のオブジェクト</summary>
    [SerializeField]
    private GameObject m_SpeachNameObj = null;
    /// <summary>再生するボイスオブジェクト</summary>
    [SerializeField]
    private GameObject m_VoiceObj = null;
    /// <summary>親</summary>
    [SerializeField]
    private Transform m_Parent = null;

    /// <summary>ボイス名</summary>
    private string m_VoiceName = null;
    /// <summary>ボイスID</summary>
    private uint m_VoiceId = 0;
    /// <summary>ボイスタッチコールバック</summary>
    private Action m_TouchVoice = null;

    /// <summary>
    /// ログをセット
    /// </summary>
    public void SetLog( string _name, string _text, string _voice, Action _touchVoice )
    {
        //親の設定
        gameObject.SetActive(true);
        // Position and scale are reset after reparenting, so the entry sits at the parent's origin
        // at unit scale.
        transform.SetParent(m_Parent);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

        //コールバック設定
        m_TouchVoice = _touchVoice;

        //テキストを上書き
        m_SpeakName.text = _name;
        // The name row is hidden for a null or empty name.
        m_SpeachNameObj.SetActive( !string.IsNullOrEmpty(_name) );
        m_Text.text = _text;
        m_VoiceName = _voice;
        m_VoiceObj.SetActive( m_VoiceName != string.Empty );
    }

    /// <summary>
    /// 破棄
    /// </summary>
    public void HideLog()
    {
        StopVoice();
    }

    /// <summary>
    /// ボイスのタッチ
    /// </summary>
    public void OnTouchVoice()
    {
        SoundManager.PlaySE(1u);

        //コールバックがある場合はそちらを呼び出す
        if( null != m_TouchVoice)
        {
            // The callback runs before the voice starts, and the returned voice id replaces any
            // previous one without stopping it.
            m_TouchVoice();
        }
        //ボイスを再生する
        m_VoiceId = SoundManager.PlayStoryVoice( m_VoiceName, null );
    }

    /// <summary>
    /// ボイスの再生を停める
    /// </summary>
    public void StopVoice()
    {
        if (m_VoiceId != 0)
        {
            SoundManager.StopVoice(m_VoiceId);
        }
        // Resetting to 0 makes a repeated StopVoice do nothing, since 0 is the value checked
        // above.
        m_VoiceId = 0;
    }

}
