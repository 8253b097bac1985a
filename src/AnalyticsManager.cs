/*
 * Starts an analytics session when the object wakes and creates TAnalyticEvent objects for callers
 * to fill and send. The AddParameter and LogEvent wrappers accept null, so a failed BeginEvent
 * turns the rest of a call sequence into no-ops.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
    public string m_sAndroidApiKey;
    public string m_sIosApiKey;
    public string m_sProduct;

    public static AnalyticsManager Instance { get; private set; }

    /// <summary>
    /// An empty key only produces a warning; the session is still started with it.
    /// </summary>
    private void Awake()
    {
        // Check that we have valid keys
        if (string.IsNullOrEmpty(m_sAndroidApiKey)) Debug.LogWarning("Android analytic key is empty!");
        if (string.IsNullOrEmpty(m_sIosApiKey)) Debug.LogWarning("Ios analytic key is empty!");

        // Setup Analytics
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.SetLogLevel(Analytics.LogLevel.All);
        // The iOS key goes first and the Android key second.
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.StartSession(m_sIosApiKey, m_sAndroidApiKey);

        // Store singleton
        Instance = this;
    }

    /// <summary>
    /// Returns null for a null or empty type. The event it returns has an empty parameter set and
    /// is not yet sent.
    /// </summary>
    public TAnalyticEvent BeginEvent(string i_sType)
    {
        if (string.IsNullOrEmpty(i_sType))
        {
            Debug.LogError(string.Format("Tried to start an analytic event with an empty type: {0}.", i_sType));
            return null;
        }

        if (Application.isEditor)
        {
            Debug.Log(string.Format("Starting analytic event: {0}.", i_sType));
        }

        TAnalyticEvent t_tEvent = new TAnalyticEvent();
        t_tEvent.m_tParameters = new Dictionary<string, string>();
        t_tEvent.m_sType = i_sType;
        t_tEvent.m_bSent = false;

        return t_tEvent;
    }

    public void AddParameter(TAnalyticEvent i_tEvent, string i_sKey, string i_sValue)
    {
        if (i_tEvent != null)
        {
            i_tEvent.AddParameter(i_sKey, i_sValue);
        }
    }

    public void AddParameter(TAnalyticEvent i_tEvent, string i_sKey, float i_fValue)
    {
        if (i_tEvent != null)
        {
            i_tEvent.AddParameter(i_sKey, i_fValue);
        }
    }

    public void AddParameter(TAnalyticEvent i_tEvent, string i_sKey, int i_iValue)
    {
        if (i_tEvent != null)
        {
            i_tEvent.AddParameter(i_sKey, i_iValue);
        }
    }

    public void AddParameter(TAnalyticEvent i_tEvent, string i_sKey, bool i_bValue)
    {
        if (i_tEvent != null)
        {
            i_tEvent.AddParameter(i_sKey, i_bValue);
        }
    }

    public void LogEvent(TAnalyticEvent i_tEvent)
    {
        if (i_tEvent != null)
        {
            i_tEvent.LogEvent();
        }
    }

    /// <summary>
    /// Adds four fixed keys. Calling it twice on one event makes the second call's keys be rejected
    /// as duplicates.
    /// </summary>
    public void AddCommonInfo(TAnalyticEvent i_tEvent)
    {
        if (i_tEvent != null)
        {
            i_tEvent.AddParameter("Vrsn", VersionNumber.Instance.VersionNumer);
            i_tEvent.AddParameter("Pltfrm", GetPlatform());
            i_tEvent.AddParameter("Prdct", m_sProduct);
            i_tEvent.AddParameter("Dbg", Debug.isDebugBuild);          
        }
    }


    private string GetPlatform()
    {
        // Returns this fixed value for every build.
        return "Android";
    }
}
