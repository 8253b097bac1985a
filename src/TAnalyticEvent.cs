/*
 * Analytics event that gathers string parameters and is sent once. IsValidKey applies the same
 * rules to each overload. LogEvent then sends the type and parameters and marks the event as sent.
 */
using System.Collections.Generic;
using UnityEngine;

public class TAnalyticEvent
{
    public Dictionary<string, string> m_tParameters;
    public string m_sType;
    public bool m_bSent;

    /// <summary>
    /// Rejects, in this order, a duplicate key (the first value is kept), an empty key, and any
    /// addition after sending.
    /// </summary>
    private bool IsValidKey(string i_sKey)
    {
        if (m_tParameters.ContainsKey(i_sKey))
        {
            Debug.LogWarning(string.Format("Tried to log an analytics parameter with a duplicate key: {0} = {1}.", m_sType, i_sKey));
            return false;
        }

        if (string.IsNullOrEmpty(i_sKey))
        {
            Debug.LogWarning(string.Format("Tried to log an analytics parameter with an empty key: {0}.", m_sType));
            return false;
        }

        if (m_bSent)
        {
            Debug.LogError(string.Format("Tried to add parameter to an analytic event that has already been sent: {0}.", m_sType));
            return false;
        }

        return true;
    }

    public void AddParameter(string i_sKey, string i_sValue)
    {
        if (IsValidKey(i_sKey))
        {
            // Only the string overload rejects empty values; numbers and bools are always stored
            // as their ToString text.
            if (string.IsNullOrEmpty(i_sValue))
            {
                Debug.LogWarning(string.Format("Tried to log an analytics parameter with an empty value: {0} = {1}.", m_sType, i_sKey));
                return;
            }

            if (Application.isEditor)
            {
                Debug.Log(string.Format("Logging analytic parameter: {0} = {1} - {2}.", m_sType, i_sKey, i_sValue));
            }

            m_tParameters[i_sKey] = i_sValue;
        }
    }

    public void AddParameter(string i_sKey, float i_fValue)
    {
        if (IsValidKey(i_sKey))
        {
            if (Application.isEditor)
            {
                Debug.Log(string.Format("Logging analytic parameter: {0} = {1} - {2}.", m_sType, i_sKey, i_fValue));
            }

            m_tParameters[i_sKey] = i_fValue.ToString();
        }
    }

    public void AddParameter(string i_sKey, int i_iValue)
    {
        if (IsValidKey(i_sKey))
        {
            if (Application.isEditor)
            {
                Debug.Log(string.Format("Logging analytic parameter: {0} = {1} - {2}.", m_sType, i_sKey, i_iValue));
            }

            m_tParameters[i_sKey] = i_iValue.ToString();
        }
    }

    public void AddParameter(string i_sKey, bool i_bValue)
    {
        if (IsValidKey(i_sKey))
        {
            if (Application.isEditor)
            {
                Debug.Log(string.Format("Logging analytic parameter: {0} = {1} - {2}.", m_sType, i_sKey, i_bValue));
            }

            m_tParameters[i_sKey] = i_bValue.ToString();
        }
    }

    /// <summary>
    /// A second send is refused with an error. An event with no parameters is still sent, with a
    /// warning.
    /// </summary>
    public void LogEvent()
    {
        if (m_bSent)
        {
            Debug.LogError(string.Format("Tried to send an analytic event that has already been sent: {0}.", m_sType));
            return;
        }

        if (m_tParameters.Count == 0)
        {
            Debug.LogWarning(string.Format("Logging analytic event with no parameters: {0}.", m_sType));
        }

        if (Application.isEditor)
        {
            Debug.Log(string.Format("Logging analytic event with {0} parameters: {1}.", m_tParameters.Count, m_sType));
        }

        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent(m_sType, m_tParameters);
        // Set only after the send call, so an exception there leaves the event unsent.
        m_bSent = true;
    }
}
