/*
 * Base for timed battle cut-ins driven by a single coroutine handle. Initialize stores the finish
 * callback and stops any running timeline, and disp then activates the object and starts TimeLine
 * if none is running. End and StopEnd invoke the callback, then hide stops the coroutine and
 * deactivates the object. Subclasses override TimeLine and use Move, ChangeScale and ChangeAlpha,
 * which advance by BattleManager.masterDeltaTime.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// カットイン基本クラス
/// </summary>
public class BattleCutInBase : MonoBehaviour {
	protected Action m_endCallback;
	protected Coroutine coroutine;

	public virtual void FirstInitialize() { coroutine = null; }
	public virtual void Release() { }

	public virtual void Initialize( Hashtable hash, Action endCallback = null ) {
		this.Initialize( endCallback );
	}

	/// <summary>
	/// Clearing coroutine after stopping it lets the next disp start a fresh TimeLine.
	/// </summary>
	public virtual void Initialize( Action endCallback = null ) {
		m_endCallback = endCallback;
		if( coroutine != null ) {
			StopCoroutine( coroutine );
		}
		coroutine = null;
	}

	public virtual void disp() {
		gameObject.SetActive( true );
		if( coroutine == null ) {
			coroutine = StartCoroutine( TimeLine() );
		}
	}
	public virtual void hide() {
		if( coroutine != null ) {
			StopCoroutine( coroutine );
			coroutine = null;
		}
		gameObject.SetActive( false );
	}

	public virtual void skip() {
	}

	protected virtual IEnumerator TimeLine() {
		yield return null;
	}

	protected virtual void End() {
		if( m_endCallback != null ) {
			m_endCallback();
		}
		hide();
	}

	public void StopEnd() {
		// Unlike End, the callback runs only while this component is active and enabled. StopCutIn
		// therefore skips callbacks of cut-ins that are not showing.
		if (isActiveAndEnabled && m_endCallback != null ) {
			m_endCallback();
		}
		hide();
	}

	/// <summary>
	/// coroutine is left set, so a later disp will not start TimeLine until Initialize or hide
	/// clears it.
	/// </summary>
	public virtual void Stop() {
		if( coroutine != null ) {
			StopCoroutine( coroutine );
		}
	}

	public virtual void Pause() {
	}

    // ------------------------------------------------------
    // ユーティリティーメソッド
    // ------------------------------------------------------

    protected IEnumerator Move( GameObject targetObj, Vector3 startPos, Vector3 endPos, float endTime ) {
        float time = 0.0f;
        RectTransform rect = targetObj.transform as RectTransform;
        while( time < endTime ) {
            time += BattleManager.masterDeltaTime;
            float val = time / endTime;
            val = Mathf.Min( val, 1.0f );
            rect.anchoredPosition3D = Vector3.Lerp( startPos, endPos, val );
            yield return null;
        }
        // Covers an endTime of zero or less, where the loop never runs and the target jumps
        // straight to endPos.
        rect.anchoredPosition3D = Vector3.Lerp( startPos, endPos, 1 );
    }

    protected IEnumerator ChangeScale( GameObject targetObj, Vector3 startScale, Vector3 endScale, float endTime ) {
        yield return StartCoroutine( UtilBattle.ChangeValue( startScale, endScale, endTime,
            delegate ( Vector3 val ) {
                targetObj.transform.localScale = val;
            } ) );
    }

    protected IEnumerator ChangeAlpha( float startAlpha, float endAlpha, float endTime, Action<float> callback, Action endCallback ) {
        float time = 0.0f;
        while( time < endTime ) {
            time += BattleManager.masterDeltaTime;
            float val = time / endTime;
            val = Mathf.Lerp( startAlpha, endAlpha, val );
            // The clamp applies to the lerped alpha, not the progress. Fading 0 to 1 over 0.5 s
            // gives t = 0.2 / 0.5 = 0.4 and an alpha of 0.4.
            val = Mathf.Min( val, 1.0f );
            if( callback != null ) {
                callback( val );
            }
            yield return null;
        }
        if( endCallback != null ) {
            endCallback();
        }
    }

}
