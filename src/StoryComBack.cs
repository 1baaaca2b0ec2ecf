/*
 * Shows story backgrounds and stills on two Image layers that swap roles, after preloading every
 * sprite a scenario needs. LoadBG fetches the entries one at a time into a name-keyed table and
 * records each resource key. Show then picks a sprite by name and displays it plainly, as a
 * crossfade, or as an enlarged pan. Each display reports completion once through a stored
 * callback. A touch that ends the text cancels that callback and snaps any running effect to its
 * final state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class StoryComBack : StoryComBase {
	[SerializeField] Image m_Image1;
	[SerializeField] Image m_Image2;
	/// <summary>
	/// Sprites are keyed by each scenario entry's "name" parameter. Dictionary.Add throws on a
	/// repeated key, so names must be unique across all loads.
	/// </summary>
	Dictionary<string, Sprite> m_bg = new Dictionary<string,Sprite>();
	/// <summary>
	/// Show while an effect may still be running; OnTouchTextEnd resets the layers only in this
	/// state.
	/// </summary>
	State m_state;
	static readonly float BIG_UP_SIZE = 1.5f;
	private enum State
	{
		None = 0,
		Show = 1,
	}
	/// <summary>
	/// The active layer holds the current picture; CrossMove swaps which image plays each role.
	/// </summary>
	Image m_ActiveImage;
	Image m_InactiveImage;
	UtilObjectMove m_ActiveMove;
	UtilObjectMove m_InactiveMove;

	System.Action m_callback;
	Coroutine m_MoveCaro;
	List<ulong> m_uKeyList = new List<ulong>();

	void OnDestroy()
	{
		for(int i = 0 ; i < m_uKeyList.Count ; i++)
		{
			ResourceLoad.Unload( m_uKeyList[i] );
		}
	}

	private void Start()
	{
		m_state = State.None;
		// Image 1 starts active, and both images need a UtilObjectMove component.
		m_ActiveMove = m_Image1.GetComponent<UtilObjectMove>();
		m_InactiveMove = m_Image2.GetComponent<UtilObjectMove>();
		m_ActiveImage = m_Image1;
		m_InactiveImage = m_Image2;
	}
	public void InitBG(List<Scenario> _charalist, System.Action _callback )
	{
		StartCoroutine( LoadBG( _charalist, eType.BG , _callback ));
	}
	public void InitCG( List<Scenario> _charalist, System.Action _callback )
	{
		StartCoroutine( LoadBG( _charalist, eType.Still, _callback ));
	}
	private enum eType {
		BG,
		Still
	}
	IEnumerator LoadBG (List<Scenario> _charalist, eType type, System.Action _callback)
	{
		int cnt = 0;
		// Each load is awaited before the next one starts, so entries finish in list order.
		for( int i = 0 ; i < _charalist.Count ; i++ ) 
		{
			switch(type)
			{
			case eType.BG:
				yield return StartCoroutine( ResourceLoad.LoadStoryBgTexture(_charalist[i].param["storage"].ToString(), 
					delegate (ulong uKey, ResourceObj obj ,Sprite sprite) {
		            	m_uKeyList.Add (uKey);
					    m_bg.Add (_charalist [i].param ["name"].ToString (), sprite);
					    cnt++;
			    }));
				break;
			case eType.Still:
				yield return StartCoroutine( ResourceLoad.LoadStoryStillTexture(_charalist[i].param["storage"].ToString(), 
					delegate (ulong uKey, ResourceObj obj ,Sprite sprite) {
					    m_bg.Add (_charalist [i].param ["name"].ToString (), sprite);
                        m_uKeyList.Add (uKey);				
				        cnt++;
			}));
				break;
			}
		}
		// Waits until every load callback has run, then calls back once.
		while(cnt<_charalist.Count)
		{
			yield return null;
		}

		if(_callback != null)
		    _callback();
	}

	/// <summary>
	/// 事前に読み込んだ背景を表示する
	/// </summary>
	public void Show( Dictionary<string, object> _param ,System.Action _callback , System.Action<bool> _touchActive)
	{
		m_callback = _callback;
		string _path = DataGetter.GetDicValue<string>( _param, "name", string.Empty );
		string _effect = DataGetter.GetDicValue<string>( _param, "effect", string.Empty );
		float _effectParam = DataGetter.GetDicValue<float>( _param, "effect_param", 0 );
		Color _color = DataGetter.GetDicValue<Color>( _param, "color", Color.white );

		// An unknown name logs an error and returns without calling the callback; an empty name
		// gives a null sprite.
		if(_path != string.Empty&& !m_bg.ContainsKey(_path))
		{
			SBDebugManager.LogError( _path + "が背景配列に入っていません。" );
			return;
		}

		Sprite _tex = (_path != string.Empty) ? m_bg[_path] : null;

		m_state = State.Show;
		switch ( _effect )
		{
		case "cross":
			CrossMove( _tex, _effectParam ,_color );
			break;
		case "bigup":
			m_MoveCaro = StartCoroutine( BigUp( _effectParam , _tex, _color, _touchActive) );
			break;
		default:
			NomalShow( _tex , _color );
			break;
		}
	}
	void CrossMove( Sprite tex, float time ,Color color )
	{
		// Durations are multiplied by StoryScenario.PlaySpeed, both here and in BigUp.
		time *= StoryScenario.PlaySpeed;
		
		// The image shown before becomes the one fading out, and the other one takes the new
		// sprite and fades in.
		ActiveSet(m_InactiveImage , m_ActiveImage , m_InactiveMove , m_ActiveMove );

		m_ActiveImage.sprite = tex;
		m_ActiveImage.SetNativeSize();
		m_ActiveImage.rectTransform.anchoredPosition = Vector3.zero;
		m_ActiveImage.enabled = true;
		m_ActiveImage.color = color;

		m_InactiveImage.enabled = true;
		m_InactiveMove.FadeOut( time , ()=>{
			m_InactiveImage.enabled = false;
			m_state = State.None;
		});
		m_ActiveMove.FadeIn( time , null );
		// EndCall fires at once rather than at the end of the fade; m_state returns to None only
		// after the fade-out finishes.
		EndCall();
	}

	void NomalShow( Sprite tex , Color color )
	{
		m_ActiveImage.color = color;
		m_ActiveImage.sprite = tex;
		m_ActiveImage.SetNativeSize();
		m_ActiveMove.SetAlpha(1);
		m_InactiveImage.enabled = false;
		// The picture is complete at once, so the state goes straight back to None.
		m_state = State.None;
		EndCall();
	}

	/// <summary>
	/// Shows one sprite enlarged and pans it downward under a fade from black. It then fades the
	/// enlarged copy away to reveal the same sprite at native size beneath it.
	/// </summary>
	IEnumerator BigUp( float _param, Sprite tex ,Color color, System.Action<bool> _touchActive )
	{
		m_ActiveImage.color = color;
		m_InactiveImage.color = color;
		StoryScenario.isTextFull( false );
		m_ActiveImage.sprite = tex;
		m_InactiveImage.sprite = tex;
		m_ActiveImage.SetNativeSize();
		m_ActiveImage.rectTransform.localScale = new Vector3(1.002f,1.002f,1.002f);
		m_InactiveImage.SetNativeSize();
		m_ActiveImage.rectTransform.anchoredPosition = Vector3.zero;
		m_InactiveImage.rectTransform.anchoredPosition = Vector3.zero;
		m_InactiveImage.enabled = true;
		m_ActiveMove.SetAlpha(1);
		m_InactiveMove.SetAlpha(1);
		_touchActive(true);
		// Moving the active image to first sibling draws it behind the enlarged inactive copy.
		m_ActiveImage.rectTransform.SetAsFirstSibling();

		Vector2 size = new Vector2( m_InactiveImage.rectTransform.sizeDelta.x* BIG_UP_SIZE ,
		                           m_InactiveImage.rectTransform.sizeDelta.y* BIG_UP_SIZE );

		m_InactiveImage.rectTransform.sizeDelta = size;

		// addX is a thirtieth of the enlarged width and addY a sixth of its height. For example, a
		// 1000x600 sprite scaled to 1500x900 gives addX 50 and addY 150. With _param 2 it starts
		// at (150, 150) and pans to (150, -150). _param 0 gives +5 steps and 10 gives -5 steps.
		float addX = m_InactiveImage.rectTransform.sizeDelta.x/6/5;
		float addY = m_InactiveImage.rectTransform.sizeDelta.y/6;
		m_InactiveImage.rectTransform.anchoredPosition = new Vector2( addX * (5-_param) , addY );

		if(_param <= 0)
		{
			m_InactiveImage.rectTransform.anchoredPosition = new Vector2( m_InactiveImage.rectTransform.anchoredPosition.x - 1.5f , addY );
		}
		else if(_param >= 10)
		{
			m_InactiveImage.rectTransform.anchoredPosition = new Vector2( m_InactiveImage.rectTransform.anchoredPosition.x + 1.5f , addY );
		}

		float endY =  m_InactiveImage.rectTransform.anchoredPosition.y - addY * 2;
		Vector2 endPos = new Vector2( m_InactiveImage.rectTransform.anchoredPosition.x , endY );
		//暗転を用いて、大きな画像を表示する

		ScreenManager.FadeIn( 2 * StoryScenario.PlaySpeed, Color.black, null);
		yield return new WaitForSeconds(1 * StoryScenario.PlaySpeed);

		bool endFlag = false;
		m_InactiveMove.MoveObj( m_InactiveImage.rectTransform.anchoredPosition  , endPos , 5 * StoryScenario.PlaySpeed , ()=>
		{
			endFlag = true;
		});

		while(!endFlag)
		{
			yield return null;
		}
		endFlag = false;
		// The enlarged copy's position and size are restored, so the next effect starts from
		// native geometry.
		m_InactiveMove.FadeOut( 2 * StoryScenario.PlaySpeed , ()=>{
			m_InactiveImage.rectTransform.anchoredPosition = Vector3.zero;
			m_InactiveImage.rectTransform.sizeDelta = m_ActiveImage.rectTransform.sizeDelta;
			m_InactiveImage.enabled = false;
			endFlag = true;
		});

		while(!endFlag)
		{
			yield return null;
		}
		yield return new WaitForSeconds(1 * StoryScenario.PlaySpeed);
		// Text may fill again only after the final one-second wait; then completion is reported.
		StoryScenario.isTextFull( true );
		EndCall();
	}
	void ActiveSet( Image active , Image inactive , UtilObjectMove activeM , UtilObjectMove inactiveM)
	{
		m_ActiveMove = activeM;
		m_ActiveImage = active;
		m_InactiveMove = inactiveM;
		m_InactiveImage = inactive;
	}
	public void Shake(float _x , float _y , float _time)
	{
		m_ActiveMove.ShakeObj( _x, _y, _time, ()=>
		{
			// The shake always ends with the image back at the origin.
			m_ActiveMove.transform.localPosition = Vector3.zero;
		});
	}

	void EndCall()
	{
		if(m_callback != null)
		{
			m_callback();
			// Cleared after the call, so each display reports completion at most once.
			m_callback = null;
		}
	}

	public override void OnTouchTextEnd()
	{
		// Cleared first, so no pending effect calls back after the touch.
		m_callback = null;
		m_ActiveMove.StopMove();
		m_InactiveMove.StopMove();
		switch(m_state)
		{
		case State.None:
			break;
		case State.Show:
			m_InactiveMove.SetAlpha(0.0f);
			m_InactiveImage.enabled = false;
			m_ActiveMove.SetAlpha(1.0f);
			m_ActiveMove.StopMove();
			m_InactiveMove.StopMove();
			if(m_MoveCaro != null)
			{
				StopCoroutine( m_MoveCaro );
				m_MoveCaro = null;
			}
			m_InactiveImage.rectTransform.anchoredPosition = Vector3.zero;
			m_InactiveImage.rectTransform.sizeDelta = m_ActiveImage.rectTransform.sizeDelta;
			StoryScenario.isTextFull( true );
			break;
		}
	}

	public void OnDestroyResouce()
	{
        // 一度これを入れなければDestroyのたびに読み込み直しになる可能性がある
		m_Image1.sprite = null;
		m_Image2.sprite = null;

		for( int i = 0; i < m_uKeyList.Count; i++)
		{
			ResourceLoad.Unload( m_uKeyList [i] );
		}
		// Clearing the list keeps OnDestroy from unloading the same keys again.
		m_uKeyList.Clear();
	}
}
