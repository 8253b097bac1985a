/*
 * Pauses a running game while the application is suspended and, on return, shows a pause screen
 * with a countdown before play resumes. ApplicationPause sets Time.timeScale to 0 and remembers
 * the previous scale. StartTimer restores that scale and starts the countdown. DoUpdate ticks the
 * countdown and, at zero, hides the pause screen and plays the start sounds. The freeze and paused
 * flags keep the saved scale from being overwritten.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PauseManager : UI_BaseManager
{
    //=========================================================================

    public Text     m_tTimerText;
    public float    m_fTime;

    private float   m_fTimeScale;
    private float   m_fTimer;
    private bool    m_bPaused;
    private bool    m_bFreeze;

    //=========================================================================

    public override void DoUpdate()
    {
        if (m_bPaused)
        {
            if (m_fTimer <= 0.0f)
            {
                UI_Controller.Instance.HideScreens(EScreenType.PauseScreen, true);

                AudioHandler.Instance.PlayNoDelay("vox_start_horse");
                AudioHandler.Instance.PlayNoDelay("amb_crowd_race");

                m_bPaused = false;
            }

            if (m_fTimer >= 0.0f)
            {
                // Unscaled time keeps the countdown independent of the game's time scale.
                m_fTimer -= Time.unscaledDeltaTime;

                SetTime();
            }
        }

        base.DoUpdate();
    }

    //=========================================================================

    public void ApplicationPause(bool i_bPaused)
    {
        if (NetworkGameController.Instance.IsPlaying())
        {
            if (!m_bPaused)
            {
                if (i_bPaused)
                {
                    // Stops a second pause event from saving 0 as the scale to restore.
                    if (!m_bFreeze)
                    {
                        m_fTimeScale = Time.timeScale;

                        Time.timeScale = 0.0f;

                        m_bFreeze = true;
                    }
                }
                else
                {
                    UI_Controller.Instance.ShowScreens(EScreenType.PauseScreen);

                    StartTimer();
                }
            }
            else
            {
                // Any pause event during the countdown restarts it from the full time.
                m_fTimer = m_fTime;
            }
        }
    }

    //=========================================================================

    public void StartTimer()
    {
        if (m_bFreeze)
        {
            Time.timeScale  = m_fTimeScale;

            m_bFreeze       = false;
        }

        m_bPaused           = true;

        ResetTimer();
    }

    public void ResetTimer()
    {
        m_fTimer = m_fTime;

        SetTime();
    }

    public bool IsPaused()
    {
        return m_bPaused;
    }

    //=========================================================================

    private void SetTime()
    {
        // Rounds up, so 2.3 seconds left shows 3 and 0 appears only when the time is up.
        int iTime = Mathf.CeilToInt(m_fTimer);

        m_tTimerText.text = iTime.ToString();
    }

    //=========================================================================
}
