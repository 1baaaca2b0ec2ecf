/*
 * Keeps its AutoDestruct's count raised while the Animator's layer-0 state plays, then lowers it
 * by one when that state reaches its end.
 */
using UnityEngine;

public class ADC_Animator : AutoDestructChecker
{
    public Animator checkTarget;
    bool playing;

    public override void AdTargetInit()
    {
        this.playing = this.checkTarget != null;
        if (this.adTarget != null && this.playing)
        {
            this.adTarget.count++;
        }
    }

	void Update ()
    {
        var target = this.adTarget;
        if (target == null)
            return;

        if (this.checkTarget == null)
            return;

        var info = this.checkTarget.GetCurrentAnimatorStateInfo(0);

        // A normalizedTime of 1 or more means the state has played through once, which flips
        // playing to false and decrements; it rises again only through AdTargetInit.
        if (this.playing && info.normalizedTime >= 1)
        {
            this.playing = !this.playing;
            target.count += this.playing ? 1 : -1;
        }
	}
}
