/*
 * Applies one configured Effect to one or many targets, as a reusable asset that other actions
 * delegate to. Every other public cast path ends in DefaultCast, after
 * GetPlatinumStarLightShieldModifiedAmount has adjusted the amount once per call; the area
 * variants then loop over the targets with that single amount. Except in
 * CastTargetAmountNoGameStateChange, each cast first enters a no-interaction state and ends by
 * requesting the choose-action state after three frames. Every path also invokes the Wickeds card
 * omen reset with the source once the targets are done.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DefaultEffectAction", menuName = "Data/Battle/Battle Actions/Enchantment Actions/DefaultEffect Action")]
    public class DefaultEffectAction : BattleAction
    {
        [Header("Effect")]
        [SerializeField] protected Effect effect;
        public Effect Effect { get { return effect; } }

        /// <summary>
        /// Forwarded to AddEffect as ignoreNegatableByEffectEnum.
        /// </summary>
        [SerializeField] private bool ignoreHollowSkin;
        /// <summary>
        /// incorruptible and barrier only choose which Glowing Reactor omen DefaultCast fires; if
        /// both are set, only the incorruptible one fires.
        /// </summary>
        [SerializeField] private bool incorruptible;
        [SerializeField] private bool barrier;

        [Header("Companion")]
        [SerializeField] private bool checkIfACompanionIsAliveToCast;
        /// <summary>
        /// Read only when checkIfACompanionIsAliveToCast is set, and then at least one active
        /// companion is needed for the action to be castable.
        /// </summary>
        [SerializeField, ShowIf(nameof(checkIfACompanionIsAliveToCast))] private CurrentCompanions currentCompanions;

        /// <summary>
        /// When set, forces gainingEffectVFXAndSFX to false in DefaultCast, whichever cast path and
        /// flag the caller used.
        /// </summary>
        [SerializeField] private bool disableGainEffectSFX;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // Castable unless the companion check is on and no companion is active; with the check
            // off, currentCompanions is never read.
            if (!checkIfACompanionIsAliveToCast || currentCompanions.ActiveCompanions.Count > 0)
            {
                return true;
            }

            return false;
        }

        public override void AreaCastTarget(List<GameObject> targets, GameObject source)
        {
            // Passes EffectsValues.NO_VALUE, which GetPlatinumStarLightShieldModifiedAmount leaves
            // unchanged because it only modifies amounts above NO_VALUE.
            AreaCastTargetAmount(targets, EffectsValues.NO_VALUE, source);
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            TryEnterNoInteractionState();

            // Modified once before the loop, so every target receives the same amount rather than
            // the modifier running per target.
            amount = GetPlatinumStarLightShieldModifiedAmount(source, amount);

            for (int i = 0; i < targets.Count; i++)
            {
                // Area casts with feedback request both the target blink and the gain VFX/SFX; the
                // NoFeedback variants pass false for both.
                DefaultCast(targets[i], amount, source, true, true);
            }

            // Runs once after all targets, whereas DefaultCast has already invoked
            // WickedsCardOmenAction once per target.
            ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction?.Invoke(source);

            TryEnterChooseActionState();
        }
        public void AreaCastTargetNoFeedback(List<GameObject> targets, GameObject source)
        {
            AreaCastTargetAmountNoFeedback(targets, EffectsValues.NO_VALUE, source);
        }

        public void AreaCastTargetAmountNoFeedback(List<GameObject> targets, int amount, GameObject source)
        {
            TryEnterNoInteractionState();

            amount = GetPlatinumStarLightShieldModifiedAmount(source, amount);

            for (int i = 0; i < targets.Count; i++)
            {
                DefaultCast(targets[i], amount, source, false, false);
            }

            ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction?.Invoke(source);

            TryEnterChooseActionState();
        }

        private void TryEnterNoInteractionState()
        {
            ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();
        }

        private void TryEnterChooseActionState()
        {
            ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            CastTargetAmount(target, EffectsValues.NO_VALUE, source);
        }

        public void CastTargetNoFeedback(GameObject target, GameObject source)
        {
            CastTargetAmountNoFeedback(target, EffectsValues.NO_VALUE, source);
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source = null)
        {
            TryEnterNoInteractionState();

            amount = GetPlatinumStarLightShieldModifiedAmount(source, amount);

            DefaultCast(target, amount, source, true, true);

            ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction?.Invoke(source);

            TryEnterChooseActionState();
        }

        public void CastTargetAmountNoFeedback(GameObject target, int amount, GameObject source)
        {
            TryEnterNoInteractionState();

            amount = GetPlatinumStarLightShieldModifiedAmount(source, amount);

            DefaultCast(target, amount, source, false, false);

            ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction?.Invoke(source);

            TryEnterChooseActionState();
        }

        /// <summary>
        /// Same as CastTargetAmount but makes no game state transitions, leaving those to the
        /// caller.
        /// </summary>
        public void CastTargetAmountNoGameStateChange(GameObject target, int amount, GameObject source = null)
        {
            amount = GetPlatinumStarLightShieldModifiedAmount(source, amount);

            DefaultCast(target, amount, source, true, true);

            ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction?.Invoke(source);
        }

        public virtual void DefaultCast(GameObject target, int amount, GameObject source, bool effectFeedback, bool gainingEffectVFXAndSFX)
        {
            // The reactor omen fires before the zero check, so it triggers even when amount is 0
            // and nothing is added.
            if (incorruptible)
            {
                ReferenceSingleton<HeveliusOmensHandler>.Instance.GlowingReactorIncorruptibleLightShieldOmenAction?.Invoke();
            }
            else if (barrier)
            {
                ReferenceSingleton<HeveliusOmensHandler>.Instance.GlowingReactorBarrierLightShieldOmenAction?.Invoke();
            }

            // A zero amount skips the VFX, the effect, the blink and the per-target Wickeds card
            // omen; any nonzero amount, negatives included, proceeds.
            if (amount == 0)
            {
                return;
            }

            SpawnVFX(GetVFXOwnerPosition(target), 3f);

            target.GetComponent<UnitEffects>().AddEffect(effect, amount, effectFeedback, source: source, gainingEffectVFXAndSFX: disableGainEffectSFX ? false : gainingEffectVFXAndSFX, ignoreNegatableByEffectEnum: ignoreHollowSkin);

            if (effectFeedback)
            {
                // The blink plays only when effectFeedback is true, so NoFeedback casts leave the
                // sprite untouched.
                target.GetComponent<SpriteControl>().OnBlink();
            }

            ReferenceSingleton<MiscOmensHandler>.Instance.WickedsCardOmenAction?.Invoke(source, target);
        }

        private int GetPlatinumStarLightShieldModifiedAmount(GameObject source, int amount)
        {
            // All five conditions must hold: the source is the player or a companion, the current
            // action instance is a DiceInstance, a Platinum Star omen is registered, this action's
            // effect is the source's LightShieldEffect, and amount is above NO_VALUE. The && order
            // means source.GetComponent is only reached after the source has been accepted as
            // player or companion.
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source) && ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance is DiceInstance && ReferenceSingleton<OrionOmensHandler>.Instance.PlatinumStarOmenAction != null && effect == source.GetComponent<UnitEffects>().EffectsList.LightShieldEffect && amount > EffectsValues.NO_VALUE)
            {
                // The omen delegate returns the new amount, which fully replaces the passed
                // amount.
                amount = ReferenceSingleton<OrionOmensHandler>.Instance.PlatinumStarOmenAction(amount);
            }

            return amount;
        }
    }
}
