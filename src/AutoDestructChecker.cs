/*
 * Base for components that raise and lower an AutoDestruct's count; SetAutoDestruct must come
 * before AdTargetInit.
 */
using UnityEngine;

public class AutoDestructChecker : MonoBehaviour
{
    protected AutoDestruct adTarget;

    public void SetAutoDestruct(AutoDestruct target)
    {
        this.adTarget = target;
    }

    public virtual void AdTargetInit()
    {
    }
}
