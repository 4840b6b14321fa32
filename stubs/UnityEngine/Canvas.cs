// Stand-in for the Unity engine: Canvas, the root of the UI, with its scale factor.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        // No canvas scaler: UI units are pixels.
        public float scaleFactor
        {
            get { return 1f; }
        }
    }
}
