// Stand-in of TextMesh Pro: the text components (TMP_Text, TextMeshProUGUI, TextMeshPro), data only, with link info from <link> tags.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public abstract class TMP_Text : MaskableGraphic
    {
        string current = "";
        TMP_TextInfo info;

        /// <summary>Setting it rebuilds textInfo on its next read.</summary>
        public string text { get { return current; } set { current = value ?? ""; info = null; } }
        public float fontSize { get; set; } = 36f;
        public float lineSpacing { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public TMP_TextInfo textInfo { get { return info ?? (info = new TMP_TextInfo(current)); } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder { get; set; }
    }
}
