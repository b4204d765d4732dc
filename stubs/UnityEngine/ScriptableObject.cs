// Stand-in for UnityEngine (Unity engine): written from the game's calls, not Unity's code.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Cloner.CreateInstance(type);
            SendCreated(so);
            return so;
        }

        // Awake and OnEnable, as Unity calls them on a new ScriptableObject.
        internal static void SendCreated(ScriptableObject so)
        {
            Engine.Invoke(so, Messages.Find(so.GetType(), "Awake"), null);
            Engine.Invoke(so, Messages.Find(so.GetType(), "OnEnable"), null);
        }
    }
}
