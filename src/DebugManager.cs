/*
 * A development-only debug layer for Unity: gated logging, editor line drawing, a bottom command
 * bar, queued 2D screen primitives, and an on-screen profiler overlay. One static bit mask,
 * s_uState, decides which logs pass to the Unity console and which overlay sections appear;
 * DebugProfileStats reads it through IsEnableState. The 2D draw calls only queue DbgPrimitive
 * objects on the singleton, and OnRenderObject draws them in pixel space and then empties the
 * queue, so callers must submit shapes again every frame. Every method marked Conditional on
 * CL_DEVELOP has its call sites removed from builds that do not define that symbol.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine.Profiling;

using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Color = UnityEngine.Color;

using Random = UnityEngine.Random;

public class DebugManager : SingletonMonoBehaviour<DebugManager> {

	/// <summary>
	/// Each flag is a single bit, so flags combine with OR. The log flags start at bit 1. The
	/// display flags take bits 7 to 11.
	/// </summary>
	public enum eState {
		EnableDebug_None         = 0,
		EnableDebug_Log          = ( 1 << 1 ),
		EnableDebug_LogWarning   = ( 1 << 2 ),
		EnableDebug_LogError     = ( 1 << 3 ),
		EnableDebug_LogException = ( 1 << 4 ),
		EnableDebug_DrawLog      = ( 1 << 5 ),
		EnableDebug_CommandInput = ( 1 << 6 ),

		EnableDebug_DispFps         = ( 1 << 7 ),
		EnableDebug_DispMemory      = ( 1 << 8 ),
		EnableDebug_DispSubMemory   = ( 1 << 9 ),
		EnableDebug_DispGC          = ( 1 << 10 ),
		EnableDebug_DispBuildTime   = ( 1 << 11 ),
		/// <summary>
		/// 0xf80 is bits 7 through 11 OR'ed together (0x80 + 0x100 + 0x200 + 0x400 + 0x800), which
		/// are exactly the five Disp flags above.
		/// </summary>
		EnableDebug_DispAll         = ( 0xf80 ),

		EnableDebug_LogAllOn        = ( EnableDebug_Log|EnableDebug_LogWarning|EnableDebug_LogError|EnableDebug_LogException ),
	};

	// nConditional
	private const string CONDITIONAL_CL_DEVELOP = "CL_DEVELOP";



	// =================================================================
	// ゲット関連.
	// =================================================================
	/** デバッグ表示が有効かどうか. */
	public static bool IsEnableState( eState state ) {
		// The enum value is cast to uint so it can be tested against the shared mask. Whether a
		// multi-bit value such as EnableDebug_DispAll needs any bit or every bit set is decided by
		// Util.IsBit.
		return Util.IsBit( s_uState, (uint)state );
	}

	/** 指定タイプを有効に設定 */
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void SetEnableState( eState state ) {
		// The flags live in a static mask, so changes apply to every caller and survive without a
		// DebugManager instance. In builds without CL_DEVELOP this call is removed, and the mask
		// keeps its initial value.
		Util.SetBit( ref s_uState, (uint)state );
	}

	/** 指定タイプを無効に設定 */
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void ResetEnableState( eState state ) {
		Util.ResetBit( ref s_uState, (uint)state );
	}

	// =================================================================
	/** デバッグ中断時のログ出力. */
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void Break() {
		Debug.Break();
	}

	/** デバッグ時のログ出力. */
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void Log( string strMessage ) {
		// Each Log variant forwards only when its own flag is set. The initial s_uState enables
		// all four log kinds, so logging is on until someone clears a flag.
		if( IsEnableState(eState.EnableDebug_Log) == true ) {
			Debug.Log( strMessage );
		}
	}
	/** デバッグ時のログ出力. */
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void LogWarning( string strMessage ) {
		if( IsEnableState(eState.EnableDebug_LogWarning) == true ) {
			Debug.LogWarning( strMessage );
		}
	}
	/** デバッグ時のログ出力. */
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void LogError( string strMessage ) {
		if( IsEnableState(eState.EnableDebug_LogError) == true ) {
			Debug.LogError( strMessage );
		}
	}
	/** デバッグ時のログ出力. */
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void LogException( Exception exception ) {
		if( IsEnableState(eState.EnableDebug_LogException) == true ) {
			Debug.LogException( exception );
		}
	}
	/** デバッグ時のログ出力. */
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void LogException( Exception exception, Object context ) {
		if( IsEnableState(eState.EnableDebug_LogException) == true ) {
			Debug.LogException( exception, context );
		}
	}

	/** 条件を満たしていない場合にエラーを通知. */
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void Assert( bool isError ) {
		if( isError == true ) {
		}
	}
	/** 条件を満たしていない場合にエラーを通知. */
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void AssertMsg( bool isError, string strMessage ) {
		if( isError == true ) {
		}
	}



	// =================================================================
	// ログを追加する.
	// =================================================================
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	private static void addLog( Color color, string strMessage ) {
		// Without the singleton there is no list to store into, so the message is dropped rather
		// than queued.
		if( isInstance == false ) { return; }
		// The oldest entry is removed before the add, so the list never grows past LOG_DATA_MAX
		// (30). On the 31st message, entry 0 goes first and then the new one is appended.
		if( Instance.m_logDataList.Count >= (int)LogData.LOG_DATA_MAX.VALUE ) {
			Instance.m_logDataList.RemoveAt( 0 );
		}

		// The color picks the tag: red gives "[err] ", yellow "[war] ", green "[Exception] ", and
		// any other color "[log] ". For example, Color.red with "x" is stored as "[err] x".
		string strHead = "[log] ";
		if( color == Color.red ) {
			strHead = "[err] ";
		} else if( color == Color.yellow ) {
			strHead = "[war] ";
		} else if( color == Color.green ) {
			strHead = "[Exception] ";
		}

		strMessage = strHead + strMessage;

		Instance.m_logDataList.Add( new LogData(color, strMessage) );
	}
	
	// =================================================================
	/** デバッグモード中かどうか */
	public static bool isDebugBuild {
		get { return Debug.isDebugBuild; }
	}

	/** ライン描画. */
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void DrawLine( Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true ) {
		Debug.DrawLine( start, end, color, duration, depthTest );
	}
	/** 方向指定ライン描画. */
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void DrawRay( Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true ) {
		Debug.DrawRay( start, dir, color, duration, depthTest );
	}

	/// <summary>
	/// Both Conditional attributes apply, so a call is kept if either CL_DEVELOP or UNITY_EDITOR is
	/// defined.
	/// </summary>
	[Conditional( CONDITIONAL_CL_DEVELOP ), Conditional( "UNITY_EDITOR" )]
	public static void DisplayDialog( string title, string msg, string btn0, string btn1, ref bool bResult ) {
	}
	[Conditional( CONDITIONAL_CL_DEVELOP ), Conditional( "UNITY_EDITOR" )]
	public static void DisplayDialogComplex( string title, string message, string ok, string cancel, string alt, ref int nResult ) {
	}

	// =================================================================
	// プリミティブの作成.
	// =================================================================

	// パフォーマンス向上のため、シェーダーの設定を記憶しておくようにする。
	private Material createDebugPrimitiveMaterial( Color color ) {
		// The material uses the "Lines/Background" shader with _Color set. It is built once in
		// Awake and reused by OnRenderObject for every queued primitive.
		Material matPrim = new Material( Shader.Find("Lines/Background") );
		matPrim.SetColor( "_Color", color );
		return matPrim;
	}

	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void DrawLine2D( Vector2 pos1, Vector2 pos2, Color color ) {
		if( isInstance == false ) { return; }

		// Unlike the other 2D helpers, this one takes its points as raw pixel coordinates, with no
		// shift to the screen center.
		var primitive2D = new DbgLine2D();
			primitive2D.m_Color = color;
			primitive2D.m_Pos1 = new Vector3( pos1.x, pos1.y, 0.0f );
			primitive2D.m_Pos2 = new Vector3( pos2.x, pos2.y, 0.0f );
		Instance.m_Primitive2DList.Add( primitive2D );
	}

	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void DrawLineRect2D( Vector2 pos, float fWidth, float fHeight, Color color ) {
		if( isInstance == false ) { return; }

		// This converts from center-origin input to the pixel space set up in OnRenderObject,
		// negating y. On a 640x960 screen, pos (100, 50) becomes (420, 430).
		pos.x += (Screen.width >> 1);
		pos.y = -pos.y + (Screen.height >> 1);

		float fHalfWidth = fWidth/2.0f;
		float fHalfHeight = fHeight/2.0f;

		// The corners run from Pos1 (left, bottom) to Pos2 (left, top), Pos3 (right, top) and Pos4
		// (right, bottom), in pixel-space y. For example, a width of 40 at center x 420 spans x
		// 400 to 440.
		var primitive2D = new DbgLineRect2D();
			primitive2D.m_Color = color;
			primitive2D.m_Pos1 = new Vector3( pos.x-fHalfWidth, pos.y-fHalfHeight, 0.0f );
			primitive2D.m_Pos2 = new Vector3( pos.x-fHalfWidth, pos.y+fHalfHeight, 0.0f );
			primitive2D.m_Pos3 = new Vector3( pos.x+fHalfWidth, pos.y+fHalfHeight, 0.0f );
			primitive2D.m_Pos4 = new Vector3( pos.x+fHalfWidth, pos.y-fHalfHeight, 0.0f );
		Instance.m_Primitive2DList.Add( primitive2D );
	}

	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void DrawRect2D( Vector2 pos, float fWidth, float fHeight, Color color ) {
		if( isInstance == false ) { return; }

		pos.x += (Screen.width >> 1);
		pos.y = -pos.y + (Screen.height >> 1);

		float fHalfWidth = fWidth/2.0f;
		float fHalfHeight = fHeight/2.0f;

		var primitive2D = new DbgRect2D();
			primitive2D.m_Color = color;
			primitive2D.m_Pos1 = new Vector3( pos.x-fHalfWidth, pos.y-fHalfHeight, 0.0f );
			primitive2D.m_Pos2 = new Vector3( pos.x-fHalfWidth, pos.y+fHalfHeight, 0.0f );
			primitive2D.m_Pos3 = new Vector3( pos.x+fHalfWidth, pos.y+fHalfHeight, 0.0f );
			primitive2D.m_Pos4 = new Vector3( pos.x+fHalfWidth, pos.y-fHalfHeight, 0.0f );
		Instance.m_Primitive2DList.Add( primitive2D );
	}

	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void DrawLineCircle2D( Vector2 pos, float fR, Color color ) {
		if( isInstance == false ) { return; }

		pos.x += (Screen.width >> 1);
		pos.y = -pos.y + (Screen.height >> 1);

		var primitive2D = new DbgLineCircle2D();
			primitive2D.m_Color = color;
			// Only the center is converted to screen space. The radius stays in pixels.
			primitive2D.m_Pos = new Vector3( pos.x, pos.y, 0.0f );
			primitive2D.m_fR = fR;
		Instance.m_Primitive2DList.Add( primitive2D );
	}

	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public static void DrawCircle2D( Vector2 pos, float fR, Color color ) {
		if( isInstance == false ) { return; }

		pos.x += (Screen.width >> 1);
		pos.y = -pos.y + (Screen.height >> 1);

		var primitive2D = new DbgCircle2D();
			primitive2D.m_Color = color;
			primitive2D.m_Pos = new Vector3( pos.x, pos.y, 0.0f );
			primitive2D.m_fR = fR;
		Instance.m_Primitive2DList.Add( primitive2D );
	}



	// コンソールのコントロールを行うテキストチル.
	private const string DEBUG2_COMMAND_TEXT = "//d ";

	/// <summary>
	/// One stored log line: the color chosen by the caller and the message with its tag prefix.
	/// </summary>
	private class LogData {
		public enum LOG_DATA_MAX {
			/// <summary>
			/// The capacity sits in an enum member, so callers cast it to int before comparing.
			/// </summary>
			VALUE = 30,
		}
		
		public LogData( Color color, string strMessage )
		{
			this.color = color;
			this.str = strMessage;
		}

		public	Color	color { get; set; }
		public	string	str { get; set; }
	};

	private	Vector2					m_ScrollViewVector = Vector2.zero;
	private string					m_stDebugCommandText = DEBUG2_COMMAND_TEXT;
	private	Material				m_DebugPrimitiveMaterial = null;

	/** static変数達. */
	private static uint				s_uState =	(uint)(0
														| eState.EnableDebug_Log
														| eState.EnableDebug_LogWarning
														| eState.EnableDebug_LogError
														| eState.EnableDebug_LogException
												);



	/// <summary>
	/// These three lists stay null until the first singleton instance runs Awake. Update, OnGUI and
	/// OnRenderObject read them without null checks, so they depend on that Awake having run.
	/// </summary>
	private List<DebugCommandBase>	m_DebugCommandList = null;

	private List<LogData>			m_logDataList = null;

	// 2Dプリミティブリスト.
	private List<DbgPrimitive>		m_Primitive2DList = null;

	// =================================================================
	// MonoBehaviour.
	// =================================================================
	private void Awake() {
		// The flag is read before base.Awake, which lets the code detect the moment this object
		// becomes the singleton. Only that transition runs the one-time setup, so a duplicate
		// instance adds no second profiler component.
		var bFirst = isInstance;
		base.Awake();
		if( bFirst == false && isInstance == true ) {
			// Keeping the object across scene loads keeps the queues, registered commands and
			// profiler alive for the whole session.
			DontDestroyOnLoad( this );
			m_DebugPrimitiveMaterial = createDebugPrimitiveMaterial( Color.white );
			m_logDataList = new List<LogData>();
			m_DebugCommandList = new List<DebugCommandBase>();
			m_Primitive2DList = new List<DbgPrimitive>();

			gameObject.AddComponent<DebugProfileStats>();
		}
	}

	[Conditional( CONDITIONAL_CL_DEVELOP )]
	private void Start() {
	}
	
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	private void Update() {

		// Commands run in registration order. Each gets TimeManager.deltaTime, not Unity's
		// Time.deltaTime.
		for( int i = 0; i < m_DebugCommandList.Count; ++i ) {
			m_DebugCommandList[i].UpDate( TimeManager.deltaTime );
		}
	}

	[Conditional( CONDITIONAL_CL_DEVELOP )]
	void OnRenderObject() {
		// Conditional only strips call sites compiled against a method. Unity still calls these
		// message methods by name.
		Material mat = m_DebugPrimitiveMaterial;

		// ２Ｄプリミティブリストを表示.
		if(m_Primitive2DList.Count >= 1){
			// SetPass must come before the GL calls so they draw with this material's shader and
			// color.
			mat.SetPass( 0 );
			GL.PushMatrix();
			GL.LoadOrtho();
			GL.LoadPixelMatrix();
			// LoadPixelMatrix maps vertices to pixels with the origin at the bottom left, which
			// matches the coordinates built by the Draw*2D helpers.
			GL.Viewport( new Rect( 0, 0, Screen.width, Screen.height ) );
			for( int i = 0; i < m_Primitive2DList.Count; i++ ){
				m_Primitive2DList[i].Draw( mat );
			}
			// The queue is cleared after drawing, so each shape appears for one render call only.
			// It is cleared only inside this branch, which runs only when the list is non-empty.
			m_Primitive2DList.Clear();
			GL.PopMatrix();
		}
	}

	// =================================================================
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	void OnGUI() {
		GUI.BeginGroup( new Rect( 0, 0, Screen.width, Screen.height ) );

		// Sizes scale against a 640x960 reference. For a 1080x1920 screen, the bar height is 60*2
		// = 120 and the button width is 150*1.6875 = 253.125.
		var fHeightBottom = ( 60.0f*( Screen.height/960.0f ) );
		var fBtnW2Bottom = ( 150.0f*( Screen.width/(float)(640) ) );

		// コンソール.
		if( IsEnableState(eState.EnableDebug_CommandInput) == true ) {
			// A command fires when Return is released while the field named "DebugCommand" has
			// focus. The name is assigned by SetNextControlName below.
			bool bCommand = Event.current.type == EventType.KeyUp
							&& Event.current.keyCode == KeyCode.Return 
							&& GUI.GetNameOfFocusedControl()=="DebugCommand";
			
			// The short-circuit skips drawing the Enter button when the keyboard has already
			// triggered a command this event. The button fills the bottom-right corner, beside the
			// text field.
			if( bCommand == false && GUI.Button( new Rect( Screen.width-fBtnW2Bottom, Screen.height-fHeightBottom, fBtnW2Bottom, fHeightBottom ), "Enter" ) ) {
				bCommand = true;
			}

			if( bCommand == true ) {
			}
		}

		if( IsEnableState(eState.EnableDebug_CommandInput) == true ) {
			GUI.SetNextControlName( "DebugCommand" );
			// The field fills the rest of the bottom bar and caps input at 48 characters. Its text
			// starts as "//d ".
			m_stDebugCommandText = GUI.TextField( new Rect( 0, Screen.height-fHeightBottom, Screen.width-fBtnW2Bottom, fHeightBottom ), m_stDebugCommandText, 48 );
		}
		
		GUI.EndGroup();

		// Command GUI is drawn outside the group, so commands use full-screen coordinates.
		for( int i = 0; i < m_DebugCommandList.Count; ++i ) {
			m_DebugCommandList[i].OnGui();
		}
	}

	// =================================================================
	// DebugCommandの登録.
	// =================================================================

	[Conditional( CONDITIONAL_CL_DEVELOP )]
	public void EntryDebugCommand( DebugCommandBase inst ) {
		// No duplicate check is made, so registering the same command twice runs its Update and
		// OnGui twice per call.
		m_DebugCommandList.Add( inst );
	}

	// =================================================================

	// データベース用に抜き出したもののため、パフォーマンスはあまり考慮していない.
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	private void CheckDebugCommand() {
		// Splitting on single spaces keeps empty tokens. The default text "//d " yields ["//d",
		// ""], which passes the length check with an empty command name.
		string[] pszToken = m_stDebugCommandText.Split( ' ' );

		// 入力部分が＋ＣＷＤＥＢＵＧ以上.
		if( pszToken.Length < 2 ) { return; }
		// The first token must equal the prefix in DEBUG2_COMMAND_TEXT without its trailing space.
		if( pszToken[0] != "//d" ) { return;}

		// コマンドを検索.
		int DebugCommandIndex = -1;
		{
			for( int i = 0; i < m_DebugCommandList.Count; ++i ) {
				if( pszToken[1] == m_DebugCommandList[i].GetName() ) {
					DebugCommandIndex = i;
					break;
				}
			}

			// An unmatched name falls back to command 0, and in that case the name token itself is
			// passed along as data.
			if( DebugCommandIndex == -1 ) {
				DebugCommandIndex = 0;
			}
		}

		// For index 0, data starts at token 1, so token 1 is included even when it matched command
		// 0's name. For "//d speed 2", a match at index 3 passes {"2"}, while no match passes
		// {"speed", "2"} to command 0.
		int DataOffset = (DebugCommandIndex == 0 ) ? 1 : 2;
		int num = pszToken.Length - DataOffset;

		// 指定引数に対して足りないため.
		if( num <= 0 ) {
			// For example, "//d speed" matched to a command at index 2 gives num 0, and nothing is
			// sent.
			return;
		}

		string[] szDataBuf = new string[num];
		{
			int nCnt = 0;
			for( int i = DataOffset; i < pszToken.Length; ++i ) {
				szDataBuf[nCnt] = pszToken[i];
				nCnt++;
			}
		}

		// The return value of OnMessage does not change the outcome, because the method ends
		// either way.
		if( m_DebugCommandList[DebugCommandIndex].OnMessage( szDataBuf ) == true ) {
			return;
		}
	}




	// =================================================================
	[Conditional( CONDITIONAL_CL_DEVELOP )]
	private void DrawLog() {
		if( IsEnableState(eState.EnableDebug_DrawLog) == false ) {
			return;
		}

		// The text is rebuilt from the whole log list, oldest entry first, every time this runs.
		string strTmp = string.Empty;
		{
			for( int i = 0; i < m_logDataList.Count; ++i ) {
				strTmp += ( m_logDataList[i].str + "\n" );
			}
		}

		// With a 960-pixel-high screen, the window is 300 pixels tall at y = 960 - 300 - 60 = 600,
		// just above the command bar. The scrollable content is 1500 pixels tall.
		float		fScale = (float)(Screen.height)/960.0f;
		float fHeight = 300.0f*fScale;
		float fHeightBottom = ( 60.0f*fScale );
		Rect rect = new Rect(
								0,
								0,
								Screen.width,
								1500.0f*fScale 
							);

		// 表示範囲.
		Rect windowRect = new Rect(
								0,
								((Screen.height - fHeight) - fHeightBottom),
								Screen.width,
								fHeight 
							);
		
		// ログ表示テキスト.
		m_ScrollViewVector = GUI.BeginScrollView( windowRect, m_ScrollViewVector, rect );
		// The scroll offset is kept in m_ScrollViewVector between calls, so the view holds its
		// position.
		strTmp = GUI.TextArea( rect, strTmp );
		GUI.EndScrollView();
	}
};










