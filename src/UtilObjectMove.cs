//　概要: 汎用的なオブジェクトの移動スクリプト
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System; 

/// <summary>
/// Guarantees a CanvasGroup, which the fade, flash and blink code reads through m_CanvasGroup.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class UtilObjectMove : MonoBehaviour 
{
	/// <summary>
	/// Backing field for m_CanvasGroup, filled lazily on first access.
	/// </summary>
	private CanvasGroup canvasGroup;
	/// <summary>
	/// Assigned only in Start, and UpDownCoroutine moves the object through it, so UpDown relies on
	/// Start having run.
	/// </summary>
	private RectTransform m_RectTra;
	
	//　コルーチンが動いてるかどうか
	private bool m_isPlay;
	// シェイクしてるかどうか
	private bool isShake;
	// シェーク終了時のアクション
	private System.Action m_EndCall;

	// コルーチンのリスト
	List<Coroutine> m_nowCol = new List<Coroutine>();


	// Use this for initialization
	void Start()
	{	
		m_CanvasGroup		= GetComponent<CanvasGroup>();
		m_RectTra			= GetComponent<RectTransform>();
		// Every public animation call sets m_isPlay to true and only StopMove clears it; the
		// looping coroutines read it to decide whether to go on.
		m_isPlay = true;
	}

	/// <summary>
	/// Passes false, so alpha follows rate; FadeOut passes true, so alpha follows 1 - rate.
	/// </summary>
	public void FadeIn(float _speed, Action _callback = null)
	{
		m_isPlay = true;
		StartCoroutine( FadeCoroutine(_speed, false, _callback) );
	}

	public void FadeOut(float _speed, Action _callback = null)
	{
		m_isPlay = true;
		StartCoroutine( FadeCoroutine( _speed, true, _callback) );
	}

	public void MoveObj(Vector3 _start, Vector3 _end, float _speed, Action _callback = null)
	{
		m_isPlay = true;
		StartCoroutine( MoveObjCoroutine(_speed, _start, _end, _callback) );
	}

	public void Flash(float _speed, Action _call = null, bool _loop = false)
	{
		m_isPlay = true;
		// Alpha is zeroed at once, and FlashCor then sets it to 1 - rate on each eased step.
		var alpha = m_CanvasGroup.alpha;
		alpha = 0;
		m_CanvasGroup.alpha = alpha;

		StartCoroutine(FlashCor(_speed, _call, _loop));
	}

	public void ScaleObj(float _speen, Vector3 _size, Action _call = null)
	{
		m_isPlay = true;
		StartCoroutine( ScaleObjCoroutine(_speen, _size, _call) );
	}

	public void ScaleRotateMoveObj(float _speed, Vector3 _size,Vector3 _angle, Vector3 _startPos, Vector3 _endPos, Action _call = null)
	{
		m_isPlay = true;
		StartCoroutine( ScaleRotateMoveObjCoroutine(_speed, _size, _angle, _startPos ,_endPos, _call) );
	}

	/// <summary>
	/// If a shake is already running, the new callback is chained after the pending one and the
	/// method returns, so the new offsets and duration are ignored. Otherwise the current position
	/// is captured, and the end action restores it before calling _call.
	/// </summary>
	public void ShakeObj(float _x, float _y, float _time, System.Action _call = null)
	{
		m_isPlay = true;
		if(isShake){
			var prevCall = m_EndCall;
			m_EndCall = ()=>{
				if( prevCall != null ) prevCall();
				if( _call != null ) _call();
			};
			return;
		}
		Vector3 pos = transform.localPosition;
		m_EndCall = ()=>{
			transform.localPosition = pos;
            if( _call != null ) _call();
		};

		StartCoroutine( Shake(_x, _y, _time, true) );
	}

	public void Blink(float _speed, Action _call = null)
	{
		m_isPlay = true;
		StartCoroutine( BlinkCoroutine(_speed, _call, true) );
	}

	private CanvasGroup m_CanvasGroup
	{
		get { 
			if(canvasGroup == null){
				canvasGroup	= GetComponent<CanvasGroup>();
			}
			return this.canvasGroup; 
		}
		set { 
			canvasGroup = value; 
		}
	}

	public void SetAlpha(float _alpha)
	{
		var alpha = m_CanvasGroup.alpha; 
		alpha	= _alpha;
		m_CanvasGroup.alpha	= alpha;
	}

	public void UpDown(Vector3 _start, Vector3 _end, float _speed)
	{
		m_isPlay = true;
		// Alpha is forced to 1 so that the bobbing object is visible.
		m_CanvasGroup.alpha = 1f;
		StartCoroutine( UpDownCoroutine(_start, _end, _speed) );
	}


	/// <summary>
	/// オブジェクトの透過コルーチン
	/// </summary>
	/// <param name="_speed">スピード</param>
	/// <param name="_isIn">IN or OUT</param>
	/// <param name="_callback">コールバック</param>
	IEnumerator FadeCoroutine(float _speed, bool _isIn, Action _callback)
	{
		// Waits until the component is found; with the required CanvasGroup present, this passes
		// on the first check.
		while(m_CanvasGroup == null){
			yield return null;
		}
		
		m_CanvasGroup.gameObject.SetActive(true);
		var cor = StartCoroutine( Easing.RateTimeEasing(_speed,
		                                                (rate)=>{
			var alpha = m_CanvasGroup.alpha;
			alpha = _isIn ? 1f - rate : rate;
			m_CanvasGroup.alpha = alpha;
		}));
		// The handle is recorded so that StopMove can stop this tween.
		m_nowCol.Add( cor );
		yield return cor;

		if(_callback != null)
		{
            _callback();
		}
	}

	IEnumerator MoveObjCoroutine(float _speed, Vector3 _start, Vector3 _end, Action _callback)
	{
		gameObject.SetActive(true);
		// Position is linear in the eased rate, start + (end - start) * rate, with the rate shaped
		// by RateTimeOutQuart.
		var dis = _end - _start;
		var cor = StartCoroutine( Easing.RateTimeOutQuart(_speed, (rate)=>{
			var tra = gameObject.transform.localPosition;
			tra = _start + dis * rate ;
			gameObject.transform.localPosition = tra;
		}));
		m_nowCol.Add( cor );
		yield return cor;

		if(_callback != null)
		{
			_callback();
		}
	}

	IEnumerator FlashCor(float _speed, Action _call = null, bool _loop = false)
	{
		if(!m_isPlay){
			yield break;
		}

		var cor = StartCoroutine( Easing.RateTimeEasing(_speed, (rate)=>{
			SetAlpha(1f - rate);
			}));
		m_nowCol.Add( cor );
		yield return cor;

		if(_call != null) {
           _call();
		}

		// When looping, alpha snaps to 1 after a 0.2 s pause, and a new pass starts 0.5 s later;
		// this repeats until StopMove clears m_isPlay.
		if(_loop && m_isPlay){
			yield return new WaitForSeconds(0.2f);
			SetAlpha(1f);
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(FlashCor(_speed, _call, _loop));
		}


	}

	IEnumerator BlinkCoroutine(float _speed, Action _call = null, bool isFade = true)
	{
		if(!m_isPlay){
			yield break;
		}
		while(m_CanvasGroup == null){
			yield return null;
		}

		var cor = StartCoroutine( Easing.RateTimeEasing(_speed, (rate)=>{
			var alpha = m_CanvasGroup.alpha;
			alpha = isFade ? 1f - rate : rate;
			m_CanvasGroup.alpha = alpha;
		}));
		m_nowCol.Add( cor );
		yield return cor;

		if(_call != null) {
           _call();
        }

		// Each pass flips direction, so alpha runs 1 to 0, then 0 to 1, and so on, with _call
		// fired after every pass. It stops once m_isPlay is false at the start of a pass.
		isFade = !isFade;
		StartCoroutine(BlinkCoroutine(_speed, _call, isFade));
	}
	

	IEnumerator ScaleObjCoroutine(float _speed, Vector3 _size, Action _call = null)
	{
		// The start scale is captured once and the tween runs from it to _size. This handle is not
		// added to m_nowCol, so StopMove does not stop this tween.
		var dis = _size - gameObject.transform.localScale;
		var baseScale = gameObject.transform.localScale;

		var cor = StartCoroutine( Easing.RateTimeEasing(_speed, (rate)=>{
			var scl = gameObject.transform.localScale;
			scl = baseScale + dis * rate ;
			gameObject.transform.localScale = scl;
		}));

		yield return cor;

		if(_call != null){
			_call();
		}

		yield return null;
	}

	IEnumerator ScaleRotateMoveObjCoroutine(float _speed, Vector3 _size, Vector3 _angle, Vector3 _startPos, Vector3 _endPos, Action _call = null)
	{
		// 拡大スケールの割合
		var disScale 	= _size - gameObject.transform.localScale;
		var baseScale 	= gameObject.transform.localScale;

		// 回転角度の割合
		var disAngle 	= _angle - gameObject.transform.localEulerAngles;
		var baseAngle 	= gameObject.transform.localEulerAngles;

		// 移動量
		var disPos 		= _endPos - _startPos;

		var cor = StartCoroutine( Easing.RateTimeEasing(_speed, (rate)=>{
			var scl = gameObject.transform.localScale;
			scl = baseScale + disScale * rate ;
			gameObject.transform.localScale = scl;

			var ang = gameObject.transform.localEulerAngles;
			ang = baseAngle + disAngle * rate ;
			gameObject.transform.localEulerAngles = ang;

			var pos = gameObject.transform.localPosition;
			pos = _startPos + disPos * rate;
			gameObject.transform.localPosition = pos;
		}));

		yield return cor;

		if(_call != null){
			_call();
		}

		yield return null;
	}

	IEnumerator Shake(float _x, float _y, float _time , bool first)
	{
		// Ends the shake when _time drops below zero or m_isPlay is false. It runs m_EndCall,
		// which restores the captured position and fires the callbacks.
		if(!m_isPlay || _time < 0f || isShake)
		{
			if(m_EndCall != null){
			  m_EndCall();
			  m_EndCall = null;
			}

			yield break;
		}

		isShake = true;

		// time計測
		float realtime = TimeManager.realtimeSinceStartup;
		
		Vector3 basePos = transform.localPosition;
		Vector3 endPos = basePos + new Vector3(_x, _y, 0);

		// Each step eases over 0.02 s from the current position by (_x, _y).
		var cor = StartCoroutine(Easing.RateTimeEasing(0.02f, (rate) =>
		                                              {
			transform.localPosition = Vector3.Lerp(basePos, endPos, rate);
		}));
		m_nowCol.Add( cor );
		yield return cor;

		// Subtracts the step's real elapsed time; for example, 0.5 s left and a 0.02 s step leaves
		// 0.48.
		_time += realtime - TimeManager.realtimeSinceStartup;

		// Doubling once makes later steps swing across the start point. With _x at 5, the position
		// goes +5, then -5, +5, -5, with each later step moving 10.
		if(first){
			_x *= 2.0f;
			_y *= 2.0f;
		}

		// Cleared before recursing so that the guard at the top lets the next step run.
		isShake = false;
		StartCoroutine(Shake(-_x, -_y, _time, false));
	}

	IEnumerator UpDownCoroutine(Vector3 _start, Vector3 _end, float _speed)
	{
		if(!m_isPlay){
			yield break;
		}

		// Sets localPosition to the start and then tweens anchoredPosition, which drops z. Each
		// pass swaps the endpoints and restarts, bobbing until m_isPlay is false.
		gameObject.transform.localPosition = _start;
		var tra = _end - _start;
		var cor = StartCoroutine( Easing.RateTimeEasing(_speed, (rate)=>{
			m_RectTra.anchoredPosition = _start + tra * rate ;
		}));
		m_nowCol.Add( cor );
		yield return cor;

		StartCoroutine(UpDownCoroutine(_end, _start, _speed));
	}
	

	/// <summary>
	/// 起きてるアニメーションを全部ストップさせる
	/// </summary>
	public void StopMove()
	{
		for (int i = 0; i < m_nowCol.Count; i++) 
		{
			if(m_nowCol[i] != null){
				StopCoroutine(m_nowCol[i]);
			}
		}
		// The list is replaced and m_isPlay and isShake are cleared, so the looping coroutines
		// stop at their next check. Any pending shake end action then runs and restores the
		// shake's start position.
		m_nowCol = new List<Coroutine>();
		m_isPlay = false;
		isShake = false;

		if(m_EndCall != null){
			m_EndCall();
			m_EndCall = null;
		}
	}
}
