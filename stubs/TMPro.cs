// Stand-in for TextMeshPro (namespace TMPro), not the package: only the members that src/ calls.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text;
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : MonoBehaviour
    {
        public TMP_Text textComponent;

        // The field's text is what its text component shows.
        public string text { get => textComponent.text; set => textComponent.text = value; }
    }
}
