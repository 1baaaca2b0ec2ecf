/*
 * Drives one still slot. It shows a sprite and title, reports the slot's number through the book
 * callback, and animates the still between its small slot size and a large view. The glass button
 * starts ScaleUpStill and tapping the still starts ScaleDownStill. m_IsAnim blocks both during an
 * animation, and AnimEnd flips m_IsBig when one finishes. While enlarged, the canvas overrides
 * sorting with order 105 so it draws above the other items.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuStillStoryItem : MonoBehaviour {

	static readonly int SORTORDER						= 105;
	static readonly Vector2 MAX_IMAGE_SIZE		= new Vector2(1334,1000);
	static readonly Vector2 MIN_IMAGE_SIZE		= new Vector2(358, 202);
	static readonly float STILL_MOVE_SPEED		= 0.5f;
	static readonly float CANVAS_ACTIVE_TIME	= 0.9f;

	[Header("--still image")]
	[SerializeField]
	Image m_StillImage;
	[Header("--標題")]
	[SerializeField]
	Text m_Title;
	[Header("--canvas")]
	[SerializeField]
	Canvas m_Canvas;
	[Header("--透過專用canvas群組")]
	[SerializeField]
	CanvasGroup m_CanvasGroup;
	//本の画面へ飛ぶコールバック
	private Action<int> m_BookCallback;
	bool	m_IsBig;
	bool	m_IsAnim;   // boolean to prevent animation when still animation.
	int		m_ButtonNum;
	private RectTransform	m_RootTransform;
	private Vector3			m_FirstPosition;
	//-------------------------------------------------
	//-------------------------------------------------
	void Start(){
		m_IsAnim    = false;// init boolean of anim
		m_IsBig     = false;// init boolean of anim
		// Init reads m_RootTransform, so Start must have run before the first Init.
		m_RootTransform = m_Canvas.GetComponent<RectTransform>();
	}
	//-------------------------------------------------
	//-------------------------------------------------
	public void Init( int _num , Data_StillStory _data , Sprite _sp , Action<int> _bookCallback  ){
		// Show clears the sprite through Resrt, so the new sprite has to be set after it.
		Show();
		m_ButtonNum				= _num;
		m_BookCallback			= _bookCallback;
		m_StillImage.sprite		= _sp;
		m_Title.text			= _data.still_title;
		// Recorded on each Init as the small-size position that both animations move away from and
		// back to.
		m_FirstPosition			= m_RootTransform.position;

	}
	//-------------------------------------------------
	//-------------------------------------------------
	public void Resrt(){
		m_IsBig 			= false;
		m_CanvasGroup.alpha = 1f;
		m_StillImage.sprite = null;
		m_Canvas.overrideSorting = false;
	}
	public void Show(){
		gameObject.SetActive(true);
		Resrt();
		
	}
	public void Hide(){
		gameObject.SetActive(false);
		Resrt();
	}
	//-------------------------------------------------
	//-------------------------------------------------
	public void OnClickbook(){
		SoundManager.PlaySE(2);
		m_BookCallback(m_ButtonNum);
	}
	public void OnClickGlass(){
		if( (m_IsAnim)||(m_IsBig) ) return;
		SoundManager.PlaySE(2);
		m_IsAnim = true;
		StartCoroutine( ScaleUpStill(AnimEnd) );
	}
	public void OnClickStill(){
		if( (m_IsAnim)||(m_IsBig == false) ) return;
		SoundManager.PlaySE(2);
		m_IsAnim = true;
		StartCoroutine( ScaleDownStill(AnimEnd) );
	}

	void AnimEnd(){
		m_IsAnim = false;
		m_IsBig = !m_IsBig;
		ScreenManager.touchGuardEnable = false;
	}

	private IEnumerator ScaleUpStill( Action _end ){
		ScreenManager.touchGuardEnable = true;
		m_Canvas.overrideSorting = true;
		m_Canvas.sortingOrder = SORTORDER;
		// Size grows linearly with rate from 358x202 to 1334x1000, giving 846x601 at rate 0.5. At
		// the same time x and y move from the first position toward the origin, while z stays
		// fixed.
		yield return StartCoroutine( Easing.RateTimeEasing(STILL_MOVE_SPEED,Easing.Type.OutQuint , (float rate)=>{
			//移動したいサイズとポジション
			m_RootTransform.sizeDelta 	= MIN_IMAGE_SIZE   + (MAX_IMAGE_SIZE - MIN_IMAGE_SIZE) * rate;
			Vector3 posAbb				= m_FirstPosition - m_FirstPosition*rate;
			posAbb.z					= m_FirstPosition.z;
			m_RootTransform.position	= posAbb;
		}));
		_end();
	}
	
	IEnumerator ScaleDownStill( Action _end ){
		ScreenManager.touchGuardEnable = true;
		yield return StartCoroutine( Easing.RateTimeEasing(STILL_MOVE_SPEED,Easing.Type.OutQuint , (float rate)=>{
			//移動したいサイズとポジション
			m_RootTransform.sizeDelta 	= MAX_IMAGE_SIZE + (MAX_IMAGE_SIZE - MIN_IMAGE_SIZE) * -rate;
			Vector3 posAbb				= m_FirstPosition*rate;
			posAbb.z					= m_FirstPosition.z;
			m_RootTransform.position	= posAbb;
			// The sorting override is dropped near the end, once rate passes 0.9, rather than at
			// the start.
			if( (rate > CANVAS_ACTIVE_TIME) && (m_Canvas.overrideSorting)){
				m_Canvas.overrideSorting = false;
			}
		}));
		_end();
	}
}
