// Stand-in for Unity's player loop: Engine is the stand-in's own class with which the host steps
// frames on simulated time and loads scenes; Time, coroutines (Coroutine, WaitForSeconds),
// AsyncOperation, Debug and the inspector attributes are Unity's.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static string pendingScene;
        static AsyncOperation pendingOperation;

        internal static event Action Tick;

        public static int Frame { get; private set; }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static AsyncOperation LoadScene(string name)
        {
            pendingScene = name;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        public static void Step(float seconds)
        {
            Frame++;
            Time.Advance(seconds);
            if (pendingScene != null)
                LoadPendingScene();
            List<Behaviour> behaviours = GameObject.AllComponents<Behaviour>();
            foreach (Behaviour b in behaviours)
            {
                if (!b.started && b.awoken && b.enabled && !b.IsDestroyed && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            // Physics steps once a frame by deltaTime, and no FixedUpdate or LateUpdate message is
            // sent. Unity runs physics and FixedUpdate on a fixed timestep and sends LateUpdate
            // after Update.
            Physics.Simulate(Time.deltaTime);
            foreach (Behaviour b in behaviours)
            {
                if (b.started && b.enabled && !b.IsDestroyed && b.gameObject.activeInHierarchy)
                    b.Send("Update");
            }
            foreach (Coroutine c in coroutines.ToArray())
                c.Step();
            coroutines.RemoveAll(c => c.done);
            Tick?.Invoke();
            Renderer.CheckVisibility();
            ProcessDestroys();
            Input.EndFrame();
        }

        // Every root object of the loaded scene, those the game made too: the host walks them.
        public static List<GameObject> RootObjects() => GameObject.Roots();

        public static void Reset()
        {
            GameObject.DestroyAll();
            coroutines.Clear();
            destroys.Clear();
            pendingScene = null;
            Time.Reset();
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            AsyncOperation operation = pendingOperation;
            pendingScene = null;
            GameObject.DestroyAll();
            destroys.Clear();
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }

            build();
            operation.Finish();
        }

        internal static void AddCoroutine(Coroutine c)
        {
            coroutines.Add(c);
        }

        internal static void ScheduleDestroy(Object obj, float at)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, at));
        }

        static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
            {
                if (d.Value <= Time.time)
                {
                    destroys.Remove(d);
                    Object.DestroyNow(d.Key);
                }
            }
        }
    }

    public static class Time
    {
        static float scale = 1f;

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float time { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            deltaTime = seconds * scale;
            unscaledTime += seconds;
            time += deltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done;
        int resumeFrame;
        float resumeTime;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal void Step()
        {
            if (done)
                return;
            if (owner.IsDestroyed || !owner.gameObject.activeInHierarchy)
            {
                Stop();
                return;
            }
            if (Engine.Frame < resumeFrame || Time.time < resumeTime || (waitFor != null && !waitFor.done))
                return;
            Resume();
        }

        internal void Resume()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                Stop();
                return;
            }
            object current = routine.Current;
            resumeFrame = Engine.Frame + 1;
            resumeTime = 0f;
            waitFor = null;
            // Any other yielded value, an AsyncOperation included, just waits one frame here;
            // Unity holds a coroutine that yields an AsyncOperation until the operation is done.
            if (current is WaitForSeconds wait)
                resumeTime = Time.time + wait.seconds;
            else if (current is Coroutine other)
                waitFor = other;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        public float progress { get; private set; }

        /// <summary>
        /// Stored but ignored: the scene still loads in full on the next Step, unlike Unity, where
        /// false holds the load back at a progress of 0.9.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        internal void Finish()
        {
            progress = 1f;
            isDone = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }

        /// <summary>
        /// Does nothing in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
