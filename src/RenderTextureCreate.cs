/*
 * Renders copies of UI or scene objects through a dedicated camera into render textures, with
 * optional blur. Each public entry first makes sure the singleton exists by instantiating a prefab
 * from Resources. The Create coroutine then clones the object onto the render layer and points the
 * camera at either a caller-supplied temporary texture or a shared screen-sized one. It hands the
 * texture, the clone and a display size to the callback, and turns the camera off two frames
 * later. Textures passed in are recorded so that DeleteRenderTexture can release them all in one
 * pass.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;

public class RenderTextureCreate : SingletonMonoBehaviour<RenderTextureCreate> 
{
	[SerializeField]
	private Camera  m_DummyCam = null;
	[SerializeField]
	private Transform m_Canvas = null;
	[SerializeField]
	private Blur m_Blur = null;
	/// <summary>
	/// Temporary textures for DeleteRenderTexture to release; the shared m_Tex is never added here.
	/// </summary>
	private List<RenderTexture> m_RenderList = new List<RenderTexture>();

	/// <summary>
	/// Shared fallback target, allocated once at screen size on the first Create and kept as the
	/// camera's target between renders.
	/// </summary>
	private static RenderTexture m_Tex = null;

    /// <summary>
    /// Static and overwritten by every CreateRenderTextureCoroutine call, so the most recent call's
    /// size is the one in effect.
    /// </summary>
    private static int renderSizeX = 1334;
    private static int renderSizeY = 750;

	private static readonly string path = "Util/RnderTextureCamera";
	private static readonly int DEPTH_SIZE = 24;
	private static readonly int RENDER_LAYER = 15;
	private static int m_BlurEffectValue = 1;

	/// <summary>
	/// Renders into the shared m_Tex rather than a new texture, with uGUI placement on and blur
	/// off.
	/// </summary>
	public static void CreateRenderTexture(GameObject _renderObj, Action<RenderTexture, GameObject, Vector2> _callback, Action<GameObject> _instaceObjCall = null)
	{
		if( !isInstance ) Instantiate(Resources.Load<UnityEngine.Object>(path));			
        Instance.StartCoroutine( Instance.Create(_renderObj, null, _callback, true, _instaceObjCall, false) );
	}

	public static IEnumerator CreateRenderTextureCoroutine(GameObject _renderObj, Action<RenderTexture, GameObject, Vector2> _callback, bool _isuGui = true, Action<GameObject> _instaceObjCall = null, bool _isBlur = false, int _blurEffectValue = 1, int _renderSizeX = 1334, int _renderSizeY = 750)
	{
		if( !isInstance ) Instantiate(Resources.Load<UnityEngine.Object>(path));			
		// Set before Create starts, because Create reads the blur iteration count from this static
		// field.
		m_BlurEffectValue = _blurEffectValue;
		renderSizeX = _renderSizeX;
		renderSizeY = _renderSizeY;

		var renderTex = RenderTexture.GetTemporary(renderSizeX, renderSizeY, DEPTH_SIZE, RenderTextureFormat.Default);
		yield return Instance.StartCoroutine( Instance.Create(_renderObj, renderTex, _callback, _isuGui, _instaceObjCall, _isBlur));
	}


	private IEnumerator Create(GameObject _renderObj, RenderTexture _renderTex, Action<RenderTexture, GameObject, Vector2> _callback, bool _isuGUI, Action<GameObject> _instaceObjCall, bool _isBlur)
	{
		if( m_Tex == null )
		{
			m_Tex = RenderTexture.GetTemporary(Screen.width, Screen.height, DEPTH_SIZE, RenderTextureFormat.Default);
		}
		m_DummyCam.targetTexture = null != _renderTex ? _renderTex : m_Tex;
		if( _isBlur ) 
		{
			m_Blur.enabled = true;
			m_Blur.iterations = m_BlurEffectValue;
			yield return null;
		}
		else
		{
			m_Blur.enabled = false;
		}
		var obj = GameObject.Instantiate(_renderObj);
		obj.layer = RENDER_LAYER;

		if(_isuGUI)
		{	
			// Parenting to the original's parent first gives the copied local position, scale and
			// rotation the same meaning they have on the original; the later SetParent to m_Canvas
			// keeps the resulting world placement.
			obj.transform.SetParent(_renderObj.transform.parent);
			var rect		= obj.GetComponent<RectTransform>();
			var origRect	= _renderObj.GetComponent<RectTransform>();
			rect.localPosition = origRect.localPosition;
			rect.localScale	= origRect.localScale;
			rect.localRotation = origRect.localRotation;
			

			obj.transform.SetParent(m_Canvas);
			rect.SetAsFirstSibling();
			if(_isBlur)
			{
				obj.transform.localScale = Vector3.one;
			}

		}

		if( _instaceObjCall != null ) _instaceObjCall(obj);
	
		if( null != _renderTex ) 
		{
			m_RenderList.Add( _renderTex );
		}
	
		m_DummyCam.enabled = true;

		// Widens one side of the display size to the screen's aspect ratio. For example, a
		// 1334x750 display size on a 2000x1000 screen compares 0.667 with 0.75, so the width
		// becomes 750/1000*2000 = 1500 and the height stays 750.
		float texWidth = Configuration.DISPLAY_SIZE.x;
		float texHeight = Configuration.DISPLAY_SIZE.y;

		if (texWidth / Screen.width > texHeight / Screen.height)
		{
			texHeight = texWidth / Screen.width * Screen.height;
		}
		else
		{
			texWidth = texHeight / Screen.height * Screen.width;
		}

		_callback( m_DummyCam.targetTexture, obj, new Vector2( texWidth, texHeight) );
		yield return null;
		// After one frame the camera returns to m_Tex, so a caller's texture gets only that frame
		// of rendering; the camera is disabled one frame later.
		m_DummyCam.targetTexture = m_Tex;
		if( _isBlur )
		{
			Destroy( obj );
		}
		yield return null;
		m_DummyCam.enabled = false;
	}
	
	public static void DeleteRenderTexture() 
	{
		if(s_Instance == null){
			return;
		}
		
		Instance.m_DummyCam.targetTexture = null;
		for (int i = 0; i < Instance.m_RenderList.Count; i++) 
		{
			if( Instance.m_RenderList[i] != null )
			{
				RenderTexture.ReleaseTemporary( Instance.m_RenderList[i] );
			}
		}
		Instance.m_RenderList.Clear();
	}

	public static void SetObjInCanvas(GameObject _renderObj, Action<GameObject> end)
	{
		if( !isInstance ) Instantiate(Resources.Load<UnityEngine.Object>(path));			
		var obj = GameObject.Instantiate(_renderObj);
		obj.layer = RENDER_LAYER;
		obj.transform.SetParent(_renderObj.transform.parent);
		var rect		= obj.GetComponent<RectTransform>();
		var origRect	= _renderObj.GetComponent<RectTransform>();
		rect.localPosition = origRect.localPosition;
		rect.localScale	= origRect.localScale;
		rect.localRotation = origRect.localRotation;
		

		obj.transform.SetParent(Instance.m_Canvas);
		rect.SetAsFirstSibling();

		end(obj);
	}
}
