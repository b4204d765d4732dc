// Stand-in for UnityEngine (Unity engine): written from the game's calls, not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's enum also has a physics-step mode, value 1.
    /// </summary>
    public enum AnimatorUpdateMode
    {
        Normal = 0,
        UnscaledTime = 2
    }

    [Serializable]
    public class AnimatorControllerParameter
    {
        public string name;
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

        protected internal RuntimeAnimatorController() { }

        internal bool HasParameter(string n)
        {
            if (parameters == null) return false;
            foreach (AnimatorControllerParameter p in parameters)
            {
                if (p != null && p.name == n) return true;
            }
            return false;
        }
    }

    // A trigger of the controller starts its state, whose events are called as the (speed-scaled) clip time
    // passes them; parameter values are not kept (nothing reads them).
    public class Animator : Behaviour
    {
        RuntimeAnimatorController m_Controller;
        public float speed = 1f;
        public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;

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

        public void SetTrigger(string name)
        {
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
            // An unknown trigger is dropped silently; Unity's Animator logs a warning.
            if (events.Count == 0 && !c.HasParameter(name)) return;
            events.Sort((a, b) => a.time.CompareTo(b.time));
            m_Events = events;
            m_NextEvent = 0;
            m_ClipTime = 0f;
        }

        /// <summary>
        /// Ignored here; Unity's Animator keeps the bool for its transitions to read.
        /// </summary>
        public void SetBool(string name, bool value) { }

        // Back to the default state: no pending events.
        public void Rebind()
        {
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
