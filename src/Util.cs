using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Common helpers: save and download paths, the request text separators and its crypto, bit
/// flags, parenting, number formatting.
/// </summary>
public static class Util
{
	// ■■ 通信パラメータ
	/// <summary>
	/// Separators of the request text "key=value&amp;key=value" (Server.CreateParameter). Control
	/// characters, so they never occur inside a value.
	/// </summary>
	public const string ESCAPE_AND = "\u001f&\u001f";
	public const string ESCAPE_EQUALS = "\u001f=\u001f";

	// ■■ 暗号化
	/// <summary>
	/// AES-256-CBC with PKCS7 padding; key and IV are the ASCII bytes of these texts. The request
	/// text and every downloaded file are encrypted with them.
	/// </summary>
	private const string AES_KEY = "GameClientStandInAesKey-32bytes!";
	private const string AES_IV = "ClientAesIV16by!";

	// ■■ パス
	private const string DOCUMENT_DIR = "document";
	private const string BACKUP_DIR = "backup";
	private const string DOWNLOAD_DATA_DIR = "data";
	private const string DLVER_DIR = "dllist";

	//=========================================================================
	// 暗号化
	//=========================================================================

	/// <summary>
	/// Base64 text of the AES encryption of the UTF-8 bytes of text.
	/// </summary>
	public static string EncryptAES( string text )
	{
		byte[] plain = Encoding.UTF8.GetBytes( text ?? string.Empty );
		using( Aes aes = CreateAes() )
		using( ICryptoTransform encryptor = aes.CreateEncryptor() )
		{
			byte[] encrypted = encryptor.TransformFinalBlock( plain, 0, plain.Length );
			return Convert.ToBase64String( encrypted );
		}
	}

	/// <summary>
	/// Decrypts raw AES bytes (not Base64), as stored in a downloaded file.
	/// </summary>
	public static byte[] DecryptAESByte( byte[] data )
	{
		if( data == null )
		{
			return null;
		}
		using( Aes aes = CreateAes() )
		using( ICryptoTransform decryptor = aes.CreateDecryptor() )
		{
			return decryptor.TransformFinalBlock( data, 0, data.Length );
		}
	}

	private static Aes CreateAes()
	{
		Aes aes = Aes.Create();
		aes.KeySize = 256;
		aes.BlockSize = 128;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = Encoding.ASCII.GetBytes( AES_KEY );
		aes.IV = Encoding.ASCII.GetBytes( AES_IV );
		return aes;
	}

	/// <summary>
	/// MD5 of the UTF-8 bytes of text, as 32 lowercase hex digits.
	/// </summary>
	public static string GetMD5Hash( string text )
	{
		using( MD5 md5 = MD5.Create() )
		{
			byte[] hash = md5.ComputeHash( Encoding.UTF8.GetBytes( text ?? string.Empty ) );
			StringBuilder sb = new StringBuilder( hash.Length * 2 );
			foreach( byte b in hash )
			{
				sb.Append( b.ToString( "x2" ) );
			}
			return sb.ToString();
		}
	}

	//=========================================================================
	// パス
	//=========================================================================

	/// <summary>
	/// Folder of the save files, ending with '/'.
	/// </summary>
	public static string GetDocumentPath()
	{
		return MakeDirPath( DOCUMENT_DIR );
	}

	public static string MakeDocumentPath( string fileName )
	{
		return GetDocumentPath() + fileName;
	}

	public static void CreateDocumentDirectory()
	{
		Directory.CreateDirectory( GetDocumentPath() );
	}

	/// <summary>
	/// Copy of the user save file kept apart from the other save files.
	/// </summary>
	public static string MakeBackupPath( string fileName )
	{
		return MakeDirPath( BACKUP_DIR ) + fileName;
	}

	public static void CreateBackupDirectory()
	{
		Directory.CreateDirectory( MakeDirPath( BACKUP_DIR ) );
	}

	/// <summary>
	/// Root of the downloaded data, ending with '/'; a download list path such as
	/// "master/card/mst_card.json" is relative to it.
	/// </summary>
	public static string GetDownloadDataPath()
	{
		return MakeDirPath( DOWNLOAD_DATA_DIR );
	}

	/// <summary>
	/// dir is relative to the download data root ("master/card"), or empty for the root itself.
	/// </summary>
	public static string MakeDownloadDataPath( string fileName, string dir )
	{
		return DownloadDir( dir ) + fileName;
	}

