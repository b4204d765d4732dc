// Stand-in for UnityEngine (Unity engine): written from the game's calls, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Object.Instantiate: copies a hierarchy and the serialized fields of its components,
    // references into the copied hierarchy pointing at the copies. Also the blank objects of Engine.Build.
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly Assembly StandIn = typeof(Object).Assembly;

        internal static object CreateInstance(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                try
                {
                    return ctor.Invoke(null);
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException ?? e;
                }
            }
            object o = RuntimeHelpers.GetUninitializedObject(t);
            Object uo = o as Object;
            if ((object)uo != null) { uo.m_Name = ""; uo.AssignInstanceID(); }
            return o;
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool hasPose, Vector3 pos, Quaternion rot)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            if ((object)srcGo == null && original is Component) srcGo = ((Component)original).m_GameObject;
            if ((object)srcGo == null) return CloneAsset(original);

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> pairs = new List<Component>();
            Engine.BuildContext ctx = Engine.BeginContext(Engine.ContextKind.Clone);
            try
            {
                GameObject root = CloneTree(srcGo, null, map, pairs);
                root.m_Name = srcGo.m_Name + "(Clone)";
                for (int i = 0; i < pairs.Count; i += 2) CopyComponent(pairs[i], pairs[i + 1], map);

                Transform t = root.m_Transform;
                Transform st = srcGo.m_Transform;
                if ((object)parent != null && !parent.m_Destroyed)
                {
                    if (hasPose)
                    {
                        t.SetParent(parent, false);
                        t.position = pos;
                        t.rotation = rot;
                    }
                    else if (worldStays)
                    {
                        t.m_LocalPosition = st.position;
                        t.m_LocalRotation = st.rotation;
                        t.SetParent(parent, true);
                    }
                    else
                    {
                        t.SetParent(parent, false);
                    }
                }
                else if (hasPose)
                {
                    t.m_LocalPosition = pos;
                    t.m_LocalRotation = rot;
                }
                else
                {
                    t.m_LocalPosition = st.position;
                    t.m_LocalRotation = st.rotation;
                }
            }
            finally
            {
                Engine.EndContext(ctx);
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
        {
            GameObject go = new GameObject(src.m_Name, src.m_Transform is RectTransform);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;

            Transform st = src.m_Transform, t = go.m_Transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            RectTransform srt = st as RectTransform;
            if ((object)srt != null)
            {
                RectTransform rt = (RectTransform)t;
                // Only sizeDelta is carried over from a RectTransform here; Unity's Instantiate
                // copies the whole RectTransform, anchors, pivot and anchored position included.
                rt.m_SizeDelta = srt.m_SizeDelta;
            }
            if ((object)parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }

            foreach (Component c in src.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)CreateInstance(c.GetType());
                go.AttachComponent(copy);
                map[c] = copy;
                pairs.Add(c);
                pairs.Add(copy);
            }
            foreach (Transform child in st.m_Children.ToArray())
            {
                if (!child.m_GameObject.m_Destroyed) CloneTree(child.m_GameObject, t, map, pairs);
            }
            return go;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            Behaviour sb = src as Behaviour;
            if ((object)sb != null) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                CopyDeclaredFields(t, src, dst, map);
            }
        }

        // A ScriptableObject, material, sprite...: a new instance with its fields copied.
        static Object CloneAsset(Object original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Object copy = (Object)CreateInstance(original.GetType());
            map[original] = copy;
            for (Type t = original.GetType(); t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                CopyDeclaredFields(t, original, copy, map);
            }
            copy.m_Name = original.m_Name + "(Clone)";
            ScriptableObject so = copy as ScriptableObject;
            if ((object)so != null) ScriptableObject.SendCreated(so);
            return copy;
        }

        // Stand-in types: every field not marked [NonSerialized]. Game types: Unity's serialized fields.
        static void CopyDeclaredFields(Type t, object src, object dst, Dictionary<object, object> map)
        {
            bool engine = t.Assembly == StandIn;
            foreach (FieldInfo f in t.GetFields(Declared))
            {
                if (IsNonSerialized(f) || f.IsLiteral) continue;
                if (!engine && (!IsSerializedField(f) || !IsSerializableType(f.FieldType))) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map, engine));
            }
        }

        // [NonSerialized]
        static bool IsNonSerialized(FieldInfo f)
        {
#pragma warning disable SYSLIB0050
            return f.IsNotSerialized;
#pragma warning restore SYSLIB0050
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || IsNonSerialized(f) || f.IsLiteral) return false;
            if (f.IsDefined(typeof(SerializeField), true)) return true;
            return f.IsPublic && !f.IsInitOnly;
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                return t.GetArrayRank() == 1 && !e.IsArray && !IsList(e) && IsSerializableType(e);
            }
            if (IsList(t))
            {
                Type e = t.GetGenericArguments()[0];
                return !e.IsArray && !IsList(e) && IsSerializableType(e);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
            if (t.Assembly == StandIn) return true;
            if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System"))) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract;
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool engine)
        {
            // A null field stays null in the copy here; Unity's serializer gives a null field of a
            // plain serializable class a new default instance when it copies the object.
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;

            Object uo = v as Object;
            if ((object)uo != null)
            {
                object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : v;
            }

            Delegate d = v as Delegate;
            if ((object)d != null) return RebindDelegate(d, map);

            if (t.IsValueType)
            {
                if (t.Assembly == StandIn || t.Assembly == typeof(object).Assembly || engine) return v;
                object box = Activator.CreateInstance(t);
                CopyAllLevels(t, v, box, map);
                return box;
            }

            object done;
            if (map.TryGetValue(v, out done)) return done;

            Array a = v as Array;
            if (a != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, engine), i);
                return copy;
            }

            if (IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                map[v] = list;
                foreach (object item in (IList)v) list.Add(CopyValue(item, map, engine));
                return list;
            }

            if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System"))) return v;

            // A plain serializable class: deep copy (shared references and cycles through the map).
            object inst = CreateInstance(t);
            // Going through the map keeps one instance that several fields share as one shared
            // copy, and keeps cycles closed; Unity's serializer copies plain classes by value, so
            // each field gets its own copy and cycles are cut off at its depth limit.
            map[v] = inst;
            CopyAllLevels(t, v, inst, map);
            return inst;
        }

        static void CopyAllLevels(Type t, object src, object dst, Dictionary<object, object> map)
        {
            for (Type k = t; k != null && k != typeof(object) && k != typeof(ValueType); k = k.BaseType)
            {
                CopyDeclaredFields(k, src, dst, map);
            }
        }

        // Listeners aimed at an object of the copied hierarchy are aimed at its copy.
        static Delegate RebindDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate p = part;
                object target;
                if (part.Target is Object && map.TryGetValue(part.Target, out target))
                {
                    try
                    {
                        p = Delegate.CreateDelegate(part.GetType(), target, part.Method);
                    }
                    catch (ArgumentException)
                    {
                        p = part;
                    }
                }
                result = Delegate.Combine(result, p);
            }
            return result;
        }

        // ---- blank filling (Engine.Build) ----

        static readonly HashSet<Type> s_NotFilled = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Collider)
        };

        // Null public/[SerializeField] fields of engine types on the game's components get blank objects named after the field.
        internal static void FillBlanks(List<Component> components)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.m_Destroyed || c.GetType().Assembly == StandIn) continue;
                for (Type t = c.GetType(); t.Assembly != StandIn; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Declared))
                    {
                        if (!IsSerializedField(f)) continue;
                        Type ft = f.FieldType;
                        if (!typeof(Object).IsAssignableFrom(ft) || ft.Assembly != StandIn || ft.IsAbstract || s_NotFilled.Contains(ft)) continue;
                        if (f.GetValue(c) != null) continue;
                        // Unity leaves an unassigned reference field of this kind null; here the
                        // game's component gets a new blank object from MakeBlank, named after the
                        // field.
                        f.SetValue(c, MakeBlank(ft, f.Name, c.m_GameObject));
                    }
                }
            }
        }

        static Object MakeBlank(Type ft, string name, GameObject owner)
        {
            if (ft == typeof(GameObject))
            {
                GameObject g = new GameObject(name, owner.m_Transform is RectTransform);
                g.m_Transform.SetParent(owner.m_Transform, false);
                return g;
            }
            if (typeof(Component).IsAssignableFrom(ft))
            {
                bool rect = ft == typeof(RectTransform) || owner.m_Transform is RectTransform;
                GameObject g = new GameObject(name, rect);
                g.m_Transform.SetParent(owner.m_Transform, false);
                if (typeof(Transform).IsAssignableFrom(ft)) return g.m_Transform;
                return g.AddComponent(ft);
            }
            Object o = NewBlankAsset(ft);
            o.name = name;
            return o;
        }

        static Object NewBlankAsset(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return (Object)CreateInstance(t);
            }
            // e.g. Texture2D(width, height): the smallest one.
            foreach (ConstructorInfo ctor in t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ParameterInfo[] ps = ctor.GetParameters();
                object[] args = new object[ps.Length];
                bool ok = true;
                for (int i = 0; i < ps.Length && ok; i++)
                {
                    Type p = ps[i].ParameterType;
                    if (p == typeof(int)) args[i] = 1;
                    else if (p == typeof(float)) args[i] = 1f;
                    else if (p == typeof(bool)) args[i] = false;
                    else if (p == typeof(string)) args[i] = "";
                    else if (p.IsEnum) args[i] = Activator.CreateInstance(p);
                    else ok = false;
                }
                if (ok) return (Object)ctor.Invoke(args);
            }
            return (Object)CreateInstance(t);
        }
    }
}
