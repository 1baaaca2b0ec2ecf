using UnityEngine;

/// <summary>
/// One live instance per T. The first object to wake up becomes the instance; a later duplicate
/// removes its own component in Awake (its GameObject and other components stay). Subclasses
/// that override Awake or OnDestroy must call the base.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T s_Instance = null;

	/// <summary>
	/// Looks the instance up in the scene when none has registered yet; null (with an error log)
	/// if there is none.
	/// </summary>
	public static T Instance
	{
		get
		{
			if( s_Instance == null )
			{
				s_Instance = (T)FindObjectOfType( typeof( T ) );

				if( s_Instance == null )
				{
					Debug.LogError( "missing " + typeof( T ) + " instance" );
				}
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// True while a live instance is registered; never looks one up.
	/// </summary>
	public static bool isInstance
	{
		get { return s_Instance != null; }
	}

	protected virtual void Awake()
	{
		if( s_Instance == null )
		{
			s_Instance = this as T;
			return;
		}

		if( s_Instance != this )
		{
			Debug.LogWarning( "overlapping " + typeof( T ) + " instance" );
			Destroy( this );
		}
	}

	protected virtual void OnDestroy()
	{
		if( s_Instance == this )
		{
			s_Instance = null;
		}
	}
}
