/*
 * Opens the Android rate URL from Settings once after a configured number of skipped requests, or
 * on every forced request, and marks in SaveData that it has asked.
 */
using UnityEngine;

public class RateManager : MonoBehaviour
{
    private const string m_sAskedToRateString = "_Asked_To_Rate_";

    private int m_iSkipped;

    public static RateManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// m_iSkipped grows on every call, including the one that opens the URL; with RateTimesToSkip
    /// at 0, the first unforced call opens it.
    /// </summary>
    public void AskToRate(bool i_bForce)
    {
        int iTimesToSkip = Settings.Instance.GetSetting(EIntSetting.RateTimesToSkip);

        if ((!SaveData.Instance.IsUnlocked(m_sAskedToRateString) && m_iSkipped >= iTimesToSkip) || i_bForce)
        {
            SaveData.Instance.Unlock(m_sAskedToRateString);
            AskToRate();
        }

        ++m_iSkipped;
    }

    private void AskToRate(string i_sRateUrl)
    {
        Application.OpenURL(i_sRateUrl);
    }

    private void AskToRate()
    {
        string sRateUrl = Settings.Instance.GetSetting(EStringSetting.AndroidRateUrl);
        AskToRate(sRateUrl);
    }
}
