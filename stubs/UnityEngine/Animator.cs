// Stand-in for UnityEngine (Unity engine): written from the game's calls, not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }

    [Serializable]
    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;

        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    // An animation event of the state a trigger leads to: the method called by SendMessage and when (seconds into the clip).
    [Serializable]
    public class AnimationEventInfo
    {
        public string trigger;
        public string functionName;
        public float time;
        public string stringParameter;
        public int intParameter;
        public float floatParameter;
    }

    // Plain data in place of an animator controller asset: its parameters and, per trigger, its animation events.
    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        public List<AnimationEventInfo> events = new List<AnimationEventInfo>();

        public RuntimeAnimatorController() { }

        internal bool HasParameter(string n)
        {
            if (parameters == null) return false;
            foreach (AnimatorControllerParameter p in parameters)
            {
                if (p != null && p.name == n) return true;
            }
            return false;
        }

        internal AnimatorControllerParameter Parameter(string n)
        {
            if (parameters == null) return null;
            foreach (AnimatorControllerParameter p in parameters)
            {
                if (p != null && p.name == n) return p;
            }
            return null;
        }
    }

    // Keeps parameter values; a trigger of the controller starts its state, whose events are called
    // as the (speed-scaled) clip time passes them.
    public class Animator : Behaviour
    {
        RuntimeAnimatorController m_Controller;
        public float speed = 1f;
        public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;
        public bool applyRootMotion;

        [NonSerialized] Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        [NonSerialized] Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        [NonSerialized] Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        [NonSerialized] List<AnimationEventInfo> m_Events;
        [NonSerialized] int m_NextEvent;
        [NonSerialized] float m_ClipTime;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                Rebind();
            }
        }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                if (m_Controller == null || m_Controller.parameters == null) return new AnimatorControllerParameter[0];
                return m_Controller.parameters.ToArray();
            }
        }

        public int parameterCount { get { return parameters.Length; } }

        public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

        public void SetTrigger(string name)
        {
            m_Bools[name] = true;
            RuntimeAnimatorController c = m_Controller;
            if (c == null || (object)m_GameObject == null || !m_GameObject.activeInHierarchy) return;
            List<AnimationEventInfo> events = new List<AnimationEventInfo>();
            if (c.events != null)
            {
                foreach (AnimationEventInfo e in c.events)
                {
                    if (e != null && e.trigger == name) events.Add(e);
                }
            }
            if (events.Count == 0 && !c.HasParameter(name)) return;
            // The trigger is consumed by the transition to its state.
            m_Bools[name] = false;
            events.Sort((a, b) => a.time.CompareTo(b.time));
            m_Events = events;
            m_NextEvent = 0;
            m_ClipTime = 0f;
        }

        public void ResetTrigger(string name) { m_Bools[name] = false; }

        public void SetBool(string name, bool value) { m_Bools[name] = value; }

        public bool GetBool(string name)
        {
            bool v;
            if (m_Bools.TryGetValue(name, out v)) return v;
            AnimatorControllerParameter p = m_Controller == null ? null : m_Controller.Parameter(name);
            return p != null && p.defaultBool;
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }

        public float GetFloat(string name)
        {
            float v;
            if (m_Floats.TryGetValue(name, out v)) return v;
            AnimatorControllerParameter p = m_Controller == null ? null : m_Controller.Parameter(name);
            return p == null ? 0f : p.defaultFloat;
        }

        public void SetInteger(string name, int value) { m_Ints[name] = value; }

        public int GetInteger(string name)
        {
            int v;
            if (m_Ints.TryGetValue(name, out v)) return v;
            AnimatorControllerParameter p = m_Controller == null ? null : m_Controller.Parameter(name);
            return p == null ? 0 : p.defaultInt;
        }

        // Back to the default state: parameters to their defaults, no pending events.
        public void Rebind()
        {
            m_Floats.Clear();
            m_Ints.Clear();
            m_Bools.Clear();
            ClearEvents();
        }

        internal void ClearEvents()
        {
            m_Events = null;
            m_NextEvent = 0;
            m_ClipTime = 0f;
        }

        // Called by the Engine each frame while the animator is active and enabled.
        internal void Tick()
        {
            if (m_Events == null || m_NextEvent >= m_Events.Count) return;
            float dt = updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            m_ClipTime += dt * speed;
            while (m_Events != null && m_NextEvent < m_Events.Count && m_Events[m_NextEvent].time <= m_ClipTime + 1e-5f)
            {
                AnimationEventInfo e = m_Events[m_NextEvent++];
                Engine.SendAnimationEvent(m_GameObject, e);
                if (m_Destroyed || !isActiveAndEnabled) return;
            }
        }
    }
}
