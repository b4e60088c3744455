// Stand-in for the Unity engine: namespaces the launcher's files import. A namespace reaches
// another assembly only through a type, so each holds one of the engine's types, empty but for
// the members the launcher calls.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A list of actions that Invoke calls in the order they were added.</summary>
    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image
    {
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
    }
}
