// Stand-in for the Unity engine (UnityEngine): Random (UnityEngine.Random). Only what src/ and the other stand-ins call.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        // low..high, both ends included.
        public static float Range(float low, float high) => low + (high - low) * (float)(rng.Next(0, 16777217) / 16777216.0);

        // low included, high excluded; equal bounds give low.
        public static int Range(int low, int high) => (int)(low + (long)(rng.NextDouble() * ((long)high - low)));
    }
}
