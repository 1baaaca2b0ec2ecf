/*
 * A Collection of clones of one prefab, each parented under the same transform; the constructor
 * makes _count of them and Add makes one more. ReplaceSibling swaps only the two items' hierarchy
 * order.
 */
using System.Collections.ObjectModel;
using UnityEngine;

public class ItemObjectList<T> : Collection<T> where T : Component
{
	public T prefab { get; private set; }

	public Transform parent { get; private set; }

	public bool worldPositionStays { get; private set; }

	public ItemObjectList(T _prefab, int _count, Transform _parent, bool _worldPositionStays = false)
	{
		if (_prefab == null)
		{
			Debug.LogError("prefab is null");
			// A null prefab logs an error and leaves the list empty, with no prefab set.
			return;
		}
		prefab = _prefab;
		parent = _parent;
		worldPositionStays = _worldPositionStays;
		for (int i = 0; i < _count; i++)
		{
			Add();
		}
	}

	public T Add()
	{
		T val = Object.Instantiate(prefab);
		val.transform.SetParent(parent, worldPositionStays);
		base.Add(val);
		return val;
	}

	public void ReplaceSibling(int indexA, int indexB)
	{
		int siblingIndex = base.Items[indexA].transform.GetSiblingIndex();
		base.Items[indexA].transform.SetSiblingIndex(base.Items[indexB].transform.GetSiblingIndex());
		base.Items[indexB].transform.SetSiblingIndex(siblingIndex);
	}
}
