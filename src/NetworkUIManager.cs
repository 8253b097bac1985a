/*
 * Drives a discovery panel and a set of debug text readouts from public flags, and exposes itself
 * through a static Instance. The button handlers forward to NetworkDiscoveryController's Instance
 * to start or stop a session, then switch the panel between its connected and not-connected
 * layouts, but only when m_bShowDiscoveryUI is true. The debug setters write formatted text and
 * show a readout only when m_bShowDebugUI and that readout's own flag are both true, otherwise
 * hiding it. Awake puts the panel and readouts into a known state before publishing Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetworkUIManager : MonoBehaviour
{
    public NetworkUI    m_tNetworkUI;

    public Text         m_tGameState;
    public Text         m_tPlayerTransform;
    public Text         m_tPlayerName;
    public Text         m_tPlayerState;
    public Text         m_tPlayerHealth;
    public Text         m_tPlayerLives;
    public Text         m_tPlayerScore;
    public Text         m_tStatus;
    public Text         m_tPing;

    /// <summary>
    /// When false, Awake hides the panel, and Show, NotConnected and the button handlers leave it
    /// untouched.
    /// </summary>
    public bool         m_bShowDiscoveryUI = false;
    public bool         m_bShowDebugUI     = false;

    /// <summary>
    /// Per-readout flags; each one takes effect only while m_bShowDebugUI is also true.
    /// </summary>
    public bool         m_bGameState       = false;
    public bool         m_bPlayerInfo      = false;
    public bool         m_bStatus          = false;
    public bool         m_bPing            = false;

    /// <summary>
    /// Set at the end of Awake, so it is unset for code that runs earlier; a later instance's Awake
    /// replaces it.
    /// </summary>
    public static NetworkUIManager Instance { get; private set; }

    private void Awake()
    {
        if (m_bShowDiscoveryUI)
        {
            Show();
        }
        else
        {
            Hide();
        }
        
        // Starts from the not-connected layout with every readout hidden until a setter decides to
        // show it.
        NotConnected();
        HideAllDebug();

        Instance = this;
    }

    /// <summary>
    /// Only hides the readouts; their text stays as last written.
    /// </summary>
    public void HideAllDebug()
    {
        m_tGameState.gameObject.SetActive(false);
        m_tPlayerTransform.gameObject.SetActive(false);
        m_tPlayerName.gameObject.SetActive(false);
        m_tPlayerState.gameObject.SetActive(false);
        m_tPlayerHealth.gameObject.SetActive(false);
        m_tPlayerLives.gameObject.SetActive(false);
        m_tPlayerScore.gameObject.SetActive(false);
        m_tStatus.gameObject.SetActive(false);
        m_tPing.gameObject.SetActive(false);
    }

    /// <summary>
    /// The controller call always runs; only the layout change depends on m_bShowDiscoveryUI.
    /// </summary>
    public void NetworkDisconnectClicked()
    {
        NetworkDiscoveryController.Instance.StopBroadcastingOrListening();
        
        if (m_bShowDiscoveryUI)
        {
            m_tNetworkUI.NotConnected();
        }
    }

    /// <summary>
    /// Single-player, broadcast and listen follow one pattern: start the mode, then switch to the
    /// connected layout, where only disconnect is shown.
    /// </summary>
    public void NetworkSinglePlayerClicked()
    {
        NetworkDiscoveryController.Instance.StartSinglePlayer();

        if (m_bShowDiscoveryUI)
        {
            m_tNetworkUI.Connected();
        }
    }

    public void NetworkBroadcastClicked()
    {
        NetworkDiscoveryController.Instance.StartBroadcasting();
        
        if (m_bShowDiscoveryUI)
        {
            m_tNetworkUI.Connected();
        }
    }

    public void NetworkListenClicked()
    {
        NetworkDiscoveryController.Instance.StartListening();
        
        if (m_bShowDiscoveryUI)
        {
            m_tNetworkUI.Connected();
        }
    }

    /// <summary>
    /// Resets the panel layout; it does nothing while the discovery UI is off.
    /// </summary>
    public void NotConnected()
    {
        if (m_bShowDiscoveryUI)
        {
            m_tNetworkUI.NotConnected();
        }
    }

    /// <summary>
    /// The flags are checked on every call, so clearing one at runtime hides the readout on its
    /// next update; for example, with both flags true, "Lobby" is shown as "Game State: Lobby".
    /// </summary>
    public void SetGameState(string i_sState)
    {
        if (m_bShowDebugUI && m_bGameState)
        {
            m_tGameState.text = string.Format("Game State: {0}", i_sState);
            m_tGameState.gameObject.SetActive(true);
        }
        else
        {
            m_tGameState.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// All six player readouts share the single m_bPlayerInfo flag, so they are shown or hidden
    /// together; Vector3's own string form goes inside the format's extra parentheses.
    /// </summary>
    public void SetPlayerInfo(Vector3 i_vPosition, Vector3 i_vRotation, string i_sName, string i_sState, int i_iHealth, int i_iLives, int i_iScore)
    {
        if (m_bShowDebugUI && m_bPlayerInfo)
        {
            m_tPlayerTransform.text = string.Format("Player Transform: Position = ({0}) Rotation = ({1})", i_vPosition, i_vRotation);
            m_tPlayerName.text = string.Format("Player Name: {0}", i_sName);
            m_tPlayerState.text = string.Format("Player State: {0}", i_sState);
            m_tPlayerHealth.text = string.Format("Player Health: {0}", i_iHealth);
            m_tPlayerLives.text = string.Format("Player Lives: {0}", i_iLives);
            m_tPlayerScore.text = string.Format("Player Score: {0}", i_iScore);

            m_tPlayerTransform.gameObject.SetActive(true);
            m_tPlayerName.gameObject.SetActive(true);
            m_tPlayerState.gameObject.SetActive(true);
            m_tPlayerHealth.gameObject.SetActive(true);
            m_tPlayerLives.gameObject.SetActive(true);
            m_tPlayerScore.gameObject.SetActive(true);
        }
        else
        {
            m_tPlayerTransform.gameObject.SetActive(false);
            m_tPlayerName.gameObject.SetActive(false);
            m_tPlayerState.gameObject.SetActive(false);
            m_tPlayerHealth.gameObject.SetActive(false);
            m_tPlayerLives.gameObject.SetActive(false);
            m_tPlayerScore.gameObject.SetActive(false);
        }
    }

    public void SetStatus(string i_sStatus)
    {
        if (m_bShowDebugUI && m_bStatus)
        {
            m_tStatus.text = string.Format("Status: {0}", i_sStatus);
            m_tStatus.gameObject.SetActive(true);
        }
        else
        {
            m_tStatus.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The ping is printed as a bare integer with no unit.
    /// </summary>
    public void SetPing(int i_iPing)
    {
        if (m_bShowDebugUI && m_bPing)
        {
            m_tPing.text = string.Format("Ping: {0}", i_iPing);
            m_tPing.gameObject.SetActive(true);
        }
        else
        {
            m_tPing.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Show checks m_bShowDiscoveryUI but Hide does not, so the panel can always be hidden, yet it
    /// is shown only when the flag is set.
    /// </summary>
    public void Show()
    {
        if (m_bShowDiscoveryUI)
        {
            m_tNetworkUI.gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        m_tNetworkUI.gameObject.SetActive(false);
    }
}
