using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A player's life on the server: alive at its spawn point, dead at once when killed, alive again
/// at its spawn point on respawn. One life, so health and lives are 1 while alive and 0 when dead.
/// </summary>
public class NetworkSyncPlayer : NetworkBehaviour
{
    [SyncVar]
    ENetworkPlayerState m_ePlayerState = ENetworkPlayerState.Connecting;

    Vector3 m_vSpawnPosition;
    Quaternion m_tSpawnRotation;
    Vector3 m_vSpawnScale;
    NetworkSyncTransform m_tSyncTransform;

    void Awake()
    {
        m_tSyncTransform = GetComponent<NetworkSyncTransform>();
    }

    public override void OnStartServer()
    {
        // Where it is spawned is where it respawns.
        m_vSpawnPosition = transform.localPosition;
        m_tSpawnRotation = transform.localRotation;
        m_vSpawnScale = transform.localScale;
        Respawn();

        if (NetworkGameController.Instance != null)
        {
            NetworkGameController.Instance.AddPlayer(this);
        }
    }

    public override void OnNetworkDestroy()
    {
        if (NetworkGameController.Instance != null)
        {
            NetworkGameController.Instance.RemovePlayer(this);
        }
    }

    void Update()
    {
        if (isLocalPlayer && NetworkUIManager.Instance != null)
        {
            int iLife = IsPlayerAlive() ? 1 : 0;
            int iScore = UI_Controller.Instance != null && UI_Controller.Instance.HasValidScoreManager() ? UI_Controller.Instance.m_tScoreManager.GetScore() : 0;
            NetworkUIManager.Instance.SetPlayerInfo(transform.position, transform.eulerAngles, name, m_ePlayerState.ToString(), iLife, iLife, iScore);
        }
    }

    public bool IsGamePlaying()
    {
        return NetworkGameController.Instance != null && NetworkGameController.Instance.IsPlaying();
    }

    public bool IsPlayerAlive()
    {
        return m_ePlayerState == ENetworkPlayerState.Alive;
    }

    /// <summary>
    /// A host is the server and respawns directly; a client asks the server through a Command.
    /// </summary>
    public void CmdOrDoRespawn()
    {
        if (isServer)
        {
            Respawn();
        }
        else
        {
            CmdRespawn();
        }
    }

    [Command]
    void CmdRespawn()
    {
        Respawn();
    }

    [Server]
    void Respawn()
    {
        transform.localPosition = m_vSpawnPosition;
        transform.localRotation = m_tSpawnRotation;
        transform.localScale = m_vSpawnScale;

        // Snapped, so the synced transform does not glide back from where the player died.
        if (m_tSyncTransform != null)
        {
            m_tSyncTransform.SetPosition(transform.localPosition);
            m_tSyncTransform.SetRotation(transform.localEulerAngles.z);
            m_tSyncTransform.SetScale(transform.localScale);
        }

        m_ePlayerState = ENetworkPlayerState.Alive;
    }

    public void CmdOrDoKill()
    {
        if (isServer)
        {
            Kill();
        }
        else
        {
            CmdKill();
        }
    }

    [Command]
    void CmdKill()
    {
        Kill();
    }

    [Server]
    void Kill()
    {
        m_ePlayerState = ENetworkPlayerState.Dead;
    }
}
