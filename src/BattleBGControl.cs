/*
 * Cross-fades a battle background between two sprites using two stacked images. ChangeBGInit puts
 * the old sprite on the first image and the new one on the second and arms the fade; ChangingBG
 * must then be called every frame, fading the first image from alpha 1 to 0 and enlarging it from
 * scale 1 to 1.5 over the time accumulated in m_Time. End puts the new sprite on the first image
 * and restores its alpha and scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleBGControl : MonoBehaviour {
	[SerializeField]
	private Image m_BGImg01;
	[SerializeField]
	private Image m_BGImg02;

	private float m_Time;
	private bool m_IsFade;

	public void Init( Sprite firstBgSprits ) {
		SetBG( firstBgSprits );
	}

	public void SetBG( Sprite bg ) {
		m_BGImg01.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		UtilBattle.ChangeAlpha( m_BGImg01, 1.0f );
		m_BGImg01.sprite = bg;
	}

	/// <summary>
	/// 背景の変更の初期化
	/// </summary>
	public void ChangeBGInit( Sprite beforeBG, Sprite afterBG ) {
		 m_BGImg01.sprite = beforeBG;
		 m_BGImg02.sprite = afterBG;
		m_Time = 0.0f;
		m_IsFade = true;
	}

	/// <summary>
	/// 背景の変更
	/// </summary>
	public void ChangingBG( System.Action endCallback ) {
		if( !m_IsFade ) {
			return;
		}
		m_Time += BattleManager.masterDeltaTime;

		UtilBattle.ChangeValue( m_Time, 1.0f, 0.0f, 1.0f,
			delegate ( float val ) {
				UtilBattle.ChangeAlpha( m_BGImg01, val );
			} );

		UtilBattle.ChangeValue( m_Time, new Vector3( 1.0f, 1.0f, 1.0f ), new Vector3( 1.5f, 1.5f, 1.5f ), 1.0f,
			delegate ( Vector3 valVec3 ) {
				m_BGImg01.transform.localScale = valVec3;
			}, End );
		// End is the finish callback of the scale change and clears m_IsFade, so finding it false
		// here means the transition completed during this call and endCallback runs.
		if( !m_IsFade ) {
			endCallback();
		}
	}

	private void End() {
		m_IsFade = false;
		m_BGImg01.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		m_BGImg01.sprite = m_BGImg02.sprite;
		UtilBattle.ChangeAlpha( m_BGImg01, 1.0f );
	}
}
