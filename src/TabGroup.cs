/*
 * Keeps one tab of a set highlighted by telling each item whether its position matches the chosen
 * index; an index outside the set highlights none.
 */
using UnityEngine;

public class TabGroup : MonoBehaviour {

    [SerializeField]
    BaseTabItem[] m_TabItems;
    int m_Index = 0;

    public void SetOnClick(OnClickTabItem callback) {

        for (int i = 0; i < m_TabItems.Length; ++i) {
            m_TabItems[i].SetOnClick(callback);
        }
    }

    public void OnSelectTab(int tabIndex) {
        // Only this click path plays sound effect 1; SetSelectTab changes the selection silently.
        SoundManager.PlaySE(1u, false);

        m_Index = tabIndex;
        int index = 0;

        for (int i = 0; i < m_TabItems.Length; ++i) {
            m_TabItems[i].OnChangeState(( m_Index == index));
            ++index;
        }
    }

    public void SetSelectTab(int tabIndex)
    {
        m_Index = tabIndex;
        int index = 0;

        for (int i = 0; i < m_TabItems.Length; ++i)
        {
            m_TabItems[i].OnChangeState((m_Index == index));
            ++index;
        }
    }

}
