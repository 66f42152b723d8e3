/*
 * Player effect that adds a purify bonus to the runes panel. Three frames after initialization it
 * adds a purify action value modifier, unless the purify empower effect reports active. Removal,
 * including at end of battle, strips the modifier matching the empower effect's interaction type.
 * Descriptions show the bonus and the effect amount.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;
using Utils;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "ReefSongEffect", menuName = "Data/Battle/Effects/Cellarius/ReefSong Effect")]
    public class ReefSongEffect : Effect
    {
        [Header("Purify Empower")]
        [SerializeField] private EmpowerEffect purifyEmpowerEffect;
        [SerializeField] private int increaseVirtuesPurificationAmount;
        public int IncreaseVirtuesPurificationAmount { get => increaseVirtuesPurificationAmount; }
        
        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, increaseVirtuesPurificationAmount, GetNumberToReplaceWithX());
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), increaseVirtuesPurificationAmount, amount);
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // The work is deferred three frames through the coroutine handler, so the owner's
            // effects and runes panel are read then, not during Initialize.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 3, () => 
            {
                PlayerEffects playerEffects = effectOwner.GetComponent<PlayerEffects>();
                // When IsEffectActiveWithActivation reports the empower effect as active, no
                // modifier is added here.
                if (!playerEffects.IsEffectActiveWithActivation(purifyEmpowerEffect))
                {
                    ToggleActionValueModifierOnRunes(new ActionValueModifier(increaseVirtuesPurificationAmount, BattleActionInteractionEnum.PURIFY), playerEffects.RunesPanelReference.value.GetComponent<RunesPanel>());
                }
            }, false);
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            base.RemoveEffect(effectAmount, effectOwner);
            effectOwner.GetComponent<PlayerEffects>().RemoveActionValueModifierFromRunes(purifyEmpowerEffect.BattleActionInteractionEnum);
        }

        public override void OnRemoveEffectEndOfBattle(int effectAmount, GameObject effectOwner)
        {
            RemoveEffect(effectAmount, effectOwner);
        }

        public void ToggleActionValueModifierOnRunes(ActionValueModifier actionValueModifier, RunesPanel runesPanel)
        {
            // Forwards only modifiers whose interaction matches the empower effect's. Example: the
            // PURIFY modifier built in Initialize reaches the panel only if the empower effect's
            // interaction is also PURIFY.
            if (actionValueModifier.BattleActionInteractionEnum == purifyEmpowerEffect.BattleActionInteractionEnum)
            {
                runesPanel.ToggleActionValueModifierCellarius(actionValueModifier);
            }
        }
    }
}
