/*
 * Interstitials shown through Tapdaq; reward requests get the base behaviour only. Display, close
 * and failure events from Tapdaq are turned into results for AdvertManager. A one-frame failsafe
 * reports Failed if no display event arrived.
 */
using System.Collections;
using UnityEngine;

public class TapdaqProvider : AdvertProvider
{
    /// <summary>
    /// Set by Tapdaq's will-display and did-display events, and read by TapdaqFailsafe.
    /// </summary>
    private bool m_bWillDisplayAd = false;
    private bool m_bDidDisplayAd = false;

    public override bool CanShowInterstitialAd()
    {
        return base.CanShowInterstitialAd();
    }

    public override bool ShowInterstitialAd()
    {
        if (base.ShowInterstitialAd())
        {
            // Runs up to its first yield now, and checks the flags one frame later.
            StartCoroutine(TapdaqFailsafe());
            Tapdaq.ShowInterstitial();
            m_bWillDisplayAd = false;
            m_bDidDisplayAd = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// If neither display flag is set one frame after the request, Failed is reported.
    /// </summary>
    private IEnumerator TapdaqFailsafe()
    {
        // Let tapdaq show the ad in case something has gone wrong
        yield return null;

        // If nothing has appeared, tell the advert manager
        if (m_bWillDisplayAd == false && m_bDidDisplayAd == false)
        {
            AdFailed();
        }
    }

    public override void UnregisterCallbacks()
    {
        Tapdaq.didFailToConnectToServer -= ServerFailed;
        Tapdaq.hasNoInterstitialsAvailable -= AdFailed;
        Tapdaq.didFailToLoadInterstitial -= AdFailed;

        Tapdaq.didCloseInterstitial -= AdFinished;
        Tapdaq.willDisplayInterstitial -= WillDisplayAd;
        Tapdaq.didDisplayInterstitial -= DidDisplayAd;
}

    public override void RegisterCallbacks()
    {
        Tapdaq.didFailToConnectToServer += ServerFailed;
        Tapdaq.hasNoInterstitialsAvailable += AdFailed;
        Tapdaq.didFailToLoadInterstitial += AdFailed;

        Tapdaq.didCloseInterstitial += AdFinished;
        Tapdaq.willDisplayInterstitial += WillDisplayAd;
        Tapdaq.didDisplayInterstitial += DidDisplayAd;
}

    /// <summary>
    /// Reports the failure before logging the server message.
    /// </summary>
    private void ServerFailed(string i_sMessage)
    {
        HandleResult(EShowResult.Failed);
        Debug.LogError(i_sMessage);
    }

    private void AdFinished()
    {
        HandleResult(EShowResult.Finished);
    }

    private void AdFailed()
    {
        HandleResult(EShowResult.Failed);
    }

    private void WillDisplayAd()
    {
        m_bWillDisplayAd = true;
    }

    private void DidDisplayAd()
    {
        m_bDidDisplayAd = true;
    }
}
