/*
 * Moves an enemy from its current position to a target over a set duration, using the curve's
 * value as the interpolation factor. The enemy transform and its SpriteControl skeleton transform
 * are both set to the same interpolated world position at each step. The optional callback is
 * handed to the curve routine to run afterwards. The coroutine runs on the shared CoroutineHandler
 * because this asset is not a component.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedAnimalPositioningAnimation", menuName = "Data/Battle/Handlers/CorruptedAnimalPositioningAnimation")]
    public class CorruptedAnimalPositioningAnimation : ScriptableObject
    {
        [Header("Positioning")]
        [SerializeField] private float spawningAndLeavingMovementDuration;
        [SerializeField] private AnimationCurve movementCurve;

        public float SpawningAndLeavingMovementDuration { get => spawningAndLeavingMovementDuration; }

        public void PositioningAnimation(Transform enemyTransform, Vector3 finalPosition, System.Action afterPositioningAnimation = null)
        {
            Vector3 startPosition = enemyTransform.position;
            Transform skeletonTransform = enemyTransform.GetComponent<SpriteControl>().SkeletonTransform;
            ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Run(CoroutineUtility.CurveRoutine(spawningAndLeavingMovementDuration, movementCurve, (t, v) =>
            {
                enemyTransform.position = Vector3.Lerp(startPosition, finalPosition, v);
                skeletonTransform.position = Vector3.Lerp(startPosition, finalPosition, v);
            }, afterPositioningAnimation, false));
        }
    }
}
