using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The game's web view: one page at a time, either built into a popup of the game (CreateBuiltIn,
/// closed by that popup with Delete) or in a popup frame of its own (CreatePopup). Headless: the
/// page is not drawn and has no close button of its own, so onClose is never called; its address
/// and title are kept and each load is logged.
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
	/// (origin at the screen centre; a headless view has no size). param and onClose are not used.
	/// </summary>
	public void CreateBuiltIn( Vector3 topLeft, Vector3 bottomRight, string title, object param = null, Action onClose = null )
	{
		Create( title, null );
	}

	/// <summary>
	/// Opens the view in a popup frame (prefab path) with a title; param and onClose are not used.
	/// </summary>
	public void CreatePopup( Vector3 topLeft, Vector3 bottomRight, string title, string path, object param, Action onClose )
	{
		Create( title, path );
	}

	/// <summary>
	/// Full-screen popup frame.
	/// </summary>
	public void CreatePopup( string title, string path, object param, Action onClose )
	{
		Create( title, path );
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
	/// Closes the view.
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
	}

	public void UpdateTitle( string title )
	{
		m_Title = title ?? string.Empty;
		Debug.Log( "Webview: title " + m_Title );
	}

	private void Create( string title, string framePath )
	{
		// A view still open is replaced.
		Delete();

		m_IsOpen = true;
		m_Title = title ?? string.Empty;
		m_Url = string.Empty;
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
