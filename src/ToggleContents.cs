/*
 * Links a UI Toggle to groups of objects, sound effects and a change callback. Init subscribes
 * OnValueChanged to the Toggle and replays the current state once. Each change then reports the
 * new value, the previous value and Id, plays the ON or OFF sound on a real transition, hides the
 * Toggle's target graphic while on and flips the ON and OFF objects. SetActive disables the Toggle
 * and shows the inactive objects in their place.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// トグルコンテンツ
/// ToggleContents
/// </summary>
[RequireComponent(typeof(Toggle))]
public class ToggleContents : MonoBehaviour
{
    /// <summary>ID</summary>
    [Header("--ID")]
    [SerializeField]
    private int m_Id = 0;

    /// <summary>onObjects</summary>
    [Header("--ON物件")]
    [SerializeField]
    private GameObject[] m_OnObjects;

    /// <summary>offObjects</summary>
    [Header("--OFF物件")]
    [SerializeField]
    private GameObject[] m_OffObjects;

    /// <summary>非活性時に表示する物件</summary>
    [Header("--非活性時的物件")]
    [SerializeField]
    private GameObject[] m_InactiveObjects;

    /// <summary>
    /// A zero ID for either sound means that sound is never played.
    /// </summary>
    [Header("--ON SE")]
    [SerializeField]
    private uint m_OnSeID;

    [Header("--OFFSE（用於切換群組時建議指定為0（不使用））")]
    [SerializeField]
    private uint m_OffSeID;

    private Toggle m_Toggle;
    private Text m_Text;
    private CircleOutline m_CircleOutline;

    /// <summary>
    /// on/offが切り替わったか
    /// </summary>
    private bool m_bOn;

    /// <summary>
    /// 値が変化したらコールバック
    /// </summary>
    private System.Action<bool, bool, int>  m_OnValueChanged;

    /// <summary>
    /// SEの制御を行うか
    /// </summary>
    private bool m_bControlSe;


    #region PROPELTY
    /// <summary>
    /// ID
    /// </summary>
    public int Id
    {
        get
        { return m_Id; }
        set
        { m_Id = value; }
    }

    /// <summary>
    /// ResultFilterの設定をする場合はToggle.isOnの代わりにこのプロパティを使用してください
    /// </summary>
    public Toggle Toggle
    {
        get
        {
            return m_Toggle ?? ( m_Toggle = GetComponent<Toggle>() );
        }

        set
        {
            m_Toggle = value;
        }
    }

    public Text Text
    {
        get
        {
            return m_Text ?? ( m_Text = GetComponentInChildren<Text>() );
        }

        set
        {
            m_Text = value;
        }
    }

    public CircleOutline CircleOutline
    {
        get
        {
            // Found only through m_Text, which is filled once Text has been read or set; before
            // that, this stays null.
            if (m_CircleOutline == null && m_Text)
                m_CircleOutline = m_Text.gameObject.GetComponent<CircleOutline>();
            return m_CircleOutline;
        }

        set
        {
            m_CircleOutline = value;
        }
    }

    /// <summary>
    /// テキストの取得
    /// </summary>
    public String ButtonText
    {
        get
        {
            // Reads the cached field, so this is empty until Text has been read or set.
            return m_Text != null ? m_Text.text : String.Empty;
        }
    }

    /// <summary>
    /// ON状態
    /// </summary>
    public bool isOn
    {
        get
        { 
          return Toggle.isOn;
        }

        set
        {
            // Setting Toggle.isOn fires OnValueChanged when the value changes; clearing
            // m_bControlSe around it keeps such code-driven changes silent.
            m_bControlSe = false;
            Toggle.isOn = value;
            m_bControlSe = true;
        }
    }
    #endregion


    /// <param name="onValueChanged"></param>
    public void Init(System.Action<bool, bool, int> onValueChanged)
    {
        // Removing first keeps a single listener when Init runs again (the group re-initialises its
        // children on every ResetChildReference).
        Toggle.onValueChanged.RemoveListener( OnValueChanged );
        Toggle.onValueChanged.AddListener( OnValueChanged );

        if(Toggle.targetGraphic)
        { 
            Toggle.targetGraphic.enabled = !Toggle.isOn;
        }

        // Replaying the current state with sound off sets the objects and seeds m_bOn; the
        // callback is also invoked here.
        m_bControlSe = false;
        m_OnValueChanged = onValueChanged;
        OnValueChanged( Toggle.isOn );
        m_bControlSe = true;
    }

    public void SetActive(bool isEnable)
    {
        Toggle.enabled = isEnable;

        for (int i = 0; i < m_InactiveObjects.Length; i++)
        {
            m_InactiveObjects[i].SetActive(!isEnable);
        }

        if (!isEnable)
        {
            var len = m_OnObjects.Length;
            for (int i = 0; i < len; i++)
            {
                m_OnObjects[i].SetActive(false);
            }

            len = m_OffObjects.Length;
            for (int i = 0; i < len; i++)
            {
                m_OffObjects[i].SetActive(false);
            }
            // Resetting m_bOn makes the next OnValueChanged treat the previous state as off.
            m_bOn = false;
        }
        else
        {
            // Re-enabling restores the objects from the Toggle's current value.
            var isOnNow = Toggle.isOn;
            var len = m_OnObjects.Length;
            for (int i = 0; i < len; i++)
            {
                m_OnObjects[i].SetActive(isOnNow);
            }

            len = m_OffObjects.Length;
            for (int i = 0; i < len; i++)
            {
                m_OffObjects[i].SetActive(!isOnNow);
            }
        }
    }

    /// <param name="value"></param>
    public void OnValueChanged(bool value)
    {
        // While the Toggle is disabled, changes are ignored entirely: no callback, sound or object
        // update, and m_bOn keeps its value.
        if (!Toggle.enabled)
            return;

        if(m_OnValueChanged != null)
        { 
            // m_bOn still holds the previous value here, so the callback receives the new state,
            // the old state and Id.
            m_OnValueChanged(value, m_bOn, m_Id);
        }

        if (m_bControlSe)
        {
            // Example: going from off to on with m_OnSeID 5 plays sound 5; a repeated on, with
            // m_bOn already true, plays nothing.
            if (m_OnSeID != ( uint ) 0 && value && !m_bOn)
            {
                SoundManager.PlaySE(m_OnSeID);
            }
            if (m_OffSeID != ( uint ) 0 && !value && m_bOn)
            {
                SoundManager.PlaySE(m_OffSeID);
            }
        }

        if(Toggle.targetGraphic)
        {
            // The target graphic shows only while the toggle is off.
            Toggle.targetGraphic.enabled = !value;
        }

        var len = m_OnObjects.Length;
        for (int i = 0; i < len; i++)
        {
            m_OnObjects[i].SetActive(value);
        }

        len = m_OffObjects.Length;
        for (int i = 0; i < len; i++)
        {
            m_OffObjects[i].SetActive(!value);
        }

        m_bOn = value;
    }
}
