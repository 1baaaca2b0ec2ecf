/*
 * Android bridge that, when constructed, loads a Java helper and initializes it with the current
 * Unity activity; GetSignature then returns the string from its static getSignature call.
 */
using UnityEngine;

namespace hk.com.fennera
{
	public class FTSignatureUnity_Android
	{
		private AndroidJavaClass ajcFTSignature = null;

		public FTSignatureUnity_Android()
		{
			if (ajcFTSignature == null)
			{
				ajcFTSignature = new AndroidJavaClass("hk.com.fennera.ftsignaturehelper.FTSignatureHelper");
				AndroidJavaClass upc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = upc.GetStatic<AndroidJavaObject>("currentActivity");
				ajcFTSignature.CallStatic("initialize", currentActivity);
			}
		}

		public string GetSignature()
		{
			return ajcFTSignature.CallStatic<string>("getSignature");
		}
	}
}
