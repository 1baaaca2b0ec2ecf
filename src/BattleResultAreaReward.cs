/*
 * Shows the area reward result and plays its sound cues on a timer. Disp activates the object and
 * starts SETimeline, which steps through seList in order. As each cue's start time is reached, it
 * plays, loops or stops a sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleResultAreaReward : MonoBehaviour
{
    [SerializeField] private Animator m_Animator;
	[SerializeField] private Transform m_ObjParent;

    [SerializeField]
    private CutInSkillSetting.sSeSetting[] seList;

    public Animator AnimatorData
    {
        get { return m_Animator; }
    }

	public Transform ObjParent
	{
		get { return m_ObjParent; }
	}

    public void Disp()
    {
        gameObject.SetActive(true);
        StartCoroutine("SETimeline");
    }

	public void Hide()
	{
        gameObject.SetActive( false );
        // Stopping by name matches the string that Disp passes to StartCoroutine.
        StopCoroutine("SETimeline");
	}

    /// <summary>
    /// Elapsed time grows by masterDeltaTime once a frame, after each yield, so a cue at 1.0 s
    /// fires after about 1.0 s.
    /// </summary>
    IEnumerator SETimeline()
    {
        float nowtime = 0;
        int nowPlaySECount = 0;
        do
        {
            CheckPlaySE(nowtime, ref nowPlaySECount);
            yield return null;
            nowtime += BattleManager.masterDeltaTime;
        } while (nowPlaySECount < seList.Length);
    }

    /// <summary>
    /// Checks only the next cue, so seList must be sorted by startTime, and at most one cue fires
    /// per frame. Two cues with the same time fire on consecutive frames. An empty list ends the
    /// timeline after one frame.
    /// </summary>
    void CheckPlaySE(float nowtime, ref int nowPlaySECount)
    {
        if (nowPlaySECount < seList.Length && seList[nowPlaySECount].startTime <= nowtime)
        {
            switch (seList[nowPlaySECount].seType)
            {
            case CutInSkillSetting.eSeType.OneShot:
                SoundManager.PlaySE(seList[nowPlaySECount].seNo, false);
                break;
            case CutInSkillSetting.eSeType.Loop:
                SoundManager.PlaySE(seList[nowPlaySECount].seNo, true);
                break;
            case CutInSkillSetting.eSeType.Stop:
                SoundManager.StopSEGroup(seList[nowPlaySECount].seNo);
                break;
            }
            nowPlaySECount++;
        }
    }
}
