/*
 * Decides when adverts appear and which provider shows them, and keeps an AdMob banner in step
 * with that. Awake hooks up every provider and reads the saved no-ads flag. Start preloads, then
 * either requests a banner or hides the no-ads UI. Full-screen requests go through a counter gate
 * (interstitials only) and a weighted random ordering of the providers that can currently show.
 * The first provider that accepts turns on the blocker canvas and removes the banner. Providers
 * later report back through HandleResult, which runs any stored reward callback, clears the
 * blocker on the next end of frame and brings the banner back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using GoogleMobileAds.Api;
using Random = UnityEngine.Random;

public class AdvertManager : MonoBehaviour
{
    /// <summary>
    /// Payload is the current m_fBannerSize, so listeners can make room for the banner or reclaim
    /// that space.
    /// </summary>
    [Serializable]
    public class BannerAdEvent : UnityEvent<float>
    {        
    }

    public BannerAdEvent m_tBannerAdShowingEvent;
    public BannerAdEvent m_tBannerAdHiddenEvent;

    public AdvertProvider[] m_tAdvertProviders;
    public GameObject[] m_tNoAdsButtons;
    public GameObject m_tBlockerCanvas;

    public AdPosition m_eAdPosition;
    public string m_sNoAdsIapName;
    /// <summary>
    /// Seconds between the banner finishing loading and it being shown.
    /// </summary>
    public float m_fBannerDelay;
    /// <summary>
    /// Only has an effect in debug builds, where it makes both ad requests report Finished at once
    /// without showing anything.
    /// </summary>
    public bool m_bDebug = false;

    public static AdvertManager Instance
    {
        get;
        private set;
    }

    private BannerView m_tBannerView;
    private bool m_bAdsDisabled;

    /// <summary>
    /// Counts gated calls until the first interstitial is allowed; it stops rising once it reaches
    /// the first-ad setting.
    /// </summary>
    private int m_iTotalCounter = 0;
    /// <summary>
    /// Counts gated calls since the last interstitial that passed the gate.
    /// </summary>
    private int m_iGamesCounter = 0;

    /// <summary>
    /// Banner height chosen by CalculateBannerSize; it is sent with both banner events.
    /// </summary>
    private float m_fBannerSize;
    /// <summary>
    /// Whether the game wants a banner at all; CheckBanner does nothing while it is false, even if
    /// ads are enabled.
    /// </summary>
    private bool m_bBannerShow = false;
    /// <summary>
    /// Reward callback waiting for the provider's result; HandleResult clears it after use.
    /// </summary>
    private Action<EShowResult> m_tCallback;

    /// <summary>
    /// Orientation seen at the last banner rebuild; Update compares against it.
    /// </summary>
    private ScreenOrientation m_eScreenOrientation = ScreenOrientation.Portrait;


    private void OnDestroy()
    {
        foreach (AdvertProvider t_tProvider in m_tAdvertProviders)
        {
            t_tProvider.UnregisterCallbacks();
        }
    }

    /// <summary>
    /// Providers get their callbacks and manager reference here, before Start preloads them.
    /// Instance is assigned last.
    /// </summary>
    private void Awake()
    {
        foreach (AdvertProvider t_tProvider in m_tAdvertProviders)
        {
            t_tProvider.RegisterCallbacks();
            t_tProvider.Init(this);
        }

        m_bAdsDisabled = SaveData.Instance.GetBool(ESaveDataKeyBool.NoAds);
        m_eScreenOrientation = Screen.orientation;

        Instance = this;
    }

    private void Start()
    {
        // Preload all adverts
        foreach (AdvertProvider t_tProvider in m_tAdvertProviders)
        {
            t_tProvider.PreloadAds();
        }

        if (!m_bAdsDisabled)
        {
            m_bBannerShow = true;
            CheckBanner();
            
        }
        else
        {
            DisableAds();
        }

    }

    /// <summary>
    /// A banner is sized for one orientation, so any change rebuilds it and recalculates its size.
    /// Orientations outside the four portrait and landscape cases only destroy it. The stored
    /// orientation changes only inside this branch, so changes made while no banner exists are not
    /// recorded.
    /// </summary>
    private void Update()
    {
        if (m_tBannerView != null && !m_bAdsDisabled && Screen.orientation != m_eScreenOrientation)
        {
            switch (Screen.orientation)
            {
                case ScreenOrientation.Portrait:
                case ScreenOrientation.PortraitUpsideDown:
                    DestroyBanner();
                    CheckBanner();
                    break;
                case ScreenOrientation.LandscapeLeft:
                case ScreenOrientation.LandscapeRight:
                    DestroyBanner();
                    CheckBanner();
                    break;
                default:
                    DestroyBanner();
                    break;
            }

            m_eScreenOrientation = Screen.orientation;
        }
    }

    /// <summary>
    /// Clearing m_bBannerShow keeps HandleResult's later CheckBanner from bringing the banner back.
    /// </summary>
    public void HideBannerAd()
    {
        m_bBannerShow = false;
        DestroyBanner();
    }
    public void ShowBannerAd()
    {
        m_bBannerShow = true;
        CheckBanner();
    }
    private void SetBlockerCanvas(bool i_bValue)
    {
        m_tBlockerCanvas.SetActive(i_bValue);
    }

    /// <summary>
    /// Returns true only when some provider accepted the request, or at once on the debug path.
    /// With i_bForce set, the counter spacing is skipped, but a no-ads purchase still blocks.
    /// </summary>
    public bool ShowInterstitialAd(bool i_bForce)
    {
        // Drops any leftover reward callback so an interstitial's result cannot trigger it.
        m_tCallback = null;

        if (Debug.isDebugBuild && m_bDebug)
        {
            HandleResult(EShowResult.Finished);
            return true;
        }

        if (CanDoAds(i_bForce))
        {
            List<AdvertProvider> t_tAdvertOrder = new List<AdvertProvider>(m_tAdvertProviders.Length);
            OrganiseProviders(ref t_tAdvertOrder, false);

            foreach (AdvertProvider t_tProvider in t_tAdvertOrder)
            {
                if (t_tProvider.ShowInterstitialAd())
                {
                    // The blocker stays up until the provider reports a result through
                    // HandleResult.
                    SetBlockerCanvas(true);
                    DestroyBanner();
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Reward ads skip CanDoAds, so neither the counters nor a no-ads purchase stop them. The
    /// callback is stored before any provider is tried, and it stays stored even when this returns
    /// false.
    /// </summary>
    public bool ShowRewardAd(Action<EShowResult> i_tCallback)
    {
        m_tCallback = i_tCallback;

        if (Debug.isDebugBuild && m_bDebug)
        {
            HandleResult(EShowResult.Finished);
            return true;
        }

        List<AdvertProvider> t_tAdvertOrder = new List<AdvertProvider>(m_tAdvertProviders.Length);
        OrganiseProviders(ref t_tAdvertOrder, true);

        foreach (AdvertProvider t_tProvider in t_tAdvertOrder)
        {
            if (t_tProvider.ShowRewardAd())
            {
                SetBlockerCanvas(true);
                DestroyBanner();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Called by providers, or directly on the debug path. The callback runs before the blocker is
    /// cleared.
    /// </summary>
    public void HandleResult(EShowResult i_tShowResult)
    {
        if (m_tCallback != null)
        {
            m_tCallback(i_tShowResult);
        }

        StartCoroutine(UnsetBlockerCanvas());
        m_tCallback = null;
    }

    /// <summary>
    /// Waits for the end of the frame before removing the blocker, then requests the banner again
    /// if it is still wanted.
    /// </summary>
    private IEnumerator UnsetBlockerCanvas()
    {
        yield return new WaitForEndOfFrame();
        SetBlockerCanvas(false);
        CheckBanner();
    }

    /// <summary>
    /// Example with first-ad 3 and between-ad 2: calls 1 to 3 fail while the total counter climbs
    /// to 3, and each of them sets the games counter to 2. Call 4 passes and resets the games
    /// counter to 0. Calls 5 and 6 fail while it counts up to 2, and call 7 passes. So the first ad
    /// comes on the 4th call, then every 3rd call.
    /// </summary>
    private bool CanDoAds(bool i_bForce)
    {
        int t_iGamesUntilFirstAd = Settings.Instance.GetSetting(EIntSetting.AdvertGamesUntilFirstAd);
        int t_iGamesBetweenAd = Settings.Instance.GetSetting(EIntSetting.AdvertGamesBetweenAd);

        if (!i_bForce && m_iTotalCounter < t_iGamesUntilFirstAd)
        {
            m_iGamesCounter = t_iGamesBetweenAd;
            m_iTotalCounter++;
            return false;
        }

        if (!i_bForce && m_iGamesCounter < t_iGamesBetweenAd)
        {
            m_iGamesCounter++;
            return false;
        }

        // The counter is reset before the no-ads check, so the spacing keeps advancing even when
        // ads are disabled.
        m_iGamesCounter = 0;

        if (m_bAdsDisabled)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Mirrors the real banner events for the UI controller's debug banner, doing nothing when that
    /// controller reports no debug banner.
    /// </summary>
    private void DebugBanner(bool i_bHide)
    {
        if (i_bHide)
        {
            if (UI_Controller.Instance.IsDebugBanner())
            {
                if (m_tBannerAdHiddenEvent != null)
                {
                    m_tBannerAdHiddenEvent.Invoke(m_fBannerSize);
                }

                UI_Controller.Instance.HideDebugBanner();
            }
        }
        else
        {
            if (UI_Controller.Instance.IsDebugBanner())
            {
                if (m_tBannerAdShowingEvent != null)
                {
                    m_tBannerAdShowingEvent.Invoke(m_fBannerSize);
                }

                UI_Controller.Instance.ShowDebugBanner();
            }
        }
    }

    /// <summary>
    /// The height is rescaled to a standard density bucket, the first of 640, 480, 320, 240 or 160
    /// that divides the dpi, otherwise 120. Example: height 1920 at 401 dpi falls to 120, giving
    /// 1920*120/401 ≈ 574.6, which is between 400 and 720, so the size is 50. At 320 dpi a height
    /// of 1280 stays 1280, which is over 720, so the size is 90.
    /// </summary>
    private void CalculateBannerSize()
    {     
        float t_fDebugSize = 0;

        if (UI_Controller.Instance.IsDebugBanner())
        {
            t_fDebugSize = UI_Controller.Instance.GetDebugBannerSize();
        }
        
        float t_fHeightPixels = Screen.height;
        if (Screen.dpi > 0)
        {
            float t_fMultiplier = 0;

            if (Screen.dpi % 640 == 0) t_fMultiplier = 640;
            else if (Screen.dpi % 480 == 0) t_fMultiplier = 480;
            else if (Screen.dpi % 320 == 0) t_fMultiplier = 320;
            else if (Screen.dpi % 240 == 0) t_fMultiplier = 240;
            else if (Screen.dpi % 160 == 0) t_fMultiplier = 160;
            else t_fMultiplier = 120;

            t_fHeightPixels = t_fHeightPixels * t_fMultiplier / Screen.dpi;
        }

        if (t_fHeightPixels > 720)
        {
            m_fBannerSize = 90;            
        }       
        else if (t_fHeightPixels <= 400)
        {            
            m_fBannerSize = 32;           
        }        
        else
        {            
            m_fBannerSize = 50;             
        }

        // The debug banner's size acts as a floor.
        m_fBannerSize = Mathf.Max(m_fBannerSize, t_fDebugSize);
    }

    /// <summary>
    /// StartCoroutine runs ShowBanner up to its delay before Hide is called, so the loaded banner
    /// is hidden at once and revealed after m_fBannerDelay.
    /// </summary>
    private void DoBannerLoaded(object i_tSender, EventArgs i_eArgs)
    {
        if (m_tBannerView != null && !m_bAdsDisabled)
        {
            StartCoroutine(ShowBanner());
            m_tBannerView.Hide();
        }
    }

    private IEnumerator ShowBanner()
    {
        yield return new WaitForSeconds(m_fBannerDelay);

        // The banner may have been destroyed or ads disabled during the delay.
        if (m_tBannerView != null && !m_bAdsDisabled)
        {
            if (m_tBannerAdShowingEvent != null)
            {
                m_tBannerAdShowingEvent.Invoke(m_fBannerSize);
            }

            m_tBannerView.Show();
        }
    }  

    /// <summary>
    /// Creates and loads a banner only when none exists. Repeated calls never stack banners, but
    /// each enabled call re-signals the debug banner.
    /// </summary>
    private void CheckBanner()
    {        
        if (!m_bAdsDisabled && m_bBannerShow)
        {
            if (m_tBannerView == null)
            {
                String t_sBannerId = Settings.Instance.GetSetting(EStringSetting.AdMobUnitId);
                // The banner size is calculated before LoadAd, so it is ready when
                // DoBannerLoaded's showing event fires.
                m_tBannerView = new BannerView(t_sBannerId, AdSize.SmartBanner, m_eAdPosition);
                AdRequest t_tBannerRequest = new AdRequest.Builder().Build();

                m_tBannerView.OnAdLoaded += DoBannerLoaded;
                CalculateBannerSize();
                m_tBannerView.LoadAd(t_tBannerRequest);
            }

            DebugBanner(false);
        }
    }

    /// <summary>
    /// The hidden event fires only if a real banner existed. The debug banner is hidden on every
    /// call.
    /// </summary>
    private void DestroyBanner()
    {
        if (m_tBannerView != null)
        {
            if (m_tBannerAdHiddenEvent != null)
            {
                m_tBannerAdHiddenEvent.Invoke(m_fBannerSize);
            }

            m_tBannerView.Destroy();
            m_tBannerView = null;
        }

        DebugBanner(true);
    }

    public void PurchaseNoAds()
    {
        StoreManager.Instance.BuyProduct(m_sNoAdsIapName, AdsDisabled);
    }

    /// <summary>
    /// Both a new purchase and an earlier one persist the flag. Any other result leaves ads
    /// untouched.
    /// </summary>
    private void AdsDisabled(EStoreResult i_eStoreResult)
    {
        switch (i_eStoreResult)
        {
            case EStoreResult.AlreadyPurchased:
            case EStoreResult.Success:
                SaveData.Instance.SetBool(ESaveDataKeyBool.NoAds, true);
                m_bAdsDisabled = true;
                DisableAds();
                break;
            case EStoreResult.Failed:
            default:
                break;
        }
    }

    /// <summary>
    /// Hides each no-ads button and removes the banner. m_bAdsDisabled then keeps CheckBanner from
    /// recreating it.
    /// </summary>
    private void DisableAds()
    {
        if (m_tNoAdsButtons != null)
        {
            if (m_tNoAdsButtons.Length > 0)
            {
                foreach (GameObject t_tButton in m_tNoAdsButtons)
                {
                    t_tButton.SetActive(false);
                }
            }
        }

        DestroyBanner();
    }

    /// <summary>
    /// Fills the list by weighted random draw without replacement, using each valid provider's
    /// Probability. Example: weights A 3 and B 1 give A first with chance 3/4. The winner's weight
    /// is then removed from the total before the next draw.
    /// </summary>
    private void OrganiseProviders(ref List<AdvertProvider> i_tAdvertProviders, bool i_bRewardAd)
    {
        // Create a copy of the adverts for destructive iteration
        List<AdvertProvider> t_tAdverts = new List<AdvertProvider>(m_tAdvertProviders.Length);

        // Calculate total probability
        float t_fTotalProbability = 0;
        foreach (AdvertProvider t_tProvider in m_tAdvertProviders)
        {
            if (IsValidProvider(t_tProvider, i_bRewardAd))
            {
                t_tAdverts.Add(t_tProvider);
                t_fTotalProbability += t_tProvider.Probability;
            }
        }

        // Orgnaise providers via probability
        while (t_tAdverts.Count > 0)
        {
            float t_fRandom = Random.value * t_fTotalProbability;

            for (int i = 0; i < t_tAdverts.Count; i++)
            {
                if (IsValidProvider(t_tAdverts[i], i_bRewardAd))
                {
                    // Walks the cumulative weights: a provider is picked when the remaining draw
                    // falls within its weight, otherwise its weight is subtracted and the walk
                    // moves on.
                    if (t_tAdverts[i].Probability >= t_fRandom)
                    {
                        i_tAdvertProviders.Add(t_tAdverts[i]);
                        t_fTotalProbability -= t_tAdverts[i].Probability;
                        t_tAdverts.RemoveAt(i);
                        break;
                    }
                    else
                    {
                        t_fRandom -= t_tAdverts[i].Probability;
                    }
                }
            }            
        }

        // Clean up
        t_tAdverts.Clear();
    }

    /// <summary>
    /// Picks the interstitial or reward check depending on i_bRewardAd.
    /// </summary>
    private bool IsValidProvider(AdvertProvider i_tAdvertProvider, bool i_bRewardAd)
    {
        if (!i_bRewardAd)
        {
            if (i_tAdvertProvider.CanShowInterstitialAd())
            {
                return true;
            }
        }
        else
        {
            if (i_tAdvertProvider.CanShowRewardAd())
            {
                return true;
            }
        }

        return false;
    }
}
