/*
 * Deactivates every object in the array at start when the server code is InReview.
 */
using UnityEngine;

public class AppleGuard : MonoBehaviour
{
	public GameObject[] objects;

	private void Start ()
	{
		//リリースサーバ時のみ表示
		if (Global.server_cd == Elnotec.ServerCd.InReview)
		{
			foreach (GameObject obj in objects)
			{
				obj.SetActive(false);
			}
		}
	}
}