/// <summary>
/// A queued 2D shape. The color is set when it is queued, and Draw emits GL vertices inside the
/// pass opened by OnRenderObject.
/// </summary>
abstract class DbgPrimitive {
	public		abstract void	Draw( Material mat );

	public Color	m_Color { get; set; }
};



class DbgLine2D : DbgPrimitive {
	public Vector3	m_Pos1 { get; set; }
	public Vector3	m_Pos2 { get; set; }
	
	public override void Draw( Material mat ) {
		GL.Begin( GL.LINES );
		GL.Color( m_Color );
		GL.Vertex( m_Pos1 );
		GL.Vertex( m_Pos2 );
		GL.End();
	}
};

class DbgLineRect2D : DbgPrimitive {
	public Vector3	m_Pos1 { get; set; }
	public Vector3	m_Pos2 { get; set; }
	public Vector3	m_Pos3 { get; set; }
	public Vector3	m_Pos4 { get; set; }
	
	/// <summary>
	/// GL.LINES pairs vertices, so the eight vertices give four edges: bottom (1-4), left (1-2),
	/// right (4-3) and top (2-3).
	/// </summary>
	public override void Draw( Material mat ) {
		GL.Begin( GL.LINES );
		GL.Color( m_Color );
		GL.Vertex( m_Pos1 );
		GL.Vertex( m_Pos4 );
		GL.Vertex( m_Pos1 );
		GL.Vertex( m_Pos2 );
		GL.Vertex( m_Pos4 );
		GL.Vertex( m_Pos3 );
		GL.Vertex( m_Pos2 );
		GL.Vertex( m_Pos3 );
		GL.End();
	}
};

