using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

/// <summary>
/// The game's network manager: spawns each client's horses from the player prefabs by name and
/// reports the ping.
/// </summary>
public class NetworkManagerController : NetworkManager
{
    /// <summary>
    /// A client's request for a slot's player: the player name and the horse prefab's name.
    /// </summary>
    public class ReplacePlayerMessage : MessageBase
    {
        public short m_iSlot;
        public string m_sName;
        public string m_sPrefabName;

        public override void Serialize(NetworkWriter i_tWriter)
        {
            i_tWriter.Write(m_iSlot);
            i_tWriter.Write(m_sName);
            i_tWriter.Write(m_sPrefabName);
        }

        public override void Deserialize(NetworkReader i_tReader)
        {
            m_iSlot = i_tReader.ReadInt16();
            m_sName = i_tReader.ReadString();
            m_sPrefabName = i_tReader.ReadString();
        }
    }

    /// <summary>
    /// One prefab per horse; each prefab's name is the horse's UI_HorseProperties.m_sPrefabName.
    /// </summary>
    public List<GameObject> m_tPlayerPrefabs = new List<GameObject>();

    public static NetworkManagerController Instance { get; private set; }

    void Awake()
    {
        // The server spawns these, so they are never spawned as scene objects.
        foreach (GameObject tPrefab in m_tPlayerPrefabs)
        {
            if (tPrefab != null && !spawnPrefabs.Contains(tPrefab))
            {
                spawnPrefabs.Add(tPrefab);
            }
        }
        Instance = this;
    }

    void Update()
    {
        if (NetworkUIManager.Instance != null)
        {
            NetworkUIManager.Instance.SetPing(client != null && client.isConnected ? client.GetRTT() : 0);
        }
    }

    public override void OnStartServer()
    {
        NetworkServer.RegisterHandler(CustomMsgType.ReplacePlayer, OnReplacePlayer);
    }

    public override void OnClientConnect(NetworkConnection i_tConnection)
    {
        base.OnClientConnect(i_tConnection);
        LocalPlayerController.Instance.TellServerToAddPlayers();
    }

    /// <summary>
    /// The host could not be reached or was lost: the lobby goes back to not connected.
    /// </summary>
    public override void OnClientDisconnect(NetworkConnection i_tConnection)
    {
        base.OnClientDisconnect(i_tConnection);
        if (NetworkDiscoveryController.Instance != null)
        {
            NetworkDiscoveryController.Instance.StopBroadcastingOrListening();
        }
    }

    /// <summary>
    /// Spawns the named horse at the prefab's own position (the track's start) as the slot's
    /// player, and destroys the player it replaces.
    /// </summary>
    void OnReplacePlayer(NetworkMessage i_tMessage)
    {
        ReplacePlayerMessage tMessage = i_tMessage.ReadMessage<ReplacePlayerMessage>();
        GameObject tPrefab = FindPlayerPrefab(tMessage.m_sPrefabName);
        if (tPrefab == null)
        {
            Debug.LogWarning(string.Format("No player prefab named {0}", tMessage.m_sPrefabName));
            return;
        }

        PlayerController tOld = i_tMessage.conn.playerControllers.Find(p => p.playerControllerId == tMessage.m_iSlot);
        GameObject tOldPlayer = tOld != null ? tOld.gameObject : null;

        GameObject tPlayer = Instantiate(tPrefab);
        tPlayer.name = string.IsNullOrEmpty(tMessage.m_sName) ? tMessage.m_sPrefabName : tMessage.m_sName;
        // Prefabs are kept inactive in the scene; the spawned copy plays.
        tPlayer.SetActive(true);

        if (tOldPlayer != null)
        {
            NetworkServer.ReplacePlayerForConnection(i_tMessage.conn, tPlayer, tMessage.m_iSlot);
            NetworkServer.Destroy(tOldPlayer);
        }
        else
        {
            NetworkServer.AddPlayerForConnection(i_tMessage.conn, tPlayer, tMessage.m_iSlot);
        }
    }

    GameObject FindPlayerPrefab(string i_sPrefabName)
    {
        foreach (GameObject tPrefab in m_tPlayerPrefabs)
        {
            if (tPrefab != null && string.Compare(tPrefab.name, i_sPrefabName) == 0)
            {
                return tPrefab;
            }
        }
        return null;
    }
}
