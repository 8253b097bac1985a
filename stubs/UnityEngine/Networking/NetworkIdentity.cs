// Stand-in for UNet's NetworkIdentity and NetworkBehaviour. An object with a NetworkIdentity gets a
// net id when the server spawns it; its NetworkBehaviours then know whether they run on the server,
// on a client and as the local player, and get their commands and RPCs by hash (see NetworkServer).
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkIdentity : MonoBehaviour
    {
        /// <summary>Inspector: the owning client may act for this object (a player).</summary>
        public bool localPlayerAuthority;

        [NonSerialized] internal uint m_iNetId;
        [NonSerialized] internal bool m_bIsServer;
        [NonSerialized] internal bool m_bIsClient;
        [NonSerialized] internal bool m_bIsLocalPlayer;
        [NonSerialized] internal NetworkConnection m_tOwner;
        /// <summary>Spawned by StartHost as part of the scene, not at run time.</summary>
        [NonSerialized] internal bool m_bSceneObject;
        /// <summary>Destroyed by the network, gone at the end of the frame.</summary>
        [NonSerialized] internal bool m_bDestroying;

        public NetworkInstanceId netId { get { return new NetworkInstanceId(m_iNetId); } }
        public bool isServer { get { return m_bIsServer; } }
        public bool isClient { get { return m_bIsClient; } }
        public bool isLocalPlayer { get { return m_bIsLocalPlayer; } }

        /// <summary>The NetworkBehaviours on this object, in component order.</summary>
        internal List<NetworkBehaviour> Behaviours()
        {
            List<NetworkBehaviour> tList = new List<NetworkBehaviour>();
            foreach (Component tComponent in gameObject.m_tComponents)
            {
                if (tComponent is NetworkBehaviour tBehaviour && !tBehaviour.m_bDestroyed) tList.Add(tBehaviour);
            }
            return tList;
        }

        internal void Unspawn()
        {
            m_iNetId = 0;
            m_bIsServer = m_bIsClient = m_bIsLocalPlayer = false;
            m_tOwner = null;
            m_bSceneObject = false;
            foreach (NetworkBehaviour tBehaviour in Behaviours()) tBehaviour.m_tSyncValues = null;
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        internal sealed class Invoker
        {
            public Type m_tClass;
            public CmdDelegate m_tFunction;
            public short m_iMsgType;
        }

        static readonly Dictionary<int, Invoker> ms_tInvokers = new Dictionary<int, Invoker>();

        /// <summary>The SyncVar values last seen, to find changes (see NetworkServer.UpdateSyncVars).</summary>
        [NonSerialized] internal object[] m_tSyncValues;

        NetworkIdentity Identity { get { return GetComponent<NetworkIdentity>(); } }

        public bool isServer { get { NetworkIdentity t = Identity; return t != null && t.isServer; } }
        public bool isClient { get { NetworkIdentity t = Identity; return t != null && t.isClient; } }
        public bool isLocalPlayer { get { NetworkIdentity t = Identity; return t != null && t.isLocalPlayer; } }
        public bool localPlayerAuthority { get { NetworkIdentity t = Identity; return t != null && t.localPlayerAuthority; } }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnNetworkDestroy() { }
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            Register(invokeClass, cmdHash, func, MsgType.Command);
        }

        protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            Register(invokeClass, cmdHash, func, MsgType.Rpc);
        }

        static void Register(Type i_tClass, int i_iHash, CmdDelegate i_tFunction, short i_iMsgType)
        {
            if (!ms_tInvokers.ContainsKey(i_iHash))
            {
                ms_tInvokers[i_iHash] = new Invoker { m_tClass = i_tClass, m_tFunction = i_tFunction, m_iMsgType = i_iMsgType };
            }
        }

        internal static Invoker FindInvoker(int i_iHash)
        {
            return ms_tInvokers.TryGetValue(i_iHash, out Invoker tInvoker) ? tInvoker : null;
        }

        /// <summary>Server to clients: the host's own client runs the RPC at once.</summary>
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer)
            {
                Debug.LogWarning("ClientRpc " + rpcName + " called on un-spawned object: " + name);
                return;
            }
            if (NetworkServer.LocalClientActive) NetworkServer.Dispatch(writer.ToArray(), MsgType.Rpc, rpcName);
        }

        /// <summary>Client to server: runs the command on the server's object when a server runs in this process.</summary>
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!NetworkClient.active || !NetworkServer.active)
            {
                Debug.LogWarning("Command " + cmdName + " sent with no server to run it: " + name);
                return;
            }
            NetworkServer.Dispatch(writer.ToArray(), MsgType.Command, cmdName);
        }
    }
}
