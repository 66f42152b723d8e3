/*
 * Wraps UnityEngine.Gizmos line and ray calls to draw arrows, axis-aligned rectangles and closed
 * polygons. Public arrow methods funnel into DrawArrow, which draws a shaft and then a head at its
 * tip. Polygon methods connect consecutive vertices and close the loop back to the first,
 * optionally after rotating, scaling and translating each vertex. All drawing goes through
 * UnityEngine.Gizmos, so these methods only have an effect where that class draws, such as inside
 * OnDrawGizmos.
 */
using UnityEngine;

namespace Evvatia
{
    /// <summary>
    /// Provides functions to draw gizmo shapes, arrows and polygons in the Unity Editor.
    /// </summary>
    public static class Gizmos
    {
        public static void DrawArrowFromTo(
            Vector3 from,
            Vector3 to,
            float arrowHeadLength = 0.25f,
            float arrowHeadAngle = 20.0f)
        {
            // Normalizing makes the shaft exactly one unit long, pointing from from toward to,
            // whatever the distance between the two points.
            Vector3 direction = (to - from).normalized;

            DrawArrow(from, direction, arrowHeadLength, arrowHeadAngle);
        }

        public static void DrawArrow(
            Vector3 origin,
            Vector3 direction,
            float arrowHeadLength = 0.25f,
            float arrowHeadAngle = 20.0f)
        {
            // DrawRay draws from origin to origin + direction, so the length of direction sets the
            // length of the shaft.
            UnityEngine.Gizmos.DrawRay(origin, direction);

            DrawArrowHead(origin, direction, arrowHeadLength, arrowHeadAngle);
        }

        private static void DrawArrowHead(
            Vector3 origin,
            Vector3 direction,
            float arrowHeadLength = 0.25f,
            float arrowHeadAngle = 20.0f)
        {
            // LookRotation builds a frame whose forward axis is direction, so Vector3.back points
            // from the tip back along the shaft. Each of the four rotations tilts that backward
            // vector by arrowHeadAngle: two about the local x axis and two about the local y axis,
            // giving four barbs spread in a cross around the shaft.
            Vector3 right =
                Quaternion.LookRotation(direction) * Quaternion.Euler(arrowHeadAngle, 0, 0) * Vector3.back;

            Vector3 left =
                Quaternion.LookRotation(direction) * Quaternion.Euler(-arrowHeadAngle, 0, 0) * Vector3.back;

            Vector3 up =
                Quaternion.LookRotation(direction) * Quaternion.Euler(0, arrowHeadAngle, 0) * Vector3.back;

            Vector3 down =
                Quaternion.LookRotation(direction) * Quaternion.Euler(0, -arrowHeadAngle, 0) * Vector3.back;
                        
            // Barbs start at the shaft's tip; rotation keeps the back vector at unit length, so
            // with the defaults each barb is 0.25 long and 20 degrees off the reversed shaft.
            UnityEngine.Gizmos.DrawRay(origin + direction, right * arrowHeadLength);
            UnityEngine.Gizmos.DrawRay(origin + direction, left * arrowHeadLength);
            UnityEngine.Gizmos.DrawRay(origin + direction, up * arrowHeadLength);
            UnityEngine.Gizmos.DrawRay(origin + direction, down * arrowHeadLength);
        }

        /// <summary>
        /// Draws a wireframe square using the given center and size. 
        /// </summary>
        public static void DrawSquare(Vector2 center, Vector2 size)
        {
            // With center (0,0) and size (2,2), halfSize is (1,1) and tl is (-1,1), so the four
            // points are (-1,-1), (1,-1), (-1,1) and (1,1).
            Vector2 halfSize = size / 2;

            // The four corners of the square.
            Vector2 tl = new Vector2(-halfSize.x, halfSize.y );
            Vector3 bottomLeft = center - halfSize;
            Vector3 topLeft = center - tl;
            Vector3 topRight = center + tl;
            Vector3 bottomRight = center + halfSize;
            
            // These four lines join the points into the rectangle's outline; each point is joined
            // to the two points that share its x or its y.
            UnityEngine.Gizmos.DrawLine(bottomLeft, topLeft);
            UnityEngine.Gizmos.DrawLine(bottomLeft, topRight);
            UnityEngine.Gizmos.DrawLine(bottomRight, topRight);
            UnityEngine.Gizmos.DrawLine(bottomRight, topLeft);
        }

