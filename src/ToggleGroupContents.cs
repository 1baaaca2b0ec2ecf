/*
 * Gathers the ToggleContents under this object into an array sorted by Id and relays each child's
 * change callback through the onValueChanged event. The array is built lazily, by the contents
 * getter or in Start. ResetChildReference rebuilds it, turns on one child and initialises every
 * child.
 */
using System;
using UnityEngine;

public class ToggleGroupContents : MonoBehaviour
{
    /// <summary>
    /// 子要素GameObject
    /// </summary>
    private ToggleContents[] m_Contents;

    /// <summary>子要素GameObject</summary>
    public ToggleContents[] contents
    {
        get
        {
            if (m_Contents == null)
            {
                ResetChildReference();
            }
            return m_Contents;
        }

        set
        {
            m_Contents = value;
        }
    }

    public event Action<bool, bool, int> onValueChanged;

    /// <summary>
    /// 子のToggleContentsコンテンツ数
    /// </summary>
    public int contentsCount { get { return contents.Length; } }

    void Start()
    {
        if (m_Contents == null)
        {
            ResetChildReference();
        }
    }

    void OnValueChanged(bool isOn ,bool preValue , int num)
    {
        if (onValueChanged != null)
        {
            onValueChanged(isOn ,preValue, num);
        }
    }


    /// <summary>
    /// コンテンツGameObject取得
    /// </summary>
    /// <param name="index"></param>
    public ToggleContents GetContent(int index)
    {
        return contents[index];
    }

    /// <summary>
    /// 子要素群への参照を更新
    /// </summary>
    public void ResetChildReference(uint id = 0)
    {
        m_Contents = GetComponentsInChildren<ToggleContents>(m_IncludeInactive);

        if (m_Contents == null) return;

        // Sorts ascending by Id, so array positions follow Id order, not hierarchy order.
        Array.Sort(contents,(a,b)=>
        {
            return a.Id - b.Id;
        });

        // id is an array position after sorting; when it is not below the count, the method
        // returns before any child is initialised.
        if ((uint)m_Contents.Length <= id)
            return;

        contents[id].Toggle.isOn = true;

        for (int i = 0; i < contents.Length; i++)
        {
            contents[i].Init(this.OnValueChanged);
        }

    }


    [Header("--是否包含非執行中的物件")]
    [SerializeField]
    private bool m_IncludeInactive = true;

    public int GetOnToggleID()
    {
        for(int i = 0 ; i < contents.Length ; i++)
        {
            if(contents[i].Toggle.isOn == true)
            {
                // Returns the array position of the first child that is on, or -1 when none is.
                return i;
            }
        }
        return -1;
    }
}
