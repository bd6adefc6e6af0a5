// Stand-in for the Unity engine (UnityEngine): Camera — main, screen <-> world projection, and frame "rendering" through
// OnRenderImage. Only what src/ calls. A frame is a blank image of the background colour, the size of Screen or targetTexture.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour, IEngineRender
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = Color.black;
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera, active in hierarchy, tagged "MainCamera".</summary>
        public static Camera main => Engine.AllObjects<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
        public static int allCamerasCount => Engine.AllObjects<Camera>().Count(c => c.isActiveAndEnabled);

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        // width over height of the view
        float Aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

        /// <summary>Screen pixels (z = distance in front of the camera) to a world point; the view is orthographic.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 screenPoint)
        {
            float halfH = orthographicSize, halfW = halfH * Aspect;
            var local = new Vector3((screenPoint.x / pixelWidth * 2f - 1f) * halfW, (screenPoint.y / pixelHeight * 2f - 1f) * halfH, screenPoint.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>A world point to screen pixels; z is its distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 worldPoint)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (worldPoint - transform.position);
            float halfH = orthographicSize, halfW = halfH * Aspect;
            return new Vector3((local.x / halfW + 1f) * 0.5f * pixelWidth, (local.y / halfH + 1f) * 0.5f * pixelHeight, local.z);
        }

        // Render phase: the blank image of the background colour goes through OnRenderImage(source, destination) of the
        // object's enabled scripts, or straight to the destination when none has it; a null destination is the screen.
        void IEngineRender.EngineRender()
        {
            RenderTexture source = RenderTexture.GetTemporary(pixelWidth, pixelHeight);
            source.Fill(backgroundColor);
            RenderTexture previous = RenderTexture.active;
            if (!SendMessageArgs("OnRenderImage", source, targetTexture)) Graphics.Blit(source, targetTexture);
            RenderTexture.active = previous;
            RenderTexture.ReleaseTemporary(source);
        }
    }
}