        /// <summary>
        /// Draws a wireframe square.
        /// </summary>
        public static void DrawSquare2(Vector2 bottomLeftCorner, Vector2 size)
        {
            // The four corners of the square.
            Vector3 bottomLeft = bottomLeftCorner;
            // With corner (0,0) and size (2,3), the points are (0,0), (2,0), (0,3) and (2,3),
            // joined around the outline as in DrawSquare.
            Vector3 topLeft = new Vector3(bottomLeftCorner.x + size.x, bottomLeftCorner.y, 0);
            Vector3 topRight = new Vector3(bottomLeftCorner.x, bottomLeftCorner.y + size.y, 0);
            Vector3 bottomRight = bottomLeftCorner + size;
            
            UnityEngine.Gizmos.DrawLine(bottomLeft, topLeft);
            UnityEngine.Gizmos.DrawLine(bottomLeft, topRight);
            UnityEngine.Gizmos.DrawLine(bottomRight, topRight);
            UnityEngine.Gizmos.DrawLine(bottomRight, topLeft);
        }
        
        /// <summary>
        /// Draws a wireframe polygon, using the given vertices.
        /// </summary>
        public static void DrawPolygon(Vector2[] vertices)
        {
            // Arrays with fewer than three vertices draw nothing.
            if (vertices.Length >= 3)
            {
                // Draws the open chain from each vertex to the next; the line after the loop
                // closes it.
                for (int i = 1; i < vertices.Length; i++)
                {
                    UnityEngine.Gizmos.DrawLine(vertices[i - 1], vertices[i]);
                }

                // Draw the last line.
                UnityEngine.Gizmos.DrawLine(vertices[vertices.Length - 1], vertices[0]);
            }
        }

        public static void DrawPolygonTransformed(Vector2[] vertices, Vector2 scale, Quaternion rotation,
            Vector2 translate)
        {
            // Function to transform our vertex. In order, rotate it, then scale it, then translate it.
            Vector2 TransformVertex(Vector2 vertex, Vector2 localScale, Quaternion localRotation, Vector2 position)
            {
                // Quaternion * Vector2 converts the vertex to a Vector3 with z = 0. Multiplying by
                // the Vector2 scale drops z again, so the scale is applied per component to the
                // rotated x and y. Adding position then translates the result.
                return localRotation * vertex * localScale + position;
            }

            if (vertices.Length >= 3)
            {
                // Transform the first vertex.
                Vector2 thisVertex = TransformVertex(vertices[0], scale, rotation, translate);
                Vector2 nextVertex;

                for (int i = 1; i < vertices.Length; i++)
                {
                    // Transform the next vertex.
                    nextVertex = TransformVertex(vertices[i], scale, rotation, translate);

                    // Draw line.
                    UnityEngine.Gizmos.DrawLine(thisVertex, nextVertex);

                    // Carrying the transformed vertex forward means each vertex is transformed
                    // once inside the loop.
                    thisVertex = nextVertex;
                }

                // Transform the last vertex. 
                thisVertex = TransformVertex(vertices[vertices.Length - 1], scale, rotation, translate);

                // Transform the first vertex.
                nextVertex = TransformVertex(vertices[0], scale, rotation, translate);

                // Draw final line.
                UnityEngine.Gizmos.DrawLine(thisVertex, nextVertex);
            }
        }

        /// <summary>
        /// Uses the transform's localScale together with its world rotation and position; the z
        /// components of scale and position are discarded when they are converted to Vector2.
        /// </summary>
        public static void DrawPolygonTransformed(Vector2[] vertices, Transform transform)
        {
            DrawPolygonTransformed(vertices, transform.localScale, transform.rotation, transform.position);
        }
    }
}
