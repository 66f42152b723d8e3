/*
 * Holds and plays a corrupted enemy's over-corruption action. Initialize takes the action for the
 * current difficulty tier from the data, or takes one directly, and shows it on the action face;
 * the tooltip panel is filled from the same action. OverCorruptedCoroutine then runs the sequence:
 * a dialogue-dependent wait, pooled feedback, shakes and a sound, and an attack animation whose
 * callback fires the action. IgnoreNextOverCorruption sets a one-shot flag that makes the next run
 * skip the sequence, and every run clears that flag at its end.
 */
using FMODUnity;
using GalreNia;
using GalreNia.Variables;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    public class CorruptedAnimalOverCorruption : ZoomableInstance
    {
        #region InspectorVariables

        [Header("OverCorruption Shake")]
        [SerializeField] private float shakeDuration;
        [SerializeField] private float shakePower;
        [SerializeField] private float corruptedAnimalShakePower;

        [Header("Components")]
        [SerializeField] private CorruptionStats corruptionStats;
        [SerializeField] private GameObject corruptedAnimalGo;
        [SerializeField] private GameObject overCorruptedFeedbackPrefab;
        [SerializeField] private CorruptedAnimalSpriteControl corruptedAnimalSpriteControl;
        [SerializeField] private ActionFaceInstance2D actionFaceInstance2D;
        
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private MapHandler mapHandler;


        [SerializeField] private UnitDialogue unitDialogue;

        [SerializeField] private Transform overCorruptionGauge;

        [Header("Tooltip")]
        [SerializeField] private GameObjectReference actionDescriptionActionOwnerReference;

        [Header("SFX")]
        [SerializeField] private EventReference genericOverCorruptSFX;

        [Header("Difficulty Level")]
        [SerializeField] private DifficultyLevels difficultyLevels;

        #endregion

        private OverCorruptionAction overCorruptionAction;
        private CorruptedAnimalData corruptedAnimalData;
        /// <summary>
        /// One-shot skip flag, set by IgnoreNextOverCorruption and cleared at the end of every
        /// OverCorruptedCoroutine run, whichever branch that run takes.
        /// </summary>
        private bool ignoreNextOverCorruption;

        #region CorruptedAnimalLogic

        public void Initialize(CorruptedAnimalData corruptedAnimalData)
        {
            this.corruptedAnimalData = corruptedAnimalData;

            int currentDifficultyLevelModifyEnemiesHighestIndex = difficultyLevels.GetCurrentDifficultyLevelModifyEnemiesHighestIndex();
            // Same tier selection as the other enemy lists: the entry at the difficulty index, or
            // the last entry when fewer are defined.
            if (corruptedAnimalData.OverCorruptionActionList.Count > currentDifficultyLevelModifyEnemiesHighestIndex)
            {
                overCorruptionAction = corruptedAnimalData.OverCorruptionActionList[currentDifficultyLevelModifyEnemiesHighestIndex];
            }
            else
            {
                overCorruptionAction = corruptedAnimalData.OverCorruptionActionList.Last();
            }

            // The action face shows the action's value text, built from its ActionAmount.
            actionFaceInstance2D.Initialize(overCorruptionAction.BattleAction, overCorruptionAction.ValueText(overCorruptionAction.ActionAmount), false, CompendiumItemState.Discovered);
        }

        public void Initialize(OverCorruptionAction overCorruptionAction)
        {
            // Takes an action directly instead of choosing one from data; this overload does not
            // change corruptedAnimalData.
            this.overCorruptionAction = overCorruptionAction;
            actionFaceInstance2D.Initialize(overCorruptionAction.BattleAction, overCorruptionAction.ValueText(overCorruptionAction.ActionAmount), false, CompendiumItemState.Discovered);
        }

        /// <summary>
        /// Initialize the GameObjectReference - ActionOwner for the UnitInfo prefab that is instantiated, while tooltips with keyword are hovered when Compare CardEditors
        /// </summary>
        public override void InitializeActionDescriptionPanel()
        {
            // The owner reference is pointed at this enemy before the panel is filled from the
            // current action.
            actionDescriptionActionOwnerReference.Set(corruptedAnimalGo);
            actionDescriptionPanel.Initialize(overCorruptionAction);
        }

        /// <summary>
        /// Called in EnemyCutScene Menu
        /// </summary>
        public IEnumerator OverCorruptedCoroutine()
        {
            Debug.Log("OverCorruptedCoroutine: Start");

            // In a corruption-source battle whose source is gone, the coroutine waits one frame
            // and does nothing else.
            if (mapHandler.CorruptionSourceBattle && currentCorruptedAnimals.GetCorruptionSource() == null)
            {
                Debug.Log("mapHandler.CorruptionSourceBattle && currentCorruptedAnimals.GetCorruptionSource() == null");
                yield return null;
            }
            else if (!corruptionStats.IsDefeated() && currentCorruptedAnimals.IsAnyEnemyActive() //For Hive Queen
                && !ignoreNextOverCorruption) //To Avoid the last overcorruption in Guillotine Death, so it doesn't reset.
            {
                Debug.Log("corruptionStats.CurrentCorruption > 0");

                // The sequence runs only while the unit is undefeated, some enemy is active and no
                // skip was requested; the wait before feedback is 2 seconds when an
                // over-corruption dialogue was shown and 1 second otherwise.
                if (unitDialogue.HasDialogueTypeShowDialogueBoxRandomDialogue(DialogueTypeEnum.OVERCORRUPTION, true, false))
                {
                    yield return new WaitForSeconds(2f);
                }                    
                else
                {
                    yield return new WaitForSeconds(1f);
                }

                //Play feedback.
                ReferenceSingleton<PoolHandler>.Instance.GetObject(overCorruptedFeedbackPrefab.name).GetComponent<OverCorruptedFeedback>().PlayOverCorruptedFeedback(corruptedAnimalGo.transform.position);

                // After the pooled feedback plays at the enemy's position, the action and the
                // enemy skeleton shake together with the sound, followed by a 1.1 second pause.
                ShakeOverCorruptionAction();
                ShakeCorruptedAnimal();

                PlayOverCorruptSFX();

                Debug.Log("OverCorruptedCoroutine: Feedback");
                yield return new WaitForSeconds(1.1f);

                Debug.Log("OverCorruptedCoroutine: ActivateOvercorrupt");

                // Attack is the default; a simple custom animation takes priority, and the complex
                // one is asked for only when the simple flag is off.
                AnimationType animationType = AnimationType.Attack;

                if (corruptedAnimalData.AnimationData)
                {
                    if(corruptedAnimalData.AnimationData.EnableCustomOverCorruptionAnimation)
                    {
                        animationType = corruptedAnimalData.AnimationData.OverCorruptionAnimationType;

                    } else if(corruptedAnimalData.AnimationData.EnableCustomOverCorruptionAnimationComplex)
                    {
                        animationType = corruptedAnimalData.AnimationData.GetCustomOvercorruptAnimationType(corruptedAnimalSpriteControl, corruptedAnimalData.EnemySFXData);
                    }
                }

                //Execute OverCorruption
                yield return ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(corruptedAnimalSpriteControl.PlayAttackAnimation(
                    animationType,
                    () =>
                    {
                        // The over-corruption action fires from inside the attack animation
                        // callback with this enemy as the acting object, and the coroutine waits
                        // for that animation, run on the shared handler, to finish.
                        overCorruptionAction.BattleAction.enemyActionLogic.ActivateAction(overCorruptionAction.BattleAction, overCorruptionAction.ActionAmount, corruptedAnimalGo);
                    }, true));
                Debug.Log("OverCorruptedCoroutine: End");
            }
            else
            {
                Debug.Log("corruptionStats.CurrentCorruption <= 0: " + corruptionStats.CurrentCorruption);
            }

            // Reached on every branch, so a requested skip applies to exactly one run.
            ignoreNextOverCorruption = false;
        }

        #region Camera

        private void ShakeCorruptedAnimal()
        {
            CoroutineUtility.ShakeRoutine(this, corruptedAnimalSpriteControl.AnimationSkeletonTransform, shakeDuration, corruptedAnimalShakePower);
        }

        public void ShakeOverCorruptionAction()
        {
            CoroutineUtility.ShakeRoutine(this, this.transform, shakeDuration, shakePower);
        }

        public void ShakeOverCorruptionGauge()
        {
            CoroutineUtility.ShakeRoutine(this, overCorruptionGauge, shakeDuration, shakePower);
        }

        #endregion Camera

        #region SFX

        private void PlayOverCorruptSFX()
        {
            EnemySFXData enemySFXData = corruptedAnimalData.EnemySFXData;


            // Sound precedence is the data's own over-corrupt sound, then its custom player, then
            // the generic sound, which is also used when no SFX data is assigned.
            if (enemySFXData)
            {
                if (enemySFXData.EnableOverCorrupt)
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemySFXData.OverCorrupt);
                }
                else if (enemySFXData.EnableCustomOverCorrupt)
                {
                    enemySFXData.CustomEnemySFXData.PlayCustomOverCorruptionSFX();
                }
                else
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(genericOverCorruptSFX);
                }
            }
            else
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(genericOverCorruptSFX);
            }
        }
        #endregion SFX

        #endregion CorruptedAnimalLogic

        public void IgnoreNextOverCorruption()
        {
            ignoreNextOverCorruption = true;
        }
    }
}
