/*
 * A menu with no content that, after base setup, runs the tutorial process when
 * TutorialManager.isInstance holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuEmpty : BaseMenu
{
	public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);
		if (TutorialManager.isInstance)
		{
			TutorialManager.TutorialProcessRun();
		}
	}
}
