/*
 * Shows the "Won!!" cut-in. FirstInitialize creates the win child under this object once, and disp
 * hides it again. TimeLine shows the child, plays a sound, waits 0.2 seconds and then polls every
 * frame until the child's current animation reaches normalized time 1. It then hides the child and
 * calls End.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CutIn「Won!!」
/// </summary>
public class BattleCutInWin : BattleCutInBase {

	[SerializeField]
	protected GameObject m_CutInWinPref;

	private CutInChild m_CutInChild;


	/// <summary>
	/// BattleCutIn初期化
	/// Unity的Start
	/// 初回１回のみ呼ばれる
	/// </summary>
	public override void FirstInitialize() {
		base.FirstInitialize();

		m_CutInChild = Instantiate( m_CutInWinPref ).GetComponent<CutInChild>();
		UtilBattle.AttachObject( m_CutInChild.gameObject, transform );
	}

	/// <summary>
	/// カットイン表示
	/// </summary>
	public override void disp() {

		// The child is hidden before the base display starts, so TimeLine is what brings it back
		// into view.
		m_CutInChild.hide();
		base.disp();
	}


	/// <summary>
	/// 非表示
	/// </summary>
	public override void hide() {
		base.hide();
	}


	protected override IEnumerator TimeLine() {

		// autoHide is false because this timeline polls CheckEnd itself and hides the child
		// afterwards.
		m_CutInChild.disp( false );

		SoundManager.PlaySE(20u, false);

		// WONの演出開始前の待ち処理
		yield return UtilBattle.CreateWaitForSeconds( 0.2f );

		bool endFlag = false;
		do {
			endFlag = m_CutInChild.CheckEnd();
			yield return null;
		} while( endFlag == false );


		m_CutInChild.hide();
		End();
	}
};
