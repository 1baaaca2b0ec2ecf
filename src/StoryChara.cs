/*
 * Drives one story character's standing portrait. Create loads and instantiates the prefab, and
 * Init resets it and hides every expression form. Show and Hide read script parameters, pick a
 * form and face, and hand off to DispMove, which either snaps the character into place or runs a
 * fade, slide or move. Each effect ends in EndCoroutine, which applies the final visibility for
 * the current state and fires any callback held back by "wait". m_eState and m_showCallback are
 * shared by these paths and by OnTouchTextEnd, which stops a running effect and snaps to its end
 * state when the player skips.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class StoryChara : MonoBehaviour
{
	static readonly float DEF_SIZE = 0.6f; //表示サイズ
	static readonly float SPEACH_SIZE = 0.6f; //しゃべるときはっきり

	/// <summary>
	/// Scale and fixed Y used in place of the height table when the "up" parameter makes the
	/// character big.
	/// </summary>
	static readonly float BIG_SIZE = 1.15f;
	static readonly float BIG_POS_Y = -332f;
	/// <summary>
	/// Margins added past the screen edges when computing slide start and end points.
	/// </summary>
	static readonly float CHARA_SIZEY = 1700;
	static readonly float CHARA_SIZEX = 1200;
	/// <summary>
	/// Anchored position given to the fade overlay image when it shows a render texture.
	/// </summary>
	static readonly Vector2 RENDER_ANCHOR_POS = new Vector2 (0 , 160f);

	enum eState
	{
		None = 0,
		Init,
		Idle,
		Show,
		Hide,
		Speak,
	}

	enum eHeightType
	{
		A =0 ,
		B ,
		C ,
		D ,
		E ,
		F ,
		G ,
		H ,
	}

	/// <summary>
	/// Y position for each eHeightType, indexed by its value: A puts the character at 60 and H at
	/// -210. GetLocalPosition ignores this table while the character is big.
	/// </summary>
	readonly float[] HEIGHT_SIZE = new float[]{
		60 ,
		20 ,
		-20 ,
		-60 ,
		-100 ,
		-130 ,
		-170 ,
		-210 ,
	};

	[SerializeField]	private UtilObjectMove m_Move;
	[SerializeField]	private CharaFace[] m_FormList; //それぞれの表情差分
	[SerializeField]	private eHeightType m_HeightType ; //高さの設定
	[SerializeField]	private uint m_Chara_ID;
	[SerializeField]	private UnityUI.AlphaSplitAtlas m_FaceAtlas;

	eState m_eState;
	int m_faceType; //表情差分

	string m_mst_name;
	bool m_isBig;
	bool m_isSpeek;
	/// <summary>
	/// Slot position from the script, 5 by default. It is kept so that SetPos, Shake and a skip can
	/// return the character to its slot.
	/// </summary>
	float m_charaPos;

	/// <summary>
	/// Callback held back until the current effect finishes. Show stores it only when "wait" is
	/// true; Hide stores it when "wait" is true and overwrites it with null when called with no
	/// callback.
	/// </summary>
	System.Action m_showCallback;

	CharaFace m_FormNow;

	/// <summary>
	/// Fade overlay objects are kept in fields so that OnTouchTextEnd can destroy them if the
	/// player skips during a fade.
	/// </summary>
	GameObject m_RenderObj;
	GameObject m_RenderInsObj;
    /// <summary>
    /// Resource key returned by LoadCharaStand and released in OnDestroy.
    /// </summary>
    ulong m_uKey = new ulong();



	private void OnDestroy()
	{
		ResourceLoad.Unload(m_uKey);
	}

	/// <summary>
	/// Reads the name and the storage ID from a scenario command; a missing storage arrives as 0
	/// and is passed on as it is.
	/// </summary>
	public static void Create(Scenario _data , Transform _parent , System.Action<StoryChara> _callback)
	{
		string name = DataGetter.GetDicValue<string> (_data.param, "name" , string.Empty);
		uint storage = DataGetter.GetDicValue<uint> (_data.param , "storage" , 0);

		Create (name , storage , _parent , _callback);
	}

	public static void Create(string name , uint charaId , Transform _parent , System.Action<StoryChara> _callback)
	{
		// Loading runs on ResourceManager's coroutine, so the result arrives later through
		// _callback, which gets null when nothing was loaded. The new instance receives its load
		// key so it can unload the asset when destroyed.
		ResourceManager.Instance.StartCoroutine (ResourceLoad.LoadCharaStand(charaId, (ukey,obj) => {

			if (obj == null) {
				_callback (null);
				return;
			}

			GameObject charaObj = Instantiate (obj) as GameObject;
			charaObj.transform.SetParent (_parent.transform);
			StoryChara chara = charaObj.GetComponent<StoryChara> ();
			chara.Init (name , ukey);
			_callback (chara);
		}) );
	

	}
		

	//--------------------------------------------
	//キャラをロード
	//--------------------------------------------
	public void Init(string _name , ulong ukey)
	{
		m_eState = eState.Init;
		m_uKey = ukey;
		m_mst_name = _name;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
		
		m_isBig = false;

		// Needs at least one entry in m_FormList. Every form, the first included, is then given
		// face 1 and hidden until Show or SetForm activates one.
		m_FormNow = m_FormList [0];

		//全部の表情を0か1に変更
		for (int i = 0; i < m_FormList.Length; ++i) {
			m_FormList [i].SetFace (m_FaceAtlas,m_Chara_ID, 1);
			m_FormList [i].gameObject.SetActive (false);
		}
	}

	//--------------------------------------------
	// 主要部分
	//--------------------------------------------

	public void Show(Dictionary<string , object> _param , System.Action _callback = null)
	{


		m_Move.enabled = true; //動きを有効に

		// Missing keys fall back to slot 5 (the centre), face 1, form 1, no effect, not big and
		// render on.
		m_charaPos = DataGetter.GetDicValue<float> (_param, "pos" , 5);
		string effect = DataGetter.GetDicValue<string> (_param , "effect", string.Empty);
		float effect_time = DataGetter.GetDicValue<float> (_param , "effect_time" , 0.0f);
		m_isBig = DataGetter.GetDicValue<bool> (_param , "up" , false);
		m_faceType = DataGetter.GetDicValue<int> (_param , "face" , 1);
		bool wait = DataGetter.GetDicValue<bool> (_param, "wait" , false);
		int formType = DataGetter.GetDicValue<int> (_param , "form" , 1);
		bool renderShow = DataGetter.GetDicValue<bool> (_param , "render" , true);

		m_eState = eState.Show;

		// Without wait the caller continues at once, before the effect has even started; with wait
		// the callback runs from EndCoroutine after the effect ends.
		if (!wait) {
			if (_callback != null) {
				_callback ();
			}
		} else {
			m_showCallback = _callback;
		}

		// The form is set before the face because SetFace writes to whichever form SetForm made
		// current.
		SetForm (formType , true);
		SetFace (m_faceType );
		DispMove (effect , effect_time , true, renderShow);

		//口パク停止
		m_isSpeek = false;
    }

	/// <summary>
	/// Places the character directly at _pos with no effect, no state change and no callback.
	/// </summary>
	public void Show(int _faceType , Vector3 _pos , int _formType = 1 , bool _isADVDisp = false)
	{
		

		SetForm (_formType , _isADVDisp);
		SetFace (_faceType);
		transform.localPosition = _pos;
		
	}

	#region Hide Method
	public void Hide(Dictionary<string, object> _param = null, System.Action _callback = null)
	{
		string effect = string.Empty;
		float effect_time = 0;
		bool wait = false;
		// With no parameters Hide is instant and renderless; when parameters are given, "render"
		// defaults to true as it does in Show.
		bool renderShow = false;
		m_eState = eState.Hide;

		if (_param != null) {
			effect = DataGetter.GetDicValue<string> (_param, "effect", string.Empty);
			effect_time = DataGetter.GetDicValue<float> (_param, "effect_time", 0.0f);
			wait = DataGetter.GetDicValue<bool> (_param, "wait", false);
			renderShow = DataGetter.GetDicValue<bool> (_param , "render" , true);
		}

		if (!wait && _callback != null) {
			_callback ();
		} else {
			m_showCallback = _callback;
		}


		DispMove (effect , effect_time , false, renderShow);
    }
	#endregion Hide Method

	//表示
	private void DispMove(string _effect , float _effect_time , bool _isShow, bool _renderShow = false)
	{
		SetSize (m_isBig);
		Vector3 localPosition = GetLocalPosition (m_charaPos);

		// The current form is switched on before any effect, so slides move a visible character;
		// the default case may switch it off again.
		m_FormNow.gameObject.SetActive (true);

		//カラ授業スキップ対応策
		_effect_time *= StoryScenario.PlaySpeed;
		// Under speed-up a fade becomes an instant switch by falling through to the default case.
		if (StoryScenario.IsSpeedUp && "fade" == _effect) {
			_effect = string.Empty;
		}

		// Every effect except fade finishes through this action, so EndCoroutine runs once per
		// Show or Hide.
		System.Action end = () => {
			StartCoroutine( EndCoroutine() );
		};


		switch (_effect) {

		case "fade":
			SetPos (m_charaPos);

			// With render on, the character is captured to a render texture and that image is
			// faded. Otherwise the object is placed in a canvas and the overlay image is given
			// zero size.
			if (_renderShow) {

				RenderTextureCreate.CreateRenderTexture (gameObject, (tex,insObj, size) => {
					 StartCoroutine (DispFade (tex,insObj, size, _effect_time, _isShow, _renderShow));
				}, null);

			}else {
				RenderTextureCreate.SetObjInCanvas (gameObject , (obj) => {
					StartCoroutine (DispFade (null,obj , Vector2.zero , _effect_time , _isShow , _renderShow));
				});
			}

			break;
		case "slideL":
			// Off-screen point half a screen plus CHARA_SIZEX left of centre, at the target
			// height. Showing slides in from it and hiding slides out to it; slideR mirrors this
			// on the right.
			Vector3 target_l = new Vector3 (-StoryConfig.CHARA_SCREEN_WIDTH / 2 - CHARA_SIZEX , localPosition.y , 1);
			if (_isShow) {

				m_Move.MoveObj (target_l , localPosition , _effect_time , () => end());

			} else {
				m_Move.MoveObj (localPosition , target_l , _effect_time , () =>	end());
			}

			break;
		case "slideR":
			Vector3 target_r = new Vector3 (StoryConfig.CHARA_SCREEN_WIDTH / 2 + CHARA_SIZEX , localPosition.y , 1);
			if (_isShow) {

				m_Move.MoveObj (target_r , localPosition , _effect_time , () =>	end());

			} else {
				m_Move.MoveObj (localPosition , target_r , _effect_time , () =>	end());
			}

			break;
		case "slideU":
			// The upward point uses the full screen height plus CHARA_SIZEY, while slideD below
			// uses half the screen height.
			Vector3 target_u = new Vector3 (localPosition.x , StoryConfig.CHAEA_SCREEN_HEIGHT + CHARA_SIZEY , 1);
			if (_isShow) {

				m_Move.MoveObj (target_u , localPosition , _effect_time , () =>	end());

			} else {
				m_Move.MoveObj (localPosition , target_u , _effect_time , () =>	end());
			}

			break;
		case "slideD":
			Vector3 target_d = new Vector3 (localPosition.x , -StoryConfig.CHAEA_SCREEN_HEIGHT / 2 - CHARA_SIZEY , 1);
			if (_isShow) {

				m_Move.MoveObj (target_d , localPosition , _effect_time , () =>	end());

			} else {
				m_Move.MoveObj (localPosition , target_d , _effect_time , () =>	end());
			}

			break;
		case "move":
			// Moves from wherever the character is now to its slot, which repositions a character
			// that is already visible.
			m_Move.MoveObj (transform.localPosition , localPosition, _effect_time , () => end());
			break;
		default:
			// With no effect or an unknown one, the character snaps to its slot, its visibility is
			// set directly and the effect finishes at once.
			SetPos (m_charaPos);
			m_FormNow.gameObject.SetActive (_isShow);

				end();
			break;
		}
	}
		

	/// <summary>
	/// Fades an overlay image that is created as a sibling under the same parent, while the real
	/// form is hidden or shown around it.
	/// </summary>
	IEnumerator DispFade(RenderTexture _tex, GameObject _instObj, Vector2 _size, float _effect_time, bool _isShow, bool _renderShow)
	{
		m_RenderInsObj = _instObj;
		m_RenderObj = new GameObject ("RenderRawImage");

		Util.Attach (transform.parent, m_RenderObj.transform);

        UtilObjectMove move = m_RenderObj.AddComponent<UtilObjectMove>();
        move.SetAlpha(0);
		RawImage image = m_RenderObj.AddComponent<RawImage> ();

		RectTransform tra = image.rectTransform;

		if (_renderShow) {
			image.texture = _tex;
			tra.sizeDelta = _size;
			tra.anchoredPosition = RENDER_ANCHOR_POS;
		}else {
			tra.sizeDelta = Vector2.zero;
		}


		// Showing starts transparent and fades in; hiding starts opaque and fades out.
		move.SetAlpha (_isShow ? 0 : 1);

		if (_isShow) {
			// The real form stays hidden during the fade-in and is switched back on when the fade
			// completes, just before the overlay is destroyed.
			m_FormNow.gameObject.SetActive (false);
			move.FadeIn (_effect_time, () => {
				m_FormNow.gameObject.SetActive (true);
                StartCoroutine(EndCoroutine());

				Destroy (m_RenderObj);
				Destroy (m_RenderInsObj);
			});
		} else {
			move.FadeOut (_effect_time, () => {
                StartCoroutine(EndCoroutine());

				Destroy(m_RenderObj);
				Destroy(m_RenderInsObj);
			});

			// The real form is hidden one frame later, once the opaque overlay is in place.
			yield return null;
			m_FormNow.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Applies the end visibility for the state that started the effect. Only Hide changes anything
	/// here.
	/// </summary>
	IEnumerator EndCoroutine()
	{
		switch (m_eState) {
		case eState.Show:
			break;
		case eState.Hide:
			m_FormNow.gameObject.SetActive (false);

			break;
		case eState.Speak:

			break;
		default:
			break;
		}

		if (m_showCallback != null) {
			// The callback waits one frame and is checked again, because OnTouchTextEnd may clear
			// it in the meantime.
			yield return null;
			if(m_showCallback != null) m_showCallback();
			m_showCallback = null;
		}

		// The state returns to None, which OnTouchTextEnd treats as nothing to snap to.
		m_eState = eState.None;

	}

	private void SetPos(float _pos)
	{
		transform.localPosition = GetLocalPosition (_pos);
	}

	private void SetSize(bool _big = false)
	{
		float scale = _big ? BIG_SIZE : DEF_SIZE;
		transform.localScale = new Vector3 (scale, scale);

	}

	private Vector3 GetLocalPosition(float _pos)
	{
		// If CHARA_SCREEN_WIDTH were 1000, slot 7 would give x = (7 - 5) * 100 = 200. Slot 0 would
		// give -500 at the left edge, and slot 10 would give 500 at the right edge.
		float posY = m_isBig ? BIG_POS_Y : HEIGHT_SIZE [(int)m_HeightType];

		float posX = (_pos - 5) * (StoryConfig.CHARA_SCREEN_WIDTH / 10);

		return new Vector3 (posX , posY);
	}

	//表情パターン設定
	public void SetForm(int _type , bool _isADV = false) //1スタートで
	{
		// Converts a 1-based form number to 0-based but leaves 0 as 0, so forms 0 and 1 both pick
		// the first entry. Numbers past the list wrap around, and the quotient is passed to the
		// form as a variant. With 3 forms, form 5 becomes index 4, which is entry 1 with variant
		// 1; form 2 gives entry 1 with variant 0.
		_type = (_type == 0) ? _type : _type - 1;
		int type = _type;
		if (m_FormList.Length <= _type) {
			type = _type % m_FormList.Length;
		}

		m_FormNow = m_FormList [type];

		// Only the chosen form is left active.
		for (int i = 0; i < m_FormList.Length; ++i) {

			if (i == type) {
				m_FormList [i].gameObject.SetActive (true);
			} else {
				m_FormList [i].gameObject.SetActive (false);
			}
		}

		m_FormNow.SetForm ( _type / m_FormList.Length , _isADV , m_isBig);

	}


	//表情差分
	public void SetFace(int _type)
	{
		m_FormNow.SetFace (m_FaceAtlas , m_Chara_ID , _type);
	}

	//--------------------------------------------
	// 瞬き表示
	//--------------------------------------------
	//まばたき更新

	public void SetFaceEyeWink()
	{
		// Every form that has a blink face is activated in turn, so with several matches the last
		// one stays current. If none match, form 1 is used.
		bool isFirst = true;

		//当てはまるフェイスが無かった場合の保険
		for (int i = 0; i < m_FormList.Length;++i ) {

			if (m_FormList [i].IsEyeWinkFace ()) {
				isFirst = false;
				SetForm (i + 1 , true);
				m_FormList [i].SetFaceEyeWink (m_FaceAtlas ,m_Chara_ID);
			}
		}

		if (isFirst) {
			SetForm (1, true);
		}
	}

	//--------------------------------------------
	// しゃべってるやつの遷移
	//--------------------------------------------

	//しゃべってるやつの拡大縮小機能
	public bool StartLipSync()
	{
		// The scale-up starts only when the character is not big and not already speaking, and the
		// method returns true only in that case.
		if (!m_isBig && !m_isSpeek) {
			m_isSpeek = true;
			m_Move.ScaleObj (0.05f, new Vector3 (SPEACH_SIZE, SPEACH_SIZE, 1), null);
			return true;
		}

		return false;
	}

	public void LipSynq()
	{
		m_FormNow.StartLipSync ();
	}

	//終わり
	public void StopLipSync()
	{
		m_FormNow.StopLipSync ();
	}

	public void StopSpeak()
	{
		// A big character is never rescaled here, but the speaking flag is cleared either way.
		if (!m_isBig) {
			m_Move.ScaleObj (0.01f, new Vector3 (DEF_SIZE, DEF_SIZE, 1), null);
		}

		m_isSpeek = false;
	}

	//--------------------------------------------
	// まばたきの表示
	//--------------------------------------------
	//まばたきす
	public void StartEyeWink()
	{
		
		m_FormNow.StartWink ();
	}

	//終わり
	public void StopEyeWink()
	{
		
		m_FormNow.StopWink ();
	}

	//--------------------------------------------
	//シェイク処理
	//--------------------------------------------

	public void Shake(float _x, float _y, float _time)
	{
		m_Move.ShakeObj(_x, _y, _time, () =>
		{
			// After shaking, the character returns to its slot position.
			SetPos(m_charaPos);
		});
	}

	//--------------------------------------------
	// 表情表示
	//--------------------------------------------
	public void EmotionShow(GameObject _obj , string _disp , float _dispPos)
	{
	}


	public void EmotionHide()
	{
	}



	//--------------------------------------------
	// そのほか
	//--------------------------------------------

	//名前
	public string Chara_Name()
	{
		return m_mst_name;
	}

	//深度を知る
	public int GetDepth()
	{
		return transform.GetSiblingIndex ();
	}

	public void SetDepth(int _order)
	{
		transform.SetSiblingIndex (_order);
	}

	//大きさを知る
	public Rect GetFormSize()
	{
		// The form's transform must be a RectTransform or this cast throws.
		RectTransform rect =  (RectTransform)m_FormNow.gameObject.transform;

		return rect.rect;
	}

	public RectTransform GetFormRectTrans()
	{
		RectTransform rect =  (RectTransform)m_FormNow.gameObject.transform;

		return rect;
	}

	public void OnTouchTextEnd()
	{
		// The pending callback is dropped first, so a skipped effect never fires it; OnTouchMenu
		// fires it before calling this method.
		m_showCallback = null;

		// Stops any slide or scale, then snaps to the end state the effect was heading for.
		m_Move.StopMove ();
		switch (m_eState) {

		//立ちましたね。。。
		case eState.Show:

			m_Move.SetAlpha (1);

			SetPos (m_charaPos);
			SetSize (m_isBig);
			m_FormNow.gameObject.SetActive (true);
			break;

		//消えたかなかったことで
		case eState.Hide:
			m_FormNow.gameObject.SetActive (false);
			break;

		//しゃべってる
		case eState.Speak:
		
			break;
		default:
			break;

		}

		// Overlays from an interrupted fade are destroyed here, so a skip leaves none behind.
		if (m_RenderObj != null) {
			Destroy (m_RenderObj);
		}

		if (m_RenderInsObj != null) {
			Destroy (m_RenderInsObj);
		}

		m_eState = eState.None;	
	}

    public void OnTouchMenu()
    {
        if (m_showCallback != null)
        {
            // Runs the waiting callback before skipping, whereas OnTouchTextEnd on its own
            // discards it.
            m_showCallback();
            m_showCallback = null;
        }

		OnTouchTextEnd();
    }

}
