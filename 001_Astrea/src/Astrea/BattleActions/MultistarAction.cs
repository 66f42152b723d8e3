/*
 * Sends each cast to one of four orb actions, chosen by the star ability currently held in a
 * shared reference. Every cast entry point resolves the orb through GetBattleAction at call time,
 * forwards the call, then optionally moves orbs. The targeted and amount casts can also spawn a
 * per-orb VFX and play sound. When the VFX delay is enabled, they instead queue a coroutine on the
 * action queue that waits vfxDelay before casting. The description helpers pick orb actions for
 * text and highlighting.
 */
using Astrea.GameElements;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "MultiStarAction", menuName = "Data/Battle/Battle Actions/Orion/MultiStar Action")]
    public class MultiStarAction : BattleAction
    {
        [Header("Cosmic Orb")]
        [SerializeField] private BattleAction cosmicOrbAction;
        [SerializeField] private StarAbility cosmicOrbStarAbility;

        [Header("Devotion Orb")]
        [SerializeField] private BattleAction devotionOrbAction;
        [SerializeField] protected StarAbility devotionOrbStarAbility;

        [Header("Karmic Orb")]
        [SerializeField] private BattleAction karmicOrbAction;
        [SerializeField] private StarAbility karmicOrbStarAbility;

        [Header("Knowledge Orb")]
        [SerializeField] private BattleAction knowledgeOrbAction;
        [SerializeField] protected StarAbility knowledgeOrbStarAbility;

        /// <summary>
        /// Holds the active star ability. It is read on every cast, so the orb chosen depends on
        /// its value at the moment of the call.
        /// </summary>
        [Header("Star Ability Reference")]
        [SerializeField] protected StarAbilityReference starAbilityReference;

        [Header("Move Orbs")]
        [SerializeField] private bool moveOrbsAfterCasting;
        [SerializeField, ShowIf("moveOrbsAfterCasting")] private int moveOrbAmount = 1;
        [SerializeField, ShowIf("moveOrbsAfterCasting")] private BattleAction moveOrbsAction;

        [Header("Description")]
        [SerializeField] private bool oneOrbGoodAction;
        [SerializeField, ShowIf("oneOrbGoodAction")] private StarAbility oneOrbGoodActionStarAbility;
        [SerializeField, ShowIf("oneOrbGoodAction")] private bool enableOneOrbGoodCustomAmount;
        [SerializeField, ShowIf("enableOneOrbGoodCustomAmount")] private int oneOrbGoodCustomAmount;

        [Header("VFX")]
        [SerializeField] private bool enableVFXDelay;
        [SerializeField, ShowIf("enableVFXDelay")] private float vfxDelay;
        [SerializeField] private bool vfxOnSource;
        [SerializeField] private bool spawnVFXCosmicOrb;
        [SerializeField] private bool spawnVFXDevotionOrb;
        [SerializeField] private bool spawnVFXKarmicOrb;
        [SerializeField] private bool spawnVFXKnowledgeOrb;

        public BattleAction CosmicOrbAction { get { return cosmicOrbAction; } }
        public StarAbility CosmicOrbStarAbility { get { return cosmicOrbStarAbility; } }
        public BattleAction DevotionOrbAction { get { return devotionOrbAction; } }
        public StarAbility DevotionOrbStarAbility { get { return devotionOrbStarAbility; } }
        public BattleAction KarmicOrbAction { get { return karmicOrbAction; } }
        public StarAbility KarmicOrbStarAbility { get { return karmicOrbStarAbility; } }
        public BattleAction KnowledgeOrbAction { get { return knowledgeOrbAction; } }
        public StarAbility KnowledgeOrbStarAbility { get { return knowledgeOrbStarAbility; } }
        public bool MoveOrbsAfterCasting { get { return moveOrbsAfterCasting; } }
        public int MoveOrbAmount { get { return moveOrbAmount; } }
        public BattleAction MoveOrbsAction { get { return moveOrbsAction; } }
        public bool OneOrbGoodAction { get { return oneOrbGoodAction; } }
        public StarAbility OneOrbGoodActionStarAbility { get { return oneOrbGoodActionStarAbility; } }
        public bool EnableOneOrbGoodCustomAmount { get { return enableOneOrbGoodCustomAmount; } }
        public int OneOrbGoodCustomAmount { get { return oneOrbGoodCustomAmount; } }

        /// <summary>
        /// True when the given ability is the active one, which lets description text highlight the
        /// current orb.
        /// </summary>
        public bool AddHighlightToDescription(StarAbility starAbility)
        {
            return starAbilityReference.Value == starAbility;
        }

        /// <summary>
        /// Delegates to the active orb's action, so the returned logic follows the orb state at the
        /// time of the query.
        /// </summary>
        public override DiceActionLogic GetDiceActionLogic(int actionValue = -1)
        {
            return GetBattleAction().GetDiceActionLogic(actionValue);
        }

        protected BattleAction GetBattleAction()
        {
            return GetBattleAction(starAbilityReference.Value);
        }
        /// <summary>
        /// Checked in cosmic, devotion, karmic order. Any other value falls through to the
        /// knowledge orb action.
        /// </summary>
        private BattleAction GetBattleAction(StarAbility starAbilityReferenceToUse)
        {
            if (starAbilityReferenceToUse == cosmicOrbStarAbility)
            {
                return cosmicOrbAction;
            }
            else if (starAbilityReferenceToUse == devotionOrbStarAbility)
            {
                return devotionOrbAction;
            }
            else if (starAbilityReferenceToUse == karmicOrbStarAbility)
            {
                return karmicOrbAction;
            }
            else
            {
                return knowledgeOrbAction;
            }
        }
        public BattleAction GetBattleActionForOneOrbGoodDescription()
        {
            return GetBattleAction(oneOrbGoodActionStarAbility);
        }
        /// <summary>
        /// Returns the first orb action, in cosmic, devotion, karmic order, whose ability differs
        /// from the good orb. With cosmic as the good orb it returns devotion; with any other good
        /// orb it returns cosmic.
        /// </summary>
        public BattleAction GetBattleActionOtherOrbsOrbGoodDescription()
        {
            if (oneOrbGoodActionStarAbility != cosmicOrbStarAbility)
            {
                return cosmicOrbAction;
            }
            else if (oneOrbGoodActionStarAbility != devotionOrbStarAbility)
            {
                return devotionOrbAction;
            }
            else if (oneOrbGoodActionStarAbility != karmicOrbStarAbility)
            {
                return karmicOrbAction;
            }
            else
            {
                return knowledgeOrbAction;
            }
        }

        /// <summary>
        /// This parameterless overload only answers whether the active orb has its VFX flag set. It
        /// spawns nothing, unlike SpawnVFX(position, duration) used below.
        /// </summary>
        private bool SpawnVFX()
        {
            if ((starAbilityReference.Value == cosmicOrbStarAbility && spawnVFXCosmicOrb)
                || (starAbilityReference.Value == devotionOrbStarAbility && spawnVFXDevotionOrb)
                || (starAbilityReference.Value == karmicOrbStarAbility && spawnVFXKarmicOrb)
                || (starAbilityReference.Value == knowledgeOrbStarAbility && spawnVFXKnowledgeOrb))
            {
                return true;
            }

            return false;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // Deferring needs all three conditions: global VFX on, delay enabled and the active
            // orb flagged for VFX. Otherwise the flagged VFX plays immediately and the cast
            // proceeds in the same call.
            if (VFXHandler.Instance.IsVFXEnabled()
                && enableVFXDelay
                && SpawnVFX())
            {
                // After queuing, the queue state is entered and the method returns, so the orb
                // cast, orb move and cancel check happen only inside the coroutine.
                GameStateManager.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(target, amount, source));
                GameStateManager.Instance.SetActionsQueueState();

                return;
            }

            if (SpawnVFX())
            {
                // vfxOnSource picks whether the effect appears at the caster or at the target.
                SpawnVFX(GetVFXOwnerPosition(vfxOnSource ? source : target), 6f);

                if (IsVFXEnabled())
                {
                    PlaySFX();
                }
            }

            GetBattleAction().CastTargetAmount(target, amount, source);

            CheckMoveOrb(source);
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }

        /// <summary>
        /// Spawns without rechecking the orb flag, because CastTargetAmount queues this only when
        /// SpawnVFX() is true. The orb is resolved after the wait, so a change to the active star
        /// ability during vfxDelay changes which orb action fires.
        /// </summary>
        private IEnumerator VFXCoroutine(GameObject target, int amount, GameObject source)
        {
            SpawnVFX(GetVFXOwnerPosition(vfxOnSource ? source : target), 6f);

            if (IsVFXEnabled())
            {
                PlaySFX();
            }

            yield return new WaitForSeconds(vfxDelay);

            GetBattleAction().CastTargetAmount(target, amount, source);

            CheckMoveOrb(source);
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }

        /// <summary>
        /// This and the next two entry points forward directly, with no VFX, no delay and no
        /// auto-cast cancel check, then move orbs.
        /// </summary>
        public override void CastTarget(GameObject target, GameObject source)
        {
            GetBattleAction().CastTarget(target, source);
            CheckMoveOrb(source);
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            GetBattleAction().AreaCastTargetAmount(targets, amount, source);
            CheckMoveOrb(source);
        }

        public override void Cast(GameObject source)
        {
            GetBattleAction().Cast(source);
            CheckMoveOrb(source);
        }

        public override void CastAmount(int actionValue, GameObject source)
        {
            if (VFXHandler.Instance.IsVFXEnabled()
                && enableVFXDelay
                && SpawnVFX())
            {
                GameStateManager.Instance.ActionsQueueState.EnqueueAction(CastAmountVFXCoroutine(actionValue, source));
                GameStateManager.Instance.SetActionsQueueState();

                return;
            }

            if (SpawnVFX())
            {
                SpawnVFX(GetVFXOwnerPosition(source), 6f);

                if (IsVFXEnabled())
                {
                    PlaySFX();
                }
            }

            GetBattleAction().CastAmount(actionValue, source);

            CheckMoveOrb(source);
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
        /// <summary>
        /// Rechecks the orb's VFX flag before spawning at the source. The orb is then resolved
        /// after the delay, as in the targeted coroutine.
        /// </summary>
        private IEnumerator CastAmountVFXCoroutine(int actionValue, GameObject source)
        {
            if (SpawnVFX())
            {
                SpawnVFX(GetVFXOwnerPosition(source), 6f);

                if (IsVFXEnabled())
                {
                    PlaySFX();
                }
            }

            yield return new WaitForSeconds(vfxDelay);

            GetBattleAction().CastAmount(actionValue, source);

            CheckMoveOrb(source);
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
        /// <summary>
        /// Runs after the chosen orb action has been cast, so GetBattleAction has already picked
        /// its orb. When orbs move, the action queue state is entered after the move action.
        /// </summary>
        protected void CheckMoveOrb(GameObject source)
        {
            if (moveOrbsAfterCasting)
            {
                moveOrbsAction.CastAmount(moveOrbAmount, source);

                GameStateManager.Instance.SetActionsQueueState();
            }
        }
    }
}
