// Stand-in of the Unity engine: UnityEngine.UI.Text and BaseVertexEffect (a quad per character, run through the effects).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;

        /// <summary>
        /// Stand-in API: one quad (4 vertices: top-left, top-right, bottom-right, bottom-left) per character of text,
        /// '\n' included; each character is fontSize/2 wide, each line fontSize high, lines start at x = 0 going down
        /// from y = 0. Then every enabled BaseVertexEffect on the object modifies the list, as Unity does when it draws.
        /// </summary>
        public List<UIVertex> GetVertices()
        {
            var verts = new List<UIVertex>();
            float w = fontSize / 2f, h = fontSize, x = 0f, y = 0f;
            foreach (char c in text ?? "")
            {
                verts.Add(V(x, y)); verts.Add(V(x + w, y)); verts.Add(V(x + w, y - h)); verts.Add(V(x, y - h));
                if (c == '\n') { x = 0f; y -= h; } else x += w;
            }
            foreach (BaseVertexEffect effect in GetComponents<BaseVertexEffect>())
                if (effect.enabled) effect.ModifyVertices(verts);
            return verts;
        }

        UIVertex V(float x, float y) { return new UIVertex { position = new Vector3(x, y, 0f), color = color }; }
    }

    public abstract class BaseVertexEffect : UIBehaviour
    {
        protected BaseVertexEffect() { }
        /// <summary>The Graphic on the same object.</summary>
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyVertices(List<UIVertex> verts);
    }
}
