/*
 * Manages which group of UI screens is shown, along with a debug banner. The starting screen group
 * is shown on Start when no starting scenes are listed, or otherwise each time one of those scenes
 * loads; m_bOnlyStartOnce limits this to the first time. SwitchScreens hides the current group and
 * records the new one, while ShowScreens and HideScreens change a group without touching that
 * record. The debug canvas is active only in a debug build with m_bDebug set, and the banner
 * helpers act only then.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_ScreenManager : UI_BaseManager
{
    //=========================================================================

    public UI_ActivateScreens   m_tStartingScreen;
    public string[]             m_sStartingScenes;
    public bool                 m_bOnlyStartOnce;

    public Canvas               m_tDebugCanvas;
    public RectTransform        m_tDebugBanner;
    public bool                 m_bDebug;

    private bool                m_bStarted;

    private UI_ActivateScreens  m_tCurrentScreens;

    //=========================================================================

    private void Awake()
    {
        if (!IsDebug())
        {
            m_tDebugCanvas.gameObject.SetActive(false);
        }
        else
        {
            m_tDebugCanvas.gameObject.SetActive(true);
        }
    }

    private void OnLevelWasLoaded()
    {
        // Unity sends this after a scene load; the starting screen appears only when the active
        // scene's name is in the list.
        if (CheckScene())
        {
            foreach (string scene in m_sStartingScenes)
            {
                if (string.Compare(SceneManager.GetActiveScene().name, scene) == 0)
                {
                    StartScreen();
                }
            }
        }
    }

    private void Start()
    {   
        // With no starting scenes listed, the starting screen is shown at startup; otherwise it
        // waits for a matching scene load.
        if (!CheckScene())
        {
            StartScreen();
        }
    }

    private void StartScreen()
    {
        if (m_tStartingScreen != null && !m_bStarted)
        {
            // Without the once flag, m_bStarted stays false, so every qualifying scene load shows
            // the starting screen again.
            if (m_bOnlyStartOnce)
            {
                m_bStarted = true;
            }

            SwitchScreens(m_tStartingScreen, true);
        }
    }

    private bool CheckScene()
    {
        if (m_bOnlyStartOnce && m_bStarted)
        {
            return false;
        }

        if (m_sStartingScenes.Length == 0)
        {
            return false;
        }

        return true;
    }

    //=========================================================================

    public void SwitchScreens(UI_ActivateScreens i_tScreen, bool i_bInstant)
    {
        // The first switch has no current group to hide.
        if (m_tCurrentScreens != null)
        {
            m_tCurrentScreens.HideScreens(i_bInstant);
        }

        m_tCurrentScreens = i_tScreen;

        i_tScreen.ShowScreens(i_bInstant);
    }

	public void SwitchScreens(UI_ActivateScreens i_tScreen)
	{
        SwitchScreens(i_tScreen, false);
	}

    public void ShowScreens(UI_ActivateScreens i_tScreen, bool i_bInstant)
    {
        i_tScreen.ShowScreens(i_bInstant);
    }

    public void ShowScreens(UI_ActivateScreens i_tScreen)
    {
        ShowScreens(i_tScreen, false);
    }

    public void HideScreens(UI_ActivateScreens i_tScreen, bool i_bInstant)
    {
        i_tScreen.HideScreens(i_bInstant);
    }

    public void HideScreens(UI_ActivateScreens i_tScreen)
    {
        HideScreens(i_tScreen, false);
    }

    //=========================================================================

    public float GetDebugBannerSize()
    {
        if (IsDebug())
        {
            // Converts the banner height from canvas units to pixels, for example 40 at a scale
            // factor of 1.5 gives 60; outside debug mode the banner takes no space.
            return m_tDebugBanner.sizeDelta.y * m_tDebugCanvas.scaleFactor;
        }

        return 0.0f;
    }

    public void HideDebugBanner()
    {
        if (IsDebug())
        {
            m_tDebugBanner.gameObject.SetActive(false);
        }
    }

    public void ShowDebugBanner()
    {
        if (IsDebug())
        {
            m_tDebugBanner.gameObject.SetActive(true);
        }
    }

    public bool IsDebug()
    {
        return Debug.isDebugBuild && m_bDebug;
    }

    //=========================================================================
}
