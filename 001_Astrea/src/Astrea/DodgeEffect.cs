/*
 * Dodge handling for any unit. CheckDodge rolls the chance and, on success, calls DodgeTriggered.
 * DodgeTriggered counts consecutive player dodges toward an achievement, plays the dodge
 * animation, VFX and SFX, and lowers the dodge stacks for a normal dodge. It then fires the
 * follow-ups: hurricane activation, on-dodge omens, thundering riposte and each configured effect
 * that grows on dodge. DodgeTriggered is public, so a dodge can also be applied without the roll.
 */
using UnityEngine;
using SmartFormat = UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "DodgeEffect", menuName = "Data/Battle/Effects/Austra/Dodge Effect")]
    public class DodgeEffect : Effect
    {
        /// <summary>
        /// Localization key used for the description when decreaseDodgeAmount is zero or below.
        /// </summary>
        private const string thenDecreaseEffectDodgeID = "ThenDecreaseEffectDodge";

        [Header("Decrease Dodge")]
        [SerializeField]
        private int decreaseDodgeAmount;
        /// <summary>
        /// Floor for the player's dodge stacks. The vacuum wings omen value replaces it while that
        /// omen is active, and it becomes 0 when neither vacuum wings nor the apian lamp omen is
        /// active.
        /// </summary>
        [SerializeField]
        private int minimumDodgeAmountOnAustra;
        [Header("Dodge Effects")]
        [SerializeField]
        private ThunderingRiposteEffect thunderingRiposteEffect;
        [SerializeField]
        private DodgeIncreaseOtherEffectsEffect[] dodgeIncreaseOtherEffectsEffects;
        [SerializeField]
        private HurricaneActiveEffect hurricaneActiveEffect;
        [Header("Achievement")]
        [SerializeField]
        private AchievementData cantTouchThisAchievementData;

        public int MinimumDodgeAmountOnAustra { get {  return minimumDodgeAmountOnAustra; } }
        public AchievementData CantTouchThisAchievementData { get { return cantTouchThisAchievementData; } }

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return GetEffectDescriptionWithAmountReplacedWithX(localizedDescription,
               GetNumberToReplaceWithX(), DecreaseDodgeDescription());
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return SmartFormat.Smart.Format(GetLocalizedDescription(), amount, DecreaseDodgeDescription());
        }

        private string DecreaseDodgeDescription()
        {
            if (decreaseDodgeAmount > 0)
            {
                return localizationManager.GetLocalizedThenDecreaseEffect(this, decreaseDodgeAmount, false);
            }
            return localizationManager.GetLocalizedString(thenDecreaseEffectDodgeID);
        }

        /// <summary>
        /// Returns true on a successful roll. With normalDodge, this also marks the effect active
        /// and makes DodgeTriggered reduce the stacks.
        /// </summary>
        public bool CheckDodge(int chanceAmount, UnitEffects unitEffects, bool normalDodge, int corruptionAmount, GameObject source)
        {
            if (RandomUtilities.RandomChance(chanceAmount))
            {
                if (normalDodge)
                {
                    unitEffects.IsEffectActive(this, true, true);
                }
                DodgeTriggered(unitEffects, corruptionAmount, normalDodge, source);
                return true;
            }
            return false;
        }
        public void DodgeTriggered(UnitEffects unitEffects, int corruptionAmount, bool normalDodge, GameObject source)
        {
            if (unitEffects.gameObject == ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject)
            {
                // The in-a-row counter rises only while the achievement is locked, and it unlocks
                // the achievement once it reaches the target amount.
                if (!cantTouchThisAchievementData.IsUnlocked())
                {
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DodgeInARowAmount++;
                    if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DodgeInARowAmount >= cantTouchThisAchievementData.AchievementVariableAmount)
                    {
                        cantTouchThisAchievementData.Unlock(true);
                    }
                }
                SpriteControl spriteControl = unitEffects.GetComponent<SpriteControl>();
                // As with a critical, a defeated player stays in the receive-damage pose after the
                // dodge animation.
                if (!unitEffects.GetComponent<CorruptionStats>().IsDefeated())
                {
                    spriteControl.PlayAnimationForced(AnimationType.Dodge, AnimationChangeType.ReturnToIdleAnimation);
                }
                else
                {
                    spriteControl.PlayAnimationForced(AnimationType.Dodge, AnimationChangeType.StayInTheNewAnimationNotLooping, delegate ()
                    {
                        spriteControl.PlayAnimationForced(AnimationType.ReceiveDamage, AnimationChangeType.StayInTheNewAnimationNotLooping);
                    });
                }
            }
            SpawnVFX(GetVFXOwnerPosition(unitEffects.gameObject), 2f);
            if (IsVFXEnabled())
            {
                if (unitEffects.gameObject == ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject)
                {
                    // For the player, the alternate sound plays if the corruption-received sound
                    // is already playing; other units always use the alternate sound.
                    if (ReferenceSingleton<SFXHandler>.Instance.IsPlayerReceivingCorruptionSFXPlaying())
                    {
                        PlaySecondEffectActivationSFX();
                    }
                    else
                    {
                        PlayEffectActivationSFX();
                    }
                }
                else
                {
                    PlaySecondEffectActivationSFX();
                }
            }
            if (normalDodge)
            {
                if (unitEffects.gameObject == ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject)
                {
                    VacuumWingsOmenData.VacuumWingsValues vacuumWingsValues = ReferenceSingleton<AustraOmensHandler>.Instance.IsVacuumWingsOmenActiveGetVacuumWingsValues();
                    // The reduction is the corruption amount plus a vacuum wings extra, which is
                    // either the corruption again or the omen's decreaseDodgeAmount. Corruption 3
                    // gives 6 with the double flag, 4 with decreaseDodgeAmount 1, and 3 without
                    // the omen.
                    int toReduceAmount = corruptionAmount + (vacuumWingsValues != null ? (vacuumWingsValues.decreaseDoubleDodgeAmount ? corruptionAmount : vacuumWingsValues.decreaseDodgeAmount) : 0);
                    int minimumDodgeAmount = minimumDodgeAmountOnAustra;
                    if (vacuumWingsValues != null)
                    {
                        minimumDodgeAmount = vacuumWingsValues.minimumDodgeAmount;
                    }
                    else if (!ReferenceSingleton<AustraOmensHandler>.Instance.ApianLampOmenDataActive)
                    {
                        minimumDodgeAmount = 0;
                    }
                    int currentAmount = unitEffects.IsEffectActiveGetAmount(this);
                    int toReduce = toReduceAmount;
                    // The reduction is capped so the stacks stop at the floor. With 5 stacks, a
                    // reduction of 6 and a floor of 2, toReduce becomes 3 and leaves 2. At or
                    // below the floor, toReduce is zero or negative and nothing is removed.
                    if (currentAmount - toReduceAmount < minimumDodgeAmount)
                    {
                        toReduce = currentAmount - minimumDodgeAmount;
                    }
                    if (toReduce > 0)
                    {
                        unitEffects.IsEffectActiveAndDecreaseEffect(this, toReduce, true, true);
                    }
                }
                else
                {
                    // Other units lose exactly the corruption amount, with no floor.
                    unitEffects.IsEffectActiveAndDecreaseEffect(this, corruptionAmount, true, true);
                }
            }
            // The follow-ups below run for every dodge, normal or not.
            unitEffects.IsEffectActiveWithActivation(hurricaneActiveEffect);
            ReferenceSingleton<AustraOmensHandler>.Instance.ActivateOnDodgeOmen(unitEffects.gameObject);
            // Riposte fires only when the unit holds stacks of it, and it receives those stacks
            // and the dodged corruption.
            int thunderingRiposteAmount = unitEffects.IsEffectActiveGetAmount(thunderingRiposteEffect);
            if (thunderingRiposteAmount > 0)
            {
                thunderingRiposteEffect.ActivateThunderingRiposte(thunderingRiposteAmount, unitEffects.gameObject, corruptionAmount);
            }
            for (int i = 0; i < dodgeIncreaseOtherEffectsEffects.Length;  i++)
            {
                unitEffects.IsEffectActiveWithActivation(dodgeIncreaseOtherEffectsEffects[i]);
            }
        }
    }
}
