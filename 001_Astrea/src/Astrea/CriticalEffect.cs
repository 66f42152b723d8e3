/*
 * Critical hit logic for purifies. GetPurifyAmount rolls the critical chance, which the
 * IridescentLight flag or the player's hurricane can force on. It plays feedback and, on success,
 * multiplies the purify by GetCriticalMultiplierAmount plus any omen bonus. The three public flags
 * are shared state: other effects set them (IridescentLightEffect sets CriticalIridescentLight),
 * and Initialize resets them. CriticalMultiplierConfuseAction adds the confuse multiplier effect's
 * stacks; a failed roll clears it, and so does
 * CheckConfuseCriticalAndRemoveCriticalMultiplierConfuseEffect, which also removes that effect
 * from the player.
 */
using System;
using UnityEngine;
using SmartFormat = UnityEngine.Localization.SmartFormat;


namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "CriticalEffect", menuName = "Data/Battle/Effects/Austra/Critical Effect")]
    public class CriticalEffect : Effect
    {
        [Header("Critical Multiplier")]
        [SerializeField]
        private Effect criticalMultiplierEffect;
        /// <summary>
        /// Base value added to the player's criticalMultiplierEffect stacks; outside a battle scene
        /// it is the whole multiplier.
        /// </summary>
        [SerializeField]
        private int criticalMultiplierStartingAmount;
        [SerializeField]
        private Effect criticalMultiplierConfuseEffect;
        [Header("Critical Omens")]
        [SerializeField]
        private CelestialDewOmenData celestialDewOmenData;

        /// <summary>
        /// When true, every roll succeeds and the chance modifiers are skipped.
        /// </summary>
        [NonSerialized]
        public bool CriticalIridescentLight = false;
        /// <summary>
        /// When true and the purify is not sentPur, the critical bonus comes from the celestial dew
        /// omen instead of the hive module.
        /// </summary>
        [NonSerialized]
        public bool CriticalSafeDie = false;
        [NonSerialized]
        public bool CriticalMultiplierConfuseAction = false;

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            // Passes the placeholder number and the current multiplier, ignoring the given amount.
            return GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, GetNumberToReplaceWithX(), GetCriticalMultiplierAmount());
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            // Placeholder 0 is the effect amount and placeholder 1 the live multiplier.
            return SmartFormat.Smart.Format(GetLocalizedDescription(), amount, GetCriticalMultiplierAmount());
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            CriticalIridescentLight = false;
            CriticalSafeDie = false;
            CriticalMultiplierConfuseAction = false;
        }

        /// <summary>
        /// chanceAmount is a percentage, and the result is either purifyAmount or its critical
        /// multiple. A null source makes the player the source and plays the player's critical
        /// animation. fierceSquall chooses whether a rolled success signals the fierce squall or
        /// this effect on the player.
        /// </summary>
        public int GetPurifyAmount(int chanceAmount, int purifyAmount, PlayerEffects playerEffects, bool fierceSquall, bool sentPur, GameObject source = null)
        {
            bool hurricane = playerEffects.IsPlayerHurricane();
            bool eolicDivination = false;
            // Modifiers apply only when the roll is not already forced. Eolic divination is
            // checked and decreased first and sets the chance to 100, which skips the hive module;
            // otherwise the hive module bonus applies only when a source is given.
            if (!CriticalIridescentLight && !hurricane)
            {
                eolicDivination = playerEffects.IsPlayerEolicDivinationAndDecreaseIt();
                if (eolicDivination)
                {
                    chanceAmount = 100;
                }
                else if (source != null)
                {
                    Debug.Log("chanceAmount before hive module: " + chanceAmount);
                    chanceAmount += ReferenceSingleton<AustraOmensHandler>.Instance.IsHiveModuleOmenActivateGetCriticalChanceModifierAmount();
                    Debug.Log("chanceAmount after hive module: " + chanceAmount);
                    // Clamped to 100, so a base of 85 plus a bonus of 20 gives 100.
                    chanceAmount = Mathf.Min(chanceAmount, 100);
                    Debug.Log("chanceAmount final: " + chanceAmount);
                }
            }
            if (RandomUtilities.RandomChance(chanceAmount) || CriticalIridescentLight || hurricane)
            {
                // Only a rolled critical signals fierce squall or this effect; criticals forced by
                // iridescent light, hurricane or eolic divination skip this.
                if (!CriticalIridescentLight && !hurricane && !eolicDivination)
                {
                    if (fierceSquall)
                    {
                        playerEffects.IsPlayerFierceSquall(true);
                    }
                    else
                    {
                        playerEffects.IsEffectActive(this, true, false);
                    }
                }
                if (source == null)
                {
                    source = playerEffects.gameObject;
                    var spriteControl = playerEffects.GetComponent<SpriteControl>();
                    // A defeated player plays the critical animation and then stays in the
                    // receive-damage pose instead of returning to idle.
                    if (!playerEffects.GetComponent<CorruptionStats>().IsDefeated())
                    {
                        spriteControl.PlayAnimationForcedIfSpecificAnimationIsNotPlaying(AnimationType.Critical, AnimationType.Dodge, AnimationChangeType.ReturnToIdleAnimation);
                    }
                    else
                    {
                        spriteControl.PlayAnimationForcedIfSpecificAnimationIsNotPlaying(AnimationType.Critical, AnimationType.Dodge, AnimationChangeType.StayInTheNewAnimationNotLooping, delegate ()
                        {
                            spriteControl.PlayAnimationForced(AnimationType.ReceiveDamage, AnimationChangeType.StayInTheNewAnimationNotLooping);
                        });
                    }
                }
                SpawnVFX(GetVFXOwnerPosition(source), 3f);
                if (IsVFXEnabled())
                {
                    PlayEffectActivationSFX();
                }
                return GetCriticalPurify(purifyAmount, sentPur, source);
            }
            // A failed roll clears the confuse flag, so its extra stacks are not added to a later
            // critical.
            CriticalMultiplierConfuseAction = false;
            return purifyAmount;
        }
        private int GetCriticalPurify(int amount, bool sentPur, GameObject source)
        {
            int hiveModuleAmount = 0;
            // The bonus is celestial dew when CriticalSafeDie is set and sentPur is false;
            // otherwise it is the hive module bonus, and only when the source is not the player.
            // With purify 4, multiplier 2 and bonus 1, the result is 4 * 3 = 12.
            if (CriticalSafeDie && !sentPur)
            {
                hiveModuleAmount = celestialDewOmenData.MultiplierIncreaseAmount;
            }
            else if (!ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
            {
                hiveModuleAmount = ReferenceSingleton<AustraOmensHandler>.Instance.IsHiveModuleOmenActivateGetCriticalMultiplierModifierAmountAndPlayFeedback();
            }
            return amount * (GetCriticalMultiplierAmount() + hiveModuleAmount);
        }
        public int GetCriticalMultiplierAmount()
        {
            int amount = 0;
            // Outside the battle scene the player's stacks are not read.
            if (isOnBattleScene)
            {
                PlayerEffects playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();
                amount = playerEffects.IsEffectActiveGetAmount(criticalMultiplierEffect);
                if (CriticalMultiplierConfuseAction)
                {
                    amount += playerEffects.IsEffectActiveGetAmount(criticalMultiplierConfuseEffect, true);
                }
            }
            return criticalMultiplierStartingAmount + amount;
        }
        /// <summary>
        /// Clears the confuse flag and removes the confuse multiplier effect from the player; does
        /// nothing while the flag is false.
        /// </summary>
        public void CheckConfuseCriticalAndRemoveCriticalMultiplierConfuseEffect()
        {
            if (CriticalMultiplierConfuseAction)
            {
                ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().RemoveEffect(criticalMultiplierConfuseEffect, true);
                CriticalMultiplierConfuseAction = false;
            }
        }
    }
}
