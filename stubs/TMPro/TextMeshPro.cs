// Stand-in for TextMesh Pro: text components that hold their text, colour and font material.
// Nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
        private Material material;

        /// <summary>This text's own instance of its font material.</summary>
        public Material fontMaterial { get { return material ?? (material = new Material()); } }
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