	public static void CreateDownloadDataDirectory( string dir )
	{
		Directory.CreateDirectory( DownloadDir( dir ) );
	}

	/// <summary>
	/// Folder of the downloaded-file list and other local version records, ending with '/'.
	/// </summary>
	public static string LOCAL_DLVER_PATH
	{
		get { return DownloadDir( DLVER_DIR ); }
	}

	/// <summary>
	/// Last part of a path or URL, extension kept ("a/b/c.png" gives "c.png"); null gives "".
	/// </summary>
	public static string GetFileName( string path )
	{
		if( string.IsNullOrEmpty( path ) )
		{
			return string.Empty;
		}
		int index = Math.Max( path.LastIndexOf( '/' ), path.LastIndexOf( '\\' ) );
		return path.Substring( index + 1 );
	}

	private static string MakeDirPath( string dirName )
	{
		return Application.persistentDataPath.TrimEnd( '/', '\\' ) + "/" + dirName + "/";
	}

	private static string DownloadDir( string dir )
	{
		string path = GetDownloadDataPath();
		if( !string.IsNullOrEmpty( dir ) )
		{
			dir = dir.Replace( '\\', '/' ).Trim( '/' );
			if( dir.Length > 0 )
			{
				path += dir + "/";
			}
		}
		return path;
	}

	//=========================================================================
	// ビット
	//=========================================================================

	/// <summary>
	/// True when any bit of mask is set in flags.
	/// </summary>
	public static bool IsBit( uint flags, uint mask )
	{
		return ( flags & mask ) != 0;
	}

	public static void SetBit( ref uint flags, uint mask )
	{
		flags |= mask;
	}

	public static void ResetBit( ref uint flags, uint mask )
	{
		flags &= ~mask;
	}

	//=========================================================================
	// Transform
	//=========================================================================

	/// <summary>
	/// Makes child a child of parent at the parent's origin, unrotated and at unit scale.
	/// </summary>
	public static void Attach( this Transform parent, Transform child )
	{
		child.SetParent( parent, false );
		SetStatingPoint( child );
	}

	public static void Attach( GameObject parent, GameObject child )
	{
		Attach( parent.transform, child.transform );
	}

	/// <summary>
	/// Puts the transform back at its parent's origin: local position zero, no rotation, unit
	/// scale.
	/// </summary>
	public static void SetStatingPoint( Transform trans )
	{
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = Vector3.one;
	}

	//=========================================================================
	// 数値
	//=========================================================================

	/// <summary>
	/// Digits grouped by threes with ',' ("1200" gives "1,200").
	/// </summary>
	public static string ThousandsSep( this int value )
	{
		return value.ToString( "#,0", CultureInfo.InvariantCulture );
	}

	public static string ThousandsSep( this uint value )
	{
		return value.ToString( "#,0", CultureInfo.InvariantCulture );
	}

	public static string ThousandsSep( this ulong value )
	{
		return value.ToString( "#,0", CultureInfo.InvariantCulture );
	}

	/// <summary>
	/// A number in text is grouped the same way, with its fraction kept; other text is returned as
	/// it is.
	/// </summary>
	public static string ThousandsSep( this string value )
	{
		if( string.IsNullOrEmpty( value ) )
		{
			return value;
		}

		long number;
		if( long.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number ) )
		{
			return number.ToString( "#,0", CultureInfo.InvariantCulture );
		}
		decimal fraction;
		if( decimal.TryParse( value, NumberStyles.Number, CultureInfo.InvariantCulture, out fraction ) )
		{
			return fraction.ToString( "#,0.############################", CultureInfo.InvariantCulture );
		}
		return value;
	}

	/// <summary>
	/// |a - b| within tolerance.
	/// </summary>
	public static bool FloatEquals( float a, int b, float tolerance )
	{
		return Math.Abs( a - b ) <= tolerance;
	}

	//=========================================================================
	// 端末
	//=========================================================================

	/// <summary>端末種別: iOS</summary>
	public const int OS_TYPE_IOS = 1;
	/// <summary>端末種別: Android</summary>
	public const int OS_TYPE_ANDROID = 2;

	/// <summary>
	/// Device type sent to the server as deviceCode / deviceCd. This client is the Android build.
	/// </summary>
	public static int GetOSType()
	{
		return OS_TYPE_ANDROID;
	}
}
