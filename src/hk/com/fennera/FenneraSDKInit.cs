/*
 * Singleton component that initializes the static SDK wrapper on its first Awake, survives scene
 * loads, and destroys the game object of any later duplicate.
 */
using UnityEngine;

namespace hk.com.fennera
{
	public class FenneraSDKInit : MonoBehaviour
	{
		private static FenneraSDKInit instance = null;

		private void Awake(){

			Debug.Log ("FenneraSDKInit Awaken");
			if(instance == null)
			{
				AwakeOnce();
				instance = this;
				DontDestroyOnLoad(this);
			} else if(instance != this){
				Destroy(this.gameObject);
			}
			Debug.Log ("FenneraSDKInit Complete");
		}

	private void AwakeOnce(){
		FenneraSDKUnity.Init ();
	}
}
}
