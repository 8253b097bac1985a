// Stand-in for Unity's Animator and audio: an Animator plays states by hash, keeps its parameters and
// fires its clips' events by name as they play; an AudioSource plays its clip for the clip's length.
// Unity is the host and is not on this machine; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName;
        public float time;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        public bool isLooping;
        readonly List<AnimationEvent> m_tEvents = new List<AnimationEvent>();

        public AnimationEvent[] events { get { return m_tEvents.ToArray(); } }

        public void AddEvent(AnimationEvent evt) { m_tEvents.Add(evt); }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> ms_tAnimators = new List<Animator>();

        /// <summary>The states the host's animator controller holds: state hash to clip.</summary>
        public Dictionary<int, AnimationClip> states = new Dictionary<int, AnimationClip>();
        public float speed = 1f;
        Dictionary<int, object> m_tParameters = new Dictionary<int, object>();
        int m_iState;
        float m_fTime;

        public Animator() { ms_tAnimators.Add(this); }

        /// <summary>FNV-1a of the name, so a hash is the same in every run.</summary>
        public static int StringToHash(string name)
        {
            uint uHash = 2166136261;
            foreach (char c in name)
            {
                uHash ^= c;
                uHash *= 16777619;
            }
            return (int)uHash;
        }

        int m_iDefaultState;

        /// <summary>Adds a state of the controller; the first one added is its default state.</summary>
        public void AddState(string i_sName, AnimationClip i_tClip)
        {
            if (states.Count == 0) m_iDefaultState = StringToHash(i_sName);
            states[StringToHash(i_sName)] = i_tClip;
        }

        /// <summary>An animator starts over in its default state whenever its object becomes active.</summary>
        internal void EnterDefaultState() { Play(m_iDefaultState, 0, 0f); }

        AnimationClip Clip { get { return states.TryGetValue(m_iState, out AnimationClip tClip) ? tClip : null; } }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { Play(StringToHash(stateName), layer, normalizedTime); }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            m_iState = stateNameHash;
            AnimationClip tClip = Clip;
            m_fTime = tClip == null ? 0f : normalizedTime * tClip.length;
        }

        public void SetTime(double time) { m_fTime = (float)time; }

        public void SetBool(int id, bool value) { m_tParameters[id] = value; }
        public void SetInteger(int id, int value) { m_tParameters[id] = value; }
        public void SetFloat(int id, float value) { m_tParameters[id] = value; }
        /// <summary>
        /// A trigger is only stored as true and is never consumed, and no transitions read
        /// parameters here; in Unity a transition that uses a trigger resets it.
        /// </summary>
        public void SetTrigger(int id) { m_tParameters[id] = true; }

        public bool GetBool(string name) { return m_tParameters.TryGetValue(StringToHash(name), out object v) && v is bool b && b; }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip tClip = Clip;
            return tClip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = tClip, weight = 1f } };
        }

        /// <summary>
        /// The layer index is ignored. normalizedTime stays between 0 and 1 here, because a looping
        /// clip wraps and a finished clip holds at its end. In Unity the value keeps growing, and
        /// its whole part counts the loops. A state with no clip reads 1 here.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimationClip tClip = Clip;
            float fLength = tClip == null ? 0f : tClip.length;
            return new AnimatorStateInfo { shortNameHash = m_iState, length = fLength, normalizedTime = fLength > 0f ? m_fTime / fLength : 1f };
        }

        internal static void AdvanceAll(float i_fDeltaTime)
        {
            ms_tAnimators.RemoveAll(a => a.m_bDestroyed);
            foreach (Animator tAnimator in ms_tAnimators.ToArray())
            {
                if (tAnimator.m_tGameObject != null && tAnimator.enabled && tAnimator.gameObject.activeInHierarchy) tAnimator.Advance(i_fDeltaTime * tAnimator.speed);
            }
        }

        /// <summary>Moves the clip on and sends each event passed on the way to the object's scripts.</summary>
        void Advance(float i_fDelta)
        {
            AnimationClip tClip = Clip;
            if (tClip == null || i_fDelta <= 0f) return;
            float fFrom = m_fTime;
            float fTo = fFrom + i_fDelta;
            int iState = m_iState;
            if (tClip.isLooping && tClip.length > 0f)
            {
                while (fTo > tClip.length && m_iState == iState)
                {
                    Fire(tClip, fFrom, tClip.length);
                    fFrom = 0f;
                    fTo -= tClip.length;
                }
            }
            else
            {
                fTo = Math.Min(fTo, tClip.length);
            }
            if (m_iState != iState) return;
            m_fTime = fTo;
            Fire(tClip, fFrom, fTo);
        }

        void Fire(AnimationClip i_tClip, float i_fFrom, float i_fTo)
        {
            foreach (AnimationEvent tEvent in i_tClip.events)
            {
                bool bInside = tEvent.time > i_fFrom && tEvent.time <= i_fTo || (i_fFrom == 0f && tEvent.time == 0f && i_fTo > 0f);
                if (!bInside) continue;
                foreach (Component tComponent in gameObject.m_tComponents.ToArray())
                {
                    if (!(tComponent is MonoBehaviour)) continue;
                    MethodInfo tMethod = Engine.FindMethod(tComponent.GetType(), tEvent.functionName);
                    if (tMethod == null) continue;
                    ParameterInfo[] tParams = tMethod.GetParameters();
                    if (tParams.Length == 0) Engine.Call(tComponent, tEvent.functionName);
                    else if (tParams[0].ParameterType == typeof(int)) Engine.Call(tComponent, tEvent.functionName, tEvent.intParameter);
                    else if (tParams[0].ParameterType == typeof(float)) Engine.Call(tComponent, tEvent.functionName, tEvent.floatParameter);
                    else Engine.Call(tComponent, tEvent.functionName, tEvent.stringParameter);
                }
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays its clip for the clip's length (or until stopped when looping); prints each play.</summary>
    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> ms_tSources = new List<AudioSource>();

        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        float m_fRemaining;
        bool m_bPlaying;

        public AudioSource() { ms_tSources.Add(this); }

        public bool isPlaying { get { return m_bPlaying; } }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            m_bPlaying = true;
            m_fRemaining = delay + clip.length;
            Console.WriteLine(string.Format("[audio] {0}{1}{2}", clip.name, delay > 0f ? string.Format(" after {0:0.##}s", delay) : "", mute ? " (muted)" : ""));
        }

        public void Stop() { m_bPlaying = false; }

        /// <summary>
        /// Pitch and the delay are not modelled apart. A non-looping source stops when the delay
        /// plus the clip's length has run out.
        /// </summary>
        internal static void AdvanceAll(float i_fDeltaTime)
        {
            ms_tSources.RemoveAll(a => a.m_bDestroyed);
            foreach (AudioSource tSource in ms_tSources)
            {
                if (!tSource.m_bPlaying || tSource.loop) continue;
                tSource.m_fRemaining -= i_fDeltaTime;
                if (tSource.m_fRemaining <= 0f) tSource.m_bPlaying = false;
            }
        }
    }
}
