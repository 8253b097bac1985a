// Stand-in for UNet's NetworkServer, NetworkClient, NetworkConnection and PlayerController, in host
// mode in one process: the server and the host's own client share the spawned objects, messages and
// RPCs go straight from one side to the other, and there is no LAN (a client started on its own
// reaches no server). SyncVar hooks are delivered after LateUpdate each frame, as the host does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        public int connectionId;
        public string address;
        public List<PlayerController> playerControllers = new List<PlayerController>();

        /// <summary>The server's side of the host's own client.</summary>
        internal bool m_bLocal;

        internal PlayerController FindPlayer(short i_iSlot)
        {
            return playerControllers.Find(p => p.playerControllerId == i_iSlot);
        }
    }

    /// <summary>A connection's player object in one of its slots.</summary>
    public class PlayerController
    {
        public short playerControllerId;
        public GameObject gameObject;
    }

    public class NetworkClient
    {
        public static bool active { get; internal set; }

        public bool isConnected { get; internal set; }

        public NetworkConnection connection { get; internal set; }

        /// <summary>Set for the host's own client: the server's side of its connection.</summary>
        internal NetworkConnection m_tServerSide;

        /// <summary>Writes the message type and the message, and hands the bytes to the server's handler.</summary>
        public bool Send(short msgType, MessageBase msg)
        {
            if (!isConnected || m_tServerSide == null)
            {
                Debug.LogError("NetworkClient Send when not connected to a server");
                return false;
            }
            NetworkWriter tWriter = new NetworkWriter();
            tWriter.Write(msgType);
            msg.Serialize(tWriter);
            NetworkServer.Receive(m_tServerSide, tWriter.ToArray());
            return true;
        }

        /// <summary>Round trip time in ms: the host's client talks to its own process.</summary>
        public int GetRTT() { return 0; }
    }

    public static class NetworkServer
    {
        struct SyncField
        {
            public FieldInfo m_tField;
            public string m_sHook;
        }

        static readonly SortedDictionary<uint, NetworkIdentity> ms_tSpawned = new SortedDictionary<uint, NetworkIdentity>();
        static readonly Dictionary<short, NetworkMessageDelegate> ms_tHandlers = new Dictionary<short, NetworkMessageDelegate>();
        static readonly Dictionary<Type, SyncField[]> ms_tSyncFields = new Dictionary<Type, SyncField[]>();
        static uint ms_iLastNetId;
        static NetworkConnection ms_tLocalConnection;

        public static bool active { get; private set; }

        internal static bool LocalClientActive { get { return active && ms_tLocalConnection != null && NetworkClient.active; } }

        internal static void Listen()
        {
            active = true;
            ms_iLastNetId = 0;
        }

        /// <summary>Joins the host's own client: returns the server's side of the connection.</summary>
        internal static NetworkConnection ConnectLocalClient(NetworkClient i_tClient)
        {
            ms_tLocalConnection = new NetworkConnection { connectionId = 0, address = "localhost", m_bLocal = true };
            i_tClient.connection = new NetworkConnection { connectionId = 0, address = "localhost" };
            i_tClient.m_tServerSide = ms_tLocalConnection;
            return ms_tLocalConnection;
        }

        /// <summary>
        /// Stops the server. With callbacks, each spawned object gets OnNetworkDestroy, and the
        /// objects spawned at run time (players, pooled pieces) are destroyed; the scene's own stay,
        /// unspawned, for the next start.
        /// </summary>
        internal static void Shutdown(bool i_bCallbacks)
        {
            List<NetworkIdentity> tSpawned = new List<NetworkIdentity>(ms_tSpawned.Values);
            if (i_bCallbacks)
            {
                foreach (NetworkIdentity tIdentity in tSpawned)
                {
                    if (tIdentity != null) CallAll(tIdentity, b => b.OnNetworkDestroy());
                }
            }
            foreach (NetworkIdentity tIdentity in tSpawned)
            {
                if (tIdentity == null) continue;
                bool bRunTime = !tIdentity.m_bSceneObject;
                tIdentity.Unspawn();
                if (bRunTime && i_bCallbacks)
                {
                    tIdentity.m_bDestroying = true;
                    Object.Destroy(tIdentity.gameObject);
                }
            }
            ms_tSpawned.Clear();
            ms_tHandlers.Clear();
            ms_tLocalConnection = null;
            active = false;
        }

        internal static NetworkIdentity Find(uint i_iNetId)
        {
            if (i_iNetId == 0 || !ms_tSpawned.TryGetValue(i_iNetId, out NetworkIdentity tIdentity)) return null;
            if (tIdentity == null)
            {
                ms_tSpawned.Remove(i_iNetId);
                return null;
            }
            return tIdentity;
        }

        /// <summary>Gives the object a net id; OnStartServer, then, with the host's client, OnStartClient.</summary>
        public static void Spawn(GameObject obj) { Spawn(obj, false); }

        internal static void Spawn(GameObject obj, bool i_bSceneObject)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            NetworkIdentity tIdentity = obj == null ? null : obj.GetComponent<NetworkIdentity>();
            if (tIdentity == null)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
                return;
            }
            if (tIdentity.m_iNetId != 0) return;

            tIdentity.m_iNetId = ++ms_iLastNetId;
            tIdentity.m_bSceneObject = i_bSceneObject;
            ms_tSpawned[tIdentity.m_iNetId] = tIdentity;
            tIdentity.m_bIsServer = true;
            CallAll(tIdentity, b => b.OnStartServer());
            if (LocalClientActive)
            {
                tIdentity.m_bIsClient = true;
                CallAll(tIdentity, b => b.OnStartClient());
            }
            foreach (NetworkBehaviour tBehaviour in tIdentity.Behaviours()) tBehaviour.m_tSyncValues = ReadSyncValues(tBehaviour);
        }

        /// <summary>OnNetworkDestroy, then the object is destroyed.</summary>
        public static void Destroy(GameObject obj)
        {
            if (obj == null) return;
            NetworkIdentity tIdentity = obj.GetComponent<NetworkIdentity>();
            if (tIdentity != null && tIdentity.m_iNetId != 0)
            {
                CallAll(tIdentity, b => b.OnNetworkDestroy());
                ms_tSpawned.Remove(tIdentity.m_iNetId);
                tIdentity.m_tOwner?.playerControllers.RemoveAll(p => p.gameObject == obj);
                tIdentity.Unspawn();
            }
            if (tIdentity != null) tIdentity.m_bDestroying = true;
            Object.Destroy(obj);
        }

        /// <summary>
        /// Any type replaces the handler here, system ones included. UNet refuses types up to
        /// MsgType.InternalHighest with "Cannot replace system message handler".
        /// </summary>
        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            ms_tHandlers[msgType] = handler;
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            if (!CanSetPlayer(conn, player)) return false;
            if (conn.FindPlayer(playerControllerId) != null)
            {
                Debug.LogError("AddPlayer: playerControllerId of " + playerControllerId + " already in use.");
                return false;
            }
            SetPlayer(conn, player, playerControllerId);
            return true;
        }

        /// <summary>The object becomes the slot's player; the one there before stays in the scene, no longer a player.</summary>
        public static bool ReplacePlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            if (!CanSetPlayer(conn, player)) return false;
            PlayerController tOld = conn.FindPlayer(playerControllerId);
            if (tOld != null)
            {
                conn.playerControllers.Remove(tOld);
                NetworkIdentity tOldIdentity = tOld.gameObject != null ? tOld.gameObject.GetComponent<NetworkIdentity>() : null;
                if (tOldIdentity != null)
                {
                    tOldIdentity.m_tOwner = null;
                    tOldIdentity.m_bIsLocalPlayer = false;
                }
            }
            SetPlayer(conn, player, playerControllerId);
            return true;
        }

        static bool CanSetPlayer(NetworkConnection i_tConnection, GameObject i_tPlayer)
        {
            if (!active || i_tConnection == null || i_tPlayer == null)
            {
                Debug.LogError("AddPlayer: no active server, connection or player object");
                return false;
            }
            if (i_tPlayer.GetComponent<NetworkIdentity>() == null)
            {
                Debug.LogError("AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + i_tPlayer);
                return false;
            }
            return true;
        }

        static void SetPlayer(NetworkConnection i_tConnection, GameObject i_tPlayer, short i_iSlot)
        {
            NetworkIdentity tIdentity = i_tPlayer.GetComponent<NetworkIdentity>();
            tIdentity.m_tOwner = i_tConnection;
            tIdentity.m_bIsLocalPlayer = i_tConnection.m_bLocal;
            i_tConnection.playerControllers.Add(new PlayerController { playerControllerId = i_iSlot, gameObject = i_tPlayer });
            Spawn(i_tPlayer);
            if (i_tConnection.m_bLocal) CallAll(tIdentity, b => b.OnStartLocalPlayer());
        }

        /// <summary>A client's message: its type picks the handler registered for it.</summary>
        internal static void Receive(NetworkConnection i_tFrom, byte[] i_tBytes)
        {
            if (!active) return;
            NetworkReader tReader = new NetworkReader(i_tBytes);
            short iType = tReader.ReadInt16();
            if (!ms_tHandlers.TryGetValue(iType, out NetworkMessageDelegate tHandler))
            {
                Debug.LogError("Unknown message ID " + iType + " connId:" + i_tFrom.connectionId);
                return;
            }
            try
            {
                tHandler(new NetworkMessage { msgType = iType, conn = i_tFrom, reader = tReader });
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Decodes a command or RPC as the scripts write it (length placeholder, message type, packed
        /// hash, net id, arguments) and runs the delegate registered for the hash on that object.
        /// </summary>
        internal static void Dispatch(byte[] i_tBytes, short i_iMsgType, string i_sName)
        {
            try
            {
                NetworkReader tReader = new NetworkReader(i_tBytes);
                tReader.ReadInt16();
                short iType = tReader.ReadInt16();
                int iHash = (int)tReader.ReadPackedUInt32();
                uint iNetId = tReader.ReadPackedUInt32();
                NetworkBehaviour.Invoker tInvoker = NetworkBehaviour.FindInvoker(iHash);
                if (iType != i_iMsgType || tInvoker == null || tInvoker.m_iMsgType != iType)
                {
                    Debug.LogError("Found no receiver for incoming " + i_sName + " [" + iHash + "] (message type " + iType + ")");
                    return;
                }
                NetworkIdentity tIdentity = Find(iNetId);
                NetworkBehaviour tTarget = tIdentity == null ? null : tIdentity.Behaviours().Find(b => tInvoker.m_tClass.IsInstanceOfType(b));
                if (tTarget == null)
                {
                    Debug.LogWarning("Did not find target for " + i_sName + " message for " + iNetId);
                    return;
                }
                tInvoker.m_tFunction(tTarget, tReader);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void CallAll(NetworkIdentity i_tIdentity, Action<NetworkBehaviour> i_tCall)
        {
            foreach (NetworkBehaviour tBehaviour in i_tIdentity.Behaviours())
            {
                try
                {
                    i_tCall(tBehaviour);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        #region SyncVars
        static SyncField[] SyncFields(Type i_tType)
        {
            if (ms_tSyncFields.TryGetValue(i_tType, out SyncField[] tFound)) return tFound;
            List<SyncField> tList = new List<SyncField>();
            for (Type t = i_tType; t != null && t != typeof(NetworkBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo tField in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    SyncVarAttribute tSync = tField.GetCustomAttribute<SyncVarAttribute>();
                    if (tSync != null) tList.Add(new SyncField { m_tField = tField, m_sHook = tSync.hook });
                }
            }
            tFound = tList.ToArray();
            ms_tSyncFields[i_tType] = tFound;
            return tFound;
        }

        static object[] ReadSyncValues(NetworkBehaviour i_tBehaviour)
        {
            SyncField[] tFields = SyncFields(i_tBehaviour.GetType());
            object[] tValues = new object[tFields.Length];
            for (int i = 0; i < tFields.Length; i++) tValues[i] = tFields[i].m_tField.GetValue(i_tBehaviour);
            return tValues;
        }

        /// <summary>
        /// Run after LateUpdate: a SyncVar whose value changed since last seen calls its hook with
        /// the new value, on the host's client. A value the hook itself stores is not a new change.
        /// </summary>
        internal static void UpdateSyncVars()
        {
            if (!LocalClientActive) return;
            foreach (NetworkIdentity tIdentity in new List<NetworkIdentity>(ms_tSpawned.Values))
            {
                if (tIdentity == null) continue;
                foreach (NetworkBehaviour tBehaviour in tIdentity.Behaviours())
                {
                    SyncField[] tFields = SyncFields(tBehaviour.GetType());
                    if (tFields.Length == 0) continue;
                    if (tBehaviour.m_tSyncValues == null)
                    {
                        tBehaviour.m_tSyncValues = ReadSyncValues(tBehaviour);
                        continue;
                    }
                    for (int i = 0; i < tFields.Length; i++)
                    {
                        object tValue = tFields[i].m_tField.GetValue(tBehaviour);
                        if (Equals(tValue, tBehaviour.m_tSyncValues[i])) continue;
                        tBehaviour.m_tSyncValues[i] = tValue;
                        if (string.IsNullOrEmpty(tFields[i].m_sHook)) continue;
                        if (!Engine.Call(tBehaviour, tFields[i].m_sHook, tValue))
                        {
                            Debug.LogError("SyncVar hook " + tFields[i].m_sHook + " not found on " + tBehaviour.GetType().Name);
                        }
                        tBehaviour.m_tSyncValues[i] = tFields[i].m_tField.GetValue(tBehaviour);
                    }
                }
            }
        }
        #endregion
    }
}
