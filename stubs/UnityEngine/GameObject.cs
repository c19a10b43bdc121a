// Stand-in for UnityEngine.GameObject (Unity engine scene object), written for this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal SceneData ownScene;

        /// <summary>
        /// Any string is taken as a tag here, unlike Unity, which throws when a tag that is not
        /// defined in the project is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is taken as a layer here, whereas Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(SceneManager.active, name, typeof(Transform)) { }
        public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }

        internal GameObject(SceneData scene, string name, Type transformType)
        {
            this.name = name;
            AddInternal((Component)Activator.CreateInstance(transformType, true));
            ownScene = scene;
            scene?.roots.Add(this);
        }

        internal static GameObject CreateAsset(string name) => new GameObject(null, name, typeof(Transform));

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT) if (!t.gameObject.activeSelfField) return false;
                return true;
            }
        }
        internal SceneData Scene => transform.root.gameObject.ownScene;
        internal bool IsLive => !destroyed && !dying && activeInHierarchy && Scene != null;

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Host.ReconcileTree(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(transform)) ReplaceTransform(type);
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            AddInternal(c);
            Host.Reconcile(c);
            return c;
        }

        internal void AddInternal(Component c)
        {
            c.go = this;
            c.msgs = Host.MessagesOf(c.GetType());
            components.Add(c);
            if (c.msgs.any) Host.all.Add(c);
        }

        // A UI object's Transform becomes a RectTransform (as Unity does when one is added).
        void ReplaceTransform(Type type)
        {
            Transform old = transform, t = (Transform)Activator.CreateInstance(type, true);
            old.CopyLocal(t);
            t.go = this;
            t.msgs = old.msgs;
            components[0] = t;
            t.parentT = old.parentT;
            if (t.parentT != null) t.parentT.children[t.parentT.children.IndexOf(old)] = t;
            t.children.AddRange(old.children);
            foreach (var ch in t.children) ch.parentT = t;
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (var g in Tree(includeInactive)) foreach (var c in g.components) if (c is T t) return t;
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
                if (t.gameObject.activeInHierarchy) foreach (var c in t.gameObject.components) if (c is T r) return r;
            return default;
        }

        List<GameObject> Tree(bool includeInactive)
        {
            var list = new List<GameObject>();
            // As in Unity, the object asked is searched even when inactive (its hierarchy hidden); below it, a child that is
            // inactive itself (activeSelf false) is searched, with its subtree, only with includeInactive.
            Collect(list, includeInactive);
            return list;
        }

        internal void Collect(List<GameObject> list, bool includeInactive)
        {
            list.Add(this);
            foreach (var ch in transform.children)
                if (includeInactive || ch.gameObject.activeSelfField) ch.gameObject.Collect(list, includeInactive);
        }

        GameObject FindActive(string n)
        {
            if (!activeSelfField) return null;
            if (name == n) return this;
            foreach (var ch in transform.children)
            {
                var g = ch.gameObject.FindActive(n);
                if (g != null) return g;
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            if (name.IndexOf('/') < 0)
            {
                foreach (var s in SceneManager.loaded)
                    foreach (var r in s.roots)
                    {
                        var g = r.FindActive(name);
                        if (g != null) return g;
                    }
                return null;
            }
            string path = name.TrimStart('/');
            int k = path.IndexOf('/');
            string head = k < 0 ? path : path.Substring(0, k);
            foreach (var s in SceneManager.loaded)
                foreach (var r in s.roots)
                {
                    if (r.name != head) continue;
                    Transform t = k < 0 ? r.transform : r.transform.Find(path.Substring(k + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            return null;
        }

        /// <summary>
        /// A tag that no live object has gives null, and so does a tag that is not defined, unlike
        /// Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Host.LiveObjects(typeof(GameObject)).Cast<GameObject>().FirstOrDefault(g => g.tag == tag);
    }
}
