using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

/// <summary>
/// The server's game state: waiting for players, ready, playing, and the end once every player
/// is dead. A scene object with a NetworkIdentity, spawned when the host starts.
/// </summary>
public class NetworkGameController : NetworkBehaviour
{
    [SyncVar]
    ENetworkGameState m_eGameState = ENetworkGameState.Connecting;

    List<NetworkSyncPlayer> m_tPlayers = new List<NetworkSyncPlayer>();

    public static NetworkGameController Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public override void OnStartServer()
    {
        m_eGameState = m_tPlayers.Count > 0 ? ENetworkGameState.Ready : ENetworkGameState.Waiting;
    }

    public override void OnNetworkDestroy()
    {
        m_tPlayers.Clear();
        m_eGameState = ENetworkGameState.Connecting;
    }

    void Update()
    {
        if (isServer)
        {
            // A player destroyed without the network's knowledge no longer counts.
            m_tPlayers.RemoveAll(p => p == null);

            if (m_eGameState == ENetworkGameState.Waiting && m_tPlayers.Count > 0)
            {
                m_eGameState = ENetworkGameState.Ready;
            }
            else if (m_eGameState == ENetworkGameState.Ready && m_tPlayers.Count == 0)
            {
                m_eGameState = ENetworkGameState.Waiting;
            }
            else if (m_eGameState == ENetworkGameState.Playing && AreAllPlayersDead())
            {
                // The state changes first, so the game over is shown once.
                m_eGameState = ENetworkGameState.End;
                UI_Controller.Instance.ShowGameOver();
            }
        }

        if (NetworkUIManager.Instance != null)
        {
            NetworkUIManager.Instance.SetGameState(m_eGameState.ToString());
        }
    }

    public bool IsPlaying()
    {
        return m_eGameState == ENetworkGameState.Playing;
    }

    [Server]
    public void StartGame()
    {
        if (!isServer)
        {
            Debug.LogWarning("NetworkGameController.StartGame called before the host started");
            return;
        }
        m_eGameState = ENetworkGameState.Playing;
    }

    /// <summary>
    /// Back to ready; GameController.Restart respawns the players.
    /// </summary>
    [Server]
    public void RestartGame()
    {
        if (!isServer)
        {
            return;
        }
        m_eGameState = m_tPlayers.Count > 0 ? ENetworkGameState.Ready : ENetworkGameState.Waiting;
    }

    [Server]
    public void AddPlayer(NetworkSyncPlayer i_tPlayer)
    {
        if (!m_tPlayers.Contains(i_tPlayer))
        {
            m_tPlayers.Add(i_tPlayer);
        }
    }

    public void RemovePlayer(NetworkSyncPlayer i_tPlayer)
    {
        m_tPlayers.Remove(i_tPlayer);
    }

    bool AreAllPlayersDead()
    {
        if (m_tPlayers.Count == 0)
        {
            return false;
        }
        foreach (NetworkSyncPlayer tPlayer in m_tPlayers)
        {
            if (tPlayer.IsPlayerAlive())
            {
                return false;
            }
        }
        return true;
    }
}
