using UnityEngine;

namespace com.lantavik.travelchef
{
    /// <summary>
    /// The drawing magnifier: shown while a line is drawn, its camera centred on the last draw
    /// point. An infinite point hides it.
    /// </summary>
    public class CameraZoomUI : MonoBehaviour
    {
        [Header("REFERENCES ----------------------")]
        public GameObject magnifier;
        // Follows the draw point; GamePlayManager.cameraZoom when not set.
        public Camera zoomCamera;

        [Header("DO NOT SET ----------------------")]
        public GamePlayManager gamePlayManager;

        void Start()
        {
            // GamePlayManager.instance is set in its Awake, so it is there for every Start.
            gamePlayManager = GamePlayManager.instance;
            if (gamePlayManager != null)
            {
                gamePlayManager.cameraZoomUI = this;
                if (zoomCamera == null)
                {
                    zoomCamera = gamePlayManager.cameraZoom;
                }
            }
            OnDrawPoint(Vector2.positiveInfinity);
        }

        public void OnDrawPoint(Vector2 point)
        {
            bool show = !float.IsInfinity(point.x) && !float.IsInfinity(point.y);
            if (magnifier != null)
            {
                magnifier.SetActive(show);
            }
            if (zoomCamera != null)
            {
                zoomCamera.enabled = show;
                if (show)
                {
                    zoomCamera.transform.position = new Vector3(point.x, point.y, zoomCamera.transform.position.z);
                }
            }
        }
    }
}
