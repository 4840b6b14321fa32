/*
 * Stores a colour as hue, saturation, value and alpha, and converts to and from Color implicitly,
 * with alpha passed through unchanged.
 */
using UnityEngine;

/// <summary>
/// A colour as hue, saturation and value (each 0 to 1) with alpha; converts to and from Color.
/// </summary>
public struct ColorHSV
{
    public float h;
    public float s;
    public float v;
    public float a;

    public ColorHSV(float h, float s, float v, float a)
    {
        this.h = h;
        this.s = s;
        this.v = v;
        this.a = a;
    }

    public static implicit operator ColorHSV(Color c)
    {
        float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
        float min = Mathf.Min(c.r, Mathf.Min(c.g, c.b));
        float delta = max - min;
        float hue = 0;
        if (delta > 0)
        {
            if (max == c.r)
            {
                hue = (c.g - c.b) / delta;
            }
            else if (max == c.g)
            {
                hue = 2 + (c.b - c.r) / delta;
            }
            else
            {
                hue = 4 + (c.r - c.g) / delta;
            }
            hue /= 6;
            // Magenta (1,0,1) takes the red branch: hue (0-1)/1 = -1, divided by 6 gives -1/6,
            // wrapped here to 5/6.
            if (hue < 0)
            {
                hue += 1;
            }
        }
        // Greys have no spread, so hue and saturation stay 0; the max > 0 check keeps black from
        // dividing by zero.
        return new ColorHSV(hue, max > 0 ? delta / max : 0, max, c.a);
    }

    public static implicit operator Color(ColorHSV c)
    {
        // Hues outside 0 to 1 wrap, so 1.25 acts as 0.25; the whole part of six times the hue
        // picks the sector.
        float hue = (c.h - Mathf.Floor(c.h)) * 6;
        int sector = (int)hue;
        float f = hue - sector;
        float p = c.v * (1 - c.s);
        float q = c.v * (1 - c.s * f);
        float t = c.v * (1 - c.s * (1 - f));
        switch (sector)
        {
            case 0: return new Color(c.v, t, p, c.a);
            case 1: return new Color(q, c.v, p, c.a);
            case 2: return new Color(p, c.v, t, c.a);
            case 3: return new Color(p, q, c.v, c.a);
            case 4: return new Color(t, p, c.v, c.a);
            // Hue 5/6 lands here with f 0, giving (v, p, v), which is magenta (1,0,1) at full
            // saturation and value.
            default: return new Color(c.v, p, q, c.a);
        }
    }
}
