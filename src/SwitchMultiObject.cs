/*
 * Shows one object from a list, chosen by index. Switch clamps the index to the list and activates
 * only the matching entry. OnValidate reapplies the stored index after Inspector edits, in edit
 * mode as well.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 複数オブジェクトを切り替え
/// SwitchMultiObject
/// </summary>
[ExecuteInEditMode]
public class SwitchMultiObject : MonoBehaviour
{
    /// <summary>インデックス</summary>
    [Header("--顯示索引")]
    [SerializeField]
    private int m_Index = 0;

    /// <summary>ONオブジェクト</summary>
    [Header("--切換物件")]
    [SerializeField]
    private List<GameObject> m_SwitchObjects;

    
    /// <summary>
    /// 切り替えオブジェクト数
    /// オブジェクト配列数
    /// </summary>
    public int switchCount{ get { return m_SwitchObjects.Count; } }

    /// <summary>
    /// 現在のインデックス番号を返します
    /// </summary>
    public int index { get { return  m_Index; } }

    #region 実行関数
    //----------------------------------------

    void OnValidate()
    {
        Switch( m_Index );
    }

    //----------------------------------------
    #endregion






    /// <summary>オブジェクト更新</summary>
    void UpdateObj()
    {
        for (int i = 0; i < m_SwitchObjects.Count; i++)
        {
            // Null entries are skipped; every other entry is active only at the stored index.
            if (m_SwitchObjects[i] != null )
                m_SwitchObjects[i].SetActive( m_Index == i );
        }
    }

    #region ステータス切り替え関数
    //----------------------------------------
    
    /// <summary>ステータス切り替え関数</summary>
    /// <param name="_index">セットするインデックス番号</param>
    public void Switch( int _index )
    {
        // Example: with three objects, Switch(5) stores 2 and Switch(-1) stores 0.
        m_Index = Mathf.Clamp( _index , 0 , switchCount-1 );
        UpdateObj();
    }

    //----------------------------------------
    #endregion





    /// <summary>
    /// スイッチオブジェクトグループ取得
    /// </summary>
    public List<GameObject> GetSwitchObjects(){
        // Returns the list itself, so edits to it change what Switch controls.
        return m_SwitchObjects;
    }
}
