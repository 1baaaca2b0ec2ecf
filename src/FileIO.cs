/*
 * Reads, writes, checks, moves and deletes files and directories, and reports problems through
 * callbacks and a formatted message. WriteFile and ReadFile check the path, pack their arguments
 * into an object array, and run Write or Read either inline or on a new thread. Those methods open
 * a FileStream and wrap it in the shared crypto stream when the seed is zero or more. They then
 * build the caller's reader or writer type around it by reflection and hand it to the callback.
 * Every failure inside is reported as eError.ETC, and the end callback runs afterwards either way.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public static class FileIO
{
	#region BuildIn
	/// <summary>
	/// Result codes passed to the failure callback. NONE means a path passed CheckFilePathError and
	/// is never handed to a callback.
	/// </summary>
	public enum eError
	{
		NONE = 0,

		FILE_NOT_FOUND = 1,
		FILE_PATH_IS_OVER_LENGTH = 2,

		ETC = 3,
	}
	public delegate void Writer( object writerObj );
	public delegate void Reader( object readerObj );
	/// <summary>
	/// The same seed must reach Encrypt and Decrypt for a file to read back.
	/// </summary>
	public interface CryptoClass
	{
		// 暗号ストリーム作成
		CryptoStream	Encrypt( Stream src, int seed );
		// 復号ストリーム作成
		CryptoStream	Decrypt( Stream src, int seed );

		SymmetricAlgorithm	GetInstance();
	}

	/// <summary>
	/// Read builds implementations through a public constructor taking a single Stream. Without
	/// one, reading fails with eError.ETC.
	/// </summary>
	public interface IFileReader
	{
		bool ReadBoolean();
		byte ReadByte();
		byte[] ReadBytes( int count );
		byte[] ReadBytes();
		char ReadChar();
		char[] ReadChars(int count);
		decimal ReadDecimal();
		double ReadDouble();
		short ReadInt16();
		int ReadInt32();
		long ReadInt64();
		sbyte ReadSByte();
		float ReadSingle();
		string ReadString();
		ushort ReadUInt16();
		uint ReadUInt32();
		ulong ReadUInt64();
		string ReadToEnd();

		void Close();
		long GetSize();
	}
	/// <summary>
	/// Write builds implementations the same way, through a public constructor taking a single
	/// Stream.
	/// </summary>
	public interface IFileWriter
	{
		void Write(bool value);
		void Write(char value);
		void Write(char[] buffer);
		void Write(byte[] buffer);
		void Write(decimal value);
		void Write(double value);
		void Write(int value);
		void Write(long value);
		void Write(object value);
		void Write(float value);
		void Write(string value);
		void Write(uint value);
		void Write(ulong value);
		void Write(string format, object arg0);
		void Write(string format, object[] arg );
		void Write(char[] buffer, int index, int count);
		void Write(string format, object arg0, object arg1);
		void Write(string format, object arg0, object arg1, object arg2);

		void Close();
	}

	#endregion

	/// <summary>
	/// One instance serves every read and write, including those running on threads started by
	/// WriteFile and ReadFile.
	/// </summary>
	static private CryptoClass mCrypto = new FileCrypto();	//!< 暗号処理クラス

	#region Write
	/// <summary>
	/// Only the length is checked here, because Write creates the file. A 257-character path
	/// reports FILE_PATH_IS_OVER_LENGTH and nothing else runs, not even end. With isAsync the call
	/// returns at once and every callback runs on the new thread.
	/// </summary>
	public static void WriteFile<T>(string path, int seed, Action<IFileWriter> writer, Action<eError> faild, Action end, bool isAsync ) where T : IFileWriter
	{
		if(CheckFilePathErrorOverLength(path))
		{
			if (faild != null)
			{
				faild( eError.FILE_PATH_IS_OVER_LENGTH );
			}

			return;
		}

		// Thread.Start takes a single object, so the arguments travel in this fixed order and
		// Write unpacks them by index. Both sides must change together.
		Object[] arg = {path, seed, writer, faild, end};

		if (isAsync)
		{
			System.Threading.Thread th = new System.Threading.Thread(Write<T>);
			th.Start(arg);
		}
		else
		{
			Write<T>(arg);
		}
	}
	private static void Write<T>( object args ) where T : IFileWriter
	{
		Object[] arg = (Object[])args;

		string	path	= (string)arg[0];
		int		seed	= (int)arg[1];
		Action<IFileWriter>	writer	= (Action<IFileWriter>)arg[2];
		Action<eError> tFaild		= (Action<eError>)arg[3];
		Action	tEnd	=  (Action)arg[4];

		// パスが存在しない場合は作成する
		string	directoryPath	= Path.GetDirectoryName( path );
		// A bare file name has no directory part, so no directory is created for it.
		if (!string.IsNullOrEmpty(directoryPath)
			&& !Directory.Exists(directoryPath))
		{
			Directory.CreateDirectory(directoryPath);
		}

		Stream			source			= null;
		Stream			des				= null;
		IFileWriter		fileWriter		= null;

		try
		{
			// 書き出し用のファイルを作成する
			des	= new FileStream(
					path, FileMode.Create, FileAccess.Write, FileShare.None, 8, true );

			// 暗号化しないと言われないときのみ
			if(0 <= seed)
			{	// ストリームの作成
				// source keeps the raw FileStream so it can be closed on its own after the
				// CryptoStream. A negative seed such as -1 writes plain bytes.
				source	= des;
				des		= mCrypto.Encrypt( source, seed );
			}

			// 処理
			if (writer != null)
			{

				// If T has no public constructor taking Stream, GetConstructor gives null, and the
				// NullReferenceException is caught below as ETC.
				fileWriter		= (T)typeof(T).GetConstructor(new System.Type[]{typeof(Stream)}).Invoke(new object[]{des});

				writer( fileWriter );
			}
		}
		catch( Exception e )
		{
			// Any exception becomes ETC, whether it comes from opening, encryption setup,
			// construction or the callback itself. The exception text only goes to errorMsg.
			if (tFaild != null)
			{
				tFaild( eError.ETC );
			}
			errorMsg( "Write", path, e );
		}
		finally
		{	// 確実に後始末（正しくクローズして終了）
			// Closing the outermost object first lets the writer flush into the CryptoStream, and
			// lets the CryptoStream write its final padded block before the file closes. Reversing
			// this would cut off encrypted output.
			if( fileWriter != null )
			{
				fileWriter.Close();
			}
			if( des != null )
			{
				des.Close();
			}
			if( source != null )
			{
				source.Close();
			}

			// 正常な終了関数を保持している場合のみ
			if (tEnd != null)
			{
				// This runs after a failure too, so end follows faild when both are given.
				tEnd();
			}
		}

	}
	#endregion

	#region Read
	public static void ReadFile<T>(string path, int seed, Action<IFileReader> reader, Action<eError> faild, Action end, bool isAsync ) where T : IFileReader
	{
		// Unlike WriteFile, the file must already exist. An over-long path is reported before
		// existence is checked.
		eError err = CheckFilePathError(path, "ReadFile");
		if (eError.NONE != err)
		{
			if (faild != null)
			{
				faild( err );
			}

			return;
		}

		// Same argument order as in WriteFile, unpacked by index in Read.
		Object[] arg = {path, seed, reader, faild, end};

		if (isAsync)
		{
			System.Threading.Thread th = new System.Threading.Thread(Read<T>);
			th.Start(arg);
		}
		else
		{
			Read<T>(arg);
		}
	}
	private static void Read<T>( object args ) where T : IFileReader
	{
		Object[] arg = (Object[])args;

		String	path	= (string)arg[0];
		int		seed	= (int)arg[1];
		Action<IFileReader>	reader	= (Action<IFileReader>)arg[2];
		Action<eError> tFaild		= (Action<eError>)arg[3];
		Action	tEnd	=  (Action)arg[4];

		Stream			source			= null;
		Stream			des				= null;
		IFileReader		fileReader		= null;

		try
		{
			// 該当するファイルを開いて読み込む
			des	= new FileStream(
					path, FileMode.Open, FileAccess.Read, FileShare.Read, 8, true );

			// 暗号化しないといわれないときのみ
			if(0 <= seed)
			{
				source	= des;
				// Decrypting with a seed other than the one used to write can throw on the final
				// block, which is reported as ETC, or it can yield garbled data.
				des		= mCrypto.Decrypt( source, seed );
			}


			// 処理
			if (reader != null)
			{

				fileReader		= (T)typeof(T).GetConstructor(new System.Type[]{typeof(Stream)}).Invoke(new object[]{des});

				reader( fileReader );
			}

		}
		catch( Exception e )
		{
			if (tFaild != null)
			{
				tFaild( eError.ETC );
			}
			errorMsg( "Read", path, e );
		}
		finally
		{	// 確実に後始末（正しくクローズして終了）
			// Same close order as in Write, with the reader closed first.
			if( fileReader != null)
			{
				fileReader.Close();
			}
			if( des != null )
			{
				des.Close();
			}
			if( source != null )
			{
				source.Close();
			}

			// 正常な終了関数を保持している場合のみ
			if (tEnd != null)
			{
				tEnd();
			}
		}
	}
	#endregion

	#region CheckFile
	private static bool CheckFilePathErrorOverLength(string path)
	{
		// 256 characters pass, and 257 or more count as too long. A null path throws here.
		if( 256 < path.Length )
		{	// エラー
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns the first problem found, checking length before existence, and logs it through
	/// errorMsg.
	/// </summary>
	private static eError CheckFilePathError(string path, string comment)
	{
		List<string> errorlist = new List<string>();

		// 結果
		eError err = eError.NONE;

		if (CheckFilePathErrorOverLength(path))
		{
			errorlist.Add("path.Length > 256");

			// エラー
			err = eError.FILE_PATH_IS_OVER_LENGTH;
		}
		else if( !File.Exists(path) )
		{
			errorlist.Add("File not Exists[" + path + "]");

			// エラー
			err = eError.FILE_NOT_FOUND;
		}

		if( 0 < errorlist.Count )
		{	// メッセージ表示
			errorMsg( "CheckFilePathError", path, null, errorlist.ToArray() );
		}

		return err;
	}

	#endregion

	/// <summary>
	/// Both checks run so the message can list every problem. Any problem, or an exception from
	/// File.Delete, gives false instead of throwing.
	/// </summary>
	public static bool DeleteFile( String path )
	{
		List<string> errorlist = new List<string>();

		// パスの有効正チェック
		if( 256 < path.Length )
		{
			errorlist.Add("path.Length > 256");
		}

		// パスチェック
		if( !File.Exists(path) )
		{
			errorlist.Add("File not Exists[" + path + "]");
		}

		if( 0 < errorlist.Count )
		{
			// メッセージ表示
			errorMsg( "DeleteFile", path, null, errorlist.ToArray() );

			return false;
		}

		try
		{	// 削除する
			File.Delete( path );
		}
		catch( Exception e )
		{
			// メッセージ表示
			errorMsg( "DeleteFile", path, e );
			return false;
		}

		return( true );
	}

	/// <summary>
	/// An existing dst is removed first because File.Move does not overwrite. A missing src returns
	/// quietly after the message, while an exception from File.Move itself reaches the caller.
	/// </summary>
	public static void MoveFile( String src, String dst )
	{
		if (!IsFileExists(src))
		{
			// メッセージ表示
			errorMsg( "MoveFile", src, null, new string[] { "File Not Found." } );
			return;
		}


		if( IsFileExists( dst ) )
		{	// 該当ファイルが存在するときは削除する
			DeleteFile( dst );
		}

		File.Move(src, dst);
	}

	public static bool IsFileExists( string fullPath )
	{
		if( !File.Exists( fullPath ) )
		{	// 存在しない
			return false;
		}

		return true;
	}

	/// <summary>
	/// Appends full paths from folder and, when asked, from each subfolder depth first. files must
	/// be non-null, and entries already in it are kept.
	/// </summary>
	public static void GetAllFiles(String folder, String searchPattern, ref ArrayList files, bool isSubFolderCheck = false)
	{
		string[] list = Directory.GetFiles( folder, searchPattern );

		files.AddRange( list );

		if (!isSubFolderCheck)
		{
			return;
		}

		// サブフォルダを検索
		string[] folders = Directory.GetDirectories (folder);

		foreach (string dir in folders)
		{
			GetAllFiles(dir, searchPattern, ref files, isSubFolderCheck);
		}
	}

	public static bool IsDirectoryExists( string folder )
	{
		return Directory.Exists( folder );
	}

	public static void CreateDirectory( string folder )
	{
		if(IsDirectoryExists(folder) == false)
		{
			Directory.CreateDirectory(folder);
		}
	}

	/// <summary>
	/// Deletes recursively, contents included, and returns false rather than throwing on any
	/// problem.
	/// </summary>
	public static bool DeleteDirectory( string path )
	{
		List<string> errorlist = new List<string>();

		// パスの有効正チェック
		if( 256 < path.Length )
		{
			errorlist.Add("path.Length > 256");
		}

		// パスチェック
		if( !Directory.Exists(path) )
		{
			errorlist.Add("Directory not Exists[" + path + "]");
		}

		if( 0 < errorlist.Count )
		{
			// メッセージ表示
			errorMsg( "DeleteDirectory", path, null, errorlist.ToArray() );

			return false;
		}

		try
		{	// 削除する
			Directory.Delete( path, true );
		}
		catch( Exception e )
		{
			// メッセージ表示
			errorMsg( "DeleteDirectory", path, e );
			return false;
		}

		return( true );
	}


	//-----------------------------
	// 内部関数
	//-----------------------------

	static private void errorMsg( string func, string path, Exception e, string[] args = null )
	{
		// Builds a message of the form FileIO::Write(path=...), followed by the exception message
		// and each extra line, each on a line of its own.
		string	msg	= string.Format("FileIO::{0}(path={1})", func, path );

		if( e != null )
		{	// 例外情報追加
			msg	+= "\n" + e.Message;
		}
		if( args != null )
		{
			foreach( string str in args )
			{	// 補助情報追加
				msg	+= "\n" + str;
			}
		}

	}
}
