/*
 * Builds Triple DES streams that encrypt or decrypt through a caller's stream. The key and IV come
 * from a System.Random seeded with the caller's integer, so the same seed rebuilds the same key on
 * both sides. Encrypt and Decrypt each call getKeyData, then ask the single provider made in the
 * constructor for a fresh transform.
 */
using System;
using System.IO;
using System.Security.Cryptography;


public class FileCrypto : FileIO.CryptoClass
{
	//-------------------------------
	// TDesクラスを利用してファイルを暗号化する
	//-------------------------------

	private TripleDESCryptoServiceProvider	mTDes;			//!< TDesクラス利用

	//! コンストラクタ
	public FileCrypto()
	{
		// 暗号プロバイダの作成（初期化はしない）
		mTDes	= new TripleDESCryptoServiceProvider();
	}




	public SymmetricAlgorithm GetInstance()
	{
		return mTDes;
	}




	//! 暗号化
	public CryptoStream	Encrypt( Stream src, int seed )
	{
		byte[]	key;	//!<キー取得(組み合わせパターン取得)
		byte[]	iv;		//!<暗号アルゴリズムの初期化ベクター取得

		// キー・ベクトルを取得
		if(getKeyData( out key, out iv, seed ) == false)
		{	// エラーメッセージ
			UnityEngine.Debug.LogError("Get Key Failed");
		}

		// 目的のストリーム作成
		CryptoStream	func = new CryptoStream(
				src,
				mTDes.CreateEncryptor( key, iv ),
				CryptoStreamMode.Write );
		// In Write mode, bytes written to the returned stream are encrypted into src. The padded
		// last block is only written when this stream is closed, so it must be closed before src.
		return func;
	}


	//! 復号化
	public CryptoStream	Decrypt( Stream src, int seed)
	{
		byte[]	key;	//!<キー取得(組み合わせパターン取得)
		byte[]	iv;		//!<暗号アルゴリズムの初期化ベクター取得

		// キー・ベクトルを取得
		if(getKeyData( out key, out iv, seed ) == false)
		{	// エラーメッセージ
			UnityEngine.Debug.LogError("Get Key Failed");
		}

		// 目的のストリーム作成
		CryptoStream	func = new CryptoStream(
				src,
				mTDes.CreateDecryptor( key, iv ),
				CryptoStreamMode.Read );
		// In Read mode, the returned stream pulls ciphertext from src and yields plaintext. It
		// needs the same seed that Encrypt was given for that data.
		return func;
	}





	#region Private
	//! キー情報を乱数から取得する
	//@param[out]		key		生成・取得されたキー
	//@param[out]		iv		生成・取得されたベクトル
	//@return true成功
	private	bool	getKeyData( out byte[] key, out byte[] iv, int seed )
	{
		// 24 bytes is a three-key Triple DES key, and 8 bytes matches the algorithm's 64-bit
		// block, which is the size the IV must have.
		key	= new byte[0x18];
		iv	= new byte[0x08];

		System.Random	random	= new System.Random(seed);

		// ランダムにキーを作る
		for( int i = 0; i < key.Length; i++ )
		{
			// Key bytes are drawn before IV bytes, and this order decides which values each one
			// gets. Swapping the loops would stop files written before the swap from decrypting.
			key[i]	= (byte)random.Next(0x00, 0x100);
		}

		// ベクトルをランダムに作る
		for( int i = 0; i < iv.Length; i++ )
		{
			iv[i]	= (byte)random.Next(0x00, 0x100);
		}

		return( true );
	}
	#endregion
}
