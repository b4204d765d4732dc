// Stand-in for UnityEngine (Unity engine): written from the game's calls, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }

        // Unity's old shortcut, kept only so that scripts may hide it with their own field.
        [Obsolete("Property rigidbody has been deprecated. Use GetComponent<Rigidbody>() instead.", true)]
        public Component rigidbody { get { throw new NotSupportedException("rigidbody property has been deprecated"); } }
        public Transform transform { get { return m_GameObject.m_Transform; } }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        // Toggling a MonoBehaviour calls OnEnable/OnDisable (when its GameObject is active).
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if ((object)mb == null || (object)m_GameObject == null) return;
                if (value) Engine.Activate(mb);
                else Engine.Deactivate(mb);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && (object)m_GameObject != null && m_GameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Life cycle state kept by the Engine.
        internal bool m_Awoken;
        internal bool m_EnabledState;   // OnEnable called and OnDisable not yet
        internal bool m_Started;
        internal bool m_Pending;        // made inside Engine.Build: waits until the builder returns
        internal Messages m_Messages;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        internal Messages messages
        {
            get { return m_Messages ?? (m_Messages = Messages.For(GetType())); }
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if ((object)routine != null) routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop();
            m_Coroutines.Clear();
        }

        // ---- Invoke (game time) ----

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, -1f);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvokes(this, methodName);
        }
    }
}
