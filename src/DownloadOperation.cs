/*
 * Fetches one file, described by a dictionary entry, and later writes it to local storage. The
 * constructor reads "kind" and "path" from the entry and splits the path into a directory and a
 * file name. Run registers a fresh code in the indicator table and requests base URL plus path
 * from the server. On success the response bytes are kept and the success callback fires; on error
 * the error callback fires. The owner then calls ApiSave, which writes the bytes under the
 * download data directory, decrypting sound and movie files first, and reports back through the
 * save callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;

public class DownloadOperation
{
	public enum eDownloadCode
	{
		TextData = 1,
		BinaryData = 2,
	}

	// --------------------------------------------------

	public Dictionary<string,object> m_Dict		= null;
	/// <summary>
	/// Position of this entry in the owner's run order; a retry copies it, so the rerun keeps the
	/// same index.
	/// </summary>
	public int 	 m_RunIndex		= 0;
	public string m_BaseUrl		= null;
	
	//-------------------------------------------
	
	private int 		m_Code			= 0;
	private string		m_Path			= null;
	public	string		m_DirPath		= null;
	public	string		m_FileName		= null;

	private Action<DownloadOperation> 	m_onSuccess		= null;
	private Action<float> 				m_inProgress	= null;
	private Action<DownloadOperation> 	m_onError		= null;

	public	string		m_ResultStr		= null;
	public	byte[]		m_ResultByte	= null;

	private Action<DownloadOperation> 	m_SaveSuccess = null;
	private Action<DownloadOperation> 	m_SaveFailed = null;
	
	
	// Progress
	public	float	m_Progress		= 0.0f;
	
	/// <summary>
	/// Codes of requests still in flight. Run adds a code, OnConnectionEnd removes it, and
	/// CreateUniqueCode skips any code still present.
	/// </summary>
	private Dictionary<uint,bool>			m_showIndicatorProc	=	new Dictionary<uint,bool>();
	private uint							m_lastDialogCode	= 0;

	// Constructor ---------------------------------------
	
	//---------------
	// ctor
	public DownloadOperation( int runIndex, string baseUrl, Dictionary<string,object> dict, Action<DownloadOperation> onSuccess, Action<float> inProgress , Action<DownloadOperation> onError )
	{
		m_RunIndex		= runIndex;
		m_BaseUrl 		= baseUrl;
		m_Dict			= dict;
		m_Code			= DataGetter.GetDicValue<int>( dict, "kind", 0 );
		m_Path			= DataGetter.GetDicValue<string>( dict, "path", null );
		// A missing "path" gives null for both the directory and the file name.
		m_DirPath		= Path.GetDirectoryName( m_Path );
		m_FileName		= Path.GetFileName( m_Path );

		m_onSuccess 	= onSuccess;
		m_inProgress 	= inProgress;
		m_onError 		= onError;

		m_ResultStr		= string.Empty;
		m_ResultByte	= null;
	}
	
	// ----------------------------------------------------
	// 結果情報の解放
	public void Release()
	{
		m_ResultStr		= null;
		m_ResultByte	= null;
	}
	
	// ----------------------------------------------------
	// DLしたPathを生成
	private string CreateSavePath(string dlPath)
	{	
		// Keeps the directory segments from the first one named "download" onward; e.g.
		// "a/download/x/f.bin" gives "download/x". If no segment matches, savePath stays empty and
		// Remove(-1) throws ArgumentOutOfRangeException.
		string savePath = string.Empty;
		string Dir = Path.GetDirectoryName(dlPath);
		string[] DirParts = Dir.Split('/');
		
		bool isSave = false;
		string SaveDir = "download";
		
		foreach (string pathParts in DirParts)
		{
			if (pathParts == SaveDir) 
			{
				isSave = true;
			}
			
			if (isSave) 
			{
				savePath += pathParts + "/";
			}
		}
		
		// Drops the slash appended after the last kept segment.
		return savePath.Remove(savePath.Length - 1);
	}

	// Run ---------------------------------------
	public void Run()
	{
		uint code = CreateUniqueCode();
		m_showIndicatorProc[ code ] = false;
		
		RunApi( code );
	}
		
	private void RunApi( uint code )
	{
		// The request name includes the code, so two runs of the same file get different names.
		string dlName	= "download_" + code + "_" + m_FileName;

		bool catching = false;
		// OnConnectionEnd is handed this code and clears it from the table.
		Server.Request( m_BaseUrl + m_Path, null, OnConnectionEnd, OnSuccessBase, null, OnErrorBase, false, code, catching, dlName );
	}

	private void OnSuccessBase( WWW www )
	{
		ProgressUpdate( www );
		
		// Keeps the raw bytes for SaveBinary; m_ResultStr stays the empty string set in the
		// constructor.
		m_ResultByte	= www.bytes;
		
		if ( m_onSuccess != null )
		{
			m_onSuccess(this);
		}
		www = null;
	}
	/// <summary>
	/// Same as OnSuccessBase, but for a UnityWebRequest response.
	/// </summary>
	private void OnSuccessBaseUni( UnityEngine.Networking.UnityWebRequest www )
	{
		ProgressUpdate( www );
		
		m_ResultByte	= www.downloadHandler.data;
		
		if ( m_onSuccess != null )
		{
			m_onSuccess(this);
		}
		www = null;
	}

	private IEnumerator OnErrorBase( string error )
	{
		if ( m_onError != null )
		{
			m_onError(this);
		}
		yield return null;
	}
	
	private void OnProgressBase( WWW www )
	{
		ProgressUpdate( www );
		www = null;
	}
	
	private void ProgressUpdate( WWW www )
	{
		if ( m_inProgress != null )
		{
			// Reports only the change since the last call, so the owner can sum the deltas of many
			// files; e.g. progress 0.3 and then 0.7 reports 0.3 and then 0.4.
			float val = www.progress - m_Progress;
			m_inProgress(val);
		}
		m_Progress = www.progress;
		www = null;
	}

	private void ProgressUpdate( UnityEngine.Networking.UnityWebRequest www )
	{
		if ( m_inProgress != null )
		{
			float val = www.downloadProgress - m_Progress;
			m_inProgress(val);
		}
		m_Progress = www.downloadProgress;
		www = null;
	}

	private uint CreateUniqueCode()
	{
		// Starts at the code after the last one and skips codes still in flight; e.g. with codes 1
		// and 2 in flight and last code 1, it returns 3.
		m_lastDialogCode++;
			
		while ( m_showIndicatorProc.ContainsKey( m_lastDialogCode ) )
		{
			m_lastDialogCode++;
		}
		return m_lastDialogCode;
		
	}
	
	private void OnConnectionEnd( uint code )
	{
		m_showIndicatorProc.Remove( code );
	}



	//バイナリの書き込み(DL時用)----------------------
	public bool CheckApiSaveCRI()
	{
		// Applies the same "/sound" or "/movie" test that SaveBinary uses to decide on decryption.
		if((m_DirPath.Contains("/sound") || m_DirPath.Contains("/movie")))
		{
			return true;
		}
		return false;
	}
	
	
	public void ApiSave(Action<DownloadOperation> _success ,  Action<DownloadOperation> _failed )
	{
		// The callbacks are stored before writing because WriteFinish and WriteError invoke them.
		m_SaveSuccess = _success;
		m_SaveFailed = _failed;
		
		SaveBinary();
	}
	
	
	
	private void WriteFinish()
	{
		if (m_SaveSuccess != null)
		{
			m_SaveSuccess(this);
		}
	}
	
	private void WriteError(FileIO.eError error)
	{
		if ( m_SaveFailed != null)
		{
			m_SaveFailed(this);
		}
	}
	
	private void SaveMaster()
	{
		m_DirPath = RemoveDisuseDir(m_DirPath);
		Util.CreateDownloadDataDirectory(m_DirPath);

		string path = Util.MakeDownloadDataPath( m_FileName, m_DirPath);
		FileManager.WriteEx( path, SaveMasterCallback, WriteError, WriteFinish, true, false, true);
		NoBackUpDownloadFiles(path);
	}
	
	private void SaveMasterCallback ( FileIO.IFileWriter writer )
	{
		writer.Write(m_ResultStr);
	}

	// --散文ファイル保存用--
	private void SaveText()
	{
		m_DirPath = RemoveDisuseDir(m_DirPath);
		Util.CreateDownloadDataDirectory(m_DirPath);

		string path = Util.MakeDownloadDataPath( m_FileName, m_DirPath);
		FileManager.WriteEx( path, SaveTextCallback, WriteError, WriteFinish, true, false, true);
		NoBackUpDownloadFiles(path);
	}
	
	private void SaveTextCallback ( FileIO.IFileWriter writer )
	{
		writer.Write(m_ResultStr);
	}

	// --バイナリデータ保存用--
	private void SaveBinary()
	{
		// With no bytes nothing is written, and success is reported at once.
		if ( m_ResultByte == null )
		{
			WriteFinish();
			return;
		}
		// The directory is normalised before the folder is created, so the path built below
		// matches it.
		m_DirPath = RemoveDisuseDir(m_DirPath);
		Util.CreateDownloadDataDirectory(m_DirPath);

		string path = Util.MakeDownloadDataPath( m_FileName , m_DirPath );
		// Sound and movie data is decrypted before writing and replaces the downloaded bytes.
		if((path.Contains("/sound") || path.Contains("/movie")) == true)
		{
			//音楽ファイル、動画ファイルのみ復号化
			m_ResultByte = Util.DecryptAESByte(m_ResultByte);
		}

		FileManager.WriteEx( path, SaveBinaryCallback, WriteError, WriteFinish, true, true, false);
		NoBackUpDownloadFiles(path);
	}
	
	private void DecreptError()
	{
		m_SaveFailed(this);
	}
	
	private void SaveBinaryCallback ( FileIO.IFileWriter writer )
	{
		writer.Write(m_ResultByte);
		writer = null;
		// The bytes are dropped once they are handed to the writer.
		m_ResultByte = null;
	}

	//ディレクトリの共通化用
	private string RemoveDisuseDir(string dir)
	{
		// Each Replace removes every occurrence; e.g. "dl/ios/img" and "dl/and/img" both become
		// "dl/img", so the platform folders share one local directory.
		dir = dir.Replace( "/common" , string.Empty );
		dir = dir.Replace( "/and" , string.Empty );
		dir = dir.Replace( "/ios" , string.Empty );
		return dir;
	}

	private void NoBackUpDownloadFiles( string fullpath )
	{
	}

}
