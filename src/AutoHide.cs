/*
 * Deactivates its GameObject in LateUpdate once the checkers' count falls to zero or below.
 */
using UnityEngine;

public class AutoHide : AutoDestruct
{
    void LateUpdate()
    {
        if (this.count <= 0)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void SetActive(bool active)
    {
        if (active)
        {
            // Deactivating first and zeroing the count lets each checker register from a fresh
            // start before reactivation. With no checkers, the next LateUpdate hides it again.
            this.gameObject.SetActive(false);
            this.count = 0;
            AutoDestructChecker[] checkers = GetComponents<AutoDestructChecker>();
            for (int i = checkers.Length - 1; i >= 0; i--)
            {
                checkers[i].SetAutoDestruct(this);
                checkers[i].AdTargetInit();
            }
        }

        this.gameObject.SetActive(active);
    }
}
