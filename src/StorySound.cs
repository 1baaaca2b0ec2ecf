/*
 * Plays, stops and switches sound effects and BGM for scenario commands through SoundManager,
 * keyed by the "storage" ID. PlaySE can delay the start, cut the sound after a set time, and
 * report completion either at once or when the sound ends. The pending report is held in
 * m_endCall, which a later PlaySE replaces and a skip drops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class StorySound : StoryComBase
{
	static readonly string KEY_STORAGE = "storage";
	static readonly string KEY_LOOP = "loop";
	static readonly string KEY_STARTTIME = "start_time";
	static readonly string KEY_LOOPTIME = "loop_time";
	static readonly string KEY_WAIT = "wait";

	System.Action m_endCall;

	public void PlaySE(Dictionary<string, object> _param , System.Action _endCall)
	{
		uint id = DataGetter.GetDicValue<uint> (_param , KEY_STORAGE , 0);
		bool loop = DataGetter.GetDicValue<bool> (_param , KEY_LOOP , false);
		float startTime = DataGetter.GetDicValue<float> (_param , KEY_STARTTIME , 0);
		float loopTime = DataGetter.GetDicValue<float> (_param , KEY_LOOPTIME , 0);
		bool wait = DataGetter.GetDicValue<bool> (_param , KEY_WAIT , false);

		// ID 0 returns without playing anything and without calling _endCall.
		if (id == 0) {
			return;
		}

		StartCoroutine (PlaySE (id, loop , startTime , loopTime , wait , _endCall));

	}

	IEnumerator PlaySE(uint _id , bool _loop , float _startTime , float _loopTime , bool wait , System.Action _endCall)
	{
		//開始時間の調整
		m_endCall = _endCall;
		// The start delay scales with playback speed; the loop time below does not.
		if (!Mathf.Approximately (_startTime, 0)) {
			yield return new WaitForSeconds (_startTime * StoryScenario.PlaySpeed);
		}

		//終了待ちにしたいとき
		if (wait) {
			// With wait, PlayEnd runs when the sound ends; without it, PlayEnd runs right after
			// the sound starts.
			SoundManager.PlaySE (_id, () => {
				PlayEnd ();
			}, _loop);
		} else {

			SoundManager.PlaySE (_id, _loop);
			PlayEnd ();
		}


		//ループ時間の調整
		if (!Mathf.Approximately (_loopTime, 0)) {
			// After the loop time, the whole group for this ID is stopped.
			yield return new WaitForSeconds (_loopTime);

			//止める
			SoundManager.StopSEGroup (_id, true);
		}


	}

	//--------------------------------------------
	// SE 停止
	//--------------------------------------------
	public void StopSE(Dictionary<string , object> _param)
	{
		uint id = DataGetter.GetDicValue<uint> (_param , KEY_STORAGE , 0);

		// ID 0 stops every SE; any other ID stops only its own group.
		if (id == 0) {
			SoundManager.StopAllSE (true , 2.0f);
		}else {
			SoundManager.StopSEGroup (id);
		}
	}

	//--------------------------------------------
	// BGM
	//--------------------------------------------
	public void PlayBGM(Dictionary<string , object> _param)
	{
		uint id = DataGetter.GetDicValue<uint> (_param , KEY_STORAGE , 0);

		// ID 0 stops the BGM; any other ID crossfades to that track.
		if (id == 0) {
			SoundManager.StopBGM (true);
		}else {
			SoundManager.PlayCrossBGM (id , true);
		}
	}

	void PlayEnd()
	{
		if (m_endCall != null) {
			// The field is cleared before the call, so the callback fires once, and a PlaySE
			// started from inside it keeps its own callback.
			System.Action callBack = m_endCall;
			m_endCall = null;
			callBack ();
		}
	}



	//途中で飛んだ
	public override void OnTouchTextEnd ()
	{
		base.OnTouchTextEnd ();
		// Drops the pending callback, so a waited SE that ends after the skip does not fire it.
		m_endCall = null;
	}
}
