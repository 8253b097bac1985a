using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Resultant of an In App Purchase processing.
	/// </summary>
	public interface IInAppPurchaseResult {

		/// <summary>
		/// The product identifier of the In-App Purchase.
		/// </summary>
		string ProductId { get; }

		/// <summary>
		/// Finishes the purchase.
		/// </summary>
		void FinishPurchase ();
	}
}
