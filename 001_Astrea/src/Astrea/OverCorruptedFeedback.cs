/*
 * Plays the over-corruption feedback at a unit's position. It spawns the VFX through the
 * VFXHandler singleton, raises the screen-shake event and runs the base feedback. It then starts a
 * coroutine that scales this object's transform from one toward zoomAmount, following zoomCurve
 * over zoomDuration.
 */
namespace Astrea
{
    using UnityEngine;
    using GalreNia.Events;

    public class OverCorruptedFeedback : FeedbackInstance
    {
        [Header("Purify Corrupt Movement")]
        [SerializeField] private float zoomAmount;
        [SerializeField] private float zoomDuration;
        [SerializeField] private AnimationCurve zoomCurve;
        
        [Header("Over Corrupted VFX")]
        [SerializeField] private FloatFloatEvent OnScreenShake;
        [SerializeField] private GameObject overCorruptedVFX;
        [SerializeField] private GameObject overCorruptedVFXSimplified;

        public void PlayOverCorruptedFeedback(Vector3 unitPosition)
        {
            SpawnVFX(unitPosition);
            PlayFeedback(unitPosition);

            Vector3 startScale = Vector3.one;
            Vector3 targetScale = Vector3.one * zoomAmount;
            // Vector3.Lerp clamps v to the 0 to 1 range, so curve values above 1 do not overshoot.
            // With zoomAmount 1.2 and v 0.5, the scale is 1.1 on every axis.
            StartCoroutine(CoroutineUtility.CurveRoutine(zoomDuration, zoomCurve,
                (float t, float v) =>
                {
                    transform.localScale = Vector3.Lerp(startScale, targetScale, v);
                }));
        }

        private void SpawnVFX(Vector3 unitPosition)
        {
            GameObject vfxToSpawn = overCorruptedVFX;

            ReferenceSingleton<GalreNia.VFXHandler>.Instance.SpawnVFX(vfxToSpawn,
                unitPosition.ZeroZ(), 2f);

            OnScreenShake.Raise(0.25f, 0.8f);
        }
    }
}
