// Stand-in for the native plug-ins' listener object: on a device the Fuse and Tapdaq SDKs answer from
// native code, and their listener object raises the C# events on the main thread in a later frame.
// Answers posted here are delivered in the next Update; they are dropped if the scene is torn down.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PluginStandIns
{
    internal sealed class PluginCallbacks : MonoBehaviour
    {
        static PluginCallbacks ms_tInstance;
        readonly Queue<Action> m_tPending = new Queue<Action>();

        public static void Post(Action i_tAnswer)
        {
            if (ms_tInstance == null)
            {
                GameObject tObject = new GameObject("PluginCallbacks");
                DontDestroyOnLoad(tObject);
                ms_tInstance = tObject.AddComponent<PluginCallbacks>();
            }
            ms_tInstance.m_tPending.Enqueue(i_tAnswer);
        }

        private void Update()
        {
            // Answers posted while delivering wait for the next frame.
            for (int i = m_tPending.Count; i > 0; i--) m_tPending.Dequeue()();
        }
    }
}
