/*
 * Runs the change from the first Astrea phase to the second after the first phase is won. It first
 * records the win, unlocks an achievement, marks the second phase node as visited and calls the
 * save methods, all before the first yield, so this work is done even if the animation is cut
 * short. It then waits for the dice bag reset, shakes the figures, slides the outer ones into the
 * one at index 1, shakes them again and covers the switch with a VFX or a black overlay. After
 * fixed waits it raises events to store the purified animals and change the scenario, then picks
 * the next enemies through BattleHandler and starts the next battle.
 */
using GalreNia;
using GalreNia.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AstreaFirstPhaseToSecondPhaseHandler", menuName = "Data/Battle/AstreaFirstPhaseToSecondPhaseHandler", order = 0)]
    public class AstreaFirstPhaseToSecondPhaseHandler : ScriptableObject
    {
        [Header("Second Phase Animation")]
        [SerializeField]
        private float delayToFirstCollapsedAstreaShakes = 0.3f;
        [SerializeField]
        private float shakeDuration;
        [SerializeField]
        private float shakePower;
        [SerializeField]
        private float astreasMergeDuration;
        [SerializeField]
        private AnimationCurve astreasMergeCurve;
        [SerializeField]
        private float delayToStoreCollapsedAstrea = 3.5f;
        /// <summary>
        /// Used instead of delayToStoreCollapsedAstrea when VFX is disabled, so the plain black
        /// overlay can be held for a different time.
        /// </summary>
        [SerializeField]
        private float delayToStoreCollapsedAstreaNonVFX = 3.5f;
        [SerializeField]
        private float delayToScreenShake = 0.8f;

        [Header("Astrea First Phase to Second Phase VFX")]
        [SerializeField]
        private GameObject astreaFirstPhaseToSecondPhaseVFXPrefab;
        [SerializeField]
        private GameObject astreaFirstPhaseToSecondPhaseNonVFXBlackPrefab;

        [Header("Assets")]
        [SerializeField]
        private SaveSystem saveSystem;
        [SerializeField]
        private MapHistory mapHistory;
        [SerializeField]
        private OmniSoulEffect omniSoulEffect;

        [Header("Score XP")]
        [SerializeField]
        private PlayerScoreXPData playerScoreXPData;

        [Header("Second Phase Node View")]
        [SerializeField]
        private NodeViewData astreaSecondPhaseView;

        [Header("Events")]
        [SerializeField]
        private VoidEvent OnStoreAllCorruptedAnimalsPurified;
        [SerializeField]
        private VoidEvent OnChangeToAstreaSecondPhaseScenario;

        [Header("Achievement Data")]
        [SerializeField]
        private AchievementData theGoddessAvatarAchievementData;

        [Header("SFX")]
        [SerializeField]
        private EventReference mergingToSecondPhaseSFX;

        public IEnumerator AstreaFirstPhaseToSecondPhaseAnimation()
        {
            playerScoreXPData.AstreaFirstPhaseBattleWon();
            theGoddessAvatarAchievementData.Unlock();
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterAchievement.OnStartEndOfBattleState();
            mapHistory.SetVisitedNode(555, 555, astreaSecondPhaseView.name, true);
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase = true;
            saveSystem.AstreaFirstPhaseBattleWonSave();
            saveSystem.SaveDiceInventoryCompanionOmenPlayerRun();

            // Yielding the value Run returns makes this sequence wait for the dice bag reset to
            // finish before it touches the time scale or the sound.
            yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.ResetPlayerDiceBag(true));

            ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();
            // The instance is passed by ref, so StopSFX can change the instance stored on
            // omniSoulEffect itself.
            ReferenceSingleton<SFXHandler>.Instance.StopSFX(ref omniSoulEffect.LoopableEventInstance);

            // With VFX off, the merge sound and the first delay are both skipped, and the shakes
            // start at once.
            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(mergingToSecondPhaseSFX);

                yield return new WaitForSeconds(delayToFirstCollapsedAstreaShakes);
            }

            for (int i = 0; i < omniSoulEffect.corruptedAnimalObjects.Count; i++)
            {
                Transform astreaTransform = omniSoulEffect.corruptedAnimalObjects[i].GetComponent<SpriteControl>().AnimationSkeletonTransform;
                CoroutineUtility.ShakeRoutine(ReferenceSingleton<CoroutineHandler>.Instance, astreaTransform, shakeDuration, shakePower);
            }

            // The merge starts 0.1 s before the shakes end; for example, a shakeDuration of 0.5
            // waits 0.4 s, so the movement overlaps the end of the shake.
            yield return new WaitForSeconds(shakeDuration - 0.1f);

            // Index 1 is the merge target and does not move, so the list needs at least two
            // entries.
            Vector3 finalPosition = omniSoulEffect.corruptedAnimalObjects[1].GetComponent<SpriteControl>().SkeletonTransform.position;

            for (int i = 0; i < omniSoulEffect.corruptedAnimalObjects.Count; i++)
            {
                if (i == 1)
                {
                    continue;
                }

                Transform skeletonTransform = omniSoulEffect.corruptedAnimalObjects[i].GetComponent<SpriteControl>().SkeletonTransform;
                Vector3 startPosition = skeletonTransform.transform.position;

                ReferenceSingleton<CoroutineHandler>.Instance.Run(CoroutineUtility.CurveRoutine(astreasMergeDuration, astreasMergeCurve, (t, v) =>
                {
                    // Vector3.Lerp clamps the curve value to 0..1, so each outer skeleton stops at
                    // the center position and does not overshoot it.
                    skeletonTransform.transform.position = Vector3.Lerp(startPosition, finalPosition, v);
                }));
            }

            yield return new WaitForSeconds(astreasMergeDuration);

            for (int i = 0; i < omniSoulEffect.corruptedAnimalObjects.Count; i++)
            {
                Transform astreaTransform = omniSoulEffect.corruptedAnimalObjects[i].GetComponent<SpriteControl>().AnimationSkeletonTransform;
                CoroutineUtility.ShakeRoutine(ReferenceSingleton<CoroutineHandler>.Instance, astreaTransform, shakeDuration, shakePower);
            }

            // Waits 0.2 s past the end of the second shake before the overlay appears.
            yield return new WaitForSeconds(shakeDuration + 0.2f);

            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
            {
                // Three copies of the VFX prefab are spawned at their prefab positions, each
                // destroyed after 10 s; without VFX a single black overlay is spawned instead.
                for (int i = 0; i < 3; i++)
                {
                    Destroy(Instantiate(astreaFirstPhaseToSecondPhaseVFXPrefab), 10f);
                }
            }
            else
            {
                Destroy(Instantiate(astreaFirstPhaseToSecondPhaseNonVFXBlackPrefab), 10f);
            }

            if(ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
            {
                yield return new WaitForSeconds(delayToStoreCollapsedAstrea);
            }
            else
            {
                yield return new WaitForSeconds(delayToStoreCollapsedAstreaNonVFX);
            }

            OnStoreAllCorruptedAnimalsPurified.Raise();

            // A fixed 0.26 s gap separates storing the purified animals from the scenario change.
            yield return new WaitForSeconds(0.26f);

            OnChangeToAstreaSecondPhaseScenario.Raise();
            // Enemies are picked right after the scenario event, and the battle itself starts only
            // after delayToScreenShake more seconds.
            ReferenceSingleton<BattleHandler>.Instance.PickCorruptedAnimalsToBattle();

            yield return new WaitForSeconds(delayToScreenShake);
            
            ReferenceSingleton<BattleHandler>.Instance.InitializeBattle(false, false, true);
        }
    }
}
