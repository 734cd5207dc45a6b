// Stand-in for the community HSBColor script: a colour as hue, saturation, brightness and alpha, each 0..1.
using UnityEngine;

public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(float h, float s, float b, float a)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = a;
    }

    /// <summary>
    /// Converts to RGB. The hue wraps around (1 is red again, like 0); saturation and brightness
    /// are clamped to 0..1; alpha is passed through.
    /// </summary>
    public static Color ToColor(HSBColor hsb)
    {
        float hue = hsb.h - (float)System.Math.Floor(hsb.h);
        float sat = System.Math.Clamp(hsb.s, 0f, 1f);
        float bright = System.Math.Clamp(hsb.b, 0f, 1f);

        // Six 60-degree sectors; within one, a single channel rises or falls linearly.
        float sector = hue * 6f;
        int i = (int)sector % 6;
        float f = sector - (float)System.Math.Floor(sector);
        float p = bright * (1f - sat);
        float q = bright * (1f - sat * f);
        float t = bright * (1f - sat * (1f - f));

        switch (i)
        {
            case 0: return new Color(bright, t, p, hsb.a);
            case 1: return new Color(q, bright, p, hsb.a);
            case 2: return new Color(p, bright, t, hsb.a);
            case 3: return new Color(p, q, bright, hsb.a);
            case 4: return new Color(t, p, bright, hsb.a);
            default: return new Color(bright, p, q, hsb.a);
        }
    }
}
