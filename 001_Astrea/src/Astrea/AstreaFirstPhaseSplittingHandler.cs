/*
 * Plays the opening of the first Astrea phase as a coroutine: the center figure shakes and bursts,
 * and the two outer figures slide out of it to their own places before the battle begins. The
 * ScriptableObject holds only tuning values and asset references, so a caller must run
 * AstreaSplittingAnimation on a MonoBehaviour. Shakes, curves and the delayed sound are handed to
 * the CoroutineHandler singleton and run alongside the main sequence. The active objects list and
 * the battle data array are read by the same index, with index 1 treated as the center. The
 * sequence ends by starting the battle and raising the BGM event.
 */
using GalreNia;
using GalreNia.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using FMODUnity;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AstreaFirstPhaseSplittingHandler", menuName = "Data/Battle/AstreaFirstPhaseSplittingHandler", order = 0)]
    public class AstreaFirstPhaseSplittingHandler : ScriptableObject
    {
        [Header("Events")]
        [SerializeField]
        private FloatFloatEvent OnScreenShake;
        [SerializeField]
        private VoidEvent OnPlayBattleBGM;

        [Header("Second Phase Animation")]
        [SerializeField]
        private float delayToStartSFX = 0.6f;
        [SerializeField]
        private float delayToFirstScreenShakeAndVFX = 0.8f;
        [SerializeField]
        private float firstShakeDuration;
        [SerializeField]
        private float firstShakePower;
        [SerializeField]
        private float delayToFirstShake = 0.8f;
        [SerializeField]
        private float astreaSplittingDuration;
        [SerializeField]
        private AnimationCurve astreaSplittingCurve;
        [SerializeField]
        private float secondShakeDuration;
        [SerializeField]
        private float secondShakePower;
        [SerializeField]
        private float delayToInitializeBattle = 3f;
        [SerializeField]
        private float screenShakeDuration;
        [SerializeField]
        private float screenShakePower;

        [Header("VFX")]
        [SerializeField]
        private GameObject astreaChargingVFX;
        [SerializeField]
        private GameObject astreaBurstingVFX;

        [Header("Assets")]
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField]
        private BattleCorruptedAnimals currentBattleCorruptedAnimals;
        [SerializeField]
        private SaveSystem saveSystem;

        [Header("SFX")]
        [SerializeField]
        private EventReference astreaFirstPhaseStartOfBattleSFX;

        public IEnumerator AstreaSplittingAnimation()
        {
            Debug.Log("AstreaSplittingAnimation Started");
            // Index 1 is read as the center the others split from, so the list needs at least two
            // entries.
            List<GameObject> activeCorruptedAnimals = currentCorruptedAnimals.activeCorruptedAnimals;

            SpriteControl centerAstreaSpriteControl = activeCorruptedAnimals[1].GetComponent<SpriteControl>();

            // The sound is scheduled rather than awaited, so the coroutine keeps going and the
            // sound lands delayToStartSFX seconds after the start whatever the waits below do.
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToStartSFX, () =>
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(astreaFirstPhaseStartOfBattleSFX);
            });

            yield return new WaitForSeconds(delayToFirstScreenShakeAndVFX);
            Debug.Log("AstreaSplittingAnimation Screenshake");

            // The loaded setting only decides whether to pause after the effects; the screen shake
            // event is raised either way.
            bool screenShakeEnabled = saveSystem.LoadScreenShake();
            OnScreenShake.Raise(screenShakePower, screenShakeDuration);

            bool vfxEnabled = ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled();
            if (vfxEnabled)
            {
                GameObject astreaVFXObj = Instantiate(astreaBurstingVFX);
                astreaVFXObj.transform.position = centerAstreaSpriteControl.transform.position;

                // Each spawned VFX object is destroyed after 5 seconds, so no reference needs to
                // be kept for cleanup.
                Destroy(astreaVFXObj, 5f);
            }

            if (screenShakeEnabled || vfxEnabled)
            {
                yield return new WaitForSeconds(delayToFirstShake);
            }

            Debug.Log("AstreaSplittingAnimation delayToFirstShake");

            Transform astreaTransformToShake = centerAstreaSpriteControl.AnimationSkeletonTransform;
            // ShakeRoutine is started on the CoroutineHandler and not awaited; the wait for
            // firstShakeDuration below keeps the next step from starting until the shake is over.
            CoroutineUtility.ShakeRoutine(ReferenceSingleton<CoroutineHandler>.Instance, astreaTransformToShake, firstShakeDuration, firstShakePower);

            if (vfxEnabled)
            {
                GameObject astreaVFXObj = Instantiate(astreaChargingVFX);
                astreaVFXObj.transform.position = centerAstreaSpriteControl.transform.position;

                Destroy(astreaVFXObj, 5f);
            }

            yield return new WaitForSeconds(firstShakeDuration);

            Debug.Log("AstreaSplittingAnimation firstShakeDuration");

            CorruptedAnimalInitializer firstCorruptedAnimalInitializer = activeCorruptedAnimals.First().GetComponent<CorruptedAnimalInitializer>();
            // The outer objects get their sprites from the matching ends of the battle data before
            // they move, so they already look like their own enemies when they split off.
            firstCorruptedAnimalInitializer.CorruptedAnimalSpriteControlInitialize(currentBattleCorruptedAnimals.CorruptedAnimals.First());

            CorruptedAnimalInitializer secondCorruptedAnimalInitializer = activeCorruptedAnimals.Last().GetComponent<CorruptedAnimalInitializer>();
            secondCorruptedAnimalInitializer.CorruptedAnimalSpriteControlInitialize(currentBattleCorruptedAnimals.CorruptedAnimals.Last());

            Transform centerSkeletonTransform = centerAstreaSpriteControl.SkeletonTransform;

            // Both outer skeletons are snapped onto the center skeleton so the split starts from a
            // single point.
            firstCorruptedAnimalInitializer.GetComponent<SpriteControl>().SkeletonTransform.position = centerSkeletonTransform.position;
            secondCorruptedAnimalInitializer.GetComponent<SpriteControl>().SkeletonTransform.position = centerSkeletonTransform.position;

            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (i == 1) //If center, do not curve
                {
                    continue;
                }

                // The object's root position is the target; only its skeleton child moves, from
                // the center back to where the root already sits.
                Vector3 finalPosition = activeCorruptedAnimals[i].transform.position;

                Transform skeletonTransform = activeCorruptedAnimals[i].GetComponent<SpriteControl>().SkeletonTransform;
                Vector3 startPosition = skeletonTransform.transform.position;

                ReferenceSingleton<CoroutineHandler>.Instance.Run(CoroutineUtility.CurveRoutine(astreaSplittingDuration, astreaSplittingCurve, (t, v) =>
                {
                    // The curve value v is the lerp factor, and Vector3.Lerp clamps it to 0..1, so
                    // curve values above 1 hold at the final spot; v = 0.5 puts the skeleton
                    // halfway between the center and its slot.
                    skeletonTransform.transform.position = Vector3.Lerp(startPosition, finalPosition, v);
                }));
            }

            // Every curve started above uses astreaSplittingDuration, so this one wait covers all
            // of them.
            yield return new WaitForSeconds(astreaSplittingDuration);

            Debug.Log("AstreaSplittingAnimation astreaSplittingDuration");

            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                Transform astreaTransform = activeCorruptedAnimals[i].GetComponent<SpriteControl>().AnimationSkeletonTransform;
                CoroutineUtility.ShakeRoutine(ReferenceSingleton<CoroutineHandler>.Instance, astreaTransform, secondShakeDuration, secondShakePower);
            }

            yield return new WaitForSeconds(secondShakeDuration);

            Debug.Log("AstreaSplittingAnimation secondShakeDuration");

            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (vfxEnabled)
                {
                    GameObject astreaVFXObj = Instantiate(astreaBurstingVFX);
                    astreaVFXObj.transform.position = activeCorruptedAnimals[i].transform.position;

                    Destroy(astreaVFXObj, 5f);
                }
            }

            OnScreenShake.Raise(screenShakePower, screenShakeDuration);

            if(screenShakeEnabled || vfxEnabled)
            {
                yield return new WaitForSeconds(delayToInitializeBattle);
            }

            Debug.Log("AstreaSplittingAnimation delayToInitializeBattle");

            // SetActive runs for every index, including the center, but only the outer objects are
            // initialized from CorruptedAnimals at the same index, so that array must line up with
            // the active list.
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                activeCorruptedAnimals[i].SetActive(true);

                if (i == 1) //If center, do not do anything
                {
                    continue;
                }

                activeCorruptedAnimals[i].GetComponent<CorruptedAnimalInitializer>().Initialize(currentBattleCorruptedAnimals.CorruptedAnimals[i], true, true);
            }

            // The battle and its music start only after every object is active and the outer ones
            // are initialized.
            ReferenceSingleton<GameStateManager>.Instance.InitializeBattle();
            OnPlayBattleBGM.Raise();
        }
    }
}
