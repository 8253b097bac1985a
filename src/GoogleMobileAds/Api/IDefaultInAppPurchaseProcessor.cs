using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Processor for Default In-App Purchases
	/// </summary>
	public interface IDefaultInAppPurchaseProcessor {

		/// <summary>
		/// Processes the completed in-app purchase.
		/// </summary>
		/// <param name="result">The processing parameters.</param>
		void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

		/// <summary>
		/// Determines if SKU is a valid purchase.
		/// </summary>
		/// <param name="sku">SKU to check.</param>
		bool IsValidPurchase (string sku);

		/// <summary>
		/// Android Public Key for the in-app purchases.
		/// </summary>
		string AndroidPublicKey { get ; }
		
	}
}
