/*
 * Implements IFenneraSDK on Android by forwarding each method to a static method of one Java
 * helper class through Unity's Android Java bridge. The constructor loads that class and passes it
 * the current Unity activity via sdkInitialize. Every other method calls the class field that the
 * constructor sets.
 */
using UnityEngine;

namespace hk.com.fennera
{
public class FenneraSDKUnity_Android
	:
	IFenneraSDK
{
	/// <summary>
	/// Every CallStatic name below must match a static method on this Java class.
	/// </summary>
	static string javaClassName = "hk.com.fennera.FenneraSDKHelper";

	AndroidJavaClass ajcFenneraSDK;
	AndroidJavaObject context;

    public FenneraSDKUnity_Android()
    {
		// ajcFenneraSDK is an instance field, so this check is always true in the constructor.
		if (ajcFenneraSDK == null)
		{
			ajcFenneraSDK = new AndroidJavaClass(javaClassName);

			// get the current activity from UnityPlayer
			AndroidJavaClass ajcPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			// UnityPlayer exposes the running activity as the static field currentActivity.
			AndroidJavaObject activity = ajcPlayer.GetStatic<AndroidJavaObject>("currentActivity");

			// execute FenneraSDK 's sdkInitialize
			ajcFenneraSDK.CallStatic("sdkInitialize", activity);
		}
    }

    public void AddConnectionAdapter(FenneraSDKConnectionAdapterType connectionAdapterType)
    {
		// The enum crosses the bridge as its integer value, so the Java side must use the same
		// numbering.
		ajcFenneraSDK.CallStatic("addConnectionAdapter", (int)connectionAdapterType);
    }

    public void StartSession (
    	string gameTypeID,
    	string gameServer,
    	string userInGameID,
    	bool development,
    	bool force = false
    )
    {
		// Arguments go positionally, so their order and types must match the Java method's
		// signature.
		ajcFenneraSDK.CallStatic (
			"startSession",
			gameTypeID,
			gameServer,
			userInGameID,
			development,
			force
		);
	}

	public bool IsSessionStarted ()
	{
		bool ret = false;

		// The generic overload converts the Java boolean result to a C# bool.
		ret = ajcFenneraSDK.CallStatic<bool> ("isSessionStarted");

		return ret;
	}

	public void OpenFenneraUserInfo ()
	{
		ajcFenneraSDK.CallStatic ("openFenneraUserInfo");
	}

	public void OpenFenneraCustomerEnquiry ()
	{
		ajcFenneraSDK.CallStatic ("openFenneraCustomerEnquiry");
	}

	public void OpenFenneraSaleChannel ()
	{
		ajcFenneraSDK.CallStatic ("openFenneraSaleChannel");
	}

	public void ReportInAppPayment (
		string orderId,
		string payload, 
		string signature,
		string sku
	)
	{
		ajcFenneraSDK.CallStatic ("reportInAppPayment", orderId, payload, signature, sku);
	}

	public void ReportInPendingAppPayment ()
	{
		ajcFenneraSDK.CallStatic ("reportInPendingAppPayment");
	}

	public void PrintSDKInfo ()
	{
		ajcFenneraSDK.CallStatic ("printSDKInfo");
	}
}
}
