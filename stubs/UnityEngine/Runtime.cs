// Stand-in for the Unity engine (UnityEngine): the scene, the messages called by reflection
// (Awake, OnEnable, Start, Update, ...), coroutines, Invoke, Destroy and Instantiate. The host's
// frame loop (StandIn.Host) calls Runtime.Frame once per fixed 1/60 s step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> waitUntil;
        internal bool atEndOfFrame, finished;
    }

    internal static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool creatingAssets;
        static readonly List<Component> unstarted = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly List<Action> frameHooks = new List<Action>();
        static readonly List<Action> endOfFrame = new List<Action>();
        static readonly List<(System.Threading.Tasks.Task task, int seconds, AsyncOperation op)> requests = new List<(System.Threading.Tasks.Task, int, AsyncOperation)>();

        internal static void Register(GameObject go) => objects.Add(go);

        /// <summary>Work that a stand-in piece (tweens, layout, web requests) does once a frame.</summary>
        internal static void OnFrame(Action hook) => frameHooks.Add(hook);

        /// <summary>Work done once, when the current frame ends (a scene load).</summary>
        internal static void AtEndOfFrame(Action action) => endOfFrame.Add(action);

        /// <summary>A web request in flight: the next frame waits for it, up to its timeout.</summary>
        internal static void WaitForRequest(System.Threading.Tasks.Task task, int seconds, AsyncOperation op) => requests.Add((task, seconds, op));

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
                if (found != null) break;
            }
            methods[(type, name, argc)] = found;
            return found;
        }

        internal static object Call(Component c, string name, object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            if (!c.destroyed) Call(c, name, args);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.owner.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!c.awakened)
            {
                c.awakened = true;
                unstarted.Add(c);
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.m_Enabled && !c.destroyed && c.owner.activeInHierarchy) Send(c, "OnEnable");
        }

        /// <summary>Runs Awake/OnEnable or OnDisable down the part of the tree whose active state changed.</summary>
        internal static void ActivationChanged(GameObject go, bool nowActive) => Propagate(go, nowActive, true);

        static void Propagate(GameObject go, bool nowActive, bool top)
        {
            if ((!top && !go.activeFlag) || go.isAsset) return;
            foreach (Component c in go.components.ToArray())
            {
                if (nowActive) Wake(c);
                else if (c.awakened && c is Behaviour b && b.m_Enabled)
                {
                    Send(c, "OnDisable");
                    if (c is MonoBehaviour mb) StopCoroutines(mb, r => true);
                }
                if (go.activeInHierarchy != nowActive) return;
            }
            foreach (Transform child in go.transform.children.ToArray()) Propagate(child.gameObject, nowActive, false);
        }

        // ---- scene queries ----

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in objects.Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    Transform t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }

        internal static IEnumerable<GameObject> Roots => objects.Where(g => !g.destroyed && g.transform.parent == null);

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("'" + owner.name + "' is inactive: its coroutine does not start.");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitUntil = null;
            co.atEndOfFrame = false;
            while (!co.finished)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); }
                if (co.finished) return;
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.finished = true; coroutines.Remove(co); }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitUntil = WaitFor(y);
                co.atEndOfFrame = y is WaitForEndOfFrame;
                return;
            }
        }

        static Func<bool> WaitFor(object y)
        {
            switch (y)
            {
                case WaitForSeconds w: { float until = Time.time + w.seconds; return () => Time.time >= until - 1e-4f; }
                case Coroutine c: return () => c.finished;
                case AsyncOperation op: return () => op.isDone;
                default: { int frame = Time.frameCount; return () => Time.frameCount > frame; }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && which(c)).ToArray())
            {
                co.finished = true;
                coroutines.Remove(co);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.finished || co.atEndOfFrame != endOfFrame) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.finished = true; coroutines.Remove(co); continue; }
                if (co.waitUntil == null || co.waitUntil()) Advance(co);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.time + delay));
        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => Time.time >= i.at - 1e-4f).ToArray())
            {
                invokes.Remove(inv);
                if (inv.owner.destroyed) continue;
                Send(inv.owner, inv.method);
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float delay)
        {
            if (!Object.IsNull(obj)) toDestroy.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ActivationChanged(go, false);
                DestroyTree(go);
                go.transform.parentTransform?.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c.owner.activeInHierarchy && c is Behaviour b && b.m_Enabled) Send(c, "OnDisable");
                if (c.awakened) Send(c, "OnDestroy");
                c.destroyed = true;
                c.owner.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c.awakened) Send(c, "OnDestroy");
                c.destroyed = true;
                if (c is MonoBehaviour mb) { StopCoroutines(mb, r => true); CancelInvoke(mb, null); }
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For a target that is not a root, this stub keeps its whole root object. Unity
            // instead warns that DontDestroyOnLoad only works for root GameObjects and does not
            // keep the object.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        /// <summary>Destroys every root object that DontDestroyOnLoad did not keep (a scene load).</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject root in Roots.Where(r => !r.keptOnLoad).ToArray()) DestroyNow(root);
        }

        // ---- the frame ----

        internal static void Frame()
        {
            var finished = requests.ToArray();
            requests.Clear();
            // Each pending request blocks the frame until its task ends or its timeout in seconds
            // passes, and is then completed. In Unity a web request runs without holding up the
            // frame and finishes on some later frame.
            foreach (var r in finished) r.task.Wait(TimeSpan.FromSeconds(r.seconds));
            foreach (var r in finished) r.op.Complete();
            foreach (Component c in unstarted.ToArray())
            {
                if (c.destroyed) { unstarted.Remove(c); continue; }
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                unstarted.Remove(c);
                c.started = true;
                Send(c, "Start");
            }
            // This loop sends Update and no other per-frame message. Unity's frame also sends
            // FixedUpdate and LateUpdate.
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && c.started && b.isActiveAndEnabled && !c.destroyed) Send(c, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (Action hook in frameHooks.ToArray()) hook();
            RunCoroutines(true);
            foreach (var d in toDestroy.Where(d => Time.time >= d.at - 1e-4f).ToArray())
            {
                toDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            RunEndOfFrame();
        }

        internal static void Reset()
        {
            foreach (GameObject root in Roots.ToArray()) DestroyNow(root);
            unstarted.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); endOfFrame.Clear(); requests.Clear();
        }

        internal static void RunEndOfFrame()
        {
            foreach (Action action in endOfFrame.ToArray())
            {
                endOfFrame.Remove(action);
                action();
            }
        }

        // ---- instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (Object.IsNull(original)) throw new ArgumentException("Instantiate was given no object.");
            if (original is GameObject go) return Clone(go, parent, worldPositionStays);
            if (original is Component c)
            {
                GameObject copy = Clone(c.gameObject, parent, worldPositionStays);
                return copy.components[c.gameObject.components.IndexOf(c)];
            }
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.CreateInstance(so.GetType());
                Serialization.CopyFields(so, copy, null);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            // Any other kind of Object, such as a texture or a TextAsset, throws in this stub,
            // unlike Unity, which can clone any Object.
            throw new ArgumentException("Instantiate of " + original);
        }

        static GameObject Clone(GameObject original, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            bool wasCreatingAssets = creatingAssets;
            creatingAssets = false;
            GameObject copy;
            try { copy = CopyTree(original, map); }
            finally { creatingAssets = wasCreatingAssets; }
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform)) Serialization.CopyFields(src, pair.Value, map);
            copy.name = original.name + "(Clone)";
            Vector3 scale = original.transform.localScale;
            copy.transform.SetParent(parent, worldPositionStays);
            if (!worldPositionStays) copy.transform.localScale = scale;
            if (copy.activeInHierarchy) ActivationChanged(copy, true);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            go.activeFlag = src.activeFlag;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            t.m_AnchoredPosition = st.m_AnchoredPosition; t.m_Z = st.m_Z;
            t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            t.m_AnchorMin = st.m_AnchorMin; t.m_AnchorMax = st.m_AnchorMax; t.m_Pivot = st.m_Pivot; t.m_SizeDelta = st.m_SizeDelta; t.initialSize = st.initialSize;
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = go;
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children)
            {
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform.parentTransform = t;
                t.children.Add(cg.transform);
            }
            return go;
        }
    }
}
