using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The studio's cross-promotion: its other games on the GetMoreGames screen, shown as an
/// interstitial, and a banner.
/// </summary>
public class GetMoreGamesManager : MonoBehaviour
{
    [Serializable]
    public struct TGame
    {
        public string m_sName;
        public string m_sUrl;
        public Sprite m_tIcon;
    }

    public TGame[] m_tGames;
    // Slots on the screen, one per game button in list order; the icons are optional.
    public Text[] m_tNameTexts;
    public Image[] m_tIconImages;
    public GameObject m_tBanner;

    /// <summary>
    /// Raised when the interstitial screen is closed.
    /// </summary>
    public static event Action m_tFinishedEvent;

    public static GetMoreGamesManager Instance
    {
        get; private set;
    }

    private void Awake()
    {
        Instance = this;
    }

    public bool HasInterstitialGames()
    {
        foreach (TGame tGame in m_tGames)
        {
            if (!string.IsNullOrEmpty(tGame.m_sUrl))
            {
                return true;
            }
        }

        return false;
    }

    public void ShowInterstitialScreen()
    {
        // Slots past the end of the list are left empty.
        for (int i = 0; i < m_tNameTexts.Length; i++)
        {
            m_tNameTexts[i].text = i < m_tGames.Length ? m_tGames[i].m_sName : string.Empty;
        }
        for (int i = 0; i < m_tIconImages.Length; i++)
        {
            m_tIconImages[i].sprite = i < m_tGames.Length ? m_tGames[i].m_tIcon : null;
        }

        UI_Controller.Instance.ShowScreens(EScreenType.GetMoreGames);
    }

    /// <summary>
    /// For the screen's game buttons; an index with no game does nothing.
    /// </summary>
    public void OpenGame(int i_iGame)
    {
        if (i_iGame >= 0 && i_iGame < m_tGames.Length && !string.IsNullOrEmpty(m_tGames[i_iGame].m_sUrl))
        {
            Application.OpenURL(m_tGames[i_iGame].m_sUrl);
        }
    }

    /// <summary>
    /// For the screen's close button.
    /// </summary>
    public void CloseInterstitialScreen()
    {
        UI_Controller.Instance.HideScreens(EScreenType.GetMoreGames);

        if (m_tFinishedEvent != null)
        {
            m_tFinishedEvent();
        }
    }

    public void ShowBannerScreen()
    {
        if (m_tBanner != null)
        {
            m_tBanner.SetActive(true);
        }
    }

    public void HideBannerScreen()
    {
        if (m_tBanner != null)
        {
            m_tBanner.SetActive(false);
        }
    }
}
