/*
 * Passes face changes straight to the CharaFace assigned in the inspector, adding no checks of its
 * own.
 */
using UnityEngine;
using UnityUI;

/// <summary>
/// キャラ アニメーション,リップシンク 制御.
/// </summary>
public class CharaForm : MonoBehaviour {

	[SerializeField]
	CharaFace m_Face;

	public void SetFace(AlphaSplitAtlas _atlas, uint _charaID, int _faceType) {
		m_Face.SetFace(_atlas, _charaID, _faceType);
	}


	public void StartLipSync() {
	}

	public void StopLipSync() {
	}

}
