// Stand-in for the Unity engine's player loop: the frame driver and the life cycle of scene objects, written for this project's host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal sealed class Msgs
        {
            /// <summary>
            /// Only these seven messages are looked up and sent. FixedUpdate, OnApplicationQuit,
            /// trigger and collision messages and the other messages Unity sends never reach a
            /// script here.
            /// </summary>
            internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
            internal bool any;
        }

        internal static readonly List<Component> all = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<Type, Msgs> msgCache = new Dictionary<Type, Msgs>();
        internal static int serial;

        // The exceptions that scripts threw and the engine logged (Debug.LogException) before it went on, since Reset.
        public static readonly List<Exception> LoggedExceptions = new List<Exception>();

        // Unity's Script Execution Order (a project setting, which the host gives): the Start of a class set lower here
        // runs before the others' in the same frame; classes not set are at 0.
        public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

        public static void Frame()
        {
            serial++;
            foreach (int order in StartOrders())
                for (int i = 0; i < all.Count; i++)
                {
                    Component c = all[i];
                    if (!c.started && c.onEnabled && OrderOf(c) == order) { c.started = true; Call(c, c.msgs.Start); }
                }
            // ExecutionOrder is ignored for Update, LateUpdate, Awake and OnEnable, which go in
            // the order components joined the list. Unity's Script Execution Order sorts all of
            // these calls, not Start alone.
            Run(m => m.Update);
            for (int i = 0, n = coroutines.Count; i < n; i++)
            {
                Coroutine co = coroutines[i];
                if (co.done) continue;
                if (co.owner.destroyed) co.done = true;
                else if (co.stepped != serial && co.owner.go.IsLive) Step(co);
            }
            Run(m => m.LateUpdate);
            for (int i = 0; i < destroyQueue.Count; i++)
            {
                var (obj, due) = destroyQueue[i];
                if (due > Time.time + 1e-5f) continue;
                destroyQueue.RemoveAt(i--);
                DestroyNow(obj);
            }
            SceneManager.ProcessLoads();
            all.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
            Time.Advance();
            Input.EndFrame();
        }

        static int OrderOf(Component c) => ExecutionOrder.TryGetValue(c.GetType(), out int o) ? o : 0;

        static IEnumerable<int> StartOrders() => new SortedSet<int>(ExecutionOrder.Values) { 0 };

        public static void Reset()
        {
            foreach (var s in SceneManager.loaded) foreach (var r in s.roots) MarkDestroyed(r);
            all.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            LoggedExceptions.Clear();
            serial = 0;
            SceneManager.Reset();
            Time.Reset();
            Physics.Reset();
            Script_SpriteStudio_PartsRoot.setFrameAddMillSecs(16f); // the player's frame step, as at a fresh start
            Input.Reset();
            Application.quitRequested = false;
        }

        // Places inactive root objects into the active scene as a scene load does: all of them are present
        // (active, found by Find) before any of their Awake / OnEnable runs.
        public static void Place(params GameObject[] roots)
        {
            foreach (GameObject g in roots) g.activeSelfField = true;
            foreach (GameObject g in roots) ReconcileTree(g);
        }

        static void Run(Func<Msgs, MethodInfo> pick)
        {
            for (int i = 0, n = all.Count; i < n; i++)
            {
                Component c = all[i];
                if (c.started && c.onEnabled) Call(c, pick(c.msgs));
            }
        }

        internal static Msgs MessagesOf(Type t)
        {
            if (msgCache.TryGetValue(t, out var m)) return m;
            bool mono = typeof(MonoBehaviour).IsAssignableFrom(t);
            MethodInfo F(string name) { var r = FindMethod(t, name, mono); m.any |= r != null; return r; }
            m = new Msgs();
            m.Awake = F("Awake"); m.OnEnable = F("OnEnable"); m.Start = F("Start"); m.Update = F("Update");
            m.LateUpdate = F("LateUpdate"); m.OnDisable = F("OnDisable"); m.OnDestroy = F("OnDestroy");
            return msgCache[t] = m;
        }

        // The most derived parameterless instance method of that name; engine components other than
        // MonoBehaviours answer only with non-public ones.
        internal static MethodInfo FindMethod(Type t, string name, bool allowPublic)
        {
            for (; t != null; t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m != null) return allowPublic || !m.IsPublic ? m : null;
            }
            return null;
        }

        static void Call(Component c, MethodInfo m)
        {
            if (m == null) return;
            object r;
            try { r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception x) { Debug.LogException(x); return; } // logged, and the engine goes on
            // Any message that returns an IEnumerator is run as a coroutine here. Unity does that
            // for Start but reports an error when Awake or Update is one.
            if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, m.Name);
        }

        // Brings a component's Awake / OnEnable / OnDisable state in line with its object's state.
        internal static void Reconcile(Component c)
        {
            if (c.destroyed || c.dying) return;
            if (!c.awoken && c.go.IsLive) { c.awoken = true; Call(c, c.msgs.Awake); }
            bool live = c.go.IsLive && !c.destroyed && !c.dying;
            bool want = live && (!(c is Behaviour b) || b.enabledField);
            if (want && !c.onEnabled) { c.onEnabled = true; Call(c, c.msgs.OnEnable); }
            else if (!want && c.onEnabled) { c.onEnabled = false; Call(c, c.msgs.OnDisable); }
            if (!live && c is MonoBehaviour mb) StopCoroutines(mb, null);
        }

        internal static void ReconcileTree(GameObject g)
        {
            for (int i = 0; i < g.components.Count; i++) Reconcile(g.components[i]);
            var ch = g.transform.children;
            for (int i = 0; i < ch.Count; i++) ReconcileTree(ch[i].gameObject);
        }

        internal static void QueueDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.time + t));

        internal static void DestroyNow(Object o)
        {
            // A Transform handed in here is left alone with no message, whereas Unity logs an
            // error when asked to destroy a Transform.
            if (o is null || o.destroyed || o.dying) return;
            if (o is GameObject g)
            {
                SetDying(g);
                Unhook(g);
                g.transform.Detach();
                MarkDestroyed(g);
            }
            else if (o is Transform) return;
            else if (o is Component c)
            {
                c.dying = true;
                UnhookOne(c);
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void SetDying(GameObject g)
        {
            g.dying = true;
            foreach (var c in g.components) c.dying = true;
            foreach (var ch in g.transform.children) SetDying(ch.gameObject);
        }

        static void Unhook(GameObject g)
        {
            foreach (var c in g.components.ToArray()) UnhookOne(c);
            foreach (var ch in g.transform.children.ToArray()) Unhook(ch.gameObject);
        }

        static void UnhookOne(Component c)
        {
            if (c is MonoBehaviour mb) StopCoroutines(mb, null);
            if (c.onEnabled) { c.onEnabled = false; Call(c, c.msgs.OnDisable); }
            if (c.awoken) { c.awoken = false; Call(c, c.msgs.OnDestroy); }
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) { c.destroyed = true; c.onEnabled = false; }
            foreach (var ch in g.transform.children) MarkDestroyed(ch.gameObject);
        }

        // Objects active in a loaded scene (and their components) that are of the given type.
        internal static List<Object> LiveObjects(Type type)
        {
            var objs = new List<GameObject>();
            foreach (var s in SceneManager.loaded) foreach (var r in s.roots) if (r.activeSelfField) r.Collect(objs, false);
            var found = new List<Object>();
            foreach (var g in objs)
            {
                if (type.IsInstanceOfType(g)) found.Add(g);
                foreach (var c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var co = new Coroutine { owner = owner, method = method };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (var co in coroutines) if (co.owner == owner && (method == null || co.method == method)) co.done = true;
        }

        // Runs a coroutine up to its next wait: null (next frame), WaitForSeconds (scaled time),
        // a Coroutine or AsyncOperation (until done); a yielded IEnumerator runs nested at once.
        static void Step(Coroutine co)
        {
            co.stepped = serial;
            if (co.waitSeconds > 0f && (co.waitSeconds -= Time.deltaTime) > 1e-5f) return;
            if (co.wait is Coroutine w && !w.done || co.wait is AsyncOperation op && !op.isDone) return;
            co.wait = null;
            co.waitSeconds = 0f;
            while (!co.done)
            {
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception x) { Debug.LogException(x); co.done = true; return; } // logged; the coroutine ends
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                switch (e.Current)
                {
                    case IEnumerator inner: co.stack.Push(inner); continue;
                    case WaitForSeconds s: co.waitSeconds = s.seconds; return;
                    case Coroutine or AsyncOperation: co.wait = e.Current; return;
                    // Any other yielded value waits one frame, as null does. In Unity,
                    // WaitForEndOfFrame and WaitForFixedUpdate resume at their own points of the
                    // frame instead.
                    default: return;
                }
            }
        }
    }
}
