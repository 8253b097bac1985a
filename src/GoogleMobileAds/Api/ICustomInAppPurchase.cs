using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// The possible resolutions for a purchase.
	/// </summary>
	public enum PurchaseResolutionType {
		/// <summary>
		/// Failure comes first and takes 0, so an unset resolution reads as Failure, not Success.
		/// </summary>
		Failure,
		Success,
		Cancelled,
		InvalidProduct
	}

	/// <summary>
	/// Class to represent a Custom In App Purchase.
	/// </summary>
	public interface ICustomInAppPurchase {
		/// <summary>
		/// Gets the product ID.
		/// </summary>
		string ProductId { get; }

		/// <summary>
		/// Records the processing paramters.
		/// </summary>
		/// <param name="resolution">The processing result of this in-app purchase.</param>
		void RecordResolution(PurchaseResolutionType resolution);
	}
}
