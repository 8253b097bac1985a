using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The lobby's connection: single player (a host alone), broadcasting (a host others can find) or
/// listening (joins the first host heard).
/// </summary>
public class NetworkDiscoveryController : NetworkDiscovery
{
    /// <summary>
    /// Optional; the NetworkManagerController singleton is used when unset.
    /// </summary>
    public NetworkManagerController m_tNetworkManagerController;

    ENetworkConnectionState m_eState = ENetworkConnectionState.NotConnected;

    public static NetworkDiscoveryController Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    NetworkManagerController Manager
    {
        get
        {
            if (m_tNetworkManagerController == null)
            {
                m_tNetworkManagerController = NetworkManagerController.Instance;
            }
            return m_tNetworkManagerController;
        }
    }

    void Start()
    {
        // Without the lobby nobody picks a mode, so the game runs single player.
        if (NetworkUIManager.Instance == null || !NetworkUIManager.Instance.m_bShowDiscoveryUI)
        {
            StartSinglePlayer();
        }
        ReportStatus();
    }

    void Update()
    {
        // A client that reached its host is connected.
        if (m_eState == ENetworkConnectionState.Connecting && Manager.client != null && Manager.client.isConnected)
        {
            m_eState = ENetworkConnectionState.Connected;
        }
        ReportStatus();
    }

    public void StartSinglePlayer()
    {
        StopRunning();
        Manager.StartHost();
        m_eState = ENetworkConnectionState.SinglePlayer;
        ReportStatus();
    }

    public void StartBroadcasting()
    {
        StopRunning();
        Initialize();
        StartAsServer();
        Manager.StartHost();
        m_eState = ENetworkConnectionState.Broadcasting;
        ReportStatus();
    }

    public void StartListening()
    {
        StopRunning();
        Initialize();
        StartAsClient();
        m_eState = ENetworkConnectionState.Listening;
        ReportStatus();
    }

    /// <summary>
    /// Stops the broadcast or listen and the host or client, whichever runs.
    /// </summary>
    public void StopBroadcastingOrListening()
    {
        StopRunning();
        m_eState = ENetworkConnectionState.NotConnected;
        ReportStatus();
        if (NetworkUIManager.Instance != null)
        {
            NetworkUIManager.Instance.NotConnected();
        }
    }

    public bool IsSinglePlayer()
    {
        return m_eState == ENetworkConnectionState.SinglePlayer;
    }

    /// <summary>
    /// While listening, the first host heard is joined as a client.
    /// </summary>
    public override void OnReceivedBroadcast(string i_sFromAddress, string i_sData)
    {
        if (m_eState != ENetworkConnectionState.Listening)
        {
            return;
        }

        StopBroadcast();
        m_eState = ENetworkConnectionState.Connecting;
        Manager.networkAddress = i_sFromAddress;
        Manager.StartClient();
        ReportStatus();
    }

    void StopRunning()
    {
        if (running)
        {
            StopBroadcast();
        }
        if (Manager.isNetworkActive)
        {
            if (NetworkServer.active)
            {
                Manager.StopHost();
            }
            else
            {
                Manager.StopClient();
            }
        }
    }

    void ReportStatus()
    {
        if (NetworkUIManager.Instance != null)
        {
            NetworkUIManager.Instance.SetStatus(m_eState.ToString());
        }
    }
}