class DbgRect2D : DbgPrimitive {
	public Vector3	m_Pos1 { get; set; }
	public Vector3	m_Pos2 { get; set; }
	public Vector3	m_Pos3 { get; set; }
	public Vector3	m_Pos4 { get; set; }
	
	public override void Draw( Material mat ) {
		// The four corners are sent in order around the rectangle, as GL.QUADS needs.
		GL.Begin( GL.QUADS );
		GL.Color( m_Color );
		GL.Vertex( m_Pos1 );
		GL.Vertex( m_Pos2 );
		GL.Vertex( m_Pos3 );
		GL.Vertex( m_Pos4 );
		GL.End();
	}
};

class DbgLineCircle2D : DbgPrimitive {
	public Vector3	m_Pos { get; set; }
	public float	m_fR { get; set; }
	
	public override void Draw( Material mat ) {
		// Twelve steps of 30 degrees each make fDegree run from 0 to 360, giving a closed 12-sided
		// outline.
		const int max = 12;
		const float fOffsetDegree = 30.0f;
		float		fDegree = 0.0f;

		GL.Begin( GL.LINES );
		GL.Color( m_Color );
		// Each step sends the chord from the current angle to the next one as an independent line
		// pair.
		for( int i = 0; i < max; ++i ) {
			Vector3	posTmp = m_Pos;
			posTmp.x += Mathf.Cos( UtilMath.DegToRad(fDegree) ) * m_fR;
			posTmp.y += Mathf.Sin( UtilMath.DegToRad(fDegree) ) * m_fR;
			GL.Vertex( posTmp );

			posTmp = m_Pos;
			fDegree += fOffsetDegree;
			posTmp.x += Mathf.Cos( UtilMath.DegToRad(fDegree) ) * m_fR;
			posTmp.y += Mathf.Sin( UtilMath.DegToRad(fDegree) ) * m_fR;
			GL.Vertex( posTmp );
		}
		GL.End();
	}
};

