/*
 * Lets the player draw a line with the mouse inside a draw area, then turns the finished line into
 * a physics body. While the left button is held, Update samples the cursor and probes the new
 * point plus two spots on the segment back to the previous point. It then either reports a hit
 * through onLineCollision or appends the point through AddPoint, which grows the LineRenderer and
 * counts ink. EndDrawing finalizes the stroke, after which UpdateCollider builds a strip polygon
 * and UpdatePhysics enables the collider and rigidbody. SetDrawArea must run before input is
 * accepted, and ClearLines returns all drawing state to empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace com.lantavik.travelchef
{
    /// <summary>
    /// Awake fetches these components without null checks; the attributes guarantee they exist.
    /// </summary>
    [RequireComponent(typeof(PolygonCollider2D))]
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(LineRenderer))]
    public class DrawerPolygonWithError : Drawer
    {

        /// <summary>
        /// Stroke width; UpdateCollider offsets each side of the stroke by half of it.
        /// </summary>
        [Header("Polygon settings -----")]
        public float diameter = 0.1f;

        protected LineRenderer lineRenderer;
        protected PolygonCollider2D polygonCollider;
        protected Rigidbody2D rigidbody2d;
        protected List<Vector2> points;
        /// <summary>
        /// Set once a stroke is final; Update ignores all input while it is true.
        /// </summary>
        private bool lineEnded;
        /// <summary>
        /// Armed by a mouse press or by DrawPoints, and disarmed by ClearLines or by a stroke
        /// ending with too few points.
        /// </summary>
        private bool lineStart;

        [SerializeField]
        protected float totalInk;

        protected Transform drawArea;
        protected Collider2D drawAreaCollider;

        private List<Vector2> polygonPoints = new List<Vector2>();
        private List<Vector2> pointsDirections = new List<Vector2>();
        /// <summary>
        /// Last inked point; ClearLines resets it to negative infinity, meaning none.
        /// </summary>
        protected Vector2 lastPoint = Vector2.negativeInfinity;

        void Awake()
        {
            points = new List<Vector2>();

            lineRenderer = GetComponent<LineRenderer>();
            polygonCollider = GetComponent<PolygonCollider2D>();
            rigidbody2d = GetComponent<Rigidbody2D>();

            // Starts empty, with the collider and rigidbody off.
            ClearLines();
        }

        public override void SetDrawArea(Transform drawArea)
        {
            this.drawArea = drawArea;
            drawAreaCollider = drawArea.GetComponent<BoxCollider2D>();
        }

        /// <summary>
        /// Resets every piece of stroke state: points, rendered positions, physics, lineEnded,
        /// lineStart, ink and the last inked point.
        /// </summary>
        protected void ClearLines()
        {
            if (drawerManager == null || drawerManager.debug)
            {
                Log("ClearLines " + gameObject.name);
            }

            points = new List<Vector2>();
            if (lineRenderer != null)
            {

                lineRenderer.positionCount = 0;
            }
            if (polygonCollider != null)
            {
                polygonCollider.points = new Vector2[2];
                polygonCollider.points[0] = Vector2.zero;
                polygonCollider.points[1] = Vector2.zero;
                polygonPoints.Clear();
                pointsDirections.Clear();
                UpdateCollider();
            }

            polygonCollider.enabled = false;
            rigidbody2d.simulated = false;

            lineEnded = false;
            lineStart = false;
            totalInk = 0;
            lastPoint = Vector2.negativeInfinity;
        }

        /// <summary>
        /// In the editor, marks the centre of mass of a materialized line when there is no manager
        /// or debug is on.
        /// </summary>
        void OnDrawGizmos()
        {
            if (drawerManager == null || drawerManager.debug)
            {
                if (polygonCollider != null && polygonCollider.enabled)
                {
                    Gizmos.color = Color.magenta;
                    Gizmos.DrawWireSphere(rigidbody2d.worldCenterOfMass, 0.1f);
                }
            }
        }

        /// <summary>
        /// Runs one drawing step per frame and does nothing once the line has ended; each
        /// held-button sample is accepted, reported as a collision, or ends the line if it is
        /// outside the draw area.
        /// </summary>
        protected void Update()
        {
            if (lineEnded)
            {
                return;
            }
            if (drawAreaCollider != null)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    lineStart = true;
                    if (onLineStart != null)
                    {
                        onLineStart.Invoke();
                    }
                }

                if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))
                {
                    if (lineStart)
                    {
                        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        Vector2 worldPoint = new Vector2(mousePos.x, mousePos.y);
                        if (drawAreaCollider.OverlapPoint(worldPoint))
                        {
                            // The first point always goes on to probing; later ones only once the
                            // cursor has moved at least minDistanceBetweenPoints from the last
                            // inked point.
                            if (points.Count == 0 || GetDistanceFromLastPoint(worldPoint) >= minDistanceBetweenPoints)
                            {
                                // Probes the cursor itself plus the points about a third and two
                                // thirds of the way from the last stored point; a move from (0,0)
                                // to (0.3,0) probes (0.3,0), (0.099,0) and (0.198,0).
                                List<Vector2> collisionPoints = new List<Vector2>();
                                collisionPoints.Add(worldPoint);
                                if (points.Count > 0)
                                {                                    
                                    // Shadows the field: this is the last stored point.
                                    var lastPoint = points[points.Count - 1];
                                    
                                    collisionPoints.Add(Vector2.Lerp(lastPoint, worldPoint, 0.33f));
                                    collisionPoints.Add(Vector2.Lerp(lastPoint, worldPoint, 0.66f));                                    
                                }
                                // Any solid collider other than the draw area under a probe blocks
                                // the point, which is then dropped while the line stays open.
                                RaycastHit2D[] hits = GetCollisionsForMultiplePoints(collisionPoints.ToArray());
                                if (hits.Length > 0)
                                {
                                    if (debugMode) Debug.Log(Time.unscaledTime + " Hit other things -----");
                                    if (onLineCollision != null)
                                    {
                                        foreach (RaycastHit2D hit in hits)
                                        {
                                            if (debugMode) Debug.Log(Time.unscaledTime + " Hit: " + hit.collider.gameObject.name);
                                        }
                                        onLineCollision.Invoke(hits, this, worldPoint);
                                    }
                                }
                                else
                                {
                                    AddPoint(worldPoint);
                                }
                            }
                        }
                        else
                        {
                            // Leaving the draw area ends the stroke; an empty collision is
                            // reported only once a segment exists.
                            if(points.Count>1)
                                onLineCollision.Invoke(new RaycastHit2D[0], this, worldPoint);
                            EndDrawing(true);
                        }
                    }
                }

                // In the editor, holding Left Shift on release keeps the line open, so the next
                // press re-arms it and extends the same points.
                if (Input.GetMouseButtonUp(0) && lineStart)
                {
                    if (!Application.isEditor ||
                        (Input.GetKey(KeyCode.LeftShift) == false))
                    {                        
                        EndDrawing(true);
                    }
                }
            }


        }

        /// <summary>
        /// Zero-direction raycasts report only colliders containing each point; triggers and the
        /// draw area are skipped, and the drawer's own collider is off while drawing.
        /// </summary>
        RaycastHit2D[] GetCollisionsForMultiplePoints(Vector2[] points)
        {
            List<RaycastHit2D> hitsList = new List<RaycastHit2D>();

            foreach (var point in points)
            {
                RaycastHit2D[] hits = Physics2D.RaycastAll(point, Vector2.zero, 1000);
                foreach (var hit in hits)
                {
                    if (!hit.collider.Equals(drawAreaCollider) && !hit.collider.isTrigger)
                    {
                        hitsList.Add(hit);
                    }
                }
            }
            return hitsList.ToArray();
        }

        /// <summary>
        /// Rebuilds a stored line, raising onLineStart, and forces it to end. On the forced path
        /// only onLineStart is raised, not onLineEnded.
        /// </summary>
        public override void DrawPoints(Vector2[] points)
        {
            // Because lineStart is armed here, two or more distinct points make the forced
            // EndDrawing take its normal branch, which builds the collider and raises onLineEnded.
            // Fewer points clear the line and leave lineEnded false, so mouse input is accepted
            // again.
            Reset();
            lineStart = true;
            if (onLineStart != null)
            {
                onLineStart.Invoke();
            }
            foreach (Vector2 point in points)
            {
                AddPoint(point);
            }
            EndDrawing(true, true);
        }

        /// <summary>
        /// Appends a point unless an equal one is stored, keeps physics off while drawing, grows
        /// the renderer and counts ink; unlike DrawerPolygon, it does not notify the manager.
        /// </summary>
        private void AddPoint(Vector2 point)
        {
            if (!points.Contains(point))
            {
                points.Add(point);
                
                UpdateCollider();

                lineRenderer.positionCount = points.Count;
                lineRenderer.SetPosition(lineRenderer.positionCount - 1, point);

                UpdateInk(point);
            }
        }

        /// <summary>
        /// True when the point lies within the draw area sprite's bounds, edges included, comparing
        /// x and y only.
        /// </summary>
        private bool CheckBounds(Vector3 point)
        {
            var bounds = drawArea.GetComponent<SpriteRenderer>().bounds;
            if (point.x <= bounds.max.x && point.y <= bounds.max.y &&
                point.x >= bounds.min.x && point.y >= bounds.min.y)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An armed stroke of two or more points becomes final and raises onLineEnded; fewer points
        /// are cleared and disarmed, even when force is set. force matters only when nothing is
        /// armed or the line has already ended: it re-arms, raises onLineStart and marks the line
        /// ended.
        /// </summary>
        public override void EndDrawing(bool executeCallback = true, bool force = false)
        {
            if (!lineEnded && lineStart)
            {
                if (points.Count > 1)
                {
                    if (debugMode) Debug.Log(Time.unscaledTime + " End drawing -----");

                    // Must come before UpdateCollider, which builds the shape only when lineEnded
                    // is true.
                    lineEnded = true;
                    UpdateCollider();

                    if (executeCallback && onLineEnded != null)
                    {
                        onLineEnded.Invoke();
                    }
                }
                else
                {
                    if (debugMode) Debug.Log(Time.unscaledTime + " End drawing (clear drawing, too few points) -----");
                    ClearLines();
                    lineStart = false;
                    lineEnded = false;
                }
            }
            else if (force)
            {
                lineStart = true;
                if (executeCallback && onLineStart != null)
                {
                    onLineStart.Invoke();
                }
                lineEnded = true;
            }
        }

        /// <summary>
        /// Builds a strip of width diameter around an ended stroke of two or more points, otherwise
        /// a two-point zero shape, then updates physics to match.
        /// </summary>
        private void UpdateCollider()
        {
            if (points.Count > 1 && lineEnded)
            {
                float r = diameter / 2;
                polygonPoints.Clear();
                pointsDirections.Clear();
                Vector2 direction;
                Vector2 previousPoint = Vector2.negativeInfinity;
                for (int i = 0; i < points.Count; i++)
                {
                    if (previousPoint != Vector2.negativeInfinity)
                    {
                        direction = (points[i] - previousPoint).normalized;
                        // The right-hand normal of the segment: (0,1) rotated by -90° becomes
                        // (1,0).
                        direction = Quaternion.Euler(0, 0, -90) * direction;
                        pointsDirections.Add(direction);
                    }
                    else
                    {
                        pointsDirections.Add(Vector2.zero);
                    }

                    previousPoint = points[i];
                }
                #region fill 0 on pointsDirections
                // Zero normals from near-zero segments take the previous normal; entry 0 is
                // patched just below.
                Vector2 lastDirection = pointsDirections[0];
                for (int i = 0; i < points.Count; i++)
                {
                    if (pointsDirections[i] == Vector2.zero)
                    {
                        pointsDirections[i] = lastDirection;
                    }

                    lastDirection = pointsDirections[i];
                }
                #endregion

                if (pointsDirections.Count > 1)
                {
                    pointsDirections[0] = pointsDirections[1];
                }

                // With r = 0.05 and points (0,0),(0,1), the forward side gives (-0.05,0),(-0.05,1)
                // and the backward side (0.05,1),(0.05,0), closing a rectangle.
                for (int i = 0; i < pointsDirections.Count; i++)
                {
                    polygonPoints.Add(points[i] - pointsDirections[i] * r);
                }
                for (int i = pointsDirections.Count - 1; i >= 0; i--)
                {
                    polygonPoints.Add(points[i] + pointsDirections[i] * r);
                }

                polygonCollider.points = polygonPoints.ToArray();
            }
            else
            {
                polygonCollider.points = new Vector2[2];
                polygonCollider.points[0] = Vector2.zero;
                polygonCollider.points[1] = Vector2.zero;
            }

            UpdatePhysics();
        }

        /// <summary>
        /// An ended line of two or more points gets an enabled collider with mass derived from
        /// density; anything else is not simulated.
        /// </summary>
        private void UpdatePhysics()
        {
            if (points.Count > 1 && lineEnded)
            {
                polygonCollider.enabled = true;
                rigidbody2d.useAutoMass = true;
                polygonCollider.density = density;
                rigidbody2d.simulated = true;
            }
            else
            {
                polygonCollider.enabled = false;
                rigidbody2d.simulated = false;
            }
        }

        /// <summary>
        /// Before the line ends, this only keeps physics off.
        /// </summary>
        public override void DoMaterialize()
        {
            UpdateCollider();
        }

        /// <summary>
        /// Returns 0 while lastPoint holds negative infinity, which ClearLines sets.
        /// </summary>
        private float GetDistanceFromLastPoint(Vector2 newPoint)
        {

            if (lastPoint.x != Vector2.negativeInfinity.x && lastPoint.y != Vector2.negativeInfinity.y)
            {
                return Vector2.Distance(newPoint, lastPoint);
            }

            return 0f;
        }

        private void UpdateInk(Vector2 newPoint)
        {
            // The first point of a line finds lastPoint at negative infinity (clearing the line
            // forgets its last point), so it costs nothing.
            if (GetDistanceFromLastPoint(newPoint) > 0 || points.Count==0)
            {
                // (0,0) followed by (0.3,0.4) adds 0.5, and onUpdateInk receives 0.5 together with
                // the running total.
                float difference = Vector2.Distance(newPoint, lastPoint);
                totalInk += difference;

                if (onUpdateInk != null)
                {
                    onUpdateInk.Invoke(difference, totalInk);
                }
            }
            lastPoint = newPoint;
        }

        /// <summary>
        /// Unlike DrawerPolygon, this leaves the manager's state untouched.
        /// </summary>
        public override void Reset()
        {
            ClearLines();
        }

        /// <summary>
        /// One colour key and full alpha colour the whole line uniformly.
        /// </summary>
        public override void SetInkColor(Color color)
        {
            Gradient gradient = new Gradient();

            gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(color, 0.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f) });

            lineRenderer.colorGradient = gradient;
        }
    }
}
