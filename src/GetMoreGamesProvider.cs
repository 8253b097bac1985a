/*
 * Interstitials shown as GetMoreGamesManager's own interstitial screen, allowed only when its
 * setting is on and that manager exists and reports interstitial games. The manager's finished
 * event is passed on as Finished.
 */
using UnityEngine;

public class GetMoreGamesProvider : AdvertProvider
{
    public override bool CanShowInterstitialAd()
    {
        if (base.CanShowInterstitialAd() && GetMoreGamesManager.Instance != null && GetMoreGamesManager.Instance.HasInterstitialGames())
        {
            return true;
        }

        return false;
    }

    public override bool ShowInterstitialAd()
    {
        // The base call dispatches to the override above, so the Instance null check has already
        // passed here.
        if (base.ShowInterstitialAd())
        {
            GetMoreGamesManager.Instance.ShowInterstitialScreen();
            return true;
        }

        return false;
    }

    public override void UnregisterCallbacks()
    {
        GetMoreGamesManager.m_tFinishedEvent -= AdFinished;
    }

    public override void RegisterCallbacks()
    {
        GetMoreGamesManager.m_tFinishedEvent += AdFinished;
    }

    private void AdFinished()
    {
        HandleResult(EShowResult.Finished);
    }
}