class DbgCircle2D : DbgPrimitive {
	public Vector3	m_Pos { get; set; }
	public float	m_fR { get; set; }
	
	public override void Draw( Material mat ) {
		const int max = 12;
		const float fOffsetDegree = 30.0f;
		float		fDegree = 0.0f;

		// Each of the 12 steps adds one triangle from the center to two neighboring rim points, so
		// together they fill the disc.
		GL.Begin( GL.TRIANGLES );
		GL.Color( m_Color );
		for( int i = 0; i < max; ++i ) {
			Vector3	posTmp1 = m_Pos;
			posTmp1.x += Mathf.Cos( UtilMath.DegToRad(fDegree) ) * m_fR;
			posTmp1.y += Mathf.Sin( UtilMath.DegToRad(fDegree) ) * m_fR;

			Vector3	posTmp2 = m_Pos;
			fDegree += fOffsetDegree;
			posTmp2.x += Mathf.Cos( UtilMath.DegToRad(fDegree) ) * m_fR;
			posTmp2.y += Mathf.Sin( UtilMath.DegToRad(fDegree) ) * m_fR;

			GL.Vertex( m_Pos );
			GL.Vertex( posTmp2 );
			GL.Vertex( posTmp1 );
		}
		GL.End();
	}
};










/// <summary>
/// Collects GC and memory figures on every OnGUI call and draws the sections enabled in
/// DebugManager's mask as a yellow text block at the top of the screen. DebugManager adds it to its
/// own object.
/// </summary>
public class DebugProfileStats : MonoBehaviour {
	private const int SIZE_KB = 1024;
	private const int SIZE_MB = 1048576;
    private int m_LineCount = 0;
    private long m_UsedMemSize = 0;
    private long m_MaxUsedMemSize = 0;
    private float m_LastCollectTime = 0;
    private float m_LastCollectNum = 0;
    private float m_CollectDeltaTime = 0;
    private float m_LastCollectDeltaTime = 0;
    private float m_fFps;
    private float m_fUpdateFpsTime;
    private long m_AllocRate = 0;
    private long m_LastAllocMemSize = 0;
    /// <summary>
    /// A very negative start time makes the first profileStats call take an allocation sample right
    /// away.
    /// </summary>
    private float m_LastAllocSet = -9999;

