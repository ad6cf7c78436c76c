// Stand-in of TextMesh Pro: the old TextContainer (the text's anchor), data only.
using UnityEngine.EventSystems;

namespace TMPro
{
    public enum TextContainerAnchors { TopLeft, Top, TopRight, Left, Middle, Right, BottomLeft, Bottom, BottomRight, Custom }

    public class TextContainer : UIBehaviour
    {
        public TextContainerAnchors anchorPosition { get; set; } = TextContainerAnchors.Middle;
    }
}
