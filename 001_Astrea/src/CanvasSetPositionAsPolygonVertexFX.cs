/*
 * Places a canvas element on the vertices of a regular polygon centred on its anchor, one vertex
 * per call. Play shows the vertex at the stored index and then advances it, and PlayReverse steps
 * back. The index belongs to this asset, so every element played through the same asset shares one
 * counter.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

[CreateAssetMenu(fileName = "CanvasSetPositionAsPolygonVertexFX", menuName = "Motion FX/CanvasSetPositionAsPolygonVertexFX")]
public class CanvasSetPositionAsPolygonVertexFX : BaseRectTransformFX
{
    [SerializeField, Tooltip("Circle radius")]
    public float Radius = 1f;

    [SerializeField, MinValue(3), Tooltip("How many edges does this polygon have?")]
    public int vertexCount = 6;

    /// <summary>
    /// Index of the vertex the next Play shows; both methods keep it within 0..vertexCount-1 by
    /// wrapping with modulo.
    /// </summary>
    int i = 0;

    public override IEnumerator Play(RectTransform rectTransform, UnityEvent OnComplete)
    {
        if (vertexCount >= 3)
        {
            SetFromAngle(rectTransform, i * 2f * Mathf.PI / vertexCount);
            i = (i + 1) % vertexCount;
            OnComplete?.Invoke();
        }

        yield return null;
    }

    public override IEnumerator PlayReverse(RectTransform rectTransform, UnityEvent OnComplete)
    {
        if (vertexCount >= 3)
        {
            i = (i - 1 + vertexCount) % vertexCount;
            // With vertexCount 6, after Play has shown vertex 2, i is 3. Here i becomes 2 and
            // vertex 1 is shown, so a following Play shows vertex 2 again.
            SetFromAngle(rectTransform, ((i - 1 + vertexCount) % vertexCount) * 2f * Mathf.PI / vertexCount);
            OnComplete?.Invoke();
        }

        yield return null;
    }

    void SetFromAngle(RectTransform rectTransform, float angle)
    {
        // Angle 0 puts the element at (0, Radius), straight up, and larger angles go clockwise:
        // 60° gives about (0.87R, 0.5R), with the element also rotated 60° clockwise.
        rectTransform.anchoredPosition = Radius * new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
        rectTransform.rotation = Quaternion.Euler(0, 0, -Mathf.Rad2Deg * angle);
    }
}