	private void Start() {
		// Turning off useGUILayout skips the GUI layout phase, so this component uses only
		// fixed-rect GUI calls.
		useGUILayout = false;

		m_fUpdateFpsTime = 0.0f;
		// Forcing the first sample means FPS has a value before the 0.5-second timer first runs
		// out.
		UpdateFps( true );
	}

	private void Update() {
		UpdateFps();
	}

	void OnGUI() {
		profileStats();
		if( IsShow() == true ) {
			drawStats();
		}
	}
	
	private void UpdateFps( bool bForce = false ) {
		m_fUpdateFpsTime -= TimeManager.deltaTime;
		if( bForce == true || m_fUpdateFpsTime <= 0.0f ) {
			// The shown FPS comes from a single frame's delta, sampled every 0.5 seconds, and is
			// not an average. A delta of 0.016 shows as 62.5.
			m_fFps = 1.0f / TimeManager.deltaTime;
			m_fUpdateFpsTime = 0.5f;
		}
	}

	/// <summary>
	/// The DispAll mask is passed as one value, and how a multi-bit mask is tested is left to
	/// Util.IsBit.
	/// </summary>
	private bool IsShow() {
		return	   DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispAll) != false
				&& Application.isPlaying == true;
	}

	// メモリー情報のプロファイル.
	private void profileStats() {
		 // CollectionCount(0) counts generation-0 collections, so a change means at least one
		 // collection happened since the last check.
		 int currCollectNum = GC.CollectionCount( 0 ); 

		if( m_LastCollectNum != currCollectNum ) {
			m_LastCollectNum = currCollectNum;
			// This stores the time between the two most recent detected collections, plus the
			// frame delta of the frame in which the new one was seen.
			m_CollectDeltaTime = TimeManager.realtimeSinceStartup - m_LastCollectTime;
			m_LastCollectTime = TimeManager.realtimeSinceStartup;
			m_LastCollectDeltaTime = TimeManager.deltaTime;
		}

		// With false, GetTotalMemory reads the managed heap size without forcing a collection. The
		// peak value is kept for the "Max Used Mem" line.
		m_UsedMemSize = GC.GetTotalMemory( false );
		if( m_UsedMemSize > m_MaxUsedMemSize) {
			m_MaxUsedMemSize = m_UsedMemSize;
		}

		// Samples are taken about every 0.3 seconds of real time. A negative growth, as after a
		// collection, is ignored, and the previous rate is kept.
		if( TimeManager.realtimeSinceStartup - m_LastAllocSet > 0.3f ){
			long allocSinceLastChange = m_UsedMemSize - m_LastAllocMemSize;
			m_LastAllocMemSize = m_UsedMemSize;
			m_LastAllocSet = TimeManager.realtimeSinceStartup;
			
			if( allocSinceLastChange >= 0 ) {
				m_AllocRate = allocSinceLastChange;
			}
		}
	}

	private void drawStats() {
		StringBuilder sb = new StringBuilder();

		// The count is reset on every draw so the background box fits the lines actually added.
		m_LineCount = 0;
		 
		if(DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispFps) == true) {
			sb.Append("FPS:" + m_fFps.ToString("0.0")).AppendLine();
			m_LineCount++;
		}
		
		if(DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispMemory) == true) {
			sb.Append("Used Mem:" + (m_UsedMemSize / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
			m_LineCount++;
			sb.Append("Max Used Mem:" + (m_MaxUsedMemSize / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
			m_LineCount++;
			sb.Append("Used Prog Heap:" + (Profiler.usedHeapSize / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
			m_LineCount++;
			sb.Append("Mono Used:" + (Profiler.GetMonoUsedSize() / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
			m_LineCount++;
			sb.Append("Mono Heap:" + (Profiler.GetMonoHeapSize() / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
			m_LineCount++;
			sb.Append("Total Alloc Mem:" + (Profiler.GetTotalAllocatedMemory() / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
			m_LineCount++;
			sb.Append("System Memory:" + SystemInfo.systemMemorySize.ToString() + " MB").AppendLine();
			m_LineCount++;
		}

		if(DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispSubMemory) == true) {
			sb.Append("Total Reserved Mem:" + (Profiler.GetTotalReservedMemory() / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
			m_LineCount++;
			sb.Append("Total Unused Res-Mem:" + (Profiler.GetTotalUnusedReservedMemory() / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
			m_LineCount++;
			sb.Append("Graphic Memory:" + SystemInfo.graphicsMemorySize.ToString() + " MB").AppendLine();
			m_LineCount++;
		}

		if(DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispGC) == true) {
			sb.Append("Allocation rate:" + (m_AllocRate / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
			m_LineCount++;
			sb.Append("Collection frequency:" + m_CollectDeltaTime.ToString("0.00") + " s").AppendLine();
			m_LineCount++;
			sb.Append("Last collect delta:" + m_LastCollectDeltaTime.ToString("0.000") + " s (" + (1.0f/m_LastCollectDeltaTime).ToString("0.0")+ " fps)").AppendLine();
			m_LineCount++;
		}

		// Build time adds a line to the count but appends no text.
		if(DebugManager.IsEnableState(DebugManager.eState.EnableDebug_DispBuildTime) == true) {
			m_LineCount++;
		}

		// The font scales against a 960-pixel height. At 960, the font size is 32, and the seven
		// memory lines give a box (32 + 2.5) * 7 = 241.5 tall, cut to 241.
		float fScale = (float)(Screen.height)/960.0f;
		GUIStyle	debugStyle = new GUIStyle((GUIStyle)"label");
					debugStyle.fontSize = (int)((float)(32)*fScale);
					debugStyle.alignment = TextAnchor.UpperLeft;
					debugStyle.normal.textColor = Color.yellow;

		// The label starts one font height down inside the box that spans the full screen width.
		GUI.Box( new Rect(0,0, Screen.width, (int)((debugStyle.fontSize + 2.5f)*m_LineCount)), string.Empty );
		GUI.Label( new Rect(5, debugStyle.fontSize, Screen.width, Screen.height), sb.ToString(), debugStyle );
	}
};
