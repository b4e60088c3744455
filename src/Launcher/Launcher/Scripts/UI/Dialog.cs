using UnityEngine;

namespace Launcher.Launcher.Scripts.UI
{
    public class Dialog : MonoBehaviour
    {
    }
}
