using UnityEngine;
using UnityEngine.Events;

namespace com.lantavik.travelchef
{
    /// <summary>
    /// Base of the line drawers. Each instance holds one line; the DrawerManager makes one per line,
    /// sets its draw area and ink color and listens to the events below.
    /// </summary>
    public abstract class Drawer : MonoBehaviour
    {
        [Header("Drawer settings -----")]
        public bool debugMode = false;
        public float minDistanceBetweenPoints = 0.1f;
        // Density of the line's collider once it becomes a physics body (mass = density x area).
        public float density = 1f;

        [Header("DO NOT SET -----")]
        public DrawerManager drawerManager;

        [System.NonSerialized]
        public UnityAction onLineStart;
        [System.NonSerialized]
        public UnityAction<Vector2> onDrawingHover;
        [System.NonSerialized]
        public UnityAction<RaycastHit2D[], Drawer, Vector2> onLineCollision;
        [System.NonSerialized]
        public UnityAction onLineEnded;
        // (ink added by the last point, ink of this line so far)
        [System.NonSerialized]
        public UnityAction<float, float> onUpdateInk;

        public abstract void SetDrawArea(Transform drawArea);

        public abstract void DrawPoints(Vector2[] points);

        public abstract void EndDrawing(bool executeCallback = true, bool force = false);

        public abstract void DoMaterialize();

        public abstract void Reset();

        public abstract void SetInkColor(Color color);

        public void Log(string msg)
        {
            if (debugMode || (drawerManager != null && drawerManager.debug))
            {
                Debug.Log("Drawer " + Time.unscaledTime + " " + gameObject.name + ": " + msg);
            }
        }
    }
}
