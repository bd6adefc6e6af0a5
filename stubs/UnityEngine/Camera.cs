// Stand-in for the Unity engine (UnityEngine): Camera — main, screen <-> world projection, and frame "rendering" through
// OnRenderImage. Only what src/ calls. A frame is a blank image of the background colour, the size of Screen or targetTexture.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour, IEngineRender
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public Color backgroundColor = new Color(49 / 255f, 77 / 255f, 121 / 255f, 5 / 255f);
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera, active in hierarchy, tagged "MainCamera".</summary>
        public static Camera main => Engine.AllObjects<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
        public static int allCamerasCount => Engine.AllObjects<Camera>().Count(c => c.isActiveAndEnabled);

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

        // half the view's height in world units at the given distance in front of the camera
        float HalfHeight(float distance) => orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        /// <summary>Screen pixels (z = distance in front of the camera) to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeight(position.z), halfW = halfH * aspect;
            var local = new Vector3((position.x / pixelWidth * 2f - 1f) * halfW, (position.y / pixelHeight * 2f - 1f) * halfH, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>A world point to screen pixels; z is its distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = HalfHeight(local.z), halfW = halfH * aspect;
            return new Vector3((local.x / halfW + 1f) * 0.5f * pixelWidth, (local.y / halfH + 1f) * 0.5f * pixelHeight, local.z);
        }

        // Render phase: the blank image of the background colour goes through OnRenderImage(source, destination) of the
        // object's enabled scripts, or straight to the destination when none has it; a null destination is the screen.
        void IEngineRender.EngineRender()
        {
            RenderTexture source = RenderTexture.GetTemporary(pixelWidth, pixelHeight, 24);
            source.Fill(backgroundColor);
            RenderTexture previous = RenderTexture.active;
            if (!SendMessageArgs("OnRenderImage", source, targetTexture)) Graphics.Blit(source, targetTexture);
            RenderTexture.active = previous;
            RenderTexture.ReleaseTemporary(source);
        }
    }
}
