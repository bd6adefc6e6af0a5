// Stand-in for the Unity engine (UnityEngine): Color, Gradient and its keys. Only what src/ and the other stand-ins call.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color green => new Color(0, 1, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public static Color yellow => new Color(1, 1, 0, 1);
        public static Color cyan => new Color(0, 1, 1, 1);
        public static Color magenta => new Color(1, 0, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
        public static Color clear => new Color(0, 0, 0, 0);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(r {0:0.###}, g {1:0.###}, b {2:0.###}, a {3:0.###})", r, g, b, a);
    }

    // Nothing reads gradients back here (nothing is drawn): the keys and SetKeys only take what src/ passes.
    [Serializable]
    public struct GradientColorKey
    {
        public GradientColorKey(Color colour, float at) { }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public GradientAlphaKey(float alpha, float at) { }
    }

    [Serializable]
    public class Gradient
    {
        public void SetKeys(GradientColorKey[] colours, GradientAlphaKey[] alphas) { }
    }
}
