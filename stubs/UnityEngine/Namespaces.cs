// Stand-in for the Unity engine: namespaces the launcher's files import. A namespace reaches
// another assembly only through a type, so each holds one of the engine's types, empty.
namespace UnityEngine.Events
{
    public class UnityEvent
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
