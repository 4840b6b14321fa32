// Stand-in for the Unity engine: AnimatorControllerParameter, a parameter of an animator's controller.
using System;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Bool = 4,
        Trigger = 9
    }

    [Serializable]
    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }
}
