// A plain stand-in for TextMeshPro (text rendering, not rebuilt): the text and colour are kept, nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text;
        public Color color = Color.white;
    }
}
