// Stand-in for the Unity engine: a component attached to a GameObject. It rebuilds no engine.
namespace UnityEngine
{
    public class MonoBehaviour
    {
        public GameObject gameObject { get; internal set; }
    }
}
