using UnityEngine;

namespace hk.com.fennera {
	/// <summary>
	/// Defines the a connection to be handled by Fennera SDK objects
	/// </summary>
	public enum FenneraSDKConnectionAdapterType
	{
		/// <summary>Use Fennera's API</summary>
		Fennera		= 0,
		/// <summary>Use Facebook's API</summary>
		Facebook	= 1
	};

	/// <summary>
	/// This is the account and payment interface; the connection type chooses the platform's own
	/// API or Facebook's.
	/// </summary>
	public interface IFenneraSDK
	{
		/// <summary>
		/// Adds the connection adapter.
		/// </summary>
		/// <param name="connectionAdapterType">Connection adapter type.</param>
		void AddConnectionAdapter(FenneraSDKConnectionAdapterType connectionAdapterType);

		/// <summary>
		/// Starts the session.
		/// </summary>
		void StartSession(string gameTypeID, string gameServer, string userInGameID, bool development, bool force);

		/// <summary>
		/// Determines whether this instance is session started.
		/// </summary>
		/// <returns><c>true</c> if this instance is session started; otherwise, <c>false</c>.</returns>
		bool IsSessionStarted();

		/// <summary>
		/// Opens the fennera user info.
		/// </summary>
		void OpenFenneraUserInfo();

		/// <summary>
		/// Opens the fennera customer enquiry.
		/// </summary>
		void OpenFenneraCustomerEnquiry();

		/// <summary>
		/// Opens the fennera sale channel.
		/// </summary>
		void OpenFenneraSaleChannel();

		/// <summary>
		/// Sends the store's order id, payload, signature and sku for a completed purchase.
		/// </summary>
		void ReportInAppPayment(string orderId, string payload, string signature, string sku);
		/// <summary>
		/// Reports purchases that were left pending.
		/// </summary>
		void ReportInPendingAppPayment();

		/// <summary>
		/// Writes SDK information to the log.
		/// </summary>
		void PrintSDKInfo();
	}
}
