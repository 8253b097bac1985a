using System;
using UnityEngine;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{

	/// Client API for the BannerView class. We define an interface for this class to
	/// provide a consistent interface accross different platforms and to allow for
	/// dependency injection in our unit tests.
	internal interface IBannerClient
	{

		/// Raised when the instance of a BannerView receives an ad.
		event EventHandler<EventArgs> OnAdLoaded;

		/// Raised when the instance of a BannerView fails to receive an ad.
		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		
		/// Raised when the ad is opened.
		event EventHandler<EventArgs> OnAdOpening;
		
		/// Raised when the ad is closed.
		event EventHandler<EventArgs> OnAdClosed;

		/// Raised when the ad will cause the user to leave the application.
		event EventHandler<EventArgs> OnAdLeavingApplication;

		/// Creates a requested banner view.
		void CreateBannerView (string adUnitId, AdSize adSize, AdPosition position);

		/// Loads an ad in the banner view.
		void LoadAd(AdRequest request);
		
		/// Shows banner view.
		void ShowBannerView();
	
		/// Hides banner view.
		void HideBannerView();

		/// Destroys the banner view and releases held resources.
		void DestroyBannerView ();
	}
}
