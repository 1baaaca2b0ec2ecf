/*
 * Toggles two groups of objects in opposition: the ON group is active when isOn is true and the
 * OFF group when it is false. Setting isOn, calling Switch and editing in the Inspector all route
 * through UpdateObj, in edit mode as well.
 */
using UnityEngine;

/// <summary>
/// オブジェクトON/OFF切り替え
/// SwitchObject
/// </summary>
[ExecuteInEditMode]
public class SwitchObject : MonoBehaviour
{
    /// <summary> ON/OFF </summary>
    [Header("--OnOff")]
    [SerializeField]
    private bool m_IsOn = false;

    /// <summary>ONオブジェクト</summary>
    [Header("--ON物件")]
    [SerializeField]
    private GameObject[] m_OnObjects;

    /// <summary>OFFオブジェクト</summary>
    [Header("--OFF物件")]
    [SerializeField]
    private GameObject[] m_OffObjects;


    #region 実行関数
    //----------------------------------------

    /// <summary>ON/OFF性質</summary>
    public bool isOn
    {
        get
        { return m_IsOn;}
        set
        {
            m_IsOn = value;
            
            // Refreshing here keeps the objects in step with the flag on every set.
            UpdateObj();
        }
    }

    void OnValidate()
    {
        UpdateObj();
    }

    /// <summary>オブジェクト更新</summary>
    void UpdateObj()
    {
        // Null entries are skipped in both groups.
        for (int i = 0; i < m_OnObjects.Length; i++)
        {
            if (m_OnObjects[i] != null )
                m_OnObjects[i].SetActive( isOn );
        }

        for (int i = 0; i < m_OffObjects.Length; i++)
        {
            if (m_OffObjects[i] != null )
                m_OffObjects[i].SetActive( !isOn );
        }
    }

    //----------------------------------------
    #endregion

    #region 切り替え関数
    //----------------------------------------

    /// <summary>切り替え（ON<->OFF）</summary>
    public void Switch()
    {
        // Going through the property rather than the field makes the objects refresh.
        isOn = !isOn;
    }

    //----------------------------------------
    #endregion

     /// <summary>
    /// オンオブジェクト配列取得
    /// </summary>
    public GameObject[] GetOnObjects(){
        // Returns the serialized array itself.
        return m_OnObjects;
    }
    /// <summary>
    /// オフオブジェクト配列取得
    /// </summary>
    public GameObject[] GetOffObjects(){
        return m_OffObjects;
    }
}
