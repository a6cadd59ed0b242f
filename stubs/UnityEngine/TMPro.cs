// Stand-in for TextMeshPro: a text whose preferred size is measured plainly from its longest line
// and its line count, the dropdown's value, and the input validator's base class.
using System.Linq;
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        const float CharacterWidth = 10f, LineHeight = 20f;
        public string text = "";

        public float preferredWidth => text.Split('\n').Max(line => line.Length) * CharacterWidth;
        public float preferredHeight => text.Split('\n').Length * LineHeight;
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        public int value;
    }

    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
