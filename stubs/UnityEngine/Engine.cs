// Stand-in for the Unity engine: the frame loop and message dispatch (Awake, Start, Update, LateUpdate).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static bool inFrame;
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        // Every MonoBehaviour, in DefaultExecutionOrder order, then creation order.
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static long nextCreationIndex;
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static double lastFrameEnd = -1;
        private static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();

        // Runs one frame, at real-time pace: first waits until deltaTime seconds have passed since the last frame ended.
        public static void Frame(float deltaTime)
        {
            // Unity measures each frame's length itself. Here the caller picks deltaTime and the
            // loop sleeps so that frames keep that real-time pace. The first frame after start or
            // Reset does not wait, because lastFrameEnd is still -1.
            if (lastFrameEnd >= 0)
            {
                double wait = lastFrameEnd + deltaTime - clock.Elapsed.TotalSeconds;
                if (wait > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
            }
            Time.Advance(deltaTime);
            Input.NextFrame();
            inFrame = true;
            try
            {
                MonoBehaviour[] current = behaviours.ToArray();
                foreach (MonoBehaviour b in current)
                {
                    if (!b.started && b.awoken && CanRun(b))
                    {
                        b.started = true;
                        Invoke(b, "Start");
                    }
                }
                Physics.SendTriggerMessages();
                Physics.SendMouseMessages();
                foreach (MonoBehaviour b in current)
                {
                    if (b.started && CanRun(b))
                    {
                        Invoke(b, "Update");
                    }
                }
                foreach (MonoBehaviour b in current)
                {
                    if (b.started && CanRun(b))
                    {
                        Invoke(b, "LateUpdate");
                    }
                }
            }
            finally
            {
                inFrame = false;
                Object[] toDestroy = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in toDestroy)
                {
                    obj.DestroyNow();
                }
                behaviours.RemoveAll(b => b.destroyed);
                Input.mouseScrollDelta = Vector2.zero;
                lastFrameEnd = clock.Elapsed.TotalSeconds;
            }
        }

        // Destroys every object and clears the stand-in's state, for a fresh scene.
        public static void Reset()
        {
            inFrame = false;
            pendingDestroy.Clear();
            foreach (GameObject go in new List<GameObject>(GameObject.all))
            {
                go.DestroyNow();
            }
            GameObject.all.Clear();
            behaviours.Clear();
            lastFrameEnd = -1;
            Resources.Clear();
            PlayerPrefs.ClearCache();
            Time.Reset();
            Input.Reset();
        }

        private static bool CanRun(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static void Register(Component c)
        {
            c.creationIndex = nextCreationIndex++;
            if (c is MonoBehaviour b)
            {
                DefaultExecutionOrder order = b.GetType().GetCustomAttribute<DefaultExecutionOrder>(true);
                b.executionOrder = order == null ? 0 : order.order;
                int i = behaviours.Count;
                // Unity leaves the order of scripts with equal execution order undefined. This
                // backward scan inserts a new behaviour after every one with an equal order, so
                // two order-0 behaviours always run in the order they were created.
                while (i > 0 && behaviours[i - 1].executionOrder > b.executionOrder)
                {
                    i--;
                }
                behaviours.Insert(i, b);
            }
        }

        // Awake for every not yet awoken MonoBehaviour on the active objects of this hierarchy.
        internal static void AwakeHierarchy(GameObject root)
        {
            List<MonoBehaviour> toAwake = new List<MonoBehaviour>(root.GetComponentsInChildren<MonoBehaviour>(false));
            toAwake.RemoveAll(b => b.awoken);
            toAwake.Sort((a, b) => a.executionOrder != b.executionOrder ? a.executionOrder.CompareTo(b.executionOrder) : a.creationIndex.CompareTo(b.creationIndex));
            foreach (MonoBehaviour b in toAwake)
            {
                if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    Awake(b);
                }
            }
        }

        internal static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            Invoke(b, "Awake");
        }

        // Calls the named message method if the behaviour has one (any visibility).
        internal static void Invoke(MonoBehaviour b, string methodName, object argument = null)
        {
            MethodInfo method = FindMethod(b.GetType(), methodName, argument?.GetType());
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo FindMethod(Type type, string methodName, Type argumentType)
        {
            (Type, string, Type) key = (type, methodName, argumentType);
            if (methods.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = m.GetParameters();
                    if (parameters.Length == 1 && argumentType != null && parameters[0].ParameterType.IsAssignableFrom(argumentType))
                    {
                        found = m;
                        break;
                    }
                    if (parameters.Length == 0 && found == null)
                    {
                        found = m;
                    }
                }
            }
            methods[key] = found;
            return found;
        }
    }
}
