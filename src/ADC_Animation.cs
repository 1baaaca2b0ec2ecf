/*
 * Keeps the AutoDestruct counter raised by one while checkTarget plays, adding one when playback
 * starts and removing one when it stops.
 */
using UnityEngine;

public class ADC_Animation : AutoDestructChecker {
	public Animation  checkTarget = null;
	
	bool playing;

	public override void AdTargetInit()
	{
		playing = (checkTarget != null);

		if (adTarget != null && playing)
		{
			adTarget.count++;
		}
	}

	void Update()
	{
		if (adTarget == null) {
			return;
		}
		if (checkTarget == null) {
			return;
		}

		if (checkTarget.isPlaying != playing)
		{
			playing = ! playing;
			adTarget.count += (playing ? 1 : -1);
		}
	}
}
