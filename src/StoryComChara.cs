/*
 * Creates the story characters listed by the scenario, loads the emotion sprites they use, and
 * routes each character command to the characters whose Chara_Name matches the command's name.
 * Init has to finish, signalled by its callback, before the other methods can find anyone, since
 * they all search m_CharaList. Draw order is kept through depth numbers. A character being shown
 * or speaking is moved to the end of m_CharaList, and depths are renumbered by list position, so
 * the list and the depths stay in step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StoryComChara : StoryComBase {

	public enum eEmotion {
		swet	= 0,
		exclam	= 1,
		attack	= 2,
		anger	= 3,
		good	= 4,
		laugh	= 5,
		disc	= 6,
		note	= 7,
		silence	= 8,
	}

	/// <summary>
	/// Filled by LoadChara; an emotion already present is not loaded again.
	/// </summary>
	private Dictionary<eEmotion, Sprite>	m_EmotionDic	= new Dictionary<eEmotion, Sprite>();
	private List<StoryChara>				m_CharaList		= new List<StoryChara>();
	/// <summary>
	/// Characters picked by the last SetSpeakChara call, in m_CharaList order; StartLipSync reads
	/// it.
	/// </summary>
	private List<StoryChara>				m_SpeakChara	= new List<StoryChara>();

	//====================================

	public void Init ( List<Scenario> _charalist, List<Scenario> _emotionlist, Action _callback ) {
		StartCoroutine( LoadChara( _charalist, _emotionlist, _callback ) );
	}

	/// <summary>
	/// Characters are created one at a time, each wait ending in the Create callback, so a
	/// character's first depth equals its index in m_CharaList; a null result is skipped and takes
	/// no depth.
	/// </summary>
	private IEnumerator LoadChara ( List<Scenario> _charalist, List<Scenario> _emotionlist, Action _callback ) {
		int cnt = 0;
		bool end = false;
		for ( int i=0; i<_charalist.Count; i++ ) {
			end = false;
			StoryChara.Create( _charalist[i], transform, (c)=> { cnt++;
				if ( c != null ) { c.SetDepth( m_CharaList.Count ); m_CharaList.Add(c); }
				end = true;
			});
			yield return new WaitUntil( ()=> end );
		}
		if ( _emotionlist != null ) {
			for ( int i=0; i<_emotionlist.Count; i++ ) {
				end = false;
				// The emotion id comes from the entry's "name" value as an int, with 0 (swet) when
				// it is absent.
				eEmotion emot = (eEmotion)DataGetter.GetDicValue<int>( _emotionlist[i].param, "name", 0 );
				if ( !m_EmotionDic.ContainsKey(emot) ) {
					StartCoroutine( ResourceLoad.LoadStoryEmotion( (uint)emot, (ukey, obj, sp)=> { m_EmotionDic.Add( emot, sp ); end = true; } ) );
					yield return new WaitUntil(()=> end );
				}
			}
		}
		// Runs only after every character and emotion load has called back.
		if ( _callback != null ) { _callback(); }
	}

	/// <summary>
	/// Only the first character with the name is shown and brought to the front; when none matches,
	/// the callback is run at once so the caller is not left waiting.
	/// </summary>
	public void Show ( Dictionary<string, object> _param, Action _callback ) {
		string name = _param["name"].ToString();
		bool isFind = false;
		for ( int idx=0; idx<m_CharaList.Count; idx++ ) {
			if ( m_CharaList[idx].Chara_Name() == name ) {
				m_CharaList[idx].Show( _param, _callback );
				DispOrderChara( m_CharaList[idx] );
				isFind = true;
				break;
			}
		}
		if ( isFind == false ) { _callback(); }
	}

	public void Hide ( Dictionary<string, object> _param, Action _callback ) {
		bool isFind = false;
		string name = _param["name"].ToString();
		for ( int idx=0; idx<m_CharaList.Count; idx++ ) {
			// Unlike Show, every character with the name is hidden and the draw order is left
			// alone.
			if ( m_CharaList[idx].Chara_Name() == name ) {
				m_CharaList[idx].Hide( _param, _callback );
				isFind = true;
			}
		}
		if ( !isFind ) { _callback(); }
	}

	public void ChangeForm ( Dictionary<string, object> _param ) {
		string name = _param["name"].ToString();
		for ( int idx=0; idx<m_CharaList.Count; idx++ ) {
			if ( m_CharaList[idx].Chara_Name() == name ) {
				// Form here and face below fall back to 0 when the parameter is missing.
				m_CharaList[idx].SetForm( DataGetter.GetDicValue<int>( _param, "form", 0 ), false );
			}
		}
	}

	public void ChangeFece ( Dictionary<string, object> _param ) {
		string name = _param["name"].ToString();
		for ( int idx=0; idx<m_CharaList.Count; idx++ ) {
			if ( m_CharaList[idx].Chara_Name() == name ) {
				m_CharaList[idx].SetFace( DataGetter.GetDicValue<int>( _param, "face", 0 ) );
			}
		}
	}

	public void EmotionShow ( Dictionary<string, object> _param ) {
	}

	public void EmotionHide () {
		for ( int idx=0; idx<m_CharaList.Count; idx++ ) {
			m_CharaList[idx].EmotionHide();
		}
	}

	//====================================
	// リップシンク

	public bool SetSpeakChara ( string _name ) {
		if ( m_CharaList == null ) { return false; }
		// The speakers before this call, for the Contains checks below. An empty name keeps the
		// current speakers, but the Split still needs a non-null string.
		List<StoryChara> speakingBefore = new List<StoryChara>( m_SpeakChara );
		if ( string.IsNullOrEmpty(_name) == false ) {
			m_SpeakChara.Clear();
		}
		bool isNew = false;
		// Names are separated by '/'. With "A/B", where A was already speaking and B was not, work
		// becomes A and B in list order and the method returns true.
		string[] names = _name.Split('/');
		List<StoryChara> work = new List<StoryChara>();
		for ( int idx=0; idx<m_CharaList.Count; idx++ ) {
			for ( int i=0; i<names.Length; i++ ) {
				if ( m_CharaList[idx].Chara_Name() == names[i] ) {
					work.Add( m_CharaList[idx] );
					if ( speakingBefore.Contains( m_CharaList[idx] ) == false ) {
						isNew = true;
					}
				}
			}
		}
		// The speakers are replaced by the matches, ordered as in m_CharaList rather than as in
		// the names.
		m_SpeakChara = work;
		return isNew;
	}

	/// <summary>
	/// Speakers start lip sync and everyone else stops speaking; the returned value comes from the
	/// last speaker in list order, and the speakers are then moved to the front.
	/// </summary>
	public bool StartLipSync () {
		bool ret = false;
		for ( int idx=0; idx<m_CharaList.Count; idx++ ) {
			if ( m_SpeakChara.Contains( m_CharaList[idx] ) ) {
				ret = m_CharaList[idx].StartLipSync();
			} else {
				m_CharaList[idx].StopSpeak();
			}
		}
		DispOrderChara( m_SpeakChara.ToArray() );
		return ret;
	}

	public void StopLipSync () {
		for ( int idx=0; idx<m_CharaList.Count; idx++ ) {
			m_CharaList[idx].StopLipSync();
		}
	}

	/// <summary>
	/// Sorts by depth, moves the given characters to the end in argument order, then renumbers
	/// depths by position. Example: A0, B1, C2 with A given becomes B, C, A with depths B0, C1, A2.
	/// </summary>
	private void DispOrderChara ( params StoryChara[] _charaList ) {
		if ( _charaList == null || _charaList.Length <= 0 ) { return; }
		m_CharaList.Sort( (a ,b)=> a.GetDepth() - b.GetDepth() );
		List<StoryChara> work = new List<StoryChara>( m_CharaList );
		for ( int idx=0; idx<_charaList.Length; idx++ ) {
			m_CharaList.Remove (_charaList[idx]);
			m_CharaList.Add (_charaList[idx]);
		}
		for ( int idx=0; idx<work.Count; idx++ ) {
			m_CharaList[idx].SetDepth( idx );
		}
	}

	//====================================
	// 揺らす

	public void Shake ( string _charas, float _x, float _y, float _time ) {
		// "All" shakes every character; any other value is a '/'-separated list of exact names.
		if ( _charas == "All" ) {
			for ( int idx=0; idx<m_CharaList.Count; idx++ ) {
				m_CharaList[idx].Shake( _x, _y, _time );
			}
		} else {
			string[] charalist = _charas.Split( '/' );
			for ( int idx=0; idx<m_CharaList.Count; idx++ ) {
				if ( System.Array.IndexOf( charalist, m_CharaList[idx].Chara_Name() ) != -1 ) {
					m_CharaList[idx].Shake( _x, _y, _time );
				}
			}
		}
	}

	//====================================

	public override void OnTouchTextEnd () {
		base.OnTouchTextEnd();
		for ( int idx=0; idx<m_CharaList.Count; idx++ ) {
			m_CharaList[idx].OnTouchTextEnd();
		}
	}

	public void OnTouchMenu () {
		base.OnTouchTextEnd();
		if ( m_CharaList == null ) { return; }
		for ( int idx=0; idx<m_CharaList.Count; idx++ ) {
			m_CharaList[idx].OnTouchMenu();
		}
	}

	//====================================

	public void OnDestroyChara () {
		// Only characters are destroyed; m_SpeakChara and m_EmotionDic keep their contents.
		for ( int idx=0; idx<m_CharaList.Count; idx++ ) {
			Destroy( m_CharaList[idx].gameObject );
		}
		m_CharaList.Clear();
	}

	/// <summary>
	/// Returns the first matching character's object, or null; StoryComEffect uses this to aim its
	/// blur effect.
	/// </summary>
	public GameObject GetChara ( string _charaName ) {
		GameObject ret = null;
		for ( int idx=0; idx<m_CharaList.Count; idx++ ) {
			if ( m_CharaList[idx].Chara_Name() == _charaName ) {
				ret = m_CharaList[idx].gameObject;
				break;
			}
		}
		return ret;
	}

}
