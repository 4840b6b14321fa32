// Stand-in for the Unity engine: Animator, parameters and a current state whose clip (1 second) plays with game time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        const float clipLength = 1f;

        [SerializeField] private List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();

        [NonSerialized] private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] private float stateStartTime = Time.time;
        [NonSerialized] private float transitionDuration;

        public AnimatorControllerParameter[] parameters
        {
            get { return m_Parameters.ToArray(); }
        }

        // Stand-in only: in the engine the controller asset defines the parameters.
        public void AddParameter(string name, AnimatorControllerParameterType type)
        {
            m_Parameters.Add(new AnimatorControllerParameter { name = name, type = type });
        }

        // Setting a parameter the controller does not have changes nothing.
        bool Has(string name, AnimatorControllerParameterType type)
        {
            return m_Parameters.Exists(p => p.name == name && p.type == type);
        }

        // Animation speeds only change how the engine draws, and the stand-in draws nothing.
        public void SetFloat(string name, float value)
        {
        }

        public void SetBool(string name, bool value)
        {
            if (Has(name, AnimatorControllerParameterType.Bool))
            {
                bools[name] = value;
            }
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void SetTrigger(string name)
        {
            if (Has(name, AnimatorControllerParameterType.Trigger))
            {
                bools[name] = true;
            }
        }

        public void ResetTrigger(string name)
        {
            if (Has(name, AnimatorControllerParameterType.Trigger))
            {
                bools[name] = false;
            }
        }

        // Starts the state from its beginning.
        public void Play(string stateName)
        {
            stateStartTime = Time.time;
            transitionDuration = 0;
        }

        // Starts the state, blending from the previous one for the given seconds.
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration)
        {
            stateStartTime = Time.time;
            transitionDuration = fixedTransitionDuration;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_NormalizedTime = (Time.time - stateStartTime) / clipLength };
        }

        public bool IsInTransition(int layerIndex)
        {
            return Time.time - stateStartTime < transitionDuration;
        }
    }
}
