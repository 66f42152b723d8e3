/*
 * Plays the purification sequence for the defeated second phase of Astrea, then cross-fades from
 * the corrupted sprites to the purified ones. When VFX are enabled, it waits, plays a sound,
 * shakes the corrupted skeleton in a fixed rhythm, raises a screen shake and spawns a scream
 * effect. When VFX are off, it skips straight to the fade after a short pause. Timings come partly
 * from serialized fields and partly from the shared second-phase data asset.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    public class AstreaBeingPurified : MonoBehaviour
    {
        [Header("Sprites")]
        [SerializeField]
        private SpriteRenderer[] corruptedSprites;
        [SerializeField]
        private GameObject[] corruptedSpritesGameObject;
        [SerializeField]
        private SpriteRenderer[] purifiedSprites;
        [SerializeField]
        private GameObject purifiedSpritesGameObject;

        [Header("Animation")]
        [SerializeField]
        private UnitsMiscData astreaSecondPhaseUnitsMiscaData;
        [SerializeField]
        private float delayBeforeAstreaShake;
        [SerializeField]
        private float astreaShakeDuration;
        [SerializeField]
        private float astreaShakePower;
        [SerializeField]
        private float delayBeforeScreenShake;
        [SerializeField]
        private FloatFloatEvent OnScreenShake;
        [SerializeField]
        private float shakePower;
        [SerializeField]
        private float shakeDuration;
        [SerializeField]
        private GameObject astreaScreamingVFXStartDefeatVFX;
        [SerializeField]
        private VoidEvent OnStopBattleBGM;

        [Header("SFX")]
        [SerializeField]
        private EventReference astreaSecondPhaseDefeatedSFX;

        /// <summary>
        /// Entry point, likely wired to an event in the inspector; the sequence runs as a coroutine
        /// on this component.
        /// </summary>
        public void OnAstreaBeingPurified()
        {
            StartCoroutine(AstreaBeingPurifiedAnimation());
        }

        private IEnumerator AstreaBeingPurifiedAnimation()
        {
            
            OnStopBattleBGM.Raise();
            // Restores normal time so the timed waits below run at real speed.
            ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();

            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
            {
                yield return new WaitForSeconds(delayBeforeAstreaShake);
                
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(astreaSecondPhaseDefeatedSFX);

                // Looks the skeleton up in the scene at run time; it must exist when the VFX
                // branch runs.
                CorruptedAnimalSpriteControl skeletonCorrupted = FindObjectOfType<CorruptedAnimalSpriteControl>();
                // SetAutoKill(false) keeps this one tween alive so it can be restarted for each
                // beat below.
                Tween tween = skeletonCorrupted.SkeletonTransform.DOShakePosition(0.2f, Vector3.one * 0.4f, 35, 90, false, true).SetAutoKill(false);
                tween.Restart();

                // The six waits here add up to 0.5+0.4+0.3+0.4+0.2+0.4 = 2.2 seconds.
                yield return new WaitForSeconds(0.5f);
                tween.Restart();
                yield return new WaitForSeconds(0.4f);
                tween.Restart();
                yield return new WaitForSeconds(0.3f);
                tween.Restart();
                yield return new WaitForSeconds(0.4f);
                tween.Restart();
                yield return new WaitForSeconds(0.2f);
                tween.Restart();
                yield return new WaitForSeconds(0.4f);

                // Seven quick shakes 0.2 s apart add 1.4 seconds, for 3.6 seconds of shaking in
                // all.
                for (int i = 0; i < 7; i++)
                {
                    tween.Restart();
                    yield return new WaitForSeconds(0.2f);
                }

                OnScreenShake.Raise(shakePower, shakeDuration);
                Destroy(Instantiate(astreaScreamingVFXStartDefeatVFX), 5f);
                // Subtracts the time already spent, the initial delay plus the 3.6 s of shakes, so
                // the fade starts DelayBeforeBeingPurifiedAnimation seconds after the sequence
                // began; for example, with 6 s total and a 1 s delay it waits 1.4 s.
                yield return new WaitForSeconds(astreaSecondPhaseUnitsMiscaData.DelayBeforeBeingPurifiedAnimation - delayBeforeAstreaShake - 3.6f);
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }

            // Purified sprites are activated before the fade so they can fade in from alpha 0.
            purifiedSpritesGameObject.SetActive(true);
            // Over the data asset's mix duration, v drives corrupted alpha from 1 to 0 and
            // purified alpha from 0 to 1 in step.
            StartCoroutine(CoroutineUtility.CurveRoutine(astreaSecondPhaseUnitsMiscaData.CustomDefeatedSpineAnimationDefaultMixDuration, (t, v) =>
            {
                for (int i = 0; i < corruptedSprites.Length; i++)
                {
                    corruptedSprites[i].SetAlpha(Mathf.Lerp(1f, 0f, v));
                }
                for (int i = 0; i < purifiedSprites.Length; i++)
                {
                    purifiedSprites[i].SetAlpha(Mathf.Lerp(0f, 1f, v));
                }
            }, () =>
            {
                // The completion callback runs once the fade ends, deactivating the corrupted
                // objects.
                for (int i = 0; i < corruptedSpritesGameObject.Length; i++)
                {
                    corruptedSpritesGameObject.SetActive(false);
                }
            }));
        }
    }
}
