// Stand-in for UnityEngine (Unity engine): written from the game's calls, not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // The Unity messages a script type declares, found by reflection (private ones and those of base classes too).
    internal sealed class Messages
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();
        static readonly Dictionary<string, MethodInfo[]> s_Named = new Dictionary<string, MethodInfo[]>();

        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
        public MethodInfo OnTriggerEnter, OnApplicationFocus, OnApplicationPause;

        public static Messages For(Type t)
        {
            Messages m;
            if (s_Cache.TryGetValue(t, out m)) return m;
            m = new Messages();
            m.Awake = Find(t, "Awake");
            m.OnEnable = Find(t, "OnEnable");
            m.Start = Find(t, "Start");
            m.Update = Find(t, "Update");
            m.LateUpdate = Find(t, "LateUpdate");
            m.FixedUpdate = Find(t, "FixedUpdate");
            m.OnDisable = Find(t, "OnDisable");
            m.OnDestroy = Find(t, "OnDestroy");
            m.OnTriggerEnter = Find(t, "OnTriggerEnter", typeof(Collider));
            m.OnApplicationFocus = Find(t, "OnApplicationFocus", typeof(bool));
            m.OnApplicationPause = Find(t, "OnApplicationPause", typeof(bool));
            s_Cache[t] = m;
            return m;
        }

        // Script classes (the game's and the stand-in's own MonoBehaviours): the walk stops at the base classes.
        static bool IsScriptType(Type k)
        {
            return k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component)
                && k != typeof(ScriptableObject) && k != typeof(Object) && k != typeof(object);
        }

        internal static MethodInfo Find(Type t, string name, params Type[] parameters)
        {
            for (Type k = t; IsScriptType(k); k = k.BaseType)
            {
                MethodInfo m = k.GetMethod(name, Declared, null, parameters, null);
                if (m != null) return m;
            }
            return null;
        }

        // Every method of that name with no or one parameter, most derived first.
        internal static MethodInfo[] Named(Type t, string name)
        {
            string key = t.AssemblyQualifiedName + "|" + name;
            MethodInfo[] found;
            if (s_Named.TryGetValue(key, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type k = t; IsScriptType(k); k = k.BaseType)
            {
                foreach (MethodInfo m in k.GetMethods(Declared))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
                }
            }
            found = list.ToArray();
            s_Named[key] = found;
            return found;
        }
    }
}
