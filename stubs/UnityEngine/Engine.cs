// Stand-in for the Unity player loop. Unity is the host and is not on this machine: the host program
// (the example, or a test) builds the scene and calls Engine.Frame once per frame. Each frame runs
// Start, FixedUpdate, trigger messages, Update, coroutines, animation, LateUpdate, end-of-frame
// coroutines and deferred destroys, in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives the imitated scene from static state: Objects holds the scene's GameObjects, while
    /// the coroutine list and the pending-destroy list carry work from one frame to the next.
    /// Activation changes go through OnActiveChanged, which wakes, enables or disables behaviours,
    /// and Destroy queues objects that Frame removes at its end. Instantiate clones a tree in two
    /// passes: it first builds objects and components into a map, then copies fields through that
    /// map, and it activates the clone last. Lifecycle methods and messages reach scripts through
    /// Call, which finds methods by reflection and caches what it finds.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Coroutine> ms_tCoroutines = new List<Coroutine>();
        static readonly List<Object> ms_tPendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> ms_tMethods = new Dictionary<(Type, string), MethodInfo>();
        static float ms_fFixedTime;

        /// <summary>Runs after LateUpdate each frame; the networking stand-in delivers SyncVar hooks here.</summary>
        internal static event Action ms_tAfterLateUpdate;

        public const float FrameTime = 1f / 60f;

        /// <summary>
        /// Sets what the host knows before the scene loads: its folders, the build type, the screen
        /// and the random seed; PlayerPrefs are read from the persistent folder.
        /// </summary>
        public static void Init(string dataPath, string persistentDataPath, bool debugBuild, int width, int height, float dpi, int seed)
        {
            Reset();
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            Debug.isDebugBuild = debugBuild;
            Screen.SetResolution(width, height, dpi);
            Random.InitState(seed);
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Load();
        }

        /// <summary>Destroys every object of the scene, as unloading it would.</summary>
        public static void Reset()
        {
            List<GameObject> tRoots = Objects.FindAll(o => o.transform.parent == null);
            foreach (GameObject tRoot in tRoots) DestroyNow(tRoot);
            Objects.Clear();
            ms_tCoroutines.Clear();
            ms_tPendingDestroy.Clear();
            ms_fFixedTime = 0f;
        }

        /// <summary>Runs one frame of FrameTime seconds.</summary>
        public static void Frame()
        {
            Time.Advance(FrameTime);
            RunStarts();

            ms_fFixedTime += Time.deltaTime;
            while (ms_fFixedTime >= Time.fixedDeltaTime)
            {
                ms_fFixedTime -= Time.fixedDeltaTime;
                CallAll("FixedUpdate");
            }
            // Trigger messages go out once per frame, after all fixed steps, and not at all in a
            // zero-time frame, whereas Unity sends them after each physics step.
            if (Time.deltaTime > 0f) Physics2D.SendTriggers();

            CallAll("Update");
            ResumeCoroutines(false);
            Animator.AdvanceAll(Time.deltaTime);
            CallAll("LateUpdate");
            ms_tAfterLateUpdate?.Invoke();
            ResumeCoroutines(true);
            AudioSource.AdvanceAll(Time.unscaledDeltaTime);

            List<Object> tPending = new List<Object>(ms_tPendingDestroy);
            ms_tPendingDestroy.Clear();
            foreach (Object tObject in tPending) DestroyNow(tObject);
            Input.EndFrame();
        }

        /// <summary>Sends a message to every script of every active object, as Unity does for application events.</summary>
        public static void Broadcast(string methodName, params object[] args)
        {
            foreach (MonoBehaviour tBehaviour in LiveBehaviours(false)) Call(tBehaviour, methodName, args);
        }

        static void RunStarts()
        {
            bool bAny = true;
            while (bAny)
            {
                bAny = false;
                foreach (MonoBehaviour tBehaviour in LiveBehaviours(false))
                {
                    if (tBehaviour.m_bStarted || !tBehaviour.isActiveAndEnabled || tBehaviour.m_bDestroyed) continue;
                    tBehaviour.m_bStarted = true;
                    bAny = true;
                    Call(tBehaviour, "Start");
                }
            }
        }

        static List<MonoBehaviour> LiveBehaviours(bool i_bStarted)
        {
            List<MonoBehaviour> tList = new List<MonoBehaviour>();
            foreach (GameObject tObject in Objects.ToArray())
            {
                if (!tObject.activeInHierarchy) continue;
                foreach (Component tComponent in tObject.m_tComponents)
                {
                    if (tComponent is MonoBehaviour tBehaviour && tBehaviour.m_bAwoken && tBehaviour.m_bEnabled
                        && (!i_bStarted || tBehaviour.m_bStarted))
                    {
                        tList.Add(tBehaviour);
                    }
                }
            }
            return tList;
        }

        static void CallAll(string i_sMethod)
        {
            foreach (MonoBehaviour tBehaviour in LiveBehaviours(true))
            {
                if (!tBehaviour.m_bDestroyed && tBehaviour.isActiveAndEnabled) Call(tBehaviour, i_sMethod);
            }
        }

        internal static MethodInfo FindMethod(Type i_tType, string i_sMethod)
        {
            if (ms_tMethods.TryGetValue((i_tType, i_sMethod), out MethodInfo tFound)) return tFound;
            for (Type t = i_tType; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo tMethod in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (tMethod.Name == i_sMethod && tMethod.GetParameters().Length <= 1 && !tMethod.IsGenericMethod)
                    {
                        tFound = tMethod;
                        break;
                    }
                }
                if (tFound != null) break;
            }
            ms_tMethods[(i_tType, i_sMethod)] = tFound;
            return tFound;
        }

        /// <summary>Calls a method found by name, private ones included; returns false when there is none.</summary>
        internal static bool Call(Component i_tTarget, string i_sMethod, params object[] i_tArgs)
        {
            MethodInfo tMethod = FindMethod(i_tTarget.GetType(), i_sMethod);
            if (tMethod == null) return false;
            ParameterInfo[] tParams = tMethod.GetParameters();
            object[] tArgs = tParams.Length == 0 ? null : new object[] { i_tArgs.Length > 0 ? i_tArgs[0] : null };
            try
            {
                object tResult = tMethod.Invoke(i_tTarget, tArgs);
                if (tResult is IEnumerator tRoutine && i_tTarget is MonoBehaviour tOwner) StartCoroutine(tOwner, tRoutine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static bool SendMessage(GameObject i_tObject, string i_sMethod, object i_tValue)
        {
            bool bReceived = false;
            foreach (Component tComponent in i_tObject.m_tComponents.ToArray())
            {
                if (tComponent is MonoBehaviour && !tComponent.m_bDestroyed)
                {
                    bReceived |= i_tValue == null ? Call(tComponent, i_sMethod) : Call(tComponent, i_sMethod, i_tValue);
                }
            }
            return bReceived;
        }

        /// <summary>Awake, then OnEnable when enabled; called once a component's object is first active.</summary>
        internal static void Wake(Component i_tComponent)
        {
            if (!(i_tComponent is Behaviour tBehaviour) || tBehaviour.m_bAwoken) return;
            tBehaviour.m_bAwoken = true;
            if (tBehaviour is Animator tAnimator) tAnimator.EnterDefaultState();
            if (!(tBehaviour is MonoBehaviour)) return;
            Call(tBehaviour, "Awake");
            if (tBehaviour.m_bEnabled && tBehaviour.gameObject.activeInHierarchy && !tBehaviour.m_bDestroyed) Call(tBehaviour, "OnEnable");
        }

        /// <summary>Preorder walk of an object and its children.</summary>
        internal static List<GameObject> Tree(GameObject i_tRoot)
        {
            List<GameObject> tList = new List<GameObject>();
            AddTree(i_tRoot, tList, false);
            return tList;
        }

        static void AddTree(GameObject i_tObject, List<GameObject> o_tList, bool i_bActiveOnly)
        {
            o_tList.Add(i_tObject);
            foreach (Transform tChild in i_tObject.transform.m_tChildren.ToArray())
            {
                if (!i_bActiveOnly || tChild.gameObject.m_bActiveSelf) AddTree(tChild.gameObject, o_tList, i_bActiveOnly);
            }
        }

        /// <summary>
        /// After an object's activeSelf or parent changed: wakes or enables what became active, and
        /// disables what became inactive, stopping its coroutines.
        /// </summary>
        internal static void OnActiveChanged(GameObject i_tObject, bool i_bWasActive)
        {
            bool bNow = i_tObject.activeInHierarchy;
            if (bNow == i_bWasActive) return;
            List<GameObject> tList = new List<GameObject>();
            AddTree(i_tObject, tList, true);
            foreach (GameObject tObject in tList)
            {
                foreach (Component tComponent in tObject.m_tComponents.ToArray())
                {
                    if (!(tComponent is Behaviour tBehaviour) || tBehaviour.m_bDestroyed) continue;
                    if (bNow)
                    {
                        if (!tObject.activeInHierarchy) break;
                        if (!tBehaviour.m_bAwoken) Wake(tBehaviour);
                        else if (tBehaviour is Animator tAnimator) tAnimator.EnterDefaultState();
                        else if (tBehaviour.m_bEnabled && tBehaviour is MonoBehaviour) Call(tBehaviour, "OnEnable");
                    }
                    else if (tBehaviour.m_bAwoken && tBehaviour is MonoBehaviour tMono)
                    {
                        if (tBehaviour.m_bEnabled) Call(tBehaviour, "OnDisable");
                        StopCoroutines(tMono);
                    }
                }
            }
        }

        #region Instantiate
        internal static Object Instantiate(Object i_tOriginal)
        {
            GameObject tRoot = i_tOriginal as GameObject ?? ((Component)i_tOriginal).gameObject;
            Dictionary<Object, Object> tMap = new Dictionary<Object, Object>();
            List<GameObject> tOriginals = Tree(tRoot);
            foreach (GameObject tOld in tOriginals)
            {
                bool bRect = tOld.transform is RectTransform;
                GameObject tNew = new GameObject(tOld == tRoot ? tOld.name + "(Clone)" : tOld.name, bRect ? new[] { typeof(RectTransform) } : new Type[0]);
                tNew.m_bActiveSelf = false;
                tNew.layer = tOld.layer;
                tNew.tag = tOld.tag;
                tMap[tOld] = tNew;
                tMap[tOld.transform] = tNew.transform;
                foreach (Component tComponent in tOld.m_tComponents)
                {
                    if (tComponent is Transform || tComponent.m_bDestroyed) continue;
                    Component tCopy = (Component)Activator.CreateInstance(tComponent.GetType());
                    tCopy.m_tGameObject = tNew;
                    tNew.m_tComponents.Add(tCopy);
                    tMap[tComponent] = tCopy;
                }
            }
            foreach (GameObject tOld in tOriginals)
            {
                GameObject tNew = (GameObject)tMap[tOld];
                if (tOld != tRoot) tNew.transform.SetParentRaw(((GameObject)tMap[tOld.transform.parent.gameObject]).transform);
                foreach (Component tComponent in tOld.m_tComponents)
                {
                    if (!tComponent.m_bDestroyed) CopyFields(tComponent, tMap[tComponent], tComponent.GetType(), tMap);
                }
            }
            GameObject tClone = (GameObject)tMap[tRoot];
            foreach (GameObject tOld in tOriginals) ((GameObject)tMap[tOld]).m_bActiveSelf = tOld.m_bActiveSelf;
            if (tClone.m_bActiveSelf)
            {
                tClone.m_bActiveSelf = false;
                tClone.SetActive(true);
            }
            return tMap[i_tOriginal];
        }

        static bool IsEngineType(Type i_tType) { return i_tType.Assembly == typeof(Engine).Assembly; }

        /// <summary>
        /// Copies what Unity serializes: public or [SerializeField] fields of scripts, and the state
        /// of engine components, with references into the cloned tree pointed at the clones.
        /// </summary>
        static void CopyFields(object i_tFrom, object i_tTo, Type i_tType, Dictionary<Object, Object> i_tMap)
        {
            for (Type t = i_tType; t != null && t != typeof(object); t = t.BaseType)
            {
                bool bEngine = IsEngineType(t);
                foreach (FieldInfo tField in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (tField.IsInitOnly || tField.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (bEngine)
                    {
                        if (tField.Name.StartsWith("m_b") && (tField.Name == "m_bAwoken" || tField.Name == "m_bStarted" || tField.Name == "m_bDestroyed")) continue;
                        if (tField.Name == "m_tGameObject" || tField.Name == "m_tParent") continue;
                    }
                    else if (!tField.IsPublic && !tField.IsDefined(typeof(SerializeField))) continue;
                    bool bCopied;
                    object tValue = CopyValue(tField.GetValue(i_tFrom), i_tMap, bEngine, out bCopied);
                    if (bCopied) tField.SetValue(i_tTo, tValue);
                }
            }
        }

        static object CopyValue(object i_tValue, Dictionary<Object, Object> i_tMap, bool i_bEngine, out bool o_bCopied)
        {
            o_bCopied = true;
            if (i_tValue == null) return null;
            Type tType = i_tValue.GetType();
            if (i_tValue is Object tObject) return i_tMap.TryGetValue(tObject, out Object tClone) ? tClone : tObject;
            if (i_tValue is string || tType.IsPrimitive || tType.IsEnum || (tType.IsValueType && IsEngineType(tType))) return i_tValue;
            if (tType.IsArray)
            {
                Array tOld = (Array)i_tValue;
                Array tNew = Array.CreateInstance(tType.GetElementType(), tOld.Length);
                for (int i = 0; i < tOld.Length; i++) tNew.SetValue(CopyValue(tOld.GetValue(i), i_tMap, i_bEngine, out _), i);
                return tNew;
            }
            if (tType.IsGenericType && tType.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList tNew = (IList)Activator.CreateInstance(tType);
                foreach (object tItem in (IList)i_tValue) tNew.Add(CopyValue(tItem, i_tMap, i_bEngine, out _));
                return tNew;
            }
            // Dictionaries are copied here although Unity's serializer does not store them, so a
            // clone keeps dictionary contents that Unity would leave at the field's initial value.
            if (tType.IsGenericType && tType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary tNew = (IDictionary)Activator.CreateInstance(tType);
                foreach (DictionaryEntry tEntry in (IDictionary)i_tValue) tNew[tEntry.Key] = CopyValue(tEntry.Value, i_tMap, i_bEngine, out _);
                return tNew;
            }
            if (tType.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(tType) || tType.IsValueType)
            {
                object tNew = tType.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(tType) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(tType);
                CopyFields(i_tValue, tNew, tType, i_tMap);
                return tNew;
            }
            o_bCopied = false;
            return null;
        }
        #endregion

        #region Destroy
        internal static void Destroy(Object i_tObject, bool i_bImmediate)
        {
            if (i_tObject == null) return;
            if (i_bImmediate) DestroyNow(i_tObject);
            else if (!ms_tPendingDestroy.Contains(i_tObject)) ms_tPendingDestroy.Add(i_tObject);
        }

        static void DestroyNow(Object i_tObject)
        {
            if (ReferenceEquals(i_tObject, null) || i_tObject.m_bDestroyed) return;
            if (i_tObject is GameObject tObject)
            {
                List<GameObject> tTree = Tree(tObject);
                foreach (GameObject tChild in tTree)
                {
                    bool bActive = tChild.activeInHierarchy;
                    foreach (Component tComponent in tChild.m_tComponents.ToArray()) DestroyComponent(tComponent, bActive);
                }
                foreach (GameObject tChild in tTree)
                {
                    tChild.m_bDestroyed = true;
                    Objects.Remove(tChild);
                }
                tObject.transform.SetParentRaw(null);
            }
            else if (i_tObject is Component tComponent)
            {
                DestroyComponent(tComponent, tComponent.gameObject.activeInHierarchy);
                tComponent.gameObject.m_tComponents.Remove(tComponent);
            }
            else
            {
                i_tObject.m_bDestroyed = true;
            }
        }

        static void DestroyComponent(Component i_tComponent, bool i_bActive)
        {
            if (i_tComponent.m_bDestroyed) return;
            if (i_tComponent is MonoBehaviour tBehaviour && tBehaviour.m_bAwoken)
            {
                if (i_bActive && tBehaviour.m_bEnabled) Call(tBehaviour, "OnDisable");
                Call(tBehaviour, "OnDestroy");
                StopCoroutines(tBehaviour);
            }
            i_tComponent.m_bDestroyed = true;
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour i_tOwner, IEnumerator i_tRoutine)
        {
            // Starts whether or not the owner is active and enabled, whereas Unity refuses to
            // start a coroutine on an inactive object.
            Coroutine tCoroutine = new Coroutine { m_tRoutine = i_tRoutine, m_tOwner = i_tOwner };
            ms_tCoroutines.Add(tCoroutine);
            Step(tCoroutine);
            return tCoroutine;
        }

        internal static void StopCoroutines(MonoBehaviour i_tOwner)
        {
            foreach (Coroutine tCoroutine in ms_tCoroutines)
            {
                if (tCoroutine.m_tOwner == (object)i_tOwner) tCoroutine.m_bDone = true;
            }
            ms_tCoroutines.RemoveAll(c => c.m_bDone);
        }

        static void Step(Coroutine i_tCoroutine)
        {
            try
            {
                if (!i_tCoroutine.m_tRoutine.MoveNext())
                {
                    i_tCoroutine.m_bDone = true;
                    return;
                }
            }
            catch (Exception e)
            {
                i_tCoroutine.m_bDone = true;
                Debug.LogException(e);
                return;
            }
            object tWait = i_tCoroutine.m_tRoutine.Current;
            if (tWait is IEnumerator tNested) tWait = StartCoroutine(i_tCoroutine.m_tOwner, tNested);
            i_tCoroutine.m_tWait = tWait;
            i_tCoroutine.m_fResumeTime = tWait is WaitForSeconds tSeconds ? Time.time + tSeconds.m_fSeconds : Time.frameCount;
        }

        static void ResumeCoroutines(bool i_bEndOfFrame)
        {
            foreach (Coroutine tCoroutine in ms_tCoroutines.ToArray())
            {
                if (tCoroutine.m_bDone) continue;
                object tWait = tCoroutine.m_tWait;
                bool bReady;
                // Anything yielded other than WaitForEndOfFrame, WaitForSeconds or a Coroutine,
                // null included, resumes in the next frame's Update pass, whereas Unity resumes a
                // fixed-update wait right after FixedUpdate.
                if (tWait is WaitForEndOfFrame) bReady = i_bEndOfFrame;
                else if (i_bEndOfFrame) bReady = false;
                else if (tWait is WaitForSeconds) bReady = Time.time >= tCoroutine.m_fResumeTime;
                else if (tWait is Coroutine tInner) bReady = tInner.m_bDone;
                else bReady = Time.frameCount > tCoroutine.m_fResumeTime;
                if (bReady) Step(tCoroutine);
            }
            ms_tCoroutines.RemoveAll(c => c.m_bDone);
        }
        #endregion
    }
}
