using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The players on this device, one per slot, each a name and a horse prefab name; the server is
/// told about them once connected.
/// </summary>
public class LocalPlayerController : MonoBehaviour
{
    struct TLocalPlayer
    {
        public string m_sName;
        public string m_sPrefabName;
    }

    List<TLocalPlayer> m_tLocalPlayers;

    public static LocalPlayerController Instance { get; private set; }

    void Awake()
    {
        m_tLocalPlayers = new List<TLocalPlayer>();
        Instance = this;
    }

    public void AddLocalPlayer(string i_sName, string i_sPrefabName)
    {
        m_tLocalPlayers.Add(new TLocalPlayer { m_sName = i_sName, m_sPrefabName = i_sPrefabName });
    }

    /// <summary>
    /// A slot past the last one is added at the end.
    /// </summary>
    public void ReplaceLocalPlayer(int i_iSlot, string i_sName, string i_sPrefabName)
    {
        if (i_iSlot >= 0 && i_iSlot < m_tLocalPlayers.Count)
        {
            m_tLocalPlayers[i_iSlot] = new TLocalPlayer { m_sName = i_sName, m_sPrefabName = i_sPrefabName };
        }
        else
        {
            AddLocalPlayer(i_sName, i_sPrefabName);
        }
    }

    /// <summary>
    /// Sends each slot as a ReplacePlayer message. Before the client has connected this does
    /// nothing: connecting sends them.
    /// </summary>
    public void TellServerToAddPlayers()
    {
        NetworkManagerController tManager = NetworkManagerController.Instance;
        if (tManager == null || tManager.client == null || !tManager.client.isConnected)
        {
            return;
        }

        for (int i = 0; i < m_tLocalPlayers.Count; ++i)
        {
            NetworkManagerController.ReplacePlayerMessage tMessage = new NetworkManagerController.ReplacePlayerMessage();
            tMessage.m_iSlot = (short)i;
            tMessage.m_sName = m_tLocalPlayers[i].m_sName;
            tMessage.m_sPrefabName = m_tLocalPlayers[i].m_sPrefabName;
            tManager.client.Send(CustomMsgType.ReplacePlayer, tMessage);
        }
    }
}
