/*
 * Wraps a Java class to report whether root access is available on an Android device; the
 * constructor loads the class and IsJailBroken calls its static check.
 */
using UnityEngine;

namespace hk.com.fennera
{
	public class FTJBDetectorUnity_Android
	{
		private AndroidJavaClass ajcRootShell = null;
		private AndroidJavaClass ajcFTJBDectector = null;

		public FTJBDetectorUnity_Android()
		{
			if (ajcRootShell == null || ajcFTJBDectector == null)
			{
				this.ajcRootShell = new AndroidJavaClass("com.stericson.RootShell.RootShell");
			}
		}
		
		public bool IsJailBroken()
		{
			bool g = false;
			g = ajcRootShell.CallStatic<bool>("isRootAvailable");

			return g;
		}

	}
}
