/*
 * Loads an Android Java class in the constructor and calls its static trustCertificates method
 * with a fixed string argument.
 */
using UnityEngine;

namespace hk.com.fennera
{
	public class FTSSLManagerUnity_Android
	{
		private AndroidJavaClass ajcFTSSLManager = null;

		public FTSSLManagerUnity_Android()
		{
			if (ajcFTSSLManager == null)
			{
				this.ajcFTSSLManager = new AndroidJavaClass("hk.com.fennera.sslmanager.SSLManager");
			}
		}

		public void TrustCertificates()
		{
			ajcFTSSLManager.CallStatic("trustCertificates", "snb");
		}

	}
}
