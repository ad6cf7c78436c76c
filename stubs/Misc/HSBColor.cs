// Stand-in of the HSBColor helper: a working replacement, colour as hue, saturation, brightness (all 0..1) and alpha.
using System;
using UnityEngine;

public struct HSBColor
{
    public float h, s, b, a;

    public HSBColor(float h, float s, float b, float a = 1f) { this.h = h; this.s = s; this.b = b; this.a = a; }

    public static HSBColor FromColor(Color color)
    {
        float max = Math.Max(color.r, Math.Max(color.g, color.b));
        float min = Math.Min(color.r, Math.Min(color.g, color.b));
        float delta = max - min;
        float hue = 0f;
        if (delta > 0f)
        {
            if (max == color.r) hue = (color.g - color.b) / delta;
            else if (max == color.g) hue = 2f + (color.b - color.r) / delta;
            else hue = 4f + (color.r - color.g) / delta;
            hue /= 6f;
            if (hue < 0f) hue += 1f;
        }
        return new HSBColor(hue, max > 0f ? delta / max : 0f, max, color.a);
    }

    /// <summary>Hue wraps around (any value, 1 = a full turn); saturation and brightness are clamped to 0..1.</summary>
    public Color ToColor()
    {
        float sat = Math.Clamp(s, 0f, 1f), bri = Math.Clamp(b, 0f, 1f);
        float hue = (h - (float)Math.Floor(h)) * 6f;
        int sector = (int)hue % 6;
        float f = hue - (float)Math.Floor(hue);
        float p = bri * (1f - sat), q = bri * (1f - sat * f), t = bri * (1f - sat * (1f - f));
        switch (sector)
        {
            case 0: return new Color(bri, t, p, a);
            case 1: return new Color(q, bri, p, a);
            case 2: return new Color(p, bri, t, a);
            case 3: return new Color(p, q, bri, a);
            case 4: return new Color(t, p, bri, a);
            default: return new Color(bri, p, q, a);
        }
    }
}
