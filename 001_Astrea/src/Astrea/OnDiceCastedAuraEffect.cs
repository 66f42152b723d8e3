/*
 * An aura that fires a battle action whenever a matching die is played. With enableSpecificDice
 * set, a die matches by exact name; otherwise it matches by tier, and other dice leave the aura
 * untouched. The corruptedMoonlight variant also casts a wound hex on the owner at Initialize and
 * describes that first. Activation can turn the amount into a player critical before the omen
 * casts the action. It then checks itself on the owner's effects and spawns a second VFX.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "OnDiceCastedAuraEffect", menuName = "Data/Battle/Effects/Moonie/OnDiceCastedAura Effect")]

    public class OnDiceCastedAuraEffect : Effect
    {
        [Header("Action Specifics")]
        [SerializeField] private BattleActions.BattleAction battleAction;
        /// <summary>
        /// Used only when enableSpecificDice is off; the name and tag below replace it otherwise.
        /// </summary>
        [SerializeField, HideIf("enableSpecificDice")] private DiceTier diceTier = default;
        [SerializeField] private OmenLogic omenLogic;
        [SerializeField] private bool corruptedMoonlight = default;
        [SerializeField] private bool targetOwnerReceive = default;
        [SerializeField, ShowIf("corruptedMoonlight")] private int woundHexAmount = default;
        [SerializeField, ShowIf("corruptedMoonlight")] private BattleActions.HexAction woundHexAction;
        [SerializeField] private bool enableSpecificDice = default;
        /// <summary>
        /// Compared to Dice.DiceName by exact string equality; specificDiceTag supplies the name
        /// shown in the description instead.
        /// </summary>
        [SerializeField, ShowIf("enableSpecificDice")] private string specificDiceName = default;
        [SerializeField, ShowIf("enableSpecificDice")] private Tag specificDiceTag = default;
        [SerializeField] private bool canTriggerCritical;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string diceName = enableSpecificDice ? specificDiceTag.GetTagName() : diceTier.GetLocalizedDiceTierWithDie();
            // The trigger sentence ends with a localized space so the action text can be appended
            // directly.
            string triggerText = Smart.Format(localizationManager.GetLocalizedWheneverYouPlayA(), diceName) + localizationManager.GetLocalizedSpace();

            // This variant opens with the start-of-battle wound hex line and does not add
            // AppendedDescription.
            if (corruptedMoonlight)
            {
                string atTheStartOfTheBattleText = localizationManager.GetLocalizedAtTheStartOfTheBattle(true);
                string woundHexText = woundHexAction.GetActionDescription(woundHexAmount).LowercaseFirst();
                if (amount == EffectsValues.NO_VALUE)
                {
                    amount = -1;
                }
                return atTheStartOfTheBattleText + woundHexText + "\n" + triggerText + battleAction.GetActionDescription(amount);
            }

            // The owner-receives phrase replaces the action text and shows X for NO_VALUE; this
            // path also skips the appended text.
            if (targetOwnerReceive)
            {
                string amountText = amount.ToString();
                if (amount == EffectsValues.NO_VALUE)
                {
                    amountText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedX();
                }
                return triggerText + localizationManager.GetLocalizedEffectOwnerReceiveFormatted(true, amountText);
            }

            return triggerText + battleAction.GetActionDescription(amount) + AppendedDescription();
        }

        /// <summary>
        /// Adds the critical notice only when crits are enabled; only the final return of
        /// GetEffectDescription appends it.
        /// </summary>
        protected override string AppendedDescription()
        {
            if (!canTriggerCritical) return "";

            return "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThisPurifyCanTriggerCritical();
        }

        /// <summary>
        /// Only corruptedMoonlight does anything at setup, casting woundHexAmount of the hex on the
        /// owner.
        /// </summary>
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (corruptedMoonlight)
            {
                woundHexAction.CastAmount(woundHexAmount, effectOwner);
            }
        }

        /// <summary>
        /// Returns effectAmount whether or not the die matched, so callers always get the input
        /// amount back.
        /// </summary>
        public override int ActivateEffectWithSpecificDice(int effectAmount, GameObject effectOwner, Dice dice)
        {
            if (enableSpecificDice)
            {
                if (dice.DiceName != specificDiceName)
                {
                    return effectAmount;
                }
            }
            else
            {
                if (diceTier != dice.DiceTier)
                {
                    return effectAmount;
                }
            }

            ActivateEffect(effectAmount, effectOwner);

            return effectAmount;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            PlayEffectActivationSFX();

            int modifiedEffectAmount = effectAmount;

            // The attack animation is forced before the critical check, which may change the
            // amount sent to the omen.
            if (canTriggerCritical)
            {
                effectOwner.GetComponent<PlayerSpriteControl>().PlayAnimationForced(AnimationType.Attack, AnimationChangeType.ReturnToIdleAnimation);
                modifiedEffectAmount = effectOwner.GetComponent<PlayerEffects>().IsPlayerCriticalCheckCritical(effectAmount, false, false, null);
            }

            omenLogic.ActivateOmen(battleAction, modifiedEffectAmount, effectOwner);
            
            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true);
            SpawnSecondVFX(GetVFXOwnerPosition(effectOwner), 4f);

            // The original amount is returned, not the critical-modified one.
            return effectAmount;
        }
    }
}
