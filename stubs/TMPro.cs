// Stand-in for TextMesh Pro: the text component, with only the member the scripts call.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text;
    }
}
