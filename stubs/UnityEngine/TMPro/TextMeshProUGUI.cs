// Stand-in for the Unity engine's TextMeshPro text component: it holds the text it shows.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;
    }
}
