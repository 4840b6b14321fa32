// Stand-in for the Unity engine: UnityEvent and UnityAction, the listener lists of UI buttons and dropdowns.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners added at run time are not copied with the object (as in the engine).
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> listeners;

        public void AddListener(UnityAction call)
        {
            (listeners ??= new List<UnityAction>()).Add(call);
        }

        public void Invoke()
        {
            if (listeners == null)
            {
                return;
            }
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> listeners;

        public void AddListener(UnityAction<T0> call)
        {
            (listeners ??= new List<UnityAction<T0>>()).Add(call);
        }

        public void Invoke(T0 arg0)
        {
            if (listeners == null)
            {
                return;
            }
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
