/*
 * Runs three kinds of story overlay: a scene caption that slides out and back, a title that fades
 * in and out, and effect objects loaded by name and shown at positions on a 0 to 10 grid.
 * InitializeEffect must load an effect before ShowEffect or HideEffect can use it, and names that
 * were not loaded are ignored. The resource keys of loaded effects are kept so OnDestroyEffect and
 * OnDestroy can release them. Caption timings are scaled by StoryScenario.PlaySpeed, while the
 * title timings are fixed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class StoryComEffect : StoryComBase {

	[SerializeField] private UtilObjectMove	m_SceneDiscMove;
	[SerializeField] private Text			m_SceneDiscText;

	[SerializeField] private StoryComChara	m_CharaCom;

	/// <summary>
	/// Caption rest position, read in Start; showing slides the caption by START_POS from here and
	/// hiding brings it back.
	/// </summary>
	private Vector3							m_DiscBasePos;
	/// <summary>
	/// The running caption coroutine, stopped before each new show or hide so an older timer cannot
	/// hide a newer caption.
	/// </summary>
	private Coroutine						m_DiscCoroutine;

	/// <summary>
	/// Seconds, each multiplied by StoryScenario.PlaySpeed when used.
	/// </summary>
	private static readonly float			DISC_SHOW_TIME	= 0.3f;
	private static readonly float			DISC_HIDE_TIME	= 0.1f;
	private static readonly float			DISC_WAIT_TIME	= 5.0f;
	private static readonly Vector3			START_POS		= new Vector3( -300, 0, 0 );

	[SerializeField] private UtilObjectMove	m_TitleObjMove;
	[SerializeField] private GameObject		m_TitleObjRoot;
	[SerializeField] private Text			m_TitleText;

	private static readonly float			TITLE_FADE_TIME	= 0.5f;
	private static readonly float			TITLE_DISP_TIME	= 2.0f;

	//---

	private Dictionary<string, StoryEffect>	m_EffectDic;
	private List<StoryEffect>				m_EffectObjectList;
	/// <summary>
	/// Resource keys of successful effect loads, released on teardown.
	/// </summary>
	private List<ulong>						m_uKeyList;
	/// <summary>
	/// Load id passed to ResourceLoad.LoadADVEffect, raised after each load request whether or not
	/// it succeeded.
	/// </summary>
	private int								m_IdKey;

	void Awake () {
		m_EffectDic			= new Dictionary<string, StoryEffect>();
		m_uKeyList			= new List<ulong>();
		m_EffectObjectList	= new List<StoryEffect>();
	}

	void Start () {
		m_DiscBasePos = m_SceneDiscMove.gameObject.transform.localPosition;
	}

	//====================================
	// 現在シーン名表示

	public void ShowDisc ( Dictionary<string, object> _param ) {
		m_SceneDiscMove.StopMove();
		if ( m_DiscCoroutine != null ) { StopCoroutine( m_DiscCoroutine ); }
		string scene = DataGetter.GetDicValue<string>( _param, "name", string.Empty );
		// An empty or missing name hides the caption instead.
		if ( scene == string.Empty ) {
			HideDisc();
			return;
		}
		m_SceneDiscText.text = scene;
		m_DiscCoroutine = StartCoroutine( ShowDisc() );
	}

	/// <summary>
	/// Slides from wherever the caption is to its base plus (-300, 0, 0), waits for the move to
	/// end, holds, then hides. At PlaySpeed 1 that is 0.3 s out, 5 s shown and 0.1 s back.
	/// </summary>
	private IEnumerator ShowDisc () {
		Vector3 end = m_DiscBasePos + START_POS;
		bool showEnd = false;
		float time = DISC_SHOW_TIME * StoryScenario.PlaySpeed;
		m_SceneDiscMove.MoveObj( m_SceneDiscMove.gameObject.transform.localPosition, end, time, ()=> { showEnd = true; } );
		while ( !showEnd ) { yield return null; }
		float wait = DISC_WAIT_TIME * StoryScenario.PlaySpeed;
		yield return new WaitForSeconds( wait );
		HideDisc();
	}

	public void HideDisc () {
		m_SceneDiscMove.StopMove();
		if ( m_DiscCoroutine != null ) { StopCoroutine( m_DiscCoroutine ); }
		float time = DISC_HIDE_TIME * StoryScenario.PlaySpeed;
		// Moving from the current position lets a slide that was cut off halfway return smoothly.
		m_SceneDiscMove.MoveObj( m_SceneDiscMove.gameObject.transform.localPosition, m_DiscBasePos, time, null );
	}

	//====================================
	// シナリオ名フェード

	public void ShowTitleEfect ( Dictionary<string, object> _param, Action end ) {
		m_TitleText.text = DataGetter.GetDicValue<string>( _param, "name", string.Empty );
		StartCoroutine( ShowTitle( end ) );
	}

	/// <summary>
	/// Fades in for 0.5 s, stays 2 s, fades out for 0.5 s, then runs end and deactivates the root,
	/// 3 s in all; end is called without a null check.
	/// </summary>
	private IEnumerator ShowTitle ( Action end ) {
		m_TitleObjRoot.SetActive (true);
		m_TitleObjMove.FadeIn (TITLE_FADE_TIME, null);
		yield return new WaitForSeconds(TITLE_FADE_TIME + TITLE_DISP_TIME);
		m_TitleObjMove.FadeOut (TITLE_FADE_TIME, null);
		yield return new WaitForSeconds(TITLE_FADE_TIME);
		end();
		m_TitleObjRoot.SetActive (false);
	}

	//====================================

	public void InitializeEffect ( List<Scenario> _list, Action _callback ) {
		StartCoroutine( InitEffectLoad( _list, _callback ) );
	}

	private IEnumerator InitEffectLoad ( List<Scenario> _list, Action _callback ) {
		// Effects load one after another, each yield waiting for its loader coroutine. A name
		// already in m_EffectDic is skipped, so repeats in the list cost nothing; a load that
		// returns null adds nothing and the name stays unknown.
		for ( int idx=0; idx<_list.Count; idx++ ) {
			string effectname = DataGetter.GetDicValue<string>( _list[idx].param, "name", string.Empty );
			if ( m_EffectDic.ContainsKey( effectname ) == false ) {
				yield return StartCoroutine( ResourceLoad.LoadADVEffect( (uint)m_IdKey, effectname, (ukey, obj) => {
					if ( null != obj ) {
						// The loaded asset is instantiated under this object, and the dictionary
						// keeps its StoryEffect component.
						var tmpObj = GameObject.Instantiate( obj, this.transform );
						m_EffectDic.Add( effectname, (tmpObj as GameObject).GetComponent<StoryEffect>() );
						m_uKeyList.Add( ukey );
						m_EffectObjectList.Add( m_EffectDic[effectname] );
					}
				}));
				m_IdKey = m_IdKey + 1;
			}
		}
		if ( _callback != null ) { _callback(); }
	}

	//====================================

	public void ShowEffect ( Dictionary<string, object> _param, Action _callback ) {
		string	name = DataGetter.GetDicValue<string>( _param, "name", string.Empty );
		// Position defaults to 5, 5, the centre of the grid.
		float	x = DataGetter.GetDicValue<float>( _param, "x", 5f );
		float	y = DataGetter.GetDicValue<float>( _param, "y", 5f );
		bool	isWait = DataGetter.GetDicValue<bool>( _param, "wait", false );
		// When not waiting, or while the story is sped up, the callback runs now and is cleared,
		// so the effect receives null and cannot call it again.
		if ( !isWait || StoryScenario.IsSpeedUp ) {
			_callback();
			_callback = null;
		}
		if ( m_EffectDic.ContainsKey (name) ) {
			// The blur effect targets a character object from m_CharaCom instead of a screen
			// position; the object is null when no character has that name.
			if ( name == "ef_adv_blur" ) {
				string chara = DataGetter.GetDicValue<string>( _param, "chara", string.Empty );
				GameObject obj = m_CharaCom.GetChara( chara );
				m_EffectDic[name].ShowBlur( obj, _callback );
			} else {
				m_EffectDic[name].Show( GetPos(x,y), _callback );
			}
		}
	}

	public void HideEffect ( Dictionary<string, object> _param, Action _callback ) {
		string	name = DataGetter.GetDicValue<string>( _param, "name", string.Empty );
		bool	isWait = DataGetter.GetDicValue<bool>( _param, "wait", false );
		if ( !isWait || StoryScenario.IsSpeedUp ) {
			_callback();
			_callback = null;
		}
		if ( m_EffectDic.ContainsKey (name) ) {
			m_EffectDic[name].Hide();
		}
	}

	/// <summary>
	/// Maps the 0 to 10 grid to local offsets, with 5 as the centre and y flipped. Example: x 7.5
	/// and y 2.5 give 2.5 × EFFECT_SCREEN_WIDTH/10 and 2.5 × EFFECT_SCREEN_HEIGHT/10, so a smaller
	/// y sits higher.
	/// </summary>
	private Vector3 GetPos ( float x, float y ) {
		Vector3 ret = new Vector3();
		ret.x = (x-5.0f) * (StoryConfig.EFFECT_SCREEN_WIDTH/10);
		ret.y = (5.0f-y) * (StoryConfig.EFFECT_SCREEN_HEIGHT/10);
		return ret;
	}

	//====================================

	public void Pause () {
		// Only loaded effects are affected, in load order.
		for ( int idx=0; idx<m_EffectObjectList.Count; idx++ ) {
			m_EffectObjectList[idx].Pause();
		}
	}

	public void Resume () {
		for ( int idx=0; idx<m_EffectObjectList.Count; idx++ ) {
			m_EffectObjectList[idx].Resume();
		}
	}

	public override void OnTouchTextEnd () {
		base.OnTouchTextEnd();
		for ( int idx=0; idx<m_EffectObjectList.Count; idx++ ) {
			m_EffectObjectList[idx].OnTouchTextEnd();
		}
	}

	//====================================

	public void OnDestroyEffect () {
		// Destroys the effect instances and empties both lookups, so effects must be loaded again
		// before use.
		for ( int idx=0; idx<m_EffectObjectList.Count; idx++ ) {
			Destroy( m_EffectObjectList[idx].gameObject );
		}
		m_EffectObjectList.Clear();
		m_EffectDic.Clear(); 
		for ( int idx=0; idx<m_uKeyList.Count; idx++ ) {
			ResourceLoad.Unload( m_uKeyList[idx] );
		}
	}

	private void OnDestroy () {
		// Releases every key still listed when this component is destroyed.
		for ( int idx=0; idx<m_uKeyList.Count; idx++ ) {
			ResourceLoad.Unload( m_uKeyList[idx] );
		}
	}

}
