// Stand-in for the Unity engine's player loop, for the host that plays the engine's part:
// Engine.Frame() runs one frame as Unity orders it (Start before an object's first Update,
// Update, coroutines, OnGUI, then WaitForEndOfFrame), with Time.deltaTime as the frame step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

        /// <summary>Game time that one frame takes.</summary>
        public static float FrameStep = 1f / 30f;

        internal static void Add(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            // Awake is sent at once here, even when the GameObject is inactive; Unity waits until
            // the object is first active.
            Send(mb, "Awake");
        }

        internal static void Send(MonoBehaviour mb, string message)
        {
            for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(mb, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return;
            }
        }

        static bool Live(MonoBehaviour mb)
        {
            if (!mb || !mb.enabled) return false;
            for (var t = mb.transform; t != null; t = t.parent)
                if (!t.gameObject.activeSelf) return false;
            return true;
        }

        public static void Frames(int count)
        {
            for (var i = 0; i < count; i++) Frame();
        }

        public static void Frame()
        {
            // deltaTime is always FrameStep here, so game time moves by a fixed step each frame;
            // in Unity it is the measured time of the frame.
            Time.deltaTime = FrameStep;
            Time.time += FrameStep;
            Time.frameCount++;
            behaviours.RemoveAll(mb => !mb);
            var live = behaviours.Where(Live).ToArray();
            foreach (var mb in live)
                if (started.Add(mb)) Send(mb, "Start");
            foreach (var mb in live.Where(Live))
                Send(mb, "Update");
            foreach (var op in operations.ToArray())
                op.Step();
            Resume(c => !(c.current is WaitForEndOfFrame));
            GUILayout.BeginPass();
            // OnGUI runs once per frame here; Unity calls it at least twice each frame, once for
            // layout and once for repaint.
            foreach (var mb in behaviours.Where(Live).ToArray())
                Send(mb, "OnGUI");
            GUILayout.EndPass();
            Resume(c => c.current is WaitForEndOfFrame);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            if (c.MoveNext()) coroutines.Add(c);
            return c;
        }

        static void Resume(Func<Coroutine, bool> phase)
        {
            foreach (var c in coroutines.Where(phase).ToArray())
            {
                // Only a destroyed owner ends its coroutines here; in Unity, deactivating the
                // owner's GameObject stops them too.
                if (!c.owner) { coroutines.Remove(c); continue; }
                if (c.frame == Time.frameCount && !(c.current is WaitForEndOfFrame)) continue;
                if (c.current is WaitForSeconds w && Time.time < w.until) continue;
                if (c.current is AsyncOperation op && !op.isDone) continue;
                if (!c.MoveNext()) coroutines.Remove(c);
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object current;
        internal int frame;

        internal bool MoveNext()
        {
            bool done;
            frame = Time.frameCount;
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                done = true;
            }
            current = done ? null : routine.Current;
            if (current is WaitForSeconds w) w.until = Time.time + w.seconds;
            return !done;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    /// <summary>An operation that the engine finishes over later frames: loaded first (progress 0.9),
    /// then, once allowSceneActivation holds, activated (the given action runs, isDone, progress 1).</summary>
    public class AsyncOperation
    {
        readonly Action activate;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; private set; }
        public float progress { get; private set; }

        public AsyncOperation(Action activate)
        {
            this.activate = activate;
            Engine.operations.Add(this);
        }

        internal void Step()
        {
            if (progress < 0.9f) progress = 0.9f;
            else if (allowSceneActivation)
            {
                activate?.Invoke();
                progress = 1f;
                isDone = true;
                Engine.operations.Remove(this);
            }
        }
    }
}
