using UnityEngine;


/// <summary>
/// 共通オブジェクトクラス
/// </summary>
public class CommonObjectSingleton : SingletonMonoBehaviour<CommonObjectSingleton>
{
	//--------------------  プロパティ  --------------------//

	//----------鏡頭
	[Header("--鏡頭")]
	public Camera								m_MainCamera;
}
