/*
 * Destroys its GameObject on the first LateUpdate where count, raised by sibling
 * AutoDestructChecker components, is zero or below.
 */
using UnityEngine;

public class AutoDestruct : MonoBehaviour {
	public int count = 0;
	
	void Awake()
	{
		count = 0;
		AutoDestructChecker[] checkers = GetComponents<AutoDestructChecker>();
	
		for (int i = checkers.Length - 1; i >= 0; i--)
		{
			checkers[i].SetAutoDestruct(this);
			checkers[i].AdTargetInit();
		}
	}
	
	void LateUpdate()
	{
		if (count <= 0)
		{
			Object.Destroy(gameObject);
		}
	}
}
