// Stand-in for UnityEngine.Object (Unity engine base object: identity, destroy, instantiate, find), written for this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objName;
        internal bool destroyed, dying;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objName;
        internal virtual void SetName(string value) => objName = value;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static void Destroy(Object obj, float t = 0f) { if (!Dead(obj)) Host.QueueDestroy(obj, t); }
        public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject root = (target as GameObject ?? (target as Component)?.gameObject)?.transform.root.gameObject;
            if (root == null || root.ownScene == null) return;
            SceneData s = SceneManager.DontDestroyScene();
            root.ownScene.roots.Remove(root);
            root.ownScene = s;
            s.roots.Add(root);
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Host.LiveObjects(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => Host.LiveObjects(type).FirstOrDefault();

        public static Object Instantiate(Object original) => Clone(original, null, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, false, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, true, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldStays, bool pose, Vector3 pos, Quaternion rot)
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // Any other Object is copied field for field without going deeper, so its arrays,
                // lists and class instances stay shared with the original, whereas Unity's
                // Instantiate copies their serialized contents.
                var o = (Object)original.MemberwiseClone();
                o.id = ++nextId;
                o.objName = original.objName + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, map);
            foreach (var kv in map)
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
            copy.name = src.name + "(Clone)";
            Transform t = copy.transform;
            t.Attach(parent == null ? null : parent, SceneManager.active);
            if (worldStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            if (pose) { t.position = pos; t.rotation = rot; }
            Host.ReconcileTree(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(null, s.name, s.transform.GetType());
            g.activeSelfField = s.activeSelfField;
            g.tag = s.tag;
            g.layer = s.layer;
            map[s] = g;
            map[s.transform] = g.transform;
            s.transform.CopyLocal(g.transform);
            for (int i = 1; i < s.components.Count; i++)
            {
                Component sc = s.components[i];
                var cc = (Component)Activator.CreateInstance(sc.GetType(), true);
                if (sc is Behaviour sb) ((Behaviour)cc).enabledField = sb.enabledField;
                g.AddInternal(cc);
                map[sc] = cc;
            }
            foreach (Transform ch in s.transform.children) CloneTree(ch.gameObject, map).transform.Attach(g.transform, null);
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                if (!fieldCache.TryGetValue(t, out var fields))
                    fieldCache[t] = fields = t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // Every instance field declared below MonoBehaviour is copied, including private,
                // readonly and [NonSerialized] ones, but Unity's Instantiate copies only
                // serialized fields, so in Unity the rest keep whatever the new component's own
                // construction gave them.
                foreach (var f in fields) f.SetValue(dst, Remap(f.GetValue(src), f.GetValue(dst), map));
            }
        }

        // Objects of the source hierarchy map to their copies; arrays and List<> are copied with their
        // elements mapped; delegates and other class instances keep the copy's own value if its
        // constructor made one, else are shared.
        static object Remap(object v, object own, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string: return v;
                case Delegate: return own;
                case Array a:
                    var c = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType) ForEachIndex(c, x => Remap(x, null, map));
                    return c;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Remap(x, null, map));
                    return nl;
            }
            if (v.GetType().IsSerializable && !v.GetType().IsValueType && v.GetType().GetConstructor(Type.EmptyTypes) != null)
                return CopySerializable(v, map);
            // A class without [Serializable] that the copy's constructor left null gets the
            // original's instance here, where Unity leaves it null. A struct comes back unchanged,
            // so references to the source hierarchy inside a [Serializable] struct stay pointing
            // at the originals, where Unity maps them to the copies.
            return v.GetType().IsValueType ? v : own ?? v;
        }

        // As Unity serializes a [Serializable] class held in a component: the copy is a new instance (its own field
        // initializers run) holding copies of the serialized fields (public or [SerializeField]); the rest start fresh.
        static object CopySerializable(object v, Dictionary<Object, Object> map)
        {
            object copy = Activator.CreateInstance(v.GetType());
            for (Type t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized)
                        f.SetValue(copy, Remap(f.GetValue(v), f.GetValue(copy), map));
            return copy;
        }

        static void ForEachIndex(Array a, Func<object, object> f)
        {
            var idx = new int[a.Rank];
            for (int n = 0; n < a.Length; n++)
            {
                for (int d = a.Rank - 1, r = n; d >= 0; d--) { int len = a.GetLength(d); idx[d] = r % len + a.GetLowerBound(d); r /= len; }
                a.SetValue(f(a.GetValue(idx)), idx);
            }
        }
    }
}
