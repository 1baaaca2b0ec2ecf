using System;
using UnityEngine;

/*---------------------------------------------------------------------------------------*/
// Des  : ローカルのデータ保存関係
/*---------------------------------------------------------------------------------------*/
public static class PlayerPrefsManager
{
	/*
	 * //////////////////////////////////////
	 * // - Int
	 * //////////////////////////////////////
	 */
	/*
	 * stringのKeyでSet。使用は推奨しない
	 * @param key	登録キー
	 * @param value	値
	 */
	public static void SetInt( ePlayerPrefsKey key, int value )
	{
		// Keys are the enum names, so renaming a member loses the value stored under its old name.
		PlayerPrefs.SetInt( key.ToString(), value );
	}

	/*
	 * //////////////////////////////////////
	 * // - Float
	 * //////////////////////////////////////
	 */
	/*
	 * stringのKeyでSet。使用は推奨しない
	 * @param key		登録キー
	 * @param value		値
	 */
	public static void SetFloat( ePlayerPrefsKey key, float value )
	{
		PlayerPrefs.SetFloat( key.ToString(), value );
	}

	/*
	 * //////////////////////////////////////
	 * // - String
	 * //////////////////////////////////////
	 */
	/*
	 * stringのKeyでSet。使用は推奨しない
	 * @param key	登録キー
	 * @param value	値
	 */
	public static void SetString( ePlayerPrefsKey key, string value )
	{
		PlayerPrefs.SetString( key.ToString(), value );
	}

	/*
	 * //////////////////////////////////////
	 * // - Uint
	 * //////////////////////////////////////
	 */
	/*
	 * stringのKeyでSet。使用は推奨しない
	 * @param key	登録キー
	 * @param value	値
	 */
	public static void SetUint( ePlayerPrefsKey key, uint value )
	{
		// Stored as int by bit cast; values above int.MaxValue come back negative from GetUint.
		PlayerPrefs.SetInt( key.ToString(), (int)value );
	}

	/*
	 * stringのKeyでGet
	 * @param key	登録キー
	 * return 登録値 なければ0
	 */
	public static int GetInt( ePlayerPrefsKey key, int defaultValue = 0 )
	{
		return PlayerPrefs.GetInt( key.ToString(), defaultValue );
	}

	/*
	 * stringのKeyでGet
	 * @param key	登録キー
	 * return 登録値 なければ0
	 */
	public static float GetFloat( ePlayerPrefsKey key, float defaultValue = 0.0f )
	{
		return PlayerPrefs.GetFloat( key.ToString(), defaultValue );
	}

	/*
	 * stringのKeyでGet
	 * @param key	登録キー
	 * return 登録値 なければ0
	 */
	public static string GetString( ePlayerPrefsKey key, string defaultValue = "" )
	{
		return PlayerPrefs.GetString( key.ToString(), defaultValue );
	}

	/*
	 * stringのKeyでGet
	 * @param key	登録キー
	 * return 登録値 なければ0
	 */
	public static int GetUint( ePlayerPrefsKey key, uint defaultValue = 0 )
	{
		// Returns int, not uint, so the cast back is left to the caller.
		return PlayerPrefs.GetInt( key.ToString(), (int)defaultValue );
	}


	/*
	 * 全データ削除
	 */
	public static void DeleteAll( )
	{
		// Deletes only the keys for enum values 0 to 4; other members or other keys stay stored.
		for ( int i = 0; i < (int)ePlayerPrefsKey.Count; i++ )
		{
			PlayerPrefs.DeleteKey( ((ePlayerPrefsKey)i).ToString() );
		}
	}

	/*
	 * キーの存在確認
	 */
	public static bool HasKey( ePlayerPrefsKey key )
	{
		return PlayerPrefs.HasKey( key.ToString() );
	}
}
