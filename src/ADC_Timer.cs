/*
 * Holds one count on its AutoDestruct until the timer runs down.
 */
using UnityEngine;

public class ADC_Timer : AutoDestructChecker
{
    public float timer;

    public override void AdTargetInit()
    {
        if(this.adTarget != null && timer > 0)
        {
            this.adTarget.count++;
        }
    }

	void Update ()
    {
        if (this.adTarget == null)
            return;

        if (this.timer <= 0)
            return;

        this.timer -= Time.deltaTime;
        // Only the frame that crosses zero decrements. For example, 0.1 minus 0.2 gives -0.1, and
        // later frames return early.
        if (this.timer <= 0)
        {
            this.adTarget.count--;
        }
	}
}
