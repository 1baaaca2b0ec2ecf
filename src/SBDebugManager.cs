/*
 * Static logging wrappers over UnityEngine.Debug. The Log and LogWarning overloads are marked
 * Conditional on the SB_DEVELOP symbol, so without that symbol the compiler removes those calls,
 * including the evaluation of their arguments, at every call site. LogError has no such attribute
 * and always reaches Debug.LogError.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;


/*---------------------------------------------------------------------------------------*/
/// @class SBDebugManager
/*---------------------------------------------------------------------------------------*/
public class SBDebugManager
{
	///--------------------------------------------------------------------------------
	#region Compiler条件
	///	条件付きコンパイル
	///		デバッグ用の処理群は、ここで定義した「条件」を含むConditionalAttributeを条件式とした同じクラス内のメソッドに集約すること！

	///	条件として使用する文字列
	private const string   CONDITIONAL_SB_DEVELOP = "SB_DEVELOP";
	#endregion

	///--------------------------------------------------------------------------------
	#region public method
	///--------------------------------------------------------------------------------
	/// @fn		Log
	/// @brief	Debug.Logしか使わないけど一応
	///--------------------------------------------------------------------------------
	[Conditional(CONDITIONAL_SB_DEVELOP)]
	public static void Log(string strMessage) {
		// Because the whole call is removed in builds without SB_DEVELOP, any side effects in
		// building strMessage are removed with it.
		Debug.Log(strMessage);
	}

	///--------------------------------------------------------------------------------
	/// @fn		Log
	/// @brief	Debug.Logしか使わないけど一応
	///--------------------------------------------------------------------------------
	[Conditional(CONDITIONAL_SB_DEVELOP)]
	public static void Log(System.Object message) {
		// Accepts any object and lets Debug.Log turn it into text, so non-string values need no
		// formatting at the call site.
		Debug.Log(message);
	}

	///--------------------------------------------------------------------------------
	/// @fn		LogWarning
	/// @brief	Debug.LogWarningしか使わないけど一応
	///--------------------------------------------------------------------------------
	[Conditional(CONDITIONAL_SB_DEVELOP)]
	public static void LogWarning(string strMessage) {
		Debug.LogWarning(strMessage);
	}

	///--------------------------------------------------------------------------------
	/// @fn		LogError
	/// @brief	Debug.LogErrorしか使わないけど一応
	///--------------------------------------------------------------------------------
	public static void LogError(string strMessage) {
		// This one has no Conditional attribute, so errors are still written in builds without
		// SB_DEVELOP.
		Debug.LogError(strMessage);
	}
	#endregion
}
