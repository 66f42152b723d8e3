using System.Collections.Generic;

using UnityEngine;

using NaughtyAttributes;



namespace Astrea

{

    /// <summary>
    /// A map line drawn as two edge lines offset by half the width on each side, plus a fill line
    /// (on when highlighted) and a background line along the centre.
    /// </summary>
    public class NodePath : MonoBehaviour

    {

        [Header("Geometry")]

        [SerializeField] Vector3[] positions;



        [Header("Components")]

        [SerializeField] LineRenderer line1;

        [SerializeField] LineRenderer line2;

        [SerializeField] LineRenderer fillLine;

        [SerializeField] LineRenderer backgroundLine;



        [Header("Style")]

        [SerializeField] int width = 30;

        [SerializeField] float fillWidth = 30f;



        /// <summary>
        /// -1 marks a path not yet linked; -2 at either end is the wildcard that GetPath accepts.
        /// </summary>
        public int RowLevelIndex = -1;

        public int FromNodeIndex = -1;

        public int ToNodeIndex = -1;



        public void SetLink(int rowLevelIndex, int fromNodeIndex, int toNodeIndex)

        {

            RowLevelIndex = rowLevelIndex;

            FromNodeIndex = fromNodeIndex;

            ToNodeIndex = toNodeIndex;

        }



        [Button("Refresh Positions")]

        void OnValidate()

        {

            SetPositions(positions);

        }



        public void SetHighlight(bool isHighlighted)

        {

            fillLine.gameObject.SetActive(isHighlighted);

        }



        public void SetPositions(Vector3[] positions)

        {

            this.positions = positions;



            if (positions == null || positions.Length == 0 || line1 == null || line2 == null)

            {

                return;

            }



            // A single point gives no direction for an offset, so it is copied to all four lines
            // as it is.
            if (positions.Length <= 1)

            {

                line1.positionCount = positions.Length;

                line1.SetPositions(positions);

                line2.positionCount = positions.Length;

                line2.SetPositions(positions);

                fillLine.positionCount = positions.Length;

                fillLine.SetPositions(positions);

                backgroundLine.positionCount = positions.Length;

                backgroundLine.SetPositions(positions);

                return;

            }



            // Line Renderer is no longer adequate since the width variable controls only global width and not width per position

            // Using Line Renderer is also a fickle endeavor as it is just not optimized for 3D slanted lines

            // So we are doing this manually by adding a set of points to the left of each main point, and a set of points to the right of each main point

            // We then set both these sets of points to the Line components



            Vector2 pointToPointVector;

            List<Vector3> line1Points = new List<Vector3>();

            List<Vector3> line2Points = new List<Vector3>();

            List<Vector3> fillLinePoints = new List<Vector3>();

            float halfWidth = 0.5f * width;



            for (int i = 0; i < positions.Length - 1; i++)

            {

                // Each point is moved along the left normal of the segment that follows it. For
                // example, a segment (0,0)→(0,10) with width 30 gives edge points at (-15,0) and
                // (15,0).
                pointToPointVector = ((Vector2)(positions[i + 1] - positions[i])).Rotate90CCW().normalized;



                line1Points.Add(positions[i] + halfWidth * (Vector3)pointToPointVector);

                line2Points.Add(positions[i] - halfWidth * (Vector3)pointToPointVector);

                fillLinePoints.Add(positions[i]);

            }



            int lastPointIndex = positions.Length - 1;

            // The last point has no following segment, so it reuses the normal of the segment
            // before it.
            pointToPointVector = ((Vector2)(positions[lastPointIndex] - positions[lastPointIndex - 1])).Rotate90CCW().normalized;



            line1Points.Add(positions[lastPointIndex] + halfWidth * (Vector3)pointToPointVector);

            line2Points.Add(positions[lastPointIndex] - halfWidth * (Vector3)pointToPointVector);

            fillLinePoints.Add(positions[lastPointIndex]);





            line1.positionCount = line1Points.Count;

            line1.SetPositions(line1Points.ToArray());

            line2.positionCount = line2Points.Count;

            line2.SetPositions(line2Points.ToArray());

            fillLine.positionCount = fillLinePoints.Count;

            fillLine.SetPositions(fillLinePoints.ToArray());

            backgroundLine.positionCount = fillLinePoints.Count;

            backgroundLine.SetPositions(fillLinePoints.ToArray());

        }

    }

}
