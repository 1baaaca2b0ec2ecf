/*
 * Shows item images from scenario entries, loading each by its numeric id. When one item replaces
 * another, it cross-fades between two Image slots. SetActiveObj swaps which slot the m_Active
 * fields point at, so after each show they name the slot in view. After a show, a timer or the
 * player's tap ends the display, and m_isEnable decides whether the item stays up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class StoryComItem : StoryComBase {


	[SerializeField] private UtilObjectMove	m_Move;

	[SerializeField] private Image			m_Image1;
	[SerializeField] private UtilObjectMove	m_Image1Move;

	[SerializeField] private Image			m_Image2;
	[SerializeField] private UtilObjectMove	m_Image2Move;


	private Dictionary<string, Sprite>	m_ImageDic;

	private bool		m_isOpen		= false;
	private bool		m_isEnable		= false;
	private Action		m_ShowCall		= null;

	private Image		m_ActiveImage;
	private Image		m_InactiveImage;
	private UtilObjectMove	m_ActiveMove;
	private UtilObjectMove	m_InactiveMove;
		

	private eState		m_State			= eState.None;
	private enum eState {
		None = 0,
		Show,			// 表示中
		Hide,			// 非表示中
	}

	/// <summary>
	/// Keys of loaded item textures, released in OnDestroy.
	/// </summary>
	private List<ulong>	m_uKeyList = new List<ulong>();

	//====================================

	void OnDestroy () {
		for ( int idx=0; idx<m_uKeyList.Count; idx++ ) {
			ResourceLoad.Unload( m_uKeyList[idx] );
		}
	}

	void Start () {
		// Image2 starts as the active slot and is faded out.
		SetActiveObj( m_Image1Move, m_Image1, m_Image2Move, m_Image2 );
		Hide ( true );
		m_State		= eState.None;
	}

	public void Init ( List<Scenario> _charalist, Action _callback ) {
		m_ImageDic = new Dictionary<string, Sprite>();
		StartCoroutine( LoadItemTexture( _charalist, _callback ) );
	}

	/// <summary>
	/// Items load one at a time. The dictionary key is the entry's "storage" text, which must parse
	/// as a uint, and a repeated id makes Add throw. The loop below waits until every load callback
	/// has counted in.
	/// </summary>
	private IEnumerator LoadItemTexture ( List<Scenario> _charalist, Action _callback ) {
		int cnt = 0;
		for ( int idx=0; idx<_charalist.Count; idx++ ) {
			string itemid = _charalist[idx].param["storage"].ToString();
			yield return StartCoroutine( ResourceLoad.LoadItemTexture( uint.Parse( itemid ), (ukey, obj, sp) => {
				m_ImageDic.Add( itemid, sp );
				m_uKeyList.Add( ukey );
				cnt++;
			}));
		}
		while ( cnt < _charalist.Count ) { yield return null; }
		if ( _callback != null ) { _callback(); }
	}

	//====================================
	// 言葉アイテム表示

	public void Show ( Dictionary<string, object> _param, Action _callback ) {

		string name = DataGetter.GetDicValue<string>( _param, "name", string.Empty );
		// The name must be one of the loaded storage ids, or the lookup throws.
		Sprite sp = m_ImageDic[name];
		float time	= DataGetter.GetDicValue<float>( _param, "time", 0 ) * StoryScenario.PlaySpeed;
		m_isEnable	= DataGetter.GetDicValue<bool>( _param, "enable", false );
		m_ShowCall	= _callback;
		m_State		= eState.Show;

		// With an item already open, the new sprite goes into the hidden slot and cross-fades in,
		// then the roles swap so the active fields point at the new image; otherwise the active
		// slot is filled and the whole panel fades in.
		if ( m_isOpen ) {
			m_InactiveImage.sprite  = sp;
			m_InactiveMove.FadeIn( time );
			m_ActiveMove.FadeOut( time, ()=> {
				StartCoroutine( ShowEnd() );
			});
			SetActiveObj( m_ActiveMove, m_ActiveImage, m_InactiveMove, m_InactiveImage );
		} else {
			m_ActiveImage.sprite = sp;
			m_ActiveMove.SetAlpha( 1 );
			m_Move.FadeIn( time, ()=> {
				StartCoroutine( ShowEnd() ); 
			});
		}
		m_isOpen = true;
	}

	/// <summary>
	/// Unless enable was set, the item stays up for 2 s × PlaySpeed before the callback; the
	/// callback is skipped if the item was hidden in the meantime.
	/// </summary>
	private IEnumerator ShowEnd () {
		float waitTime = 2.0f * StoryScenario.PlaySpeed;
		if ( !m_isEnable ) {
			yield return new WaitForSeconds( waitTime );
		}
		if ( m_ShowCall != null && m_isOpen ) {
			m_ShowCall();
		}
		m_State		= eState.None;
	}

	//====================================
	// 言葉アイテム非表示

	public void Hide ( bool fade = true ) {
		m_isOpen = false;
		if ( !fade ) {
			m_Move.SetAlpha( 0 );
			m_ActiveMove.SetAlpha( 0 );
		}else {
			m_ActiveMove.FadeOut( 0.5f );
		}
		SetActiveObj( m_Image1Move, m_Image1, m_Image2Move, m_Image2 );
	}

	//====================================
	// 呼ぶ時に表示しているイメージと非表示にしてるイメージを入れ替えるために記憶用

	private void SetActiveObj ( UtilObjectMove _activeMove, Image _activeImage, UtilObjectMove _inactiveMove, Image _inactiveImage ) {
		m_ActiveMove		= _inactiveMove;
		m_ActiveImage		= _inactiveImage;
		m_InactiveMove		= _activeMove;
		m_InactiveImage		= _activeImage;
	}

	//====================================
	// タップ時の処理

	public override void OnTouchTextEnd () {
		// A tap during a show finishes it instantly, with the active slot and panel opaque and the
		// other slot clear; a tap once the item is shown hides it, unless enable was set.
		switch (m_State) {
			case eState.None	:
				if ( !m_isEnable ) { Hide( false ); }
				break;
			case eState.Show	:
				m_ActiveMove.StopMove();
				m_ActiveMove.SetAlpha( 1 );
				m_InactiveMove.StopMove();
				m_InactiveMove.SetAlpha( 0 );
				m_Move.StopMove();
				m_Move.SetAlpha( 1 );
				m_State = eState.None;
				break;
		}
		base.OnTouchTextEnd();
	}
}
