// Stand-in for UNet's NetworkManager and NetworkDiscovery, in one process with no LAN. StartHost runs
// the server and the host's own client and spawns the scene's active objects that carry a
// NetworkIdentity; the client's connect callback follows on the next frame. A client started on its
// own reaches no server and gives up after a second. Discovery announces and listens but hears
// nothing unless something calls OnReceivedBroadcast.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        const float ConnectTimeout = 1f;

        static NetworkManager ms_tActive;
        static bool ms_bLoopHooked;

        public string networkAddress = "localhost";
        public int networkPort = 7777;
        /// <summary>Prefabs the server may spawn; never spawned as scene objects.</summary>
        public List<GameObject> spawnPrefabs = new List<GameObject>();

        [NonSerialized] public NetworkClient client;
        [NonSerialized] bool m_bHost;
        [NonSerialized] bool m_bConnectPending;
        [NonSerialized] int m_iStartFrame;
        [NonSerialized] float m_fConnectDeadline;

        public bool isNetworkActive { get { return ms_tActive == this; } }

        public virtual void OnStartServer() { }

        public virtual void OnClientConnect(NetworkConnection conn) { }

        public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }

        public NetworkClient StartHost()
        {
            if (!CanStart()) return null;
            m_bHost = true;
            NetworkServer.Listen();
            Console.WriteLine("[network] host started on port " + networkPort);
            Safe(OnStartServer);

            client = new NetworkClient();
            NetworkServer.ConnectLocalClient(client);
            NetworkClient.active = true;
            foreach (GameObject tObject in Engine.Objects.ToArray())
            {
                NetworkIdentity tIdentity = tObject.GetComponent<NetworkIdentity>();
                if (tIdentity != null && !tIdentity.m_bDestroying && tObject.activeInHierarchy && !spawnPrefabs.Contains(tObject))
                {
                    NetworkServer.Spawn(tObject, true);
                }
            }
            m_bConnectPending = true;
            m_iStartFrame = Time.frameCount;
            return client;
        }

        /// <summary>
        /// OnNetworkDestroy on every spawned object; the players and other objects spawned at run
        /// time are destroyed, the scene's own stay; server and client stopped.
        /// </summary>
        public void StopHost()
        {
            if (ms_tActive != this || !m_bHost) return;
            NetworkServer.Shutdown(true);
            Stop();
            Console.WriteLine("[network] host stopped");
        }

        public NetworkClient StartClient()
        {
            if (!CanStart()) return null;
            m_bHost = false;
            client = new NetworkClient { connection = new NetworkConnection { connectionId = 0, address = networkAddress } };
            NetworkClient.active = true;
            Console.WriteLine("[network] client started, connecting to " + networkAddress + ":" + networkPort);
            m_bConnectPending = true;
            m_fConnectDeadline = Time.unscaledTime + ConnectTimeout;
            return client;
        }

        /// <summary>On a host, the host's client cannot leave its own server in one process: the host stops.</summary>
        public void StopClient()
        {
            if (ms_tActive != this) return;
            if (m_bHost)
            {
                StopHost();
                return;
            }
            Stop();
            Console.WriteLine("[network] client stopped");
        }

        bool CanStart()
        {
            DropStale();
            if (ms_tActive != null)
            {
                Debug.LogError("NetworkManager: the network is already running on " + ms_tActive.name);
                return false;
            }
            ms_tActive = this;
            if (!ms_bLoopHooked)
            {
                ms_bLoopHooked = true;
                Engine.ms_tAfterLateUpdate += AfterLateUpdate;
            }
            return true;
        }

        void Stop()
        {
            NetworkClient.active = false;
            client = null;
            m_bConnectPending = false;
            ms_tActive = null;
        }

        /// <summary>The running manager was destroyed with its scene: stop quietly.</summary>
        static void DropStale()
        {
            if (ReferenceEquals(ms_tActive, null) || ms_tActive != null) return;
            NetworkManager tStale = ms_tActive;
            if (NetworkServer.active) NetworkServer.Shutdown(false);
            tStale.Stop();
            Console.WriteLine(tStale.m_bHost ? "[network] host stopped" : "[network] client stopped");
        }

        void OnDestroy()
        {
            if (ms_tActive != (object)this) return;
            if (NetworkServer.active) NetworkServer.Shutdown(false);
            Stop();
            Console.WriteLine(m_bHost ? "[network] host stopped" : "[network] client stopped");
        }

        static void AfterLateUpdate()
        {
            DropStale();
            if (ms_tActive != null) ms_tActive.Tick();
            NetworkServer.UpdateSyncVars();
        }

        /// <summary>The host's client connects on the frame after the start; a lone client times out.</summary>
        void Tick()
        {
            if (!m_bConnectPending) return;
            if (m_bHost)
            {
                if (Time.frameCount <= m_iStartFrame) return;
                m_bConnectPending = false;
                client.isConnected = true;
                Console.WriteLine("[network] client connected to the host");
                NetworkConnection tConnection = client.connection;
                Safe(() => OnClientConnect(tConnection));
            }
            else if (Time.unscaledTime >= m_fConnectDeadline)
            {
                m_bConnectPending = false;
                Console.WriteLine("[network] client could not reach " + networkAddress + ":" + networkPort);
                NetworkConnection tConnection = client.connection;
                Safe(() => OnClientDisconnect(tConnection));
            }
        }

        static void Safe(Action i_tCall)
        {
            try
            {
                i_tCall();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public class NetworkDiscovery : MonoBehaviour
    {
        public int broadcastPort = 47777;
        public string broadcastData = "HELLO";

        [NonSerialized] bool m_bInitialized;
        [NonSerialized] bool m_bRunning;
        [NonSerialized] bool m_bServer;

        public bool running { get { return m_bRunning; } }

        public bool Initialize()
        {
            if (m_bRunning)
            {
                Debug.LogError("NetworkDiscovery Initialize: already running");
                return false;
            }
            m_bInitialized = true;
            return true;
        }

        /// <summary>Announces broadcastData on the LAN (there is none here).</summary>
        public bool StartAsServer()
        {
            if (!CanStart("StartAsServer")) return false;
            m_bRunning = m_bServer = true;
            Console.WriteLine("[network] broadcasting started on port " + broadcastPort + ": " + broadcastData);
            return true;
        }

        /// <summary>Listens for hosts' announcements; none arrive here unless OnReceivedBroadcast is called.</summary>
        public bool StartAsClient()
        {
            if (!CanStart("StartAsClient")) return false;
            m_bRunning = true;
            m_bServer = false;
            Console.WriteLine("[network] listening started on port " + broadcastPort);
            return true;
        }

        public void StopBroadcast()
        {
            if (!m_bRunning)
            {
                Debug.LogWarning("NetworkDiscovery StopBroadcast: not running");
                return;
            }
            Console.WriteLine(m_bServer ? "[network] broadcasting stopped" : "[network] listening stopped");
            m_bRunning = m_bServer = m_bInitialized = false;
        }

        /// <summary>A host's announcement heard while listening.</summary>
        public virtual void OnReceivedBroadcast(string fromAddress, string data) { }

        bool CanStart(string i_sCall)
        {
            if (!m_bInitialized || m_bRunning)
            {
                Debug.LogError("NetworkDiscovery " + i_sCall + (m_bRunning ? ": already running" : " not initialized"));
                return false;
            }
            return true;
        }
    }
}
