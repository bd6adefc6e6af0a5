/*
 * Lets the player draw a line with the mouse inside a draw area, then turns the finished line into
 * a physics body. While the left button is held, Update samples the cursor each frame and probes
 * the stroke for other colliders. It then either reports a hit through onLineCollision or appends
 * the point through AddPoint, which grows the LineRenderer, counts ink and notifies drawerManager.
 * EndDrawing closes the stroke. Only once lineEnded is set does UpdateCollider build a
 * strip-shaped polygon around the points and UpdatePhysics switch on the collider and rigidbody.
 * SetDrawArea must run before any input is accepted, and a finished line ignores the mouse until
 * ClearLines or Reset runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace com.lantavik.travelchef
{
    /// <summary>
    /// Awake fetches these three components without null checks, so the attributes guarantee they
    /// exist on the same object.
    /// </summary>
    [RequireComponent(typeof(PolygonCollider2D))]
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(LineRenderer))]
    public class DrawerPolygon : Drawer
    {

        /// <summary>
        /// Stroke width: Awake halves it into radius for the collision probes, and UpdateCollider
        /// halves it again for the polygon, so the default 0.1 gives 0.05 on each side.
        /// </summary>
        [Header("Polygon settings -----")]
        public float diameter = 0.1f;

        protected LineRenderer lineRenderer;
        protected PolygonCollider2D polygonCollider;
        protected Rigidbody2D rigidbody2d;
        /// <summary>
        /// Stroke points in world space, in drawing order; AddPoint never stores an exact
        /// duplicate.
        /// </summary>
        protected List<Vector2> points;
        //whether line is ended (material mode)
        //just a helper variable to check whether ended so less expensive check is done
        //(instead of checking via state - in that case each update would check enum which is less performant)
        public bool lineEnded;
        //whether line is started drawing (material mode)
        public bool lineStart;

        /// <summary>
        /// Sum of distances between consecutive stored points, reported through onUpdateInk and
        /// zeroed by ClearLines.
        /// </summary>
        [SerializeField]
        protected float totalInk;

        protected Transform drawArea;
        /// <summary>
        /// Box collider of the draw area; Update ignores all input while it is null, and probe hits
        /// on it are discarded.
        /// </summary>
        protected Collider2D drawAreaCollider;

        /// <summary>
        /// Scratch buffers reused by UpdateCollider: the outline it builds and the side normal of
        /// each point.
        /// </summary>
        private List<Vector2> polygonPoints = new List<Vector2>();
        private List<Vector2> pointsDirections = new List<Vector2>();
        /// <summary>
        /// Half-width of the square of corner probes placed around each new point.
        /// </summary>
        private float radius = 0.05f;
        /// <summary>
        /// Last point counted for ink, with negative infinity meaning none. ClearLines here leaves
        /// it alone, and EndDrawing sets positive infinity, which GetDistanceFromLastPoint treats
        /// as a real point, giving an infinite distance.
        /// </summary>
        protected Vector2 lastPoint = Vector2.negativeInfinity;

        void Awake()
        {
            points = new List<Vector2>();

            lineRenderer = GetComponent<LineRenderer>();
            polygonCollider = GetComponent<PolygonCollider2D>();
            rigidbody2d = GetComponent<Rigidbody2D>();

            // Taken once here, so changing diameter later affects the polygon width but not the
            // probe square.
            radius = diameter / 2;

            // Starts with an empty line and physics switched off, so nothing simulates before a
            // line is finished.
            ClearLines();
        }

        public override void SetDrawArea(Transform drawArea)
        {
            this.drawArea = drawArea;
            drawAreaCollider = drawArea.GetComponent<BoxCollider2D>();
        }

        /// <summary>
        /// Puts the drawer back in its drawing state: no points, no rendered positions, collider
        /// and rigidbody off, lineEnded false and no ink. lineStart and lastPoint keep their
        /// values.
        /// </summary>
        public void ClearLines()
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
                // With no points, UpdateCollider takes its degenerate two-point branch and
                // UpdatePhysics switches physics off.
                UpdateCollider();
            }

            polygonCollider.enabled = false;
            rigidbody2d.simulated = false;

            lineEnded = false;
            totalInk = 0;
        }

        /// <summary>
        /// In the editor, marks the centre of mass of a materialized line with a magenta sphere
        /// when there is no manager or debug is on.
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
        /// Runs one drawing step per frame and does nothing once the line has ended. A press arms
        /// lineStart; while the button is held, each cursor sample is accepted, reported as a
        /// collision, or ends the line if it leaves the draw area.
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
                        // Hover listeners get every sampled cursor point, including ones that are
                        // later rejected.
                        if (onDrawingHover != null)
                        {
                            onDrawingHover.Invoke(worldPoint);
                        }
                        if (drawAreaCollider.OverlapPoint(worldPoint))
                        {
                            // Measured from the last inked point held in the field, not from the
                            // points list.
                            float magnitude = GetDistanceFromLastPoint(worldPoint);
                            // The first point always goes on to probing; later ones only once the
                            // cursor has moved at least minDistanceBetweenPoints, which caps how
                            // densely points are stored.
                            if (points.Count == 0 || magnitude >= minDistanceBetweenPoints)
                            {                                
                                // The four corners of a square of half-width radius around the
                                // cursor, so colliders touching the stroke's width are found and
                                // not only those under its centre.
                                List<Vector2> collisionPoints = new List<Vector2>();
                                collisionPoints.Add(worldPoint + new Vector2(radius, radius));
                                collisionPoints.Add(worldPoint + new Vector2(radius, -radius));
                                collisionPoints.Add(worldPoint + new Vector2(-radius, radius));
                                collisionPoints.Add(worldPoint + new Vector2(-radius, -radius));
                                if (points.Count > 0)
                                {
                                    // Shadows the field: this is the last stored point, and the
                                    // segment from it to the cursor is sampled.
                                    var lastPoint = points[points.Count - 1];
                                    // Longer segments get denser samples so fast strokes are less
                                    // likely to pass over thin colliders. With
                                    // minDistanceBetweenPoints = 0.1, a move of 0.15 adds samples
                                    // at 1/4, 1/2 and 3/4, a move of 0.3 adds one about every
                                    // tenth, and a move of 0.5 adds one about every twentieth.
                                    if (magnitude < minDistanceBetweenPoints * 2)
                                    {
                                        collisionPoints.Add(Vector2.Lerp(lastPoint, worldPoint, 0.25f));
                                        collisionPoints.Add(Vector2.Lerp(lastPoint, worldPoint, 0.5f));
                                        collisionPoints.Add(Vector2.Lerp(lastPoint, worldPoint, 0.75f));
                                    }
                                    else if (magnitude < minDistanceBetweenPoints * 4)
                                    {
                                        // The loop counter is a float, so rounding decides exactly
                                        // where its last step falls.
                                        for (float i = 0.1f; i < 1; i += 0.1f)
                                        {
                                            collisionPoints.Add(Vector2.Lerp(lastPoint, worldPoint, i));
                                        }
                                    }
                                    else
                                    {
                                        for (float i = 0.05f; i < 1; i += 0.05f)
                                        {
                                            collisionPoints.Add(Vector2.Lerp(lastPoint, worldPoint, i));
                                        }
                                    }
                                }

                                // Any solid collider other than the draw area under any probe
                                // blocks the point; the same collider can appear once per probe
                                // that hits it.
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
                                        // The blocked point is dropped and the line stays open;
                                        // listeners receive every hit, this drawer and the cursor
                                        // point.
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
                            // Leaving the draw area ends the stroke. An empty collision is
                            // reported only when at least one segment already exists.
                            if(points.Count>1)
                                onLineCollision.Invoke(new RaycastHit2D[0], this, worldPoint);
                            // With one point or none, EndDrawing clears the line instead of
                            // finalizing it.
                            EndDrawing(true);
                        }
                    }
                }

                // Releasing the button ends the line. In the editor, holding Left Shift on release
                // keeps it open, so the next press raises onLineStart again and extends the same
                // point list.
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
        /// Gathers the colliders that overlap any of the given points. A zero-direction raycast
        /// reports only colliders containing its origin. Triggers and the draw area are skipped,
        /// and this drawer's own collider is disabled while drawing, so it never reports itself.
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
        /// Rebuilds a line from stored points with no probing and no draw-area test. With two or
        /// more distinct points, the forced EndDrawing builds the collider and raises onLineEnded.
        /// With fewer, the line is cleared, but force still sets lineEnded, so mouse input stays
        /// ignored.
        /// </summary>
        public override void DrawPoints(Vector2[] points)
        {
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
        /// Appends a point unless an equal one is stored. UpdateCollider runs while lineEnded is
        /// false and so keeps physics off; then the renderer grows by one position, ink is counted
        /// and the manager is told.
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
                drawerManager.OnAddPoint(point);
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
        /// Closes the current stroke. An armed stroke with two or more points becomes final and
        /// raises onLineEnded if callbacks are wanted; one with fewer points is cleared and
        /// disarmed. When nothing is armed or the line has already ended, force raises both events
        /// and marks it ended.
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
                if (executeCallback && onLineEnded != null)
                {
                    onLineEnded.Invoke();
                }
                lineEnded = true;
            }
            // Even after the too-few-points clear, force leaves the line marked ended, so Update
            // ignores input until the next Reset.
            if (force)
            {
                lineEnded = true;
            }
            // Ink stays correct for the next stroke despite this value, because UpdateInk also
            // requires two stored points.
            lastPoint = Vector2.positiveInfinity;
            // Every call reports positive infinity to the manager in place of a point.
            drawerManager.OnAddPoint(Vector2.positiveInfinity);
        }

        /// <summary>
        /// For an ended line of two or more points, builds a strip of width diameter around the
        /// stroke; otherwise it assigns a two-point zero shape. In both cases UpdatePhysics then
        /// brings physics in line with the same condition.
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
                    // The first point has no segment before it and gets a zero placeholder.
                    if (previousPoint != Vector2.negativeInfinity)
                    {
                        direction = (points[i] - previousPoint).normalized;
                        // Rotating the unit segment direction by -90° about z gives its right-hand
                        // normal, so (1,0) becomes (0,-1).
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
                // Replaces zero normals, which normalized yields for near-zero segments, with the
                // previous normal; entry 0 has nothing before it and stays zero here.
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

                // The first point takes the normal of the first segment.
                if (pointsDirections.Count > 1)
                {
                    pointsDirections[0] = pointsDirections[1];
                }

                // One side is walked forward and the other back, so the outline closes on itself.
                // With r = 0.05 and points (0,0),(1,0), the normals (0,-1) give
                // (0,0.05),(1,0.05),(1,-0.05),(0,-0.05).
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
        /// An ended line of two or more points gets an enabled collider, with mass derived from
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
        /// Returns 0 while lastPoint still holds negative infinity, meaning nothing has been inked
        /// yet.
        /// </summary>
        private float GetDistanceFromLastPoint(Vector2 newPoint)
        {

            if (lastPoint.x != Vector2.negativeInfinity.x && lastPoint.y != Vector2.negativeInfinity.y)
            {
                return Vector2.Distance(newPoint, lastPoint);
            }

            return 0f;
        }

        /// <summary>
        /// Adds the step from the previous inked point to totalInk and reports the step and the
        /// total. The first point of a stroke is skipped by the count check, whatever lastPoint
        /// holds; (0,0) followed by (0.3,0.4) adds 0.5.
        /// </summary>
        private void UpdateInk(Vector2 newPoint)
        {
            if (GetDistanceFromLastPoint(newPoint) > 0 && points.Count > 1)
            {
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
        /// Also clears the manager's record of the last added point.
        /// </summary>
        public override void Reset()
        {
            drawerManager.lastPointAdded = Vector2.positiveInfinity;
            ClearLines();
        }

        /// <summary>
        /// One colour key and one alpha key of 1 colour the whole line uniformly.
        /// </summary>
        public override void SetInkColor(Color color)
        {
            Gradient gradient = new Gradient();

            gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(color, 0.0f)}, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f)});

            lineRenderer.colorGradient = gradient;
        }
    }
}
