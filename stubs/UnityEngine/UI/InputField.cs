// Stand-in for the Unity engine: UI InputField, a text the user types.
namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
