/*
 * Static front for a platform SDK object kept in one field. Init creates the Android
 * implementation once, and a repeat call only logs without replacing it; isInitialized reports
 * whether the object exists. Every other method forwards to that object and logs the call, so Init
 * must run first or those calls throw a NullReferenceException.
 */
using UnityEngine;

namespace hk.com.fennera
{
	public class FenneraSDKUnity : MonoBehaviour 
	{
		private static IFenneraSDK instance = null;

		public static void Init()
		{
			if (instance != null)
			{
				Debug.Log ("fenneraSDK: Error, SDK already started.");
				return;
			}

			// Only the Android implementation is created, whatever the platform.
			instance = new FenneraSDKUnity_Android();                 
		}

		public static bool isInitialized() 
		{
			if (instance == null) {
				return false;
			}
			else{
				return true;
			}
		}

		public static void AddConnectionAdapter(FenneraSDKConnectionAdapterType connectionAdapterType)
		{
			instance.AddConnectionAdapter(connectionAdapterType);
			UnityEngine.Debug.Log("jdoe - fennerasdk - AddConnectionAdapter");
		}

		public static void StartSession(string gameTypeID, string gameServer, long userInGameID, bool development, bool force = false)
		{
			// The user id is passed on as a decimal string.
			instance.StartSession(gameTypeID, gameServer, userInGameID.ToString(), development, force);
			UnityEngine.Debug.Log("jdoe - fennerasdk - StartSession: " + userInGameID.ToString());
		}

		public static void ResumeSession(string gameTypeID, string gameServer, long userInGameID, bool development, bool force = false)
		{
			// Resume goes through the same StartSession call as a new session; only the log
			// message differs.
			instance.StartSession(gameTypeID, gameServer, userInGameID.ToString(), development, force);
			UnityEngine.Debug.Log("jdoe - fennerasdk - ResumeSession: " + userInGameID.ToString());
		}

		public static bool IsSessionStarted()
		{
			UnityEngine.Debug.Log("jdoe - fennerasdk - IsSessionStarted ");
			return instance.IsSessionStarted();
		}

		public static void OpenFenneraUserInfo ()
		{
			UnityEngine.Debug.Log("jdoe - fennerasdk - OpenFenneraUserInfo ");
			instance.OpenFenneraUserInfo();
		}

		public static void OpenFenneraCustomerEnquiry()
		{
			UnityEngine.Debug.Log("jdoe - fennerasdk - OpenFenneraCustomerEnquiry ");
			instance.OpenFenneraCustomerEnquiry ();
		}

		public static void OpenFenneraSaleChannel()
		{
			UnityEngine.Debug.Log("jdoe - fennerasdk - OpenFenneraSaleChannel ");
			instance.OpenFenneraSaleChannel();
		}

		public static void ReportInAppPayment(string orderId, string payload, string signature, string sku)
		{
			UnityEngine.Debug.Log("jdoe - fennerasdk - ReportInAppPayment ");
			instance.ReportInAppPayment(orderId, payload, signature, sku);
		}

		public static void ReportInPendingAppPayment()
		{
			UnityEngine.Debug.Log("jdoe - fennerasdk - ReportInPendingAppPayment ");
			instance.ReportInPendingAppPayment();
		}

		public static void PrintSDKInfo()
		{
			UnityEngine.Debug.Log("jdoe - fennerasdk - PrintSDKInfo ");
			instance.PrintSDKInfo();
		}


	}
}
