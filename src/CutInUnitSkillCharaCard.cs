/*
 * A character card for the unit-skill cut-in. It positions itself, sizes its masks and places its
 * artwork, then runs animator-driven moves (MoveIn and Move2) and colour fades that each end with
 * a callback the owner counts. It tracks whether it is currently white or greyed, so a fade only
 * runs on a real change, but the callback fires either way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unitスキルカットイン用キャラカード
/// </summary>
public class CutInUnitSkillCharaCard : CutInChild {

	public RectTransform[] m_CardTransList;


	/// <summary>
	/// Set while a move coroutine runs; a second MoveIn or Move2 during that time does not start
	/// another, and its callback is never called, which would leave the caller's count waiting.
	/// Cleared when the card is hidden, as that stops the coroutine.
	/// </summary>
	private Coroutine corou;

	// カードの色
	private enum eCardColor {
		White = 0,
		Black,
	}
	private eCardColor m_CardColor;

	public void Init() {
		// Hiding the card triggers OnDisable, which clears corou, so a fresh MoveIn can start.
		hide();
		// 白黒戻す
		m_CardColor = eCardColor.White;
	}

	private void OnDisable() {
		corou = null;
	}

	public void MoveIn( int cnt, float delay, System.Action endCallback ) {

		// 一旦見えない状態にしておく
		disp();

		// アニメーション番号判断
		string stateName = string.Empty;
		// Odd indices play "Up" and even ones play "Down", so slot 0 drops down and slot 1 rises.
		if( cnt % 2 != 0 ) {
			stateName = "Up";
		}
		else {
			stateName = "Down";
		}
		PlayAnim( stateName );
		// The animation is held on its first frame until _MoveIn's delay has passed.
		Pause();

		// 処理中じゃなかったら処理開始
		if( corou == null ) {
			corou = StartCoroutine( _MoveIn( delay, endCallback ) );
		}
	}

	private IEnumerator _MoveIn( float delay, System.Action endCallback ) {

		yield return UtilBattle.CreateWaitForSeconds( delay );
		Resume();

		do {
			yield return null;
		} while( CheckEnd() == false );

		// corou is cleared before the callback, so the callback can start another move on this
		// card.
		corou = null;

		endCallback();
	}


	public void Move2( System.Action endCallback = null ) {
		// The "In" state starts playing even when no coroutine is started, and then no callback
		// follows.
		PlayAnim( "In" );
		if( corou == null ) {
			corou = StartCoroutine( _Move2( endCallback ) );
		}
	}
	private IEnumerator _Move2( System.Action endCallback ) {
		do {
			yield return null;
		} while( CheckEndName( "In" ) == false );

		corou = null;

		endCallback();
	}

	public void FadeBlackColor( System.Action endCallback ) {

		if( m_CardColor == eCardColor.White ) {
			m_CardColor =  eCardColor.Black;
			// The grey level goes from 1 down to 0.25 over 0.3 seconds; the fade back to white
			// runs from 0.25 to 1.
			FadeColor( 1, 0.25f, endCallback );
		}
		else {
			endCallback();
		}
	}

	public void FadeWhiteColor( System.Action endCallback ) {

		if( m_CardColor == eCardColor.Black ) {
			m_CardColor = eCardColor.White;
			FadeColor( 0.25f, 1, endCallback );
		}
		else {
			endCallback();
		}
	}

	// 色をフェードさせる
	private void FadeColor( float startColorValue, float endColorValue, System.Action endCallback ) {

		// The colours are captured once so that each image keeps its own alpha while red, green
		// and blue are all set to the same value.
		var colors = new Color[CharaImgs.Length];
		for( int i = 0; i < CharaImgs.Length; i++ ) {
			colors[i] = CharaImgs[i].color;
		}

		StartCoroutine( UtilBattle.ChangeValue( startColorValue, endColorValue, 0.3f,
			( float val ) => {
				for( int i = 0; i < CharaImgs.Length; i++ ) {
					colors[i].r = colors[i].g = colors[i].b = val;
					CharaImgs[i].color = colors[i];
				}
			},
			endCallback
		) );
	}

	/// <summary>
	/// 左右のスカスカ具合を変更
	/// </summary>
	public void SetMaskSize( Vector2 size ) {

		for( int i = 0; i < m_CardTransList.Length; i++ ) {
			var maskSize = m_CardTransList[i].sizeDelta;
			// Only the width is replaced; each mask keeps its own height.
			maskSize.x = size.x;
			m_CardTransList[i].sizeDelta = maskSize;
		}
	}

	/// <summary>
	/// 座標設定
	/// </summary>
	public void SetPosition( Vector3 pos ) {
		var rectTrans = GetComponent<RectTransform>();
		rectTrans.anchoredPosition3D = pos;
	}

	/// <summary>
	/// キャラArtworkの設定
	/// </summary>
	public void SetChara( Sprite chara, float eyePos ) {
		for( int i = 0; i < CharaImgs.Length; i++ ) {
			CharaImgs[i].SetSprite( chara, true );

			var rect = CharaImgs[i].gameObject.GetComponent<RectTransform>();
			// The offset is half the image width minus eyePos; an image 600 wide with eyePos 250
			// is placed at x = 50.
			var pos = ( rect.rect.width / 2 ) - eyePos;
			rect.anchoredPosition3D = new Vector3( pos, 0, 0 );
		}
	}
};
