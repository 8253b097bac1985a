using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Processor for Custom In App Purchases.  
	/// </summary>
	public interface ICustomInAppPurchaseProcessor {

		/// <summary>
		/// Processes the in app purchase.
		/// </summary>
		/// <param name="purchase">The processing parameters.</param>
		void ProcessInAppPurchase(ICustomInAppPurchase purchase);
	}
}
