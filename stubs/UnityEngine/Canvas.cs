// Stand-in for the Unity engine: Canvas, the root of the UI, with its scale factor.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        [SerializeField] private float m_ScaleFactor = 1f;

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = value; }
        }
    }
}
