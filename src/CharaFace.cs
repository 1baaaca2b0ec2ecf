/*
 * Draws a character stand picture with a swappable face overlay, an optional mask, blinking eyes
 * and moving lips. SetFace builds the face sprite name from the character ID, the serialized form
 * type and a face number. It shows the overlay only when the atlas holds that sprite, toggles the
 * mask, and passes the same atlas and IDs to EyeWink and LipSync. SetForm picks the body atlas and
 * applies the ADV size and position. StartWink reads the face number that SetFace stored, so
 * SetFace must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
using System.Linq;

/// <summary>
/// キャラ 表情制御.
/// </summary>
public class CharaFace : MonoBehaviour
{
	//アニメ種類
	private enum eCharaType
	{
		A = 1,
		B,
		C,
		D,
		E,
		F,
	}

	/// <summary>
	/// Face numbers listed here can blink; SetFaceEyeWink uses the first entry.
	/// </summary>
	[HeaderAttribute("--有眨眼的臉部編號")]
	[SerializeField]
	private int[] m_LipSyncFaceID;

	[HeaderAttribute("--表情數量")]
	[SerializeField]
	private int m_Max;

	[SerializeField]
	private LipSync m_LipSync;

	[SerializeField]
	private EyeWink m_EyeWink;

	//タイプ
	[HeaderAttribute("--立繪類型")]
	[SerializeField]
	private eCharaType m_eType;

	//フェイス差分
	[HeaderAttribute("--臉部圖像")]
	[SerializeField]
	private AlphaSplitImage m_FaceImage;

	[HeaderAttribute("--立繪遮罩物件")]
	[SerializeField]
	private GameObject m_FormMaskObject;

	//フォーム
	[HeaderAttribute("--立繪圖像")]
	[SerializeField]
	private AlphaSplitAtlas[] m_FormAtlas;

	[HeaderAttribute("ADV時的顯示尺寸")]
	[SerializeField]
	private Vector2 m_ADVSize = Vector2.one;

	[HeaderAttribute("ADV時的顯示位置")]
	[SerializeField]
	private Vector2 m_ADVPosition;

	private Image m_StandImage;
	private AlphaSplitImage m_FormImage;

	private readonly string FACE_FORMAT = "chara_{0}_{1}_{2}_1";

	//表情タイプ
	private int m_FaceType;

	void Awake() {
		StopLipSync();
	}

	public void SetFace(AlphaSplitAtlas _atlas, uint _charaId, int _faceType)
	{
		if (_atlas == null)
		{
			return;
		}

		if (m_FaceImage == null)
		{
			return;
		}

		if (null == m_StandImage)
		{
			m_StandImage = GetComponent<Image>();
		}
		//現在の表情タイプを覚えておく
		m_FaceType = _faceType;
		// The raw value is kept in m_FaceType before this clamp. With m_Max 5, a face of 7 is
		// stored as 7 but drawn as face 1, so StartWink checks the unclamped 7.
		if (_faceType > m_Max || _faceType <= 0)
		{
			_faceType = 1;
		}

		m_FaceImage.Atlas = _atlas;

		// Example: character 12, form type B and face 3 give "chara_00012_02_03_1".
		string sSpriteName = string.Format(FACE_FORMAT, _charaId.ToString("00000"), ((int)m_eType).ToString("00"), _faceType.ToString("00"));
		// The overlay stays hidden when the stand image already uses this sprite name or when the
		// atlas lacks it.
		if (m_StandImage.sprite.name != sSpriteName && _atlas.Contains(sSpriteName))
		{
			m_FaceImage.SetSprite(sSpriteName);
			m_FaceImage.gameObject.SetActive(true);
		}
		else
		{
			m_FaceImage.gameObject.SetActive(false);
		}

		if (isSetFormMask())
		{
			// For faces above 1 the base image turns transparent and the mask object is shown;
			// face 1 restores white and hides the mask.
			if (_faceType > 1)
			{
				setFormClear(true);
				m_FormMaskObject.SetActive(true);
			}
			else
			{
				setFormClear(false);
				m_FormMaskObject.SetActive(false);
			}
		}

		//まばたき可能かチェックしてセット
		if (Array.IndexOf(m_LipSyncFaceID, _faceType) != -1 && null != m_EyeWink)
		{
			m_EyeWink.SetWink(_atlas, _charaId, (int)m_eType, _faceType);
		}

		if (null != m_LipSync)
		{
			m_LipSync.SetLip(_atlas, _charaId, (int)m_eType, _faceType);
		}
	}

	public void SetForm(int _formType, bool _isADV, bool _isBig)
	{
		if (m_FormAtlas != null && 0 < m_FormAtlas.Length)
		{
			if (null == m_FormImage)
			{
				m_FormImage = GetComponent<AlphaSplitImage>();
			}
			// An out-of-range form index keeps the current atlas, but the ADV transform below
			// still applies.
			if (m_FormAtlas.Length > _formType)
			{
				m_FormImage.Atlas = m_FormAtlas[_formType];

			}
		}

		transform.localScale = _isADV ? (Vector3)m_ADVSize : Vector3.one;
		// The position moves to the ADV offset only in ADV mode when not big, while the scale
		// depends on ADV alone.
		transform.localPosition = _isADV && !_isBig ? (Vector3)m_ADVPosition : Vector3.zero;
	}

	/// <summary>
	/// リップシンク再生
	/// </summary>
	public void StartLipSync()
	{
		if (null != m_LipSync)
		{
			m_LipSync.StartSync();
		}
	}

	/// <summary>
	/// リップシンク停止
	/// </summary>
	public void StopLipSync()
	{
		if (null != m_LipSync)
		{
			m_LipSync.StopSync();
		}
	}

	public void StartWink()
	{
		if (Array.IndexOf(m_LipSyncFaceID, m_FaceType) != -1 && null != m_EyeWink)
		{
			m_EyeWink.StartWink();
		}
		else
		{
			StopWink();
		}
	}

	public void StopWink()
	{
		if (null != m_EyeWink)
		{
			m_EyeWink.StopWink();
		}
	}

	public bool IsEyeWinkFace() {
		return m_LipSyncFaceID != null && m_LipSyncFaceID.Length > 0;
	}

	public void SetFaceEyeWink(AlphaSplitAtlas _atlas, uint _charaId) {
		if (m_LipSyncFaceID == null || m_LipSyncFaceID.Length <= 0) {
			return;
		}
		SetFace(_atlas, _charaId, m_LipSyncFaceID[0]);
		StartWink();
		StopLipSync();
	}

	bool isSetFormMask()
	{
		return m_FormMaskObject != null;
	}

	void setFormClear( bool isClear )
	{
		Image image = GetComponent<Image>();
		if (image != null)
		{
			image.color = isClear ? Color.clear : Color.white;
		}
	}
}
