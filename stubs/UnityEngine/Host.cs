// Stand-in for the Unity player loop: not a Unity API. The host (the example's start, and the
// tests) registers scenes and drives frames through Host.RunFrame; everything else in this folder
// is the part of the engine that the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static string sceneToLoad;

        internal class Invoke
        {
            public MonoBehaviour owner;
            public string method;
            public float next;
            public float rate;
        }

        /// <summary>What SceneManager.LoadScene(name) builds, as the editor's scene would hold it.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Destroys every object of the scene and builds the named one at once.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject o in objects.ToArray()) DestroyNow(o);
            coroutines.Clear();
            invokes.Clear();
            Physics2D.Reset();
            scenes[name]();
        }

        internal static void RequestLoad(string name) { sceneToLoad = name; }

        /// <summary>One frame: Start, physics, Update, invokes, coroutines, animators, tweens, end of frame.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            // deltaTime is the raw frame time times timeScale, with no upper bound, whereas Unity
            // caps Time.deltaTime at Time.maximumDeltaTime, a third of a second by default.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour m in Live<MonoBehaviour>().Where(m => m.awoken && !m.started && m.isActiveAndEnabled))
            {
                m.started = true;
                Send(m, "Start", null);
            }
            // Physics moves once per frame by the scaled frame time, and no FixedUpdate is sent;
            // Unity steps physics and calls FixedUpdate in fixed Time.fixedDeltaTime increments,
            // zero or more times per frame.
            Physics2D.Step(Time.deltaTime);
            MonoBehaviour[] scripts = Live<MonoBehaviour>();
            // Update is the only per-frame message, and Host itself sends no LateUpdate, OnEnable,
            // OnDisable or OnDestroy, all of which Unity calls.
            foreach (MonoBehaviour m in scripts.Where(m => m.started && m.isActiveAndEnabled)) Send(m, "Update", null);
            foreach (Invoke i in invokes.ToArray())
            {
                if (!i.owner.Alive) invokes.Remove(i);
                else if (i.owner.gameObject.activeInHierarchy && Time.time >= i.next)
                {
                    i.next += i.rate;
                    Send(i.owner, i.method, null);
                }
            }
            StepCoroutines(false);
            foreach (Animator a in Live<Animator>()) Guard(() => a.Step(Time.deltaTime));
            DG.Tweening.DOTween.Update(Time.deltaTime, deltaTime);
            StepCoroutines(true);

            foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
            pendingDestroy.Clear();
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
        }

        internal static T[] Live<T>()
        {
            return objects.ToArray().Where(o => o.Alive && o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToArray();
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && (!c.owner.Alive || !c.owner.gameObject.activeInHierarchy)) c.done = true;
                if (c.done) coroutines.Remove(c);
                else if (Ready(c, endOfFrame)) Step(c);
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            switch (c.wait)
            {
                case WaitForEndOfFrame _:
                    return endOfFrame;
                case Coroutine inner:
                    return inner.done;
                case WaitForSeconds w:
                    return !endOfFrame && Time.time >= c.resumeAt;
                case WaitUntil u:
                    return !endOfFrame && Time.frameCount > c.frame && u.predicate();
                // A yielded IEnumerator lands here and only waits one frame, unlike Unity, which
                // runs it as a nested coroutine and resumes after it ends.
                default:
                    return !endOfFrame && Time.frameCount > c.frame;
            }
        }

        internal static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
                c.wait = c.routine.Current;
                c.frame = Time.frameCount;
                if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
            }
        }

        /// <summary>Awake for every script of the object's tree that is now active.</summary>
        internal static void Activated(GameObject o)
        {
            if (!o.activeInHierarchy) return;
            foreach (Component c in o.components.ToArray()) Wake(c);
            foreach (Transform child in o.transform.children.ToArray()) Activated(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour m && !m.awoken && m.Alive)
            {
                m.awoken = true;
                Send(m, "Awake", null);
            }
        }

        /// <summary>Coroutines stop when their object goes inactive, as in Unity.</summary>
        internal static void Deactivated(GameObject o)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner.Alive && !c.owner.gameObject.activeInHierarchy)) c.done = true;
        }

        private static void DestroyNow(Object o)
        {
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                g.transform.parentTransform?.children.Remove(g.transform);
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                c.gameObject?.components.Remove(c);
            }
            o.destroyed = true;
        }

        /// <summary>
        /// Calls a message on a script; private methods and those of base classes count. An exception
        /// is printed and the frame goes on, as in Unity.
        /// </summary>
        internal static void Send(MonoBehaviour target, string name, object value)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                methods[(type, name)] = method;
            }
            // A script without the method is skipped silently; Unity's SendMessage, with its
            // default RequireReceiver option, logs an error when no script of the object has the
            // method.
            if (method == null || !target.Alive) return;
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            Guard(() => method.Invoke(target, args));
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator routine;
        internal readonly MonoBehaviour owner;
        internal object wait;
        internal bool done;
        internal int frame;
        internal float resumeAt;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            this.routine = routine;
            this.owner = owner;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at true, whereas Unity returns false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace); }

        /// <summary>Nothing is drawn here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }
}
