/*
 * Triggers an effect already present on units instead of applying a new one. Casting is allowed
 * only when some active unit carries the effect, and a target is valid only if it carries it.
 * Single and area casts run the trigger calls after entering the no-interaction state, then return
 * to the choose-action state after the corruption-update wait. A subclass reuses DefaultCast for
 * its single-target step.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "TriggerEffectAction", menuName = "Data/Battle/Battle Actions/Enchantment Actions/Trigger Effect Action")]
    public class TriggerEffectAction : BattleAction
    {
        [Header("Trigger Effect Action")]
        [SerializeField] private Effect effect;
        public Effect Effect { get => effect; }
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        [SerializeField] private bool decreaseEffect;
        public bool DecreaseEffect { get => decreaseEffect; }
        [SerializeField, ShowIf("decreaseEffect")] private int decreaseEffectAmount;
        public int DecreaseEffectAmount { get => decreaseEffectAmount; }
        [SerializeField] private bool useHalfOfTheEffect;
        public bool UseHalfOfTheEffect { get => useHalfOfTheEffect; }
        [SerializeField] private bool roundedUp;
        public bool RoundedUp { get => roundedUp; }

        /// <summary>
        /// The hand and owner arguments play no part; the check depends only on the active units.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return currentActiveUnits.IsAnyTargetWithEffect(effect);
        }

        public override bool CheckCondition(GameObject target, int actionValue)
        {
            return target.GetComponent<UnitEffects>().IsEffectActive(effect, false, true);
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            DefaultCast(target, source);
        }

        /// <summary>
        /// Every target is triggered in order inside one interaction lock, so the switch back to
        /// choosing an action happens once, after all of them.
        /// </summary>
        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();

            for (int i = 0; i < targets.Count; i++)
            {
                targets[i].GetComponent<UnitEffects>().IsEffectActiveWithOptionalActivation(effect, false, false);
            }

            ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.WaitToUpdateCorruptionFrames);
        }

        /// <summary>
        /// Protected so that a subclass can trigger the effect after its own steps, as the
        /// self-affliction cast does.
        /// </summary>
        protected void DefaultCast(GameObject target, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();

            target.GetComponent<UnitEffects>().IsEffectActiveWithOptionalActivation(effect, false, false);

            ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.WaitToUpdateCorruptionFrames);
        }
    }
}
