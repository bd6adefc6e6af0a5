// Stand-in for the Unity engine (UnityEngine): Rect and Bounds. Only what src/ and the other stand-ins call.
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public float x { get; }
        public float y { get; }
        public float width { get; }
        public float height { get; }
    }

    public struct Bounds
    {
        Vector3 centre, half;

        public Bounds(Vector3 middle, Vector3 size) { centre = middle; half = size * 0.5f; }

        public Vector3 min => centre - half;
        public Vector3 max => centre + half;
    }
}
