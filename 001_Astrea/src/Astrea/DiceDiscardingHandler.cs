/*
 * Moves dice the player has used out of the hand into the discard pool or draw pool, flying each
 * die toward the matching pool button while it shrinks. Three public entry points only set flags
 * for DiscardDices. The normal entry also checks single-die effects: Dice Gorger, a
 * ToDrawPoolOnDisposeAction, Astral Rebound and Star Chart. DiscardDices removes each die from the
 * hand and asks UpdateDicePools to add its pool count one frame later. It then starts scale and
 * position coroutines whose completion stores the die and refreshes the pool text. Sea Requiem
 * dice are totalled during the loop and reported once at the end.
 */
using System.Collections.Generic;
using Astrea.BattleActions;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    public class DiceDiscardingHandler : MonoBehaviour
    {
        /// <summary>
        /// The position tween uses discardAnimCurve over discardAnimDuration, and
        /// discardAnimHeightCurve scaled by discardAnimHeigt lifts the path into an arc.
        /// </summary>
        [Header("Dice Discard Animation")]
        [SerializeField]
        private AnimationCurve discardAnimCurve;
        [SerializeField]
        private float discardAnimDuration;
        [SerializeField]
        private AnimationCurve discardAnimHeightCurve;
        [SerializeField]
        private float discardAnimHeigt;
        [SerializeField]
        private TransformReference discardPoolButtonTransformReference;
        [SerializeField]
        private TransformReference drawPoolButtonTransformReference;
        /// <summary>
        /// Used as the z of the target point after the button position's z is cleared with ZeroZ.
        /// </summary>
        [SerializeField]
        private FloatReference diceRollingZPosition;
        [SerializeField]
        private AnimationCurve scaleCurve;
        [SerializeField]
        private float scaleDuration;
        /// <summary>
        /// Seconds to wait after the flight starts before the shrink-to-zero tween begins.
        /// </summary>
        [SerializeField]
        private float startScallingDelay;
        
        [Header("Sea Requiem")]
        [SerializeField]
        private SeaRequiemAction seaRequiemAction;
        
        [Header("Astral Rebound")]
        [SerializeField]
        private PlayerEffectsList playerEffectsList;
        
        [Header("Dice Gorger")]
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("SFX")]
        [SerializeField]
        private FMODUnity.EventReference uiDeckShuffleIn;


        /// <summary>
        /// Handles a normal discard, with exhaust handling left on; the purgingAnchor flag it
        /// computes is passed on as the toDrawPool argument.
        /// </summary>
        public void OnDiscardUsedDices(List<DiceInstance> usedDices)
        {
            Debug.LogFormat("Dice Discarding: Discarding {0} dice", usedDices.Count);
            bool purgingAnchor = false;
            if (usedDices.Count == 1)
            {
                // With Dice Gorger active, a lone die is removed from the hand and stored at once,
                // with no animation, no pool count and no Sea Requiem, and the method returns.
                if (currentCorruptedAnimals.IsDiceGorgerActiveWithAtLeastOneAmount())
                {
                    DiceInstance usedDice = usedDices.First();
                    ReferenceSingleton<PlayerDiceHandHolder>.Instance.RemoveDiceFromHand(usedDice);
                    usedDice.StoreDiceInstance();
                    return;
                }

                if (usedDices.First().ActionFace.BattleAction.ToDrawPoolOnDisposeAction)
                    purgingAnchor = true;

                if (!purgingAnchor)
                {
                    UnitEffects playerUnitEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>();
    
                    // Astral Rebound applies only if it is active and was not just applied; it
                    // then uses up one stack (2 becomes 1) and sends the die to the draw pool.
                    if (playerUnitEffects.IsEffectActive(playerEffectsList.AstralReboundEffect) && !playerEffectsList.AstralReboundEffect.CheckAstralReboundJustApplied())
                    {
                        playerUnitEffects.IsEffectActiveAndDecreaseEffect(playerEffectsList.AstralReboundEffect, 1);
                        purgingAnchor = true;
                    }
                }
            }
            
            // Star Chart is checked only when no earlier rule already chose the draw pool, and it
            // is the only such rule for lists of two or more dice.
            if (!purgingAnchor)
                purgingAnchor = ReferenceSingleton<MiscOmensHandler>.Instance.IsStarChartActiveActivateAction();
            DiscardDices(usedDices, false, purgingAnchor);
        }

        /// <summary>
        /// Skips the once-per-battle branch, so every die is animated and counted, always into the
        /// discard pool.
        /// </summary>
        public void OnDiscardUsedDicesWithoutExhaust(List<DiceInstance> usedDices)
        {
            Debug.LogFormat("Dice Discarding Without Exhaust: Discarding {0} dice", usedDices.Count);
            DiscardDices(usedDices, true);
        }

        /// <summary>
        /// End-of-turn discard: the die is counted even for PurgingAnchor, DiceJustPlayed is
        /// cleared and Sea Requiem is not counted.
        /// </summary>
        public void OnDiscardUsedDicesWithoutExhaustEndOfTurn(List<DiceInstance> usedDices)
        {
            Debug.LogFormat("Dice Discarding Without Exhaust: Discarding {0} dice", usedDices.Count);
            DiscardDices(usedDices, true, false, true);
        }

        /// <summary>
        /// Discard dices one per one after particles are played
        /// </summary>
        private void DiscardDices(List<DiceInstance> diceDiscardList, bool withoutExhaust, bool toDrawPool = false, bool endOfTurn = false)
        {
            int currentSeaRequiemCount = 0;
            int diceDiscardListCount = diceDiscardList.Count - 1;
            // Walks from the last index down to 0; with an empty list the start index is -1, so
            // nothing runs and no Sea Requiem is added.
            for (int i = diceDiscardListCount; i >= 0; i--)
            {
                DiceInstance diceInstance = diceDiscardList[i];
                ReferenceSingleton<PlayerDiceHandHolder>.Instance.RemoveDiceFromHand(diceInstance);
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.RemoveDiceRerolledFromRerolledDiceInstances(diceInstance);
                diceInstance.TryDiscardDiceFromTraySetTrailEmissionRate();
                
                // Once-per-battle dice played outside the end-turn state are counted in their own
                // list and stored at once, with no fly animation and no pool update.
                if (!withoutExhaust && ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.EndPlayerTurnState &&
                    diceInstance.ActionFace.BattleAction.OncePerBattle)
                {
                    diceInstance.ActionFace.BattleAction.OncePerBattleDice.IncreaseDiceAmount(diceInstance.Dice, 1);
                    diceInstance.StoreDiceInstance();
                    diceInstance.Discarding = false;
                    continue;
                }
                // Runs before the animation starts, but the pool count itself changes one frame
                // later.
                UpdateDicePools(diceInstance, toDrawPool, endOfTurn);
                
                // Once-per-battle dice leave the loop earlier through continue, so they are not
                // counted here. Example: three dice, two with the action, gives AddSeaRequiem(2).
                if (!endOfTurn && diceDiscardList[i].Dice.DiceHasAction(seaRequiemAction))
                    currentSeaRequiemCount++;
                
                var diceTransform = diceInstance.transform;
                // The start scale is read when the delayed call fires, then lerped to zero along
                // scaleCurve over scaleDuration.
                InvokeAlternatives.Invoke(this, startScallingDelay, () =>
                {
                    var startScale = diceTransform.localScale;
                    StartCoroutine(CoroutineUtility.CurveRoutine(scaleDuration, scaleCurve, (t, v) =>
                    {
                        diceTransform.localScale = Vector3.Lerp(startScale, Vector3.zero, v);
                    }));
                });
                // The target sits 1 unit right of the draw pool button or 0.5 left of the discard
                // button, 0.5 up in both cases.
                var startPosition = diceTransform.transform.position;
                Vector3 targetPosition;
                if (toDrawPool)
                    targetPosition = drawPoolButtonTransformReference.value.position.ZeroZ() + new Vector3(1, 0.5f, diceRollingZPosition.Value);
                else
                    targetPosition = discardPoolButtonTransformReference.value.position.ZeroZ() + new Vector3(-0.5f, 0.5f, diceRollingZPosition.Value);

                StartCoroutine(CoroutineUtility.CurveRoutine(discardAnimDuration, discardAnimCurve, (t, v) =>
                {
                    // The lerp uses the curved value v while the height curve takes raw time t. If
                    // discardAnimHeigt is 2 and the height curve is 1 at t 0.5, the die is 2 units
                    // above the straight path.
                    diceTransform.transform.position = Vector3.Lerp(startPosition, targetPosition, v) + Vector3.up * discardAnimHeigt *
                        discardAnimHeightCurve.Evaluate(t);
                },
                () =>
                {
                    // At the end of the flight the die is stored and its flags reset, and
                    // AfterDiscardAction runs once and is cleared so a later discard cannot repeat
                    // it.
                    diceInstance.StoreDiceInstance();
                    diceInstance.Discarding = false;
                    diceInstance.SetDisableDiscard(false);

                    diceInstance.AfterDiscardAction?.Invoke();
                    diceInstance.AfterDiscardAction = null;
                    if (toDrawPool)
                        ReferenceSingleton<AssetsReference>.Instance.DrawPool.UpdateDicePoolText();
                    else
                        ReferenceSingleton<AssetsReference>.Instance.Discard.UpdateDicePoolText();
                    
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(uiDeckShuffleIn);
                }));
            }
            
            // Sea Requiem is added once with the total rather than once per die.
            if (!endOfTurn && currentSeaRequiemCount > 0)
                seaRequiemAction.AddSeaRequiem(currentSeaRequiemCount);
        }

        /// <summary>
        /// Marks the die as just played unless it is the end of turn. One frame later it adds the
        /// original die to a pool and records it on BattleHandler.
        /// </summary>
        private void UpdateDicePools(DiceInstance diceInstance, bool toDrawPool, bool endOfTurn)
        {
            if (diceInstance.OriginalDice == null)  //fix for if one dice is discarded several times very quickly it may break
            {
                Debug.Log("-------diceToAddToPool is NULL------");
                return;
            }

            (diceInstance.OriginalDice as PlayerDice).DiceJustPlayed = !endOfTurn;
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                if (endOfTurn)
                {
                    if (toDrawPool)
                        ReferenceSingleton<AssetsReference>.Instance.DrawPool.IncreaseDiceAmount(diceInstance.OriginalDice, 1);
                    else
                        ReferenceSingleton<AssetsReference>.Instance.Discard.IncreaseDiceAmount(diceInstance.OriginalDice, 1);
                }
                else if (!(diceInstance.ActionFace.BattleAction is PurgingAnchorAction purgingAnchorAction))
                {
                    if (toDrawPool)
                        ReferenceSingleton<AssetsReference>.Instance.DrawPool.IncreaseDiceAmount(diceInstance.OriginalDice, 1);
                    else
                        ReferenceSingleton<AssetsReference>.Instance.Discard.IncreaseDiceAmount(diceInstance.OriginalDice, 1);
                } else
                {
                    // PurgingAnchor is told the chosen pool; it is counted in the discard pool
                    // only if it was not cast, and is not counted here otherwise.
                    purgingAnchorAction.SetToDrawPool(toDrawPool);
                    if (!purgingAnchorAction.IsCasted)
                        ReferenceSingleton<AssetsReference>.Instance.Discard.IncreaseDiceAmount(diceInstance.OriginalDice, 1);
                }
                    
                // Only discard-pool dice are recorded as just discarded; a draw-pool move clears
                // the record to null.
                if (!toDrawPool)
                    ReferenceSingleton<BattleHandler>.Instance.SetJustDiscardedDice(diceInstance.OriginalDice);
                else
                    ReferenceSingleton<BattleHandler>.Instance.SetJustDiscardedDice(null);
            },false);
        }
    }
}
