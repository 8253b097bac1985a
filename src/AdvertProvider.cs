/*
 * Base for advert networks, giving AdvertManager one interface that is driven by settings. Its
 * weight and on/off flags are read from Settings on every call. Subclasses add their network's
 * availability checks and display calls, and report outcomes through HandleResult.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class AdvertProvider : MonoBehaviour
{
    private AdvertManager m_tAdvertManager;
    public EFloatSetting m_eProbabilitySetting;
    public EBoolSetting m_eInterstitialSetting;
    public EBoolSetting m_eRewardSetting;

    public float Probability
    {
        get
        {
            // Read fresh on every access, so setting changes affect the next ordering.
            return Settings.Instance.GetSetting(m_eProbabilitySetting);
        }
    }

    public void Init(AdvertManager i_tAdvertManager)
    {
        m_tAdvertManager = i_tAdvertManager;
    }

    /// <summary>
    /// Does nothing until Init has supplied a manager.
    /// </summary>
    protected void HandleResult(EShowResult i_tShowResult)
    {
        if (m_tAdvertManager != null)
        {
            m_tAdvertManager.HandleResult(i_tShowResult);
        }
    }

    public virtual bool CanShowInterstitialAd()
    {
        return Settings.Instance.GetSetting(m_eInterstitialSetting);
    }

    public virtual bool CanShowRewardAd()
    {
        return Settings.Instance.GetSetting(m_eRewardSetting);
    }

    /// <summary>
    /// The base version shows nothing and only reports whether the setting allows it. Subclasses
    /// call it first, and its CanShowInterstitialAd call dispatches to their override.
    /// </summary>
    public virtual bool ShowInterstitialAd()
    {
        return CanShowInterstitialAd();        
    }

    public virtual bool ShowRewardAd()
    {
        return CanShowRewardAd();
    }

    public virtual void UnregisterCallbacks()
    {
    }

    public virtual void RegisterCallbacks()
    {
    }

    public virtual void PreloadAds()
    {
    }
}
