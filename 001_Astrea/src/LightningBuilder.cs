/*
 * Draws a jagged lightning bolt on a LineRenderer between two points. Both ends get a random
 * jitter, and evenly spaced intermediate points get random offsets whose sign alternates from
 * point to point. A bolt can be triggered on demand, or redrawn repeatedly after enable for a
 * limited time.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;


public class LightningBuilder : MonoBehaviour
{
    #region SerializedVariables

    [Header("Lightning Building")] 
    [SerializeField] private RangedInt segmentsAmount;

    [SerializeField] private RangedFloat offsetX;
    [SerializeField] private RangedFloat offsetY;

    [SerializeField] private RangedFloat randomStartPointX;
    [SerializeField] private RangedFloat randomStartPointY;

    [SerializeField] private RangedFloat randomEndPointX;
    [SerializeField] private RangedFloat randomEndPointY;

    /// <summary>
    /// When true, the alternating sign flips the Y offset of each intermediate point; when false,
    /// it flips the X offset instead.
    /// </summary>
    [SerializeField] private bool oppositeOnYAxis;
    
    [Header("Animated Lightning")]
    [SerializeField] private bool animatedLightning;
    /// <summary>
    /// Total time the repeated redrawing runs after enable before it is stopped.
    /// </summary>
    [SerializeField] private float animationDuration;
    [SerializeField] private float timeBetweenLightnings;
    

    [Header("Components")] 
    [SerializeField] private LineRenderer lineRenderer;

    [SerializeField] private Transform startPoint;
    [SerializeField] private Transform endPoint;

    #endregion
    
    
    #region Monobehaviours Callbacks
    
    private void OnEnable()
    {
        if (animatedLightning)
        {
            // The inner coroutine starts at once, so the first bolt is drawn right away. Its
            // handle is passed to the stopper, which ends it after animationDuration.
            StartCoroutine(AnimatedLightningStopCoroutine(StartCoroutine(AnimatedLightningCoroutine())));
        }
    }

    #endregion
    
    
    #region Main Methods

    [Button]
    public void TriggerLightning()
    {
        Vector3 randomStartingPoint = startPoint.position + Vector3.right * randomStartPointX.Random() +
                                      Vector3.up * randomStartPointY.Random();

        Vector3 randomEndingPoint = endPoint.position + Vector3.right * randomEndPointX.Random() +
                                    Vector3.up * randomEndPointY.Random();
        
        BuildLightning(randomStartingPoint, randomEndingPoint);
    }
    
    /// <summary>
    /// Same as the parameterless overload, but jitters the given world positions instead of the
    /// transforms.
    /// </summary>
    public void TriggerLightning(Vector3 startPosition, Vector3 endPosition)
    {
        Vector3 randomStartingPoint = startPosition + Vector3.right * randomStartPointX.Random() +
                                      Vector3.up * randomStartPointY.Random();

        Vector3 randomEndingPoint = endPosition + Vector3.right * randomEndPointX.Random() +
                                    Vector3.up * randomEndPointY.Random();
        
        BuildLightning(randomStartingPoint, randomEndingPoint);
    }

    #endregion
    
    #region Helpers Methods

    void BuildLightning(Vector3 randomStartingPoint, Vector3 randomEndingPoint)
    {
        // The starting sign is random and flips after every intermediate point, so consecutive
        // points zigzag to alternate sides.
        float yAxisMultiplier = new float[] { 1, -1 }.PickRandom();

        List<Vector3> positions = new List<Vector3>();

        positions.Add(randomStartingPoint);
        
        // Kept as a float so 1f / randomSegmentsAmount below divides without truncation.
        float randomSegmentsAmount = segmentsAmount.Random();
        
        for (int i = 0; i < randomSegmentsAmount - 1; i++)
        {
            // For 4 segments, i runs from 0 to 2, placing points at t = 0.25, 0.5 and 0.75 along
            // the line before offsets are added.
            Vector3 pointInLine = Vector3.Lerp(randomStartingPoint, randomEndingPoint, 1f / randomSegmentsAmount * (i + 1));

            if (oppositeOnYAxis)
            {
                pointInLine +=
                    Vector3.right * offsetX.Random() + Vector3.up * offsetY.Random() * yAxisMultiplier;
            }
            else
            {
                pointInLine +=
                    (Vector3.right * offsetX.Random() * yAxisMultiplier + Vector3.up * offsetY.Random());
            }

            positions.Add(pointInLine);
            yAxisMultiplier = -yAxisMultiplier;
        }
        
        positions.Add(randomEndingPoint);
        
        // positionCount is set before SetPositions so the renderer draws exactly these points and
        // no stale ones.
        lineRenderer.positionCount = positions.Count;
        lineRenderer.SetPositions(positions.ToArray());
    }
    
    #endregion

    #region Coroutines

    /// <summary>
    /// Redraws the bolt every timeBetweenLightnings seconds and never ends by itself; only the
    /// stopper ends it.
    /// </summary>
    IEnumerator AnimatedLightningCoroutine()
    {
        while (true)
        {
            TriggerLightning();
            yield return new WaitForSeconds(timeBetweenLightnings);
        }
    }

    IEnumerator AnimatedLightningStopCoroutine(Coroutine animatedLightningCoroutine)
    {
        yield return new WaitForSeconds(animationDuration);
        // Stops the looping coroutine whose handle was passed in from OnEnable.
        StopCoroutine(animatedLightningCoroutine);
    }

    #endregion
}
