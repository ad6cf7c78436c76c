/*
 * Spreads the characters of a UI Text by shifting each glyph's four vertices sideways in
 * proportion to the glyph's position in its line. The shift is scaled by font size, and each line
 * is pulled back by a share of its added width so left, centre and right alignment still hold.
 * Setting spacing marks the graphic's vertices dirty so the mesh is rebuilt.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
    // This effect modifies spacing of characters rendered by the UI Text component.
    [AddComponentMenu("UI/Effects/Letter Spacing", 14)]
    public class LetterSpacing : BaseVertexEffect
    {
        [SerializeField]
        private float m_spacing;
        protected LetterSpacing()
        {}

        public float spacing
        {
            get { return m_spacing; }
            set
            {
                // Skips the rebuild when the value has not changed.
                if (m_spacing == value)
                    return;
                m_spacing = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public override void ModifyVertices(List<UIVertex> verts)
        {
            if (!IsActive())
                return;

			Text text = GetComponent<Text>();
			if (text == null)
            {
                Debug.LogWarning("LetterSpacing: Missing Text component");
                return;
            }

            // Split the text by line. Used to remember where padding should be applied.
            string[] lines = text.text.Split('\n');

            Vector3 modifier;
            // Spacing is in hundredths of the font size: spacing 10 at font size 40 moves each
            // next glyph 4 units.
            float modifierX = spacing * text.fontSize/100f;

            float alignmentFactor;
            switch (text.alignment)
            {
            case TextAnchor.LowerLeft:
            case TextAnchor.MiddleLeft:
            case TextAnchor.UpperLeft:
                alignmentFactor = 0f;
                break;
            case TextAnchor.LowerCenter:
            case TextAnchor.MiddleCenter:
            case TextAnchor.UpperCenter:
                alignmentFactor = 0.5f;
                break;
            case TextAnchor.LowerRight:
            case TextAnchor.MiddleRight:
            case TextAnchor.UpperRight:
                alignmentFactor = 1f;
                break;
            default:
                alignmentFactor = 0f;
                break;
            }

            int glyphIndex = 0;
            for(int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
            {
                string line = lines[lineIndex];
                // For a centred five-character line with modifierX 4, lineOffset is 4*4*0.5 = 8,
                // and the glyphs shift by -8, -4, 0, 4 and 8, keeping the line centred.
                float lineOffset = (line.Length - 1) * modifierX * alignmentFactor;
                for(int characterIndex = 0; characterIndex < line.Length; characterIndex++)
                {
                    // Each character is taken to be one quad of four consecutive vertices. The
                    // method stops once a quad would run past the end of the list.
                    int i = glyphIndex * 4;
                    int end = glyphIndex * 4 + 3;

                    if (end > verts.Count - 1)
                    {
                        return;
                    }

                    modifier = Vector3.right * (modifierX * characterIndex - lineOffset);

                    UIVertex v = verts[i];
                    UIVertex v1 = verts[i + 1];
                    UIVertex v2 = verts[i + 2];
                    UIVertex v3 = verts[i + 3];
                    v.position += modifier;
                    v1.position += modifier;
                    v2.position += modifier;
                    v3.position += modifier;
                    verts[i] = v;
                    verts[i + 1] = v1;
                    verts[i + 2] = v2;
                    verts[i + 3] = v3;
                    glyphIndex += 1;
                }
                // Skips the quad assumed for the newline character that ended this line.
                glyphIndex += 1;
            }
        }
    }
}
