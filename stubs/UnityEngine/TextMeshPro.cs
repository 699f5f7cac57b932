// Stand-in for the TextMeshPro package and the engine's UI namespace, not the package: text is kept, nothing is drawn.
namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text;
    }

    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }

    public class TMP_Dropdown : UnityEngine.Component
    {
        public int value;
    }

    /// <summary>An input field calls Validate once for each typed character, with its text and caret position.</summary>
    public abstract class TMP_InputValidator
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}

namespace UnityEngine.UI
{
    internal static class Namespace { }
}
