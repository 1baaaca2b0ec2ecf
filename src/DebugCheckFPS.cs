/*
 * Singleton frame-rate readout that starts hidden and refreshes its text every half second while
 * active. ChangeActive toggles it on and off.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugCheckFPS : SingletonMonoBehaviour<DebugCheckFPS>
{
	[SerializeField]
	private Text fpsText02;

	private float fps01;

	private float m_fUpdateFpsTime;

	private float m_fFps;

	private void Awake()
	{
		bool isInstance = SingletonMonoBehaviour<DebugCheckFPS>.isInstance;
		base.Awake();
		// Hides itself right after registering as the instance, so it stays off until ChangeActive
		// is called.
		SingletonMonoBehaviour<DebugCheckFPS>.Instance.gameObject.SetActive(false);
	}

	private void Start()
	{
		m_fUpdateFpsTime = 0f;
	}

	private void Update()
	{
		m_fUpdateFpsTime -= Time.deltaTime;
		if (m_fUpdateFpsTime <= 0f)
		{
			// Uses only the last frame's time and does not average. For example, deltaTime 0.02
			// shows 50.
			m_fFps = 1f / Time.deltaTime;
			m_fUpdateFpsTime = 0.5f;
			fpsText02.text = m_fFps.ToString();
		}
	}

	public static void ChangeActive()
	{
		if (SingletonMonoBehaviour<DebugCheckFPS>.isInstance)
		{
			SingletonMonoBehaviour<DebugCheckFPS>.Instance.gameObject.SetActive(!SingletonMonoBehaviour<DebugCheckFPS>.Instance.gameObject.activeSelf);
		}
	}
}
