// Stand-in of TextMesh Pro: TMP_TextUtilities.FindIntersectingLink, by a plain rule (no glyph layout).
using UnityEngine;

namespace TMPro
{
    public static class TMP_TextUtilities
    {
        /// <summary>
        /// Plain rule: -1 when the text has no link or the point (screen space; camera unused) lies outside the
        /// world corners of the text's RectTransform (a text without one counts as hit everywhere). Inside, the rect is
        /// cut into as many equal horizontal bands as there are links, top to bottom, and the band's link is the answer;
        /// so a text with one link answers that link.
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            if (text == null) return -1;
            int count = text.textInfo.linkCount;
            if (count == 0) return -1;
            RectTransform rt = text.transform as RectTransform;
            if (rt == null) return 0;
            var c = new Vector3[4];
            rt.GetWorldCorners(c);
            float xMin = Mathf.Min(c[0].x, c[2].x), xMax = Mathf.Max(c[0].x, c[2].x);
            float yMin = Mathf.Min(c[0].y, c[2].y), yMax = Mathf.Max(c[0].y, c[2].y);
            if (position.x < xMin || position.x > xMax || position.y < yMin || position.y > yMax) return -1;
            if (yMax <= yMin) return 0;
            int band = (int)((yMax - position.y) / (yMax - yMin) * count);
            return Mathf.Clamp(band, 0, count - 1);
        }
    }
}
