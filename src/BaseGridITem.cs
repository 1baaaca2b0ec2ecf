/*
 * Base grid cell with selection state, an index, an icon and empty tap and long-tap hooks for
 * subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseGridItem : MonoBehaviour
{
    protected bool m_isLongPress;
    bool m_isDrag;
    public bool IsSelected { get; set; }

    [SerializeField]
    protected Image m_Icon;

    public int index { get; protected set; }

    public virtual void OnItemTap() { }
    public virtual void OnItemLongTap() { }
}
