/*
 * Adverts served through FuseSDK for a single zone, whose id is read from Settings on each use.
 * Showing requires both the setting and an ad that is ready in that zone. When none is ready, the
 * checks ask for a preload instead. Closing an ad reports Finished, and a display failure reports
 * Failed.
 */
using UnityEngine;

public class FuseProvider : AdvertProvider
{
    public override bool CanShowInterstitialAd()
    {
        if (base.CanShowInterstitialAd())
        {
            return CanShowAd();
        }

        return false;
    }

    public override bool CanShowRewardAd()
    {
        if (base.CanShowRewardAd())
        {
            return CanShowAd();
        }

        return false;
    }

    /// <summary>
    /// base.ShowInterstitialAd calls the overridden CanShowInterstitialAd, so availability is
    /// checked, and a preload may be triggered, before ShowAd checks it again.
    /// </summary>
    public override bool ShowInterstitialAd()
    {
        if (base.ShowInterstitialAd())
        {
            return ShowAd();
        }

        return false;
    }

    public override bool ShowRewardAd()
    {
        if (base.ShowRewardAd())
        {
            return ShowAd();
        }

        return false;
    }

    private string GetZoneId()
    {
        return Settings.Instance.GetSetting(EStringSetting.AndroidFuseZoneId);
    }

    public override void UnregisterCallbacks()
    {
        FuseSDK.AdFailedToDisplay -= AdFailed;
        FuseSDK.AdWillClose -= AdFinished;
    }

    public override void RegisterCallbacks()
    {
        FuseSDK.AdFailedToDisplay += AdFailed;
        FuseSDK.AdWillClose += AdFinished;
    }

    public override void PreloadAds()
    {
        FuseSDK.PreloadAdForZoneID(GetZoneId());
    }

    /// <summary>
    /// Asks for a preload when nothing is ready, so a later request may succeed.
    /// </summary>
    private bool CanShowAd()
    {
        if (!FuseSDK.IsAdAvailableForZoneID(GetZoneId()))
        {
            PreloadAds();
            return false;           
        }

        return true;
    }

    private bool ShowAd()
    {
        if (FuseSDK.IsAdAvailableForZoneID(GetZoneId()))
        {
            FuseSDK.ShowAdForZoneID(GetZoneId(), null);
            return true;            
        }

        return false;
    }

    private void AdFinished()
    {
        HandleResult(EShowResult.Finished);
    }

    private void AdFailed()
    {
        HandleResult(EShowResult.Failed);
    }
}
