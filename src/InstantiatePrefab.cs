/*
 * Makes one copy of m_Prefab under this object, in Start or in the first GetInstance call if that
 * comes sooner, and returns that same copy afterwards.
 */
using System;
using UnityEngine;

public class InstantiatePrefab : MonoBehaviour
{
	public Transform m_Prefab;

	private Transform m_Instance;

	private void Start()
	{
		if (m_Instance == null)
		{
			Instantiate();
		}
	}

	private void Instantiate()
	{
		m_Instance = UnityEngine.Object.Instantiate(m_Prefab);
		m_Instance.SetParent(base.transform, worldPositionStays: false);
	}

	public Transform GetInstance()
	{
		if (m_Instance == null)
		{
			Instantiate();
		}
		return m_Instance;
	}

	public T GetInstance<T>() where T : Component
	{
		return GetInstance().GetComponent<T>();
	}
}
