/*
 * Animates a mouth using three overlay images. SetLip loads each image from a per-face row of
 * mouth IDs and stops playback. StartSync then lets Update step through three mouth shapes at
 * random 0.05 to 0.15 second intervals until StopSync.
 */
using UnityEngine;
using System;
using UnityUI;

/// <summary>
/// リップシンク再生.
/// </summary>
public class LipSync : MonoBehaviour
{
	private static readonly float m_WaitTimeMin = 0.05f;
	private static readonly float m_WaitTimeMax = 0.15f;

	private static readonly string FACE_FORMAT = "chara_{0}_{1}_00_{2}";

	private static readonly int MAX_LIP = 3;

	private enum eType
	{
		x,
		y,
		z
	}

	[SerializeField]
	private AlphaSplitImage m_AlphaLip_1;

	[SerializeField]
	private AlphaSplitImage m_AlphaLip_2;

	[SerializeField]
	private AlphaSplitImage m_AlphaLip_3;

	[SerializeField]
	private Vector3[] m_MouceID;

	private float m_delay;

	private bool m_isPlay;

	private int m_LipCnt;

	//有効な口パク画像かどうかをチェック
	private bool m_IsSpeekOK = true;

	void Awake()
	{
		m_delay = 0;
		m_isPlay = false;
	}

	void Update()
	{
		//再生中で待機時間を過ぎていれば口パクを切り替え
		if (m_isPlay && m_IsSpeekOK && m_delay <= TimeManager.realtimeSinceStartup && !StoryScenario.IsOpenMenu)
		{
			for (int i = 0; i < MAX_LIP; ++i)
			{
				// The first image stays enabled at every step; the second joins on step 1 half of
				// the time, and the third joins on step 2.
				m_AlphaLip_1.enabled = true;
				m_AlphaLip_2.enabled = (m_LipCnt == 1) && UnityEngine.Random.Range(0, 2) != 0;
				m_AlphaLip_3.enabled = (m_LipCnt == 2);
			}

			m_LipCnt++;

			//リミットがオーバーしないように比較
			if (MAX_LIP <= m_LipCnt)
			{
				m_LipCnt = 0;
			}

			m_delay = TimeManager.realtimeSinceStartup + (UnityEngine.Random.Range(m_WaitTimeMin, m_WaitTimeMax));
		}
	}

	public void SetLip(AlphaSplitAtlas _atlas, uint _charaId, int _formType, int _faceType)
	{
		// This is reset before the three loads, so any slot with ID 0 leaves animation off until
		// the next SetLip.
		m_IsSpeekOK = true;

		SetSprite(m_AlphaLip_1, eType.x, _atlas, _charaId, _formType, _faceType);
		SetSprite(m_AlphaLip_2, eType.y, _atlas, _charaId, _formType, _faceType);
		SetSprite(m_AlphaLip_3, eType.z, _atlas, _charaId, _formType, _faceType);

		m_isPlay = false;

		if (null != m_AlphaLip_1)
		{
			m_AlphaLip_1.enabled = false;
			m_AlphaLip_1.ShowingImage.enabled = false;
		}

		if (null != m_AlphaLip_2)
		{
			m_AlphaLip_2.enabled = false;
			m_AlphaLip_2.ShowingImage.enabled = false;
		}

		if (null != m_AlphaLip_3)
		{
			m_AlphaLip_3.enabled = false;
			m_AlphaLip_3.ShowingImage.enabled = false;
		}
	}

	void SetSprite(AlphaSplitImage image, eType type, AlphaSplitAtlas _atlas, uint _charaId, int _formType, int _faceType)
	{
		// Faces beyond the table are skipped, and face 0 is treated as face 1. Example: face 2
		// with row (4, 5, 0) loads mouths 4 and 5, hides the third image and disables speech.
		if (null == image || m_MouceID.Length < _faceType)
		{
			return;
		}

		if (_faceType == 0)
		{
			_faceType = 1;
		}

		//引数から再セット
		image.Atlas = _atlas;
		int iFaceID = 0;
		switch (type)
		{
			case eType.x:
				iFaceID = (int)m_MouceID[_faceType - 1].x;
				break;
			case eType.y:
				iFaceID = (int)m_MouceID[_faceType - 1].y;
				break;
			case eType.z:
				iFaceID = (int)m_MouceID[_faceType - 1].z;
				break;
		}

		//リップシンク不可能なもの(0)かどうか
		if (iFaceID == 0)
		{
			m_IsSpeekOK = false;
		}

		// The face part of the name is always "00", so only the character, form and mouth ID vary.
		image.SetSprite(string.Format(FACE_FORMAT, _charaId.ToString("00000"), _formType.ToString("00"), iFaceID));
		image.gameObject.SetActive(0 != iFaceID);
		image.enabled = false;
	}

	/// <summary>
	/// パク
	/// </summary>
	public void StartSync()
	{
		// Playback starts only when all three images are assigned.
		if (null == m_AlphaLip_1 || null == m_AlphaLip_2 || null == m_AlphaLip_3)
		{
			return;
		}

		m_isPlay = true;
	}

	/// <summary>
	/// パク 停止
	/// </summary>
	public void StopSync()
	{
		m_isPlay = false;

		if (null != m_AlphaLip_2)
		{
			m_AlphaLip_2.enabled = false;
			m_AlphaLip_2.ShowingImage.enabled = false;
		}

		if (null != m_AlphaLip_3)
		{
			m_AlphaLip_3.enabled = false;
			m_AlphaLip_3.ShowingImage.enabled = false;
		}
	}
}
