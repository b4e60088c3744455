using UnityEngine;

namespace Launcher.Launcher.Scripts.UI
{
    /// <summary>
    /// The bar that fills from 0 to 1 as a download advances.
    /// </summary>
    public class ProgressBar : MonoBehaviour
    {
        public float Progress;
    }
}
