/*
 * Gives the rest of the program fixed combinations of FileIO calls: text or binary reader and
 * writer types, with or without encryption. The seed passed on decides encryption: CRYPTO_SEED
 * encrypts and -1 skips it, because FileIO only encrypts when the seed is zero or more. A file
 * must be read with the same seed and the matching type it was written with. So Write pairs with
 * Read, WriteBinary with ReadBinary, and the CryptoNo forms with each other. The remaining methods
 * forward straight to FileIO.
 */
using System;
using System.Collections;
using System.IO;

public static class FileManager
{
	#region Properties
	/// <summary>
	/// The key is derived from this value, so changing it makes every file already written with
	/// encryption unreadable.
	/// </summary>
	private static readonly int CRYPTO_SEED = 160521356;	//!< 暗号キー
	#endregion

	#region Public
	public static void WriteEx(string path, Action<FileIO.IFileWriter> writer, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false, bool isBinary = false, bool isCrypto = false)
	{
		// For example, isBinary true and isCrypto false gives FileBinaryWriter with seed -1, the
		// same as WriteBinaryCryptoNo.
		int crypto = isCrypto ? CRYPTO_SEED : -1;

		if (isBinary)
		{
			FileIO.WriteFile<FileBinaryWriter>(path, crypto, writer, faild, end, isAsync);
		}
		else
		{
			FileIO.WriteFile<FileStreamWriter>(path, crypto, writer, faild, end, isAsync);
		}
	}

	public static void Write(string path, Action<FileIO.IFileWriter> writer, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false)
	{
		// Writes encrypted text, which can only be read back through Read.
		FileIO.WriteFile<FileStreamWriter>(path, CRYPTO_SEED, writer, faild, end, isAsync);
	}
	public static void WriteCryptoNo(string path, Action<FileIO.IFileWriter> writer, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false)
	{
		FileIO.WriteFile<FileStreamWriter>(path, -1, writer, faild, end, isAsync);
	}

	public static void WriteBinary(string path, Action<FileIO.IFileWriter> writer, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false)
	{
		FileIO.WriteFile<FileBinaryWriter>(path, CRYPTO_SEED, writer, faild, end, isAsync);
	}
	public static void WriteBinaryCryptoNo(string path, Action<FileIO.IFileWriter> writer, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false)
	{
		FileIO.WriteFile<FileBinaryWriter>(path, -1, writer, faild, end, isAsync);
	}

	public static void Read(string path, Action<FileIO.IFileReader> reader, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false)
	{
		FileIO.ReadFile<FileStreamReader>(path, CRYPTO_SEED, reader, faild, end, isAsync);
	}

	public static void ReadCryptoNo(string path, Action<FileIO.IFileReader> reader, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false)
	{
		FileIO.ReadFile<FileStreamReader>(path, -1, reader, faild, end, isAsync);
	}

	public static void ReadBinary(string path, Action<FileIO.IFileReader> reader, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false)
	{
		FileIO.ReadFile<FileBinaryReader>(path, CRYPTO_SEED, reader, faild, end, isAsync);
	}
	public static void ReadBinaryCryptoNo(string path, Action<FileIO.IFileReader> reader, Action<FileIO.eError> faild = null, Action end = null, bool isAsync = false)
	{
		FileIO.ReadFile<FileBinaryReader>(path, -1, reader, faild, end, isAsync);
	}

	public static bool IsFileExists( String path )
	{
		return FileIO.IsFileExists( path );
	}
	public static bool DeleteFile( String path )
	{
		return FileIO.DeleteFile( path );
	}
	public static void MoveFile( String src, String dst )
	{
		FileIO.MoveFile( src, dst );
	}
	public static void GetAllFiles(String folder, String searchPattern, ref ArrayList files, bool isSubFolderCheck = false)
	{
		FileIO.GetAllFiles(folder, searchPattern, ref files, isSubFolderCheck);
	}
	public static bool IsDirectoryExists( string folder )
	{
		return FileIO.IsDirectoryExists( folder );
	}
	public static bool DeleteDirectory( string path )
	{
		return FileIO.DeleteDirectory( path );
	}
	/// <summary>
	/// Unlike GetAllFiles, this adds bare names without folders. Files of the same name in
	/// different subfolders therefore give repeated entries.
	/// </summary>
	public static void GetAllFileNames(String folder, String searchPattern, ref ArrayList files, bool isSubFolderCheck = false)
	{
		DirectoryInfo directoryInfo = new DirectoryInfo(folder);

		FileInfo[]		info = directoryInfo.GetFiles(searchPattern, isSubFolderCheck ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);

		for(int i = 0, iMax = info.Length; i < iMax; ++i)
		{
			files.Add((info[i].Name));
		}
	}
	#endregion
}
