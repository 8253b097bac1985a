// Stand-in for Unity's engine objects: Object, GameObject, Component, Behaviour and MonoBehaviour.
// Unity is the host and is not on this machine; this keeps the object model the scripts rely on
// (components, activation, Awake/OnEnable/Start, messages found by name, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    /// <summary>
    /// The header text is dropped in this stub, unlike Unity's HeaderAttribute, which keeps it in
    /// its readonly header field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// The bounds are dropped in this stub, unlike Unity's RangeAttribute, which keeps them in its
    /// readonly min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class Object
    {
        static int ms_iNextId;
        readonly int m_iId = ++ms_iNextId;
        internal bool m_bDestroyed;

        public virtual string name { get; set; }

        public int GetInstanceID() { return m_iId; }

        public override string ToString() { return name; }

        public static bool operator ==(Object a, Object b)
        {
            bool bANull = ReferenceEquals(a, null) || a.m_bDestroyed;
            bool bBNull = ReferenceEquals(b, null) || b.m_bDestroyed;
            if (bANull || bBNull) return bANull && bBNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public static void Destroy(Object o) { Engine.Destroy(o, false); }

        public static void DestroyImmediate(Object o) { Engine.Destroy(o, true); }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject tObject = o as GameObject ?? (o as Component)?.gameObject;
            if (tObject != null) tObject.m_bDontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object tFound in FindObjectsOfType<Object>())
            {
                if (type.IsInstanceOfType(tFound)) return tFound;
            }
            return null;
        }

        /// <summary>The components of that type on active objects, in the order the objects were made.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> tFound = new List<T>();
            foreach (GameObject tObject in Engine.Objects.ToArray())
            {
                if (!tObject.activeInHierarchy) continue;
                // Only components are gathered here, so FindObjectsOfType<GameObject>() comes back
                // empty in this stub, and FindObjectOfType(typeof(GameObject)) gives null. Unity
                // returns the active GameObjects for both.
                foreach (Component tComponent in tObject.m_tComponents)
                {
                    if (tComponent is T t && !tComponent.m_bDestroyed) tFound.Add(t);
                }
            }
            return tFound.ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_tComponents = new List<Component>();
        internal bool m_bActiveSelf = true;
        internal bool m_bDontDestroyOnLoad;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool bRect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Transform tTransform = bRect ? new RectTransform() : new Transform();
            tTransform.m_tGameObject = this;
            m_tComponents.Add(tTransform);
            Engine.Objects.Add(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
            }
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return (Transform)m_tComponents[0]; } }

        public bool activeSelf { get { return m_bActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_bActiveSelf || m_bDestroyed) return false;
                Transform tParent = transform.parent;
                return tParent == null || tParent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_bActiveSelf == value) return;
            bool bWas = activeInHierarchy;
            m_bActiveSelf = value;
            Engine.OnActiveChanged(this, bWas);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component tComponent = (Component)Activator.CreateInstance(type);
            tComponent.m_tGameObject = this;
            m_tComponents.Add(tComponent);
            // A particle system always comes with its renderer, as in Unity.
            if (tComponent is ParticleSystem && GetComponent<ParticleSystemRenderer>() == null) AddComponent<ParticleSystemRenderer>();
            if (activeInHierarchy) Engine.Wake(tComponent);
            return tComponent;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component tComponent in m_tComponents)
            {
                if (!tComponent.m_bDestroyed && type.IsInstanceOfType(tComponent)) return tComponent;
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component tComponent = t.gameObject.GetComponent(typeof(T));
                if (tComponent != null) return (T)(object)tComponent;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> tResult = new List<T>();
            foreach (GameObject tObject in Engine.Tree(this))
            {
                if (!includeInactive && !tObject.activeInHierarchy) continue;
                foreach (Component tComponent in tObject.m_tComponents)
                {
                    if (tComponent is T tFound && !tComponent.m_bDestroyed) tResult.Add(tFound);
                }
            }
            return tResult.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
            }
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool bReceived = false;
            foreach (GameObject tObject in Engine.Tree(this))
            {
                if (tObject.activeInHierarchy) bReceived |= Engine.SendMessage(tObject, methodName, value);
            }
            if (!bReceived && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError(string.Format("BroadcastMessage {0} has no receiver!", methodName));
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_tGameObject;

        public GameObject gameObject { get { return m_tGameObject; } }

        public Transform transform { get { return m_tGameObject.transform; } }

        public string tag { get { return m_tGameObject.tag; } set { m_tGameObject.tag = value; } }

        public override string name { get { return m_tGameObject.name; } set { m_tGameObject.name = value; } }

        public T GetComponent<T>() { return m_tGameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return m_tGameObject.GetComponent(type); }

        public T GetComponentInParent<T>() { return m_tGameObject.GetComponentInParent<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_tGameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_tGameObject.SendMessage(methodName, value, options);
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_tGameObject.BroadcastMessage(methodName, value, options);
        }

        public override string ToString() { return string.Format("{0} ({1})", name, GetType().Name); }
    }

    public class Behaviour : Component
    {
        internal bool m_bEnabled = true;
        internal bool m_bAwoken;
        internal bool m_bStarted;

        public bool enabled
        {
            get { return m_bEnabled; }
            set
            {
                if (m_bEnabled == value) return;
                m_bEnabled = value;
                if (m_bAwoken && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return m_bEnabled && gameObject.activeInHierarchy; } }
    }

    public class Coroutine
    {
        internal IEnumerator m_tRoutine;
        internal MonoBehaviour m_tOwner;
        internal object m_tWait;
        internal float m_fResumeTime;
        internal bool m_bDone;
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_fSeconds;
        public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
    }
}
