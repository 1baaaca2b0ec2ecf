using UnityEngine;

/// <summary>
/// Base for story commands; OnTouchTextEnd does nothing unless overridden.
/// </summary>
public class StoryComBase : MonoBehaviour {

	/// <summary>
	/// ストーリーコマンド　共通クラス
	/// </summary>

	public virtual void OnTouchTextEnd()
	{
	}
}
