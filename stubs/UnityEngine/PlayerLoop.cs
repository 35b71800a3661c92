// Stand-in for the Unity engine's player loop (not rebuilt here): one call runs one frame of Start, Update,
// coroutines, Invoke timers, tweens and LateUpdate, as the Unity player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, float due)> invocations = new List<(MonoBehaviour, string, float)>();
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>True while a Start, coroutine, Invoke timer, tween or scene load is still to run.</summary>
        public static bool Busy
        {
            get
            {
                return routines.Count > 0 || invocations.Count > 0 || DOTween.tweens.Count > 0 || SceneManager.sceneToLoad != null
                       || starting.Any(mb => !mb.destroyed && mb.gameObject.activeInHierarchy);
            }
        }

        /// <summary>Every live game object, oldest first (the host finds objects by name here).</summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return objects.Where(go => !go.destroyed).ToList(); }
        }

        public static void RunFrame()
        {
            // Time moves by the fixed Time.deltaTime each frame, whatever the wall clock does; in
            // Unity both follow real elapsed time.
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour mb in starting.ToList().Where(mb => !mb.destroyed && mb.gameObject.activeInHierarchy))
            {
                starting.Remove(mb);
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in behaviours.ToList().Where(mb => mb.update != null && !mb.destroyed && mb.gameObject.activeInHierarchy))
            {
                Run(mb.update);
            }
            foreach (Coroutine routine in routines.ToList())
            {
                // Only an AsyncOperation holds a coroutine back; any other yielded value, such as
                // a nested coroutine or a wait for seconds, resumes it next frame, where Unity
                // would wait for it.
                if (routine.wait is AsyncOperation op && !op.isDone)
                {
                    continue;
                }
                routine.wait = null;
                if (Step(routine))
                {
                    routines.Remove(routine);
                }
            }
            foreach (var invocation in invocations.Where(i => i.due <= Time.time).ToList())
            {
                invocations.Remove(invocation);
                Call(invocation.target, invocation.method);
            }
            DOTween.Step(Time.deltaTime);
            foreach (MonoBehaviour mb in behaviours.ToList().Where(mb => mb.lateUpdate != null && !mb.destroyed && mb.gameObject.activeInHierarchy))
            {
                Run(mb.lateUpdate);
            }
            Input.Clear();
            // Destroyed objects leave the lists here, at once, rather than one by one.
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(mb => mb.destroyed);
            starting.RemoveAll(mb => mb.destroyed);
            if (SceneManager.sceneToLoad != null)
            {
                SceneManager.Load();
            }
        }

        /// <summary>Runs frames until nothing is pending (at most maxFrames), waiting for web requests as it goes.</summary>
        public static void RunUntilIdle(int maxFrames = 20000)
        {
            for (int i = 0; i < maxFrames && Busy; i++)
            {
                RunFrame();
                if (routines.Any(r => r.wait is AsyncOperation op && !op.isDone))
                {
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>Starts from an empty world: every object destroyed, timers, tweens, input and time cleared.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                go.Destroy();
            }
            objects.Clear();
            starting.Clear();
            behaviours.Clear();
            routines.Clear();
            invocations.Clear();
            errors.Clear();
            DOTween.tweens.Clear();
            Input.Clear();
            SceneManager.sceneToLoad = null;
            Time.time = 0;
        }

        internal static void Wake(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().Where(mb => !mb.awoken).ToList())
            {
                Awake(mb);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Wake(child.gameObject);
                }
            }
        }

        internal static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            mb.update = Message(mb, "Update");
            mb.lateUpdate = Message(mb, "LateUpdate");
            behaviours.Add(mb);
            starting.Add(mb);
            Call(mb, "Awake");
        }

        internal static void Destroyed(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
                // Coroutines end only when their owner is destroyed; Unity also ends them when the
                // owner's object is deactivated, which this stub does not.
                routines.RemoveAll(r => ReferenceEquals(r.owner, mb));
                invocations.RemoveAll(i => ReferenceEquals(i.target, mb));
            }
            c.destroyed = true;
        }

        internal static void Invoke(MonoBehaviour target, string method, float time)
        {
            invocations.Add((target, method, Time.time + time));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            if (!Step(coroutine))
            {
                routines.Add(coroutine);
            }
            return coroutine;
        }

        /// <summary>Runs a coroutine to its next yield; true when it has ended.</summary>
        static bool Step(Coroutine routine)
        {
            try
            {
                if (!routine.routine.MoveNext())
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Report(e);
                return true;
            }
            routine.wait = routine.routine.Current;
            return false;
        }

        static Action Message(MonoBehaviour mb, string name)
        {
            for (Type type = mb.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null && method.ReturnType == typeof(void))
                {
                    return (Action)Delegate.CreateDelegate(typeof(Action), mb, method);
                }
            }
            return null;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            Action message = Message(mb, name);
            if (message != null)
            {
                Run(message);
            }
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        /// <summary>As in Unity, an exception in a message is logged and the frame goes on.</summary>
        internal static void Report(Exception e)
        {
            errors.Add(e);
            Debug.LogError(e.ToString());
        }
    }
}
