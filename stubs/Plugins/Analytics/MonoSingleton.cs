// Stand-in for the Flurry plug-in's Analytics.MonoSingleton<T>: the plug-in's script lives on its own
// object, made on first use and made again if that object was destroyed (Unity's == null).
using UnityEngine;

namespace Analytics
{
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T ms_tInstance;

        public static T Instance
        {
            get
            {
                if ((UnityEngine.Object)ms_tInstance == null)
                {
                    GameObject tObject = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(tObject);
                    ms_tInstance = tObject.AddComponent<T>();
                }
                return ms_tInstance;
            }
        }
    }
}
