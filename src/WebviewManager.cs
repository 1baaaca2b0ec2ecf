using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The game's web view: one page at a time, either built into a popup of the game (CreateBuiltIn,
/// closed by that popup with Delete) or in a popup frame of its own (CreatePopup, whose close
/// button calls onClose). Headless: the page is not drawn; its address and title are kept and each
/// load is logged.
/// </summary>
public class WebviewManager : SingletonMonoBehaviour<WebviewManager>
{
	/// <summary>
	/// Base address of the game server's web pages (help, terms, images); paths such as
	/// "/webview/help/" are appended to it.
	/// </summary>
	public static string Domain
	{
		get { return Api.GetURL(); }
	}

	private bool m_IsOpen = false;
	private string m_Title = string.Empty;
	private string m_Url = string.Empty;
	private string m_FramePath = null;		// ポップアップ枠のプレハブ（内蔵時はnull）
	private Action m_OnClose = null;

	/// <summary>Title shown over the page.</summary>
	public string Title { get { return m_Title; } }
	/// <summary>Address of the page shown, empty while closed.</summary>
	public string Url { get { return m_Url; } }

	protected override void Awake()
	{
		bool alreadyInstance = isInstance;
		base.Awake();
		if( !alreadyInstance && isInstance )
		{
			DontDestroyOnLoad( this );
		}
	}

	/// <summary>
	/// Opens the view inside a popup of the game, between two corners given as local UI positions
	/// (origin at the screen centre; a headless view has no size). param is not used. onClose runs
	/// when OnClickClose closes the view.
	/// </summary>
	public void CreateBuiltIn( Vector3 topLeft, Vector3 bottomRight, string title, object param = null, Action onClose = null )
	{
		Create( title, null, onClose );
	}

	/// <summary>
	/// Opens the view in a popup frame (prefab path) with a title and a close button; onClose runs
	/// when that button closes it. param is not used.
	/// </summary>
	public void CreatePopup( Vector3 topLeft, Vector3 bottomRight, string title, string path, object param, Action onClose )
	{
		Create( title, path, onClose );
	}

	/// <summary>
	/// Full-screen popup frame.
	/// </summary>
	public void CreatePopup( string title, string path, object param, Action onClose )
	{
		Create( title, path, onClose );
	}

	/// <summary>
	/// Loads url with param added as a plain query ("?key=value&amp;...").
	/// </summary>
	public void DirectLoadUrl( string url, Hashtable param = null )
	{
		if( param != null && param.Count > 0 )
		{
			url = Server.DirectParameterAdd( url, param );
		}
		Load( url );
	}

	/// <summary>
	/// Loads url with param added as the encrypted request parameter ("?p=...") the server reads.
	/// </summary>
	public void LoadUrl( string url, object param )
	{
		Hashtable hash = param as Hashtable;
		if( hash != null && hash.Count > 0 )
		{
			url = Server.WebParameterAdd( url, hash );
		}
		Load( url );
	}

	/// <summary>
	/// Closes the view. onClose is not called here: it is for a close from inside the frame.
	/// </summary>
	public void Delete()
	{
		if( !m_IsOpen )
		{
			return;
		}

		Debug.Log( "Webview: close " + m_Title );

		m_IsOpen = false;
		m_Title = string.Empty;
		m_Url = string.Empty;
		m_FramePath = null;
		m_OnClose = null;
	}

	public void UpdateTitle( string title )
	{
		m_Title = title ?? string.Empty;
		Debug.Log( "Webview: title " + m_Title );
	}

	/// <summary>
	/// 閉じるボタン: the frame's close button closes the view and calls onClose.
	/// </summary>
	public void OnClickClose()
	{
		Action onClose = m_OnClose;
		Delete();
		if( onClose != null )
		{
			onClose();
		}
	}

	private void Create( string title, string framePath, Action onClose )
	{
		// A view still open is replaced without its onClose.
		Delete();

		m_IsOpen = true;
		m_Title = title ?? string.Empty;
		m_Url = string.Empty;
		m_FramePath = framePath;
		m_OnClose = onClose;
		Debug.Log( "Webview: open " + m_Title + ( framePath != null ? " (" + framePath + ")" : string.Empty ) );
	}

	private void Load( string url )
	{
		if( !m_IsOpen || string.IsNullOrEmpty( url ) )
		{
			return;
		}

		m_Url = url;
		Debug.Log( "Webview: load " + url );
	}
}
