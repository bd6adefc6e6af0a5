using UnityEngine;

namespace com.lantavik.travelchef
{
    /// <summary>
    /// Marks the zoom camera's rig in a level (GamePlayManager.cameraZoomManager); the magnifier
    /// itself is driven by CameraZoomUI.
    /// </summary>
    public class CameraZoomManager : MonoBehaviour
    {
    }
}
