/*
 * Holds one count on its AutoDestruct while the ParticleSystem is alive and releases it when the
 * system stops.
 */
using UnityEngine;

public class ADC_Particle : AutoDestructChecker
{
    public ParticleSystem checkTarget;
    bool alive;

    public override void AdTargetInit()
    {
        this.alive = this.checkTarget != null;
        if (this.adTarget != null && this.alive)
        {
            this.adTarget.count++;
        }
    }

	void Update ()
    {
        var target = this.adTarget;
        if(target == null)
            return;

        if(this.checkTarget == null)
            return;

        // Each change in IsAlive flips the flag and moves the count by one in either direction.
        if(this.checkTarget.IsAlive() != this.alive)
        {
            this.alive = !this.alive;
            target.count += this.alive ? 1 : -1;
        }
	}
}
