// Stand-in for Unity: the host side of the engine: frame steps, the lifecycle calls, coroutines, Invoke,
// deferred destroys, scene loads and a reset between tests. Nothing renders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private sealed class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        private sealed class CoroutineState
        {
            public Coroutine handle;
            public float resumeAt;
            public float resumeAtRealtime;
            public int lastFrame;
        }

        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<CoroutineState> coroutines = new List<CoroutineState>();
        private static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        private static int suspended;
        private static float fixedAccumulator;

        /// <summary>Runs one frame of deltaTime seconds (unscaled).</summary>
        public static void Step(float deltaTime)
        {
            Input.BeginFrame();
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.unscaledTime += deltaTime;
            // Real time here is simulated: it advances only by the stepped deltaTime, not by the
            // wall clock as in Unity.
            Time.realtimeSinceStartup += deltaTime;
            float scaled = deltaTime * Time.timeScale;

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && !mb.started && mb.awakened && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    object result = Call(mb, "Start");
                    if (result is IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }

            fixedAccumulator += scaled;
            // No cap like Unity's Time.maximumDeltaTime applies, so one long Step runs every fixed
            // step it covers, however many that is.
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                ForEachRunning("FixedUpdate");
                Rigidbody2D.FixedStepAll(Time.fixedDeltaTime);
                Rigidbody.FixedStepAll(Time.fixedDeltaTime);
            }

            Time.deltaTime = scaled;
            Time.smoothDeltaTime = Time.smoothDeltaTime == 0f ? scaled : Mathf.Lerp(Time.smoothDeltaTime, scaled, 0.2f);
            Time.time += scaled;

            ForEachRunning("Update");
            RunInvokes();
            RunCoroutines();
            ForEachRunning("LateUpdate");
            RunDestroys();
            if (SceneManager.pendingLoad >= 0)
            {
                SceneManager.LoadSceneNow(SceneManager.pendingLoad);
            }
        }

        /// <summary>Steps frames of frameTime until seconds have passed.</summary>
        public static void Run(float seconds, float frameTime = 1f / 60f)
        {
            for (float t = 0f; t < seconds - 1e-5f; t += frameTime)
            {
                Step(frameTime);
            }
        }

        /// <summary>Destroys everything (as quitting does) and sets time, input, scenes and resources back to the start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            foreach (GameObject go in gameObjects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            suspended = 0;
            fixedAccumulator = 0f;
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = Time.smoothDeltaTime = 0f;
            Time.realtimeSinceStartup = Time.fixedTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Input.ResetAll();
            SceneManager.Clear();
            Resources.Clear();
        }

        /// <summary>Calls OnApplicationQuit on every live behaviour (Application.Quit).</summary>
        public static void Quit()
        {
            // Only OnApplicationQuit runs here and nothing is disabled or destroyed, while Unity
            // follows quitting with OnDisable and OnDestroy; Reset does that part.
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed)
                {
                    Call(mb, "OnApplicationQuit");
                }
            }
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static List<GameObject> AllGameObjects()
        {
            return gameObjects.FindAll(go => !go.destroyed);
        }

        // ----- lifecycle -----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && found == null; t = t.BaseType)
                {
                    found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = found;
            }
            return found;
        }

        internal static object Call(object target, string name)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        private static void ForEachRunning(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled)
                {
                    Call(mb, name);
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (suspended == 0 && c.gameObject.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awakened)
            {
                mb.awakened = true;
                Call(mb, "Awake");
            }
            if (!mb.destroyed && mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        private static void Sleep(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        private static void WakeTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            go.awakened = true;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                WakeTree(child.gameObject);
            }
        }

        private static void SleepTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Sleep(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    SleepTree(child.gameObject);
                }
            }
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (suspended > 0 || go.destroyed)
            {
                return;
            }
            bool isActive = go.activeInHierarchy;
            if (isActive && !wasActive)
            {
                WakeTree(go);
            }
            else if (!isActive && wasActive)
            {
                SleepTree(go);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (suspended > 0 || !(b is MonoBehaviour mb) || !mb.awakened || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
            else if (!mb.enabled && mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        // ----- scenes -----

        internal static void BeginSceneLoad()
        {
            suspended++;
        }

        internal static void EndSceneLoad()
        {
            suspended--;
            if (suspended == 0)
            {
                foreach (GameObject go in AllGameObjects())
                {
                    if (go.transform.parent == null)
                    {
                        WakeTree(go);
                    }
                }
            }
        }

        internal static void UnloadScene()
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (go.transform.parent == null && !go.keptOnLoad)
                {
                    DestroyNow(go);
                }
            }
        }

        // ----- destroy -----

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = destroyQueue.FindAll(d => d.Value <= Time.time);
            destroyQueue.RemoveAll(d => d.Value <= Time.time);
            foreach (KeyValuePair<Object, float> d in due)
            {
                if (d.Key)
                {
                    DestroyNow(d.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            // A Transform passed here falls through every branch and is left as it is with no
            // message, while Unity logs an error instead of destroying a Transform.
            if (obj is GameObject go)
            {
                go.transform.DetachQuietly();
                DestroyTree(go);
            }
            else if (obj is Component c && !(obj is Transform))
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Transform))
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            go.destroyed = true;
            gameObjects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Sleep(mb);
                if (mb.awakened)
                {
                    Call(mb, "OnDestroy");
                }
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // ----- Invoke and coroutines -----

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = method, due = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && i.method == method);
        }

        private static void RunInvokes()
        {
            List<PendingInvoke> due = invokes.FindAll(i => i.due <= Time.time);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            invokes.RemoveAll(i => i.due <= Time.time);
            foreach (PendingInvoke i in due)
            {
                if (!i.owner.destroyed && i.owner.gameObject.activeInHierarchy)
                {
                    // A method name that is not found is skipped silently, because Call returns
                    // null for it, while Unity logs an error for an Invoke it cannot call.
                    Call(i.owner, i.method);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            CoroutineState state = new CoroutineState { handle = new Coroutine { owner = owner } };
            state.handle.stack.Push(routine);
            Advance(state);
            if (!state.handle.done)
            {
                coroutines.Add(state);
            }
            return state.handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (CoroutineState state in coroutines)
            {
                if (state.handle.owner == owner)
                {
                    state.handle.stopped = true;
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (CoroutineState state in coroutines.ToArray())
            {
                Coroutine c = state.handle;
                if (c.stopped || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                }
                else if (state.lastFrame != Time.frameCount && Time.time >= state.resumeAt
                    && Time.realtimeSinceStartup >= state.resumeAtRealtime)
                {
                    Advance(state);
                }
            }
            coroutines.RemoveAll(s => s.handle.done);
        }

        private static void Advance(CoroutineState state)
        {
            Coroutine c = state.handle;
            state.lastFrame = Time.frameCount;
            state.resumeAt = 0f;
            state.resumeAtRealtime = 0f;
            while (c.stack.Count > 0)
            {
                if (c.stack.Peek() is WaitingFor waiting)
                {
                    if (!waiting.other.done)
                    {
                        return;
                    }
                    c.stack.Pop();
                    continue;
                }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    c.done = true;
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                if (current is Coroutine other && other != null && !other.done)
                {
                    c.stack.Push(new WaitingFor { other = other });
                    return;
                }
                if (current is WaitForSeconds wait)
                {
                    state.resumeAt = Time.time + wait.seconds;
                }
                else if (current is WaitForSecondsRealtime waitReal)
                {
                    state.resumeAtRealtime = Time.realtimeSinceStartup + waitReal.seconds;
                }
                return;
            }
            c.done = true;
        }

        private sealed class WaitingFor : IEnumerator
        {
            public Coroutine other;
            public object Current { get { return null; } }
            public bool MoveNext() { return false; }
            public void Reset() { }
        }

        // ----- Instantiate -----

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original is ScriptableObject asset)
            {
                ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(asset.GetType(), true);
                Serialization.CopyFields(asset, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                copy.name = asset.name + "(Clone)";
                Call(copy, "Awake");
                Call(copy, "OnEnable");
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            suspended++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component from)
                    {
                        Serialization.CopyFields(from, (Component)pair.Value, map);
                    }
                }
                clone.name = source.name + "(Clone)";
                if (parent != null)
                {
                    clone.transform.SetParent(parent, false);
                }
                if (placed)
                {
                    clone.transform.position = position;
                    clone.transform.rotation = rotation;
                }
                foreach (object made in map.Values)
                {
                    if (made is Component c)
                    {
                        c.OnComponentAdded();
                        ComponentAdded(c);
                    }
                }
            }
            finally
            {
                suspended--;
            }
            if (suspended == 0)
            {
                WakeTree(clone);
            }
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.tag = source.tag;
            clone.layer = source.layer;
            if (!source.activeSelf)
            {
                clone.SetActive(false);
            }
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
            }
            return clone;
        }
    }
}
