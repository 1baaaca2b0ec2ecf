/*
 * Shared base for the pieces of a cut-in: it exposes text, animator and character-image slots that
 * are set in the inspector, plays and pauses animator layer 0, and reports when the current state
 * has finished. When shown with autoHide, Update checks CheckEnd every frame and deactivates the
 * object once the state's normalized time reaches 1; otherwise the caller has to poll CheckEnd
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カットインの子供
/// 共通親クラス
/// </summary>
public class CutInChild : MonoBehaviour {


	[SerializeField]
	private Text m_MessageText;
	[SerializeField]
	private Text m_MessageText2;

	[SerializeField]
	private Animator m_Animator;

	[SerializeField]
	private Transform	m_CharaParent;

	[SerializeField]
	private Image		m_CharaImg;

	[SerializeField]
	private SpriteRenderer[] m_SpriteRenderers;

	[SerializeField]
	private Transform[] m_CharaParents;

	[SerializeField]
	private Image[]		m_CharaImgs;

	private StoryChara 	m_Chara;


	// 終了時に非表示にするかどうか
	private bool m_AutoEndHide = false;


	public string Message {
		get { return m_MessageText.text; }
		set { m_MessageText.text = value; }
	}
	public string Message2 {
		get { return m_MessageText2.text; }
		set { m_MessageText2.text = value; }
	}

	public Transform CharaParent {
		get { return m_CharaParent; }
	}

	public Animator AnimatorData {
		get { return m_Animator; }
	}

	public Image CharaImg {
		get { return m_CharaImg; }
	}

	public Transform[] CharaParents {
		get { return m_CharaParents; }
	}
	public Image[] CharaImgs{
		get { return m_CharaImgs; }
	}



	// Update is called once per frame
	void Update() {
		// 自動で非表示にする場合チェック
		if( m_AutoEndHide ) {
			// Update only runs while the object is active, so once hide deactivates it this check
			// stops.
			if( CheckEnd() ) {
				hide();
			}
		}
	}

	/// <summary>
	/// 表示
	/// </summary>
	public virtual void disp( bool autoHide = false ) {
		m_AutoEndHide = autoHide;

		gameObject.SetActive( true );
	}

	/// <summary>
	/// 非表示
	/// </summary>
	public virtual void hide() {
		gameObject.SetActive( false );
	}

	/// <summary>
	/// 指定アニメーションステートを再生
	/// </summary>
	public void PlayAnim( string stateName, float normalizedTime = 0.0f ) {
		// The state plays on layer 0, starting at normalizedTime; 0.5 starts it halfway through.
		m_Animator.Play( stateName, 0, normalizedTime );
	}

	/// <summary>
	/// 全部とめる
	/// </summary>
	public void StopAnim() {
		m_Animator.Play( "Stop" );
	}


	/// <summary>
	/// アニメーションが終わったかどうか
	/// </summary>
	/// <returns></returns>
	public  bool CheckEnd() {

		// normalizedTime keeps growing across loops, so a looping state counts as ended once its
		// first cycle completes.
		if( m_Animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1 ) {
			return true;
		} 

		return false;
	}

	public  bool CheckEndName( string animName ) {
		AnimatorStateInfo currentInfo = m_Animator.GetCurrentAnimatorStateInfo( 0 );
		// If layer 0 is in any state other than animName, the state is treated as finished, for
		// example when the animator has already moved past it.
		if( currentInfo.IsName( animName ) ) {
			if( currentInfo.normalizedTime >= 1 ) {
				return true;
			}
		}
		else {
			return true;
		}
		return false;
	}

	public void SetSpriteRenderer( int id, Sprite sprite ) {
		// id indexes the inspector array m_SpriteRenderers.
		m_SpriteRenderers[id].sprite = sprite;
	}



	/// <summary>
	/// アニメーション停止
	/// </summary>
	public void Pause() {
		// Resume always restores a speed of 1, not whatever speed was set before the pause.
		m_Animator.speed = 0.0f;
	}

	/// <summary>
	/// アニメーション再開
	/// </summary>
	public void Resume() {
		m_Animator.speed = 1.0f;
	}

	/// <summary>
	/// アクティブ切り替え
	/// </summary>
	public void SetActive( bool active ) {
		gameObject.SetActive( active );
	}
};
