// Stand-in of the Unity engine: UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, RawImage) and layout pieces, data only.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        /// <summary>Nothing is drawn; Text.GetVertices builds its quads when asked.</summary>
        public virtual void SetVerticesDirty() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        /// <summary>Clamped to 0..1, as in Unity.</summary>
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class GraphicRaycaster : UIBehaviour { }
    public class ScrollRect : UIBehaviour { }
    public class ContentSizeFitter : UIBehaviour { }
}
