/*
 * Gives each MonoBehaviour type T one static instance. Awake registers the first one and destroys
 * the GameObjects of later duplicates. Access looks the instance up in the scene on demand when
 * none is registered yet.
 */
using System;
using UnityEngine;

public abstract class CommonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_Instance = null;

	protected virtual void Awake()
	{
		if (IsHaveInstance() && s_Instance != this)
		{
			Debug.LogError("overlapping " + typeof(T) + " instance");
			Destroy(gameObject);
			return;
		}

		s_Instance = GetComponent<T>();
	}

	public static void Access(Action<T> onAccess)
	{
		if (!IsHaveInstance())
		{
			s_Instance = (T)FindObjectOfType(typeof(T));

			if( !IsHaveInstance())
			{
				Debug.LogError( "missing " + typeof( T ) + " instance" );
				// A call that cannot find the instance does not invoke onAccess; Access() likewise
				// returns null on that call.
				return;
			}
		}
		(onAccess ?? ((T a) => { })).Invoke(s_Instance);
	}

	public static T Access()
	{
		if (!IsHaveInstance())
		{
			s_Instance = (T)FindObjectOfType(typeof(T));

			if( !IsHaveInstance())
			{
				Debug.LogError( "missing " + typeof( T ) + " instance" );
			}
		}
		// Returns null, after logging, when the scene holds no instance.
		return s_Instance;
	}

	public static bool IsHaveInstance()
	{
		return s_Instance != null;
	}
}
