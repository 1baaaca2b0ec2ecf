using UnityEngine;

/// <summary>
/// サウンド用シングルトンクラス
/// </summary>
public class CriObjectSingleton : SingletonMonoBehaviour<CriObjectSingleton>
{
}
