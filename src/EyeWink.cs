/*
 * Plays random blinks using two overlay images. An open eye shows neither image, a half-closed eye
 * shows the first, and a closed eye shows the second. SetWink loads both sprites and StartWink
 * arms playback. Update then starts one of three blink coroutines by name after a random real-time
 * wait, and StopWink cancels any running blink and reopens the eye.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityUI;

/// <summary>
/// まばたきアニメ再生.
/// </summary>
public class EyeWink : MonoBehaviour
{
	private static readonly float m_WaitTimeMin = 2f;
	private static readonly float m_WaitTimeMax = 5f;

	private static readonly int m_PatternAll = 3;

	private static readonly string FACE_FORMAT = "chara_{0}_{1}_{2}_{3}";

	private static readonly string COROUTINE_FORMAT = "Pattern";

	[SerializeField]
	private AlphaSplitImage m_AlphaEye_1;

	[SerializeField]
	private AlphaSplitImage m_AlphaEye_2;

	private float m_Delay;

	private bool m_IsPlay;

	private bool m_NowPlay;

	private Coroutine m_WinkCoroutine;

	void Awake()
	{
		OpenEye();
	}

	void OnEnable()
	{
		// Disabling the object stops its coroutines, so a blink cut off that way would leave this
		// flag true and block every later blink.
		m_NowPlay = false;
	}

	void Update()
	{
		//待機時間を過ぎていて再生中でなければまばたき開始
		if (m_Delay < TimeManager.realtimeSinceStartup && !m_NowPlay && m_IsPlay && !StoryScenario.IsOpenMenu )
		{
			m_NowPlay = true;
			// Random.Range with ints excludes the upper bound, so this yields Pattern1 to
			// Pattern3.
			string sPlayCoroutine = COROUTINE_FORMAT + UnityEngine.Random.Range(1, m_PatternAll + 1);
			m_WinkCoroutine = StartCoroutine(sPlayCoroutine);
			// The next blink waits 2 to 5 seconds from now. Because m_Delay starts at 0, the first
			// blink comes right after StartWink.
			m_Delay = TimeManager.realtimeSinceStartup + UnityEngine.Random.Range(m_WaitTimeMin, m_WaitTimeMax);
		}
	}

	public void SetWink(AlphaSplitAtlas _atlas, uint _charaId, int _formType, int _faceType)
	{
		m_AlphaEye_1.Atlas = _atlas;
		m_AlphaEye_2.Atlas = _atlas;
		//目の部分
		m_AlphaEye_1.SetSprite(string.Format(FACE_FORMAT, _charaId.ToString("00000"), _formType.ToString("00"), _faceType.ToString("00"), 2));
		//閉じた目の部分
		m_AlphaEye_2.SetSprite(string.Format(FACE_FORMAT, _charaId.ToString("00000"), _formType.ToString("00"), _faceType.ToString("00"), 3));
	}

	/// <summary>
	/// A single blink lasting about 0.4 seconds.
	/// </summary>
	IEnumerator Pattern1()
	{
		//半目
		SpaceEye();
		yield return new WaitForSeconds(0.1f);

		//閉じる
		CloseEye();
		yield return new WaitForSeconds(0.2f);

		//半目
		SpaceEye();
		yield return new WaitForSeconds(0.1f);

		//開く
		OpenEye();
		m_NowPlay = false;
	}

	/// <summary>
	/// A double blink with a 0.2 second open gap between the two closures.
	/// </summary>
	IEnumerator Pattern2()
	{
		//半目
		SpaceEye();
		yield return null;

		//とじる
		CloseEye();
		yield return new WaitForSeconds(0.1f);

		//開く
		OpenEye();
		yield return new WaitForSeconds(0.2f);

		//閉じる
		CloseEye();
		yield return new WaitForSeconds(0.1f);

		//半目
		SpaceEye();
		yield return null;

		//開く
		OpenEye();
		m_NowPlay = false;
	}

	/// <summary>
	/// Two full blinks separated by 0.4 seconds with the eye open.
	/// </summary>
	IEnumerator Pattern3()
	{
		//半目
		SpaceEye();
		yield return null;

		//閉じる
		CloseEye();
		yield return new WaitForSeconds(0.1f);

		//半目
		SpaceEye();
		yield return null;

		//開く
		OpenEye();
		yield return new WaitForSeconds(0.4f);

		//半目
		SpaceEye();
		yield return null;

		//閉じる
		CloseEye();
		yield return new WaitForSeconds(0.1f);

		//半目
		SpaceEye();
		yield return null;

		//開く
		OpenEye();
		m_NowPlay = false;
	}

	void OpenEye()
	{
		m_AlphaEye_1.gameObject.SetActive(false);
		m_AlphaEye_2.gameObject.SetActive(false);
	}

	void SpaceEye()
	{
		m_AlphaEye_1.gameObject.SetActive(true);
		m_AlphaEye_2.gameObject.SetActive(false);
	}

	void CloseEye()
	{
		m_AlphaEye_1.gameObject.SetActive(false);
		m_AlphaEye_2.gameObject.SetActive(true);
	}

	public void StartWink()
	{
		m_IsPlay = true;
	}

	public void StopWink()
	{
		m_IsPlay = false;
		m_NowPlay = false;
		if (m_WinkCoroutine != null)
		{
			StopCoroutine(m_WinkCoroutine);
			m_WinkCoroutine = null;
		}
		OpenEye();
	}
}
