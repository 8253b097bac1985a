/*
 * Offers an extra chance through a rewarded ad. DoExtraChance logs an analytics event and shows
 * the ad, and only a finished ad restarts the game behind the pause screen and sets the flag.
 * ShouldDoExtraChance and IsExtraChance read that flag, which stays set until ResetExtraChance
 * clears it.
 */
using UnityEngine;

public class UI_ExtraChanceManager : UI_BaseManager
{
    private bool m_bExtraChanceGiven = false;

    public void DoExtraChance()
    {
        TAnalyticEvent analyticsEvent = AnalyticsManager.Instance.BeginEvent("Extra Chance");
        AnalyticsManager.Instance.AddCommonInfo(analyticsEvent);
        analyticsEvent.LogEvent();

        UI_Controller.Instance.ShowRewardAd(HandleShowResult);
    }

    /// <summary>
    /// Skipped and failed ads change nothing, so the extra chance stays available.
    /// </summary>
    private void HandleShowResult(EShowResult i_tResult)
    {
        switch (i_tResult)
        {

            case EShowResult.Finished:

                UI_Controller.Instance.SetTutorialDisabled(true);

                UI_Controller.Instance.SwitchScreens(EScreenType.CoreGame);
                UI_Controller.Instance.ShowScreens(EScreenType.PauseScreen);
                UI_Controller.Instance.StartPauseTimer();

                UI_Controller.Instance.ResetBestScore();

                m_bExtraChanceGiven = true;

                UI_Controller.Instance.StartGame();
                break;
            case EShowResult.Skipped:
                break;
            case EShowResult.Failed:
                break;
            default:
                break;
        }
    }

    public bool ShouldDoExtraChance()
    {
        return !m_bExtraChanceGiven;
    }

    public void ResetExtraChance()
    {
        m_bExtraChanceGiven = false;
    }

    public bool IsExtraChance()
    {
        return m_bExtraChanceGiven;
    }
}
