using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace com.lantavik.travelchef
{
    /// <summary>
    /// Makes one drawer per line inside the draw area and keeps the level's ink and line budget.
    /// The drawers read the mouse themselves; when one ends its line the next one is made, until no
    /// line or no ink is left, which raises onDrawingOver.
    /// </summary>
    public class DrawerManager : MonoBehaviour
    {
        [Header("-------- Debug ----------")]
        public bool debug = false;

        [Header("-------- REFERENCES ----------")]
        public Drawer drawerPrefab;
        // Needs a BoxCollider2D: points are only taken inside it.
        public Transform drawArea;

        [Header("-------- DO NOT SET ----------")]
        public float totalInkAllowed;
        public int totalLinesAllowed;
        public Color inkColor = Color.black;
        public float totalInkUsed = 0;
        public int totalLinesUsed = 0;
        public Vector2 lastPointAdded = Vector2.positiveInfinity;

        // (totalInkUsed, totalInkRemainingPercent)
        [System.NonSerialized]
        public UnityAction<float, float> onEvaluateInk;
        // (linesUsed, linesRemaining)
        [System.NonSerialized]
        public UnityAction<int, int> onEvaluateLines;
        [System.NonSerialized]
        public UnityAction onDrawingOver;
        [System.NonSerialized]
        public UnityAction onInkOver;

        private GamePlayManager gamePlayManager;
        private List<Drawer> drawers = new List<Drawer>();
        private Drawer currentDrawer;
        private bool paused = false;
        private bool drawingStopped = false;
        private bool inkOverRaised = false;

        public void SetGamePlayManager(GamePlayManager gamePlayManager)
        {
            this.gamePlayManager = gamePlayManager;
        }

        void LateUpdate()
        {
            // Checked after the drawers' Update, so the point that used the last ink is fully added
            // before its line is stopped.
            if (!inkOverRaised && !drawingStopped && IsInkOver())
            {
                RaiseInkOver();
                // Ending the line counts it, and with no ink left that raises drawing over.
                if (currentDrawer != null)
                {
                    currentDrawer.EndDrawing(true);
                }
                DrawingOver();
            }
        }

        public void Pause(bool pause)
        {
            Log("Pause " + pause);
            paused = pause;
            if (currentDrawer != null)
            {
                currentDrawer.enabled = !paused && !drawingStopped;
            }
        }

        /// <summary>
        /// Removes every line, gives back all ink and lines and starts again with a new drawer.
        /// </summary>
        public void ResetAllDrawers()
        {
            Log("ResetAllDrawers");
            foreach (Drawer drawer in drawers)
            {
                if (drawer != null)
                {
                    // Destroyed at the end of the frame: off now, so it takes no more input.
                    drawer.enabled = false;
                    Destroy(drawer.gameObject);
                }
            }
            drawers.Clear();
            currentDrawer = null;

            totalInkUsed = 0;
            totalLinesUsed = 0;
            drawingStopped = false;
            inkOverRaised = false;
            OnAddPoint(Vector2.positiveInfinity);

            NewDrawer();
            EvaluateInk();
            EvaluateLines();
        }

        /// <summary>
        /// No more drawing (the simulation starts): a line being drawn is ended and counted.
        /// </summary>
        public void StopDrawing()
        {
            Log("StopDrawing");
            drawingStopped = true;
            if (currentDrawer != null)
            {
                currentDrawer.EndDrawing(true);
                currentDrawer.enabled = false;
            }
        }

        public void DoMaterialize()
        {
            foreach (Drawer drawer in drawers)
            {
                if (drawer != null)
                {
                    drawer.DoMaterialize();
                }
            }
        }

        /// <summary>
        /// Draws the given points as one whole line (the tutorial trace); it counts like a drawn line.
        /// </summary>
        public void DrawPoints(Vector2[] points)
        {
            if (currentDrawer == null)
            {
                NewDrawer();
            }
            if (currentDrawer != null)
            {
                currentDrawer.DrawPoints(points);
            }
        }

        /// <summary>
        /// Every accepted draw point, and positive infinity when a line ends; the magnifier follows it.
        /// </summary>
        public void OnAddPoint(Vector2 point)
        {
            lastPointAdded = point;
            if (gamePlayManager != null && gamePlayManager.cameraZoomUI != null)
            {
                gamePlayManager.cameraZoomUI.OnDrawPoint(point);
            }
        }

        private void NewDrawer()
        {
            if (drawingStopped)
            {
                return;
            }
            // At the world origin: the line's points are world points, its collider's are local.
            Drawer drawer = Instantiate(drawerPrefab, Vector3.zero, Quaternion.identity, transform);
            drawer.gameObject.SetActive(true);
            drawer.name = "Line " + (drawers.Count + 1);
            drawer.drawerManager = this;
            drawer.SetDrawArea(drawArea);
            drawer.SetInkColor(inkColor);
            drawer.onLineStart += delegate { Log("Line start " + drawer.name); };
            drawer.onLineCollision += OnDrawerLineCollision;
            drawer.onUpdateInk += OnDrawerUpdateInk;
            drawer.onLineEnded += delegate { OnDrawerLineEnded(drawer); };
            drawer.enabled = !paused;
            drawers.Add(drawer);
            currentDrawer = drawer;
        }

        private void OnDrawerUpdateInk(float difference, float totalInk)
        {
            totalInkUsed += difference;
            EvaluateInk();
        }

        private void OnDrawerLineEnded(Drawer drawer)
        {
            if (drawer != currentDrawer)
            {
                return;
            }
            // Raised before the line is counted, as GamePlayManager expects (no line used yet = ink
            // spent in one line).
            if (!inkOverRaised && IsInkOver())
            {
                RaiseInkOver();
            }
            totalLinesUsed++;
            Log("Line ended " + drawer.name + ": " + totalLinesUsed + "/" + totalLinesAllowed);
            EvaluateLines();

            if (drawingStopped)
            {
                return;
            }
            if (totalLinesUsed >= totalLinesAllowed || IsInkOver())
            {
                DrawingOver();
            }
            else
            {
                NewDrawer();
            }
        }

        /// <summary>
        /// Hits are the items under the refused point (the line goes on); no hits means the line left
        /// the draw area, which ends it.
        /// </summary>
        private void OnDrawerLineCollision(RaycastHit2D[] hits, Drawer drawer, Vector2 point)
        {
            if (gamePlayManager != null)
            {
                gamePlayManager.DispatchEventDrawerLineCollision(hits.Length == 0);
            }
            List<TCGameItem> itemsHit = new List<TCGameItem>();
            foreach (RaycastHit2D hit in hits)
            {
                TCGameItem gameItem = hit.collider.GetComponentInParent<TCGameItem>();
                if (gameItem != null && !itemsHit.Contains(gameItem))
                {
                    itemsHit.Add(gameItem);
                    gameItem.OnDrawLineCollision();
                }
            }
        }

        private void DrawingOver()
        {
            if (drawingStopped)
            {
                return;
            }
            Log("Drawing over");
            drawingStopped = true;
            if (currentDrawer != null)
            {
                currentDrawer.enabled = false;
            }
            if (onDrawingOver != null)
            {
                onDrawingOver.Invoke();
            }
        }

        private void RaiseInkOver()
        {
            Log("Ink over");
            inkOverRaised = true;
            if (onInkOver != null)
            {
                onInkOver.Invoke();
            }
        }

        private bool IsInkOver()
        {
            return totalInkUsed > 0 && totalInkUsed >= totalInkAllowed;
        }

        private void EvaluateInk()
        {
            // 100 with no ink used, 0 when all of it is used (never below).
            float remainingPercent = totalInkAllowed > 0 ? Mathf.Clamp((totalInkAllowed - totalInkUsed) / totalInkAllowed * 100f, 0, 100) : 0;
            if (onEvaluateInk != null)
            {
                onEvaluateInk.Invoke(totalInkUsed, remainingPercent);
            }
        }

        private void EvaluateLines()
        {
            if (onEvaluateLines != null)
            {
                onEvaluateLines.Invoke(totalLinesUsed, Mathf.Max(0, totalLinesAllowed - totalLinesUsed));
            }
        }

        private void Log(string msg)
        {
            if (this.debug)
            {
                Debug.Log("DrawerManager " + Time.unscaledTime + ": " + msg);
            }
        }
    }
}
