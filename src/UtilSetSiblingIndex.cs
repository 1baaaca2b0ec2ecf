/*
 * Moves this object to the sibling position given by depth whenever the value is edited in the
 * Inspector.
 */
using UnityEngine;

/// <summary>
/// 再現ObjectをOrder順序移動させるスクリプト
/// </summary>
public class UtilSetSiblingIndex : MonoBehaviour
{
	private void OnValidate()
    {
        RefreshSiblingIndex();
    }

    private void RefreshSiblingIndex()
    {
        this.transform.SetSiblingIndex(depth);
    }
	
	public int depth;
}
