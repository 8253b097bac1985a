using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What a Unity scene file holds, made in code: objects with their components and inspector values,
/// prefabs kept out of the scene, blank placeholder art, and the wiring of buttons and animation
/// events. Roots wake in the order they were made once the scene is loaded.
/// </summary>
public static class SceneBuilder
{
    static readonly List<GameObject> ms_tRoots = new List<GameObject>();
    static readonly List<Component> ms_tMade = new List<Component>();
    static Transform ms_tPrefabs;

    public static void Begin()
    {
        ms_tRoots.Clear();
        ms_tMade.Clear();
        ms_tPrefabs = Root("Prefabs").transform;
    }

    /// <summary>A root object of the scene, kept inactive until the scene is loaded.</summary>
    public static GameObject Root(string i_sName, bool i_bUi = false)
    {
        GameObject tObject = i_bUi ? new GameObject(i_sName, typeof(RectTransform)) : new GameObject(i_sName);
        tObject.SetActive(false);
        ms_tRoots.Add(tObject);
        return tObject;
    }

    /// <summary>An object under the inactive prefab holder, so it never wakes itself.</summary>
    public static Transform Prefab(string i_sName, bool i_bUi = false)
    {
        return Child(ms_tPrefabs, i_sName, i_bUi).transform;
    }

    public static GameObject Child(Transform i_tParent, string i_sName, bool i_bUi = false)
    {
        bool bRect = i_bUi || i_tParent is RectTransform;
        GameObject tObject = bRect ? new GameObject(i_sName, typeof(RectTransform)) : new GameObject(i_sName);
        tObject.transform.SetParent(i_tParent, false);
        return tObject;
    }

    /// <summary>A new object under the parent (a new root when there is none) with the component.</summary>
    public static T Add<T>(Transform i_tParent, string i_sName, Action<T> i_tInit = null) where T : Component
    {
        GameObject tObject = i_tParent == null ? Root(i_sName) : Child(i_tParent, i_sName);
        return Add(tObject, i_tInit);
    }

    /// <summary>The component on the object, with its values set by the init.</summary>
    public static T Add<T>(GameObject i_tObject, Action<T> i_tInit = null) where T : Component
    {
        T tComponent = i_tObject.AddComponent<T>();
        ms_tMade.Add(tComponent);
        i_tInit?.Invoke(tComponent);
        return tComponent;
    }

    public static Button AddButton(Transform i_tParent, string i_sName, params UnityAction[] i_tCalls)
    {
        Button tButton = Add<Button>(i_tParent, i_sName);
        foreach (UnityAction tCall in i_tCalls) tButton.onClick.AddListener(tCall);
        return tButton;
    }

    public static Text AddText(Transform i_tParent, string i_sName, string i_sText = "")
    {
        return Add<Text>(i_tParent, i_sName, t => t.text = i_sText);
    }

    public static AnimationClip Clip(string i_sName, float i_fLength, bool i_bLoop, params (float, string, int)[] i_tEvents)
    {
        AnimationClip tClip = new AnimationClip { name = i_sName, length = i_fLength, isLooping = i_bLoop };
        foreach ((float fTime, string sFunction, int iParameter) in i_tEvents)
        {
            tClip.AddEvent(new AnimationEvent { time = fTime, functionName = sFunction, intParameter = iParameter });
        }
        return tClip;
    }

    public static Animator AddAnimator(GameObject i_tObject, params AnimationClip[] i_tStates)
    {
        Animator tAnimator = Add<Animator>(i_tObject);
        foreach (AnimationClip tClip in i_tStates) tAnimator.AddState(tClip.name, tClip);
        return tAnimator;
    }

    /// <summary>
    /// Loads the scene: fills every unset engine reference of the components made, then wakes the
    /// roots in the order they were made (the prefab holder stays asleep).
    /// </summary>
    public static void Load()
    {
        foreach (Component tComponent in ms_tMade.ToArray()) Fill(tComponent, tComponent.gameObject);
        foreach (GameObject tRoot in ms_tRoots)
        {
            if (tRoot.transform != ms_tPrefabs) tRoot.SetActive(true);
        }
    }

    /// <summary>The engine types an unset reference is filled with; others (animators, cameras) stay unset.</summary>
    static readonly Type[] ms_tFilled = { typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(Text), typeof(Image), typeof(Canvas), typeof(ParticleSystem) };

    /// <summary>
    /// Gives each unset reference to a UI part, transform, object or particle system a new child
    /// object named after the field, and each unset sprite a blank placeholder, in serializable
    /// structs and arrays too.
    /// </summary>
    static void Fill(object i_tTarget, GameObject i_tOwner)
    {
        foreach (FieldInfo tField in i_tTarget.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type tType = tField.FieldType;
            object tValue = tField.GetValue(i_tTarget);
            string sName = tField.Name.StartsWith("m_t") ? tField.Name.Substring(3) : tField.Name;
            if (tType.Assembly != typeof(GameObject).Assembly && tType.IsDefined(typeof(SerializableAttribute), false) && tValue != null && !tType.IsEnum)
            {
                Fill(tValue, i_tOwner);
                if (tType.IsValueType) tField.SetValue(i_tTarget, tValue);
            }
            else if (tType.IsArray && tValue != null && tType.GetElementType().IsDefined(typeof(SerializableAttribute), false) && tType.GetElementType().Assembly != typeof(GameObject).Assembly)
            {
                Array tArray = (Array)tValue;
                for (int i = 0; i < tArray.Length; i++)
                {
                    object tItem = tArray.GetValue(i);
                    Fill(tItem, i_tOwner);
                    tArray.SetValue(tItem, i);
                }
            }
            else if (tValue == null || (tValue is UnityEngine.Object tObject && tObject == null))
            {
                if (tType == typeof(Sprite)) tField.SetValue(i_tTarget, new Sprite(sName));
                else if (tType == typeof(GameObject)) tField.SetValue(i_tTarget, Child(i_tOwner.transform, sName));
                else if (Array.IndexOf(ms_tFilled, tType) >= 0)
                {
                    GameObject tChild = Child(i_tOwner.transform, sName, typeof(RectTransform).IsAssignableFrom(tType));
                    tField.SetValue(i_tTarget, tType == typeof(RectTransform) || tType == typeof(Transform) ? tChild.transform : tChild.AddComponent(tType));
                }
            }
        }
    }
}
