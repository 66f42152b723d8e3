/*
 * Makes critical hits safe for certain dice and raises the critical multiplier by how many
 * criteria the current die meets. Initialize fills the Austra handler's single activate and
 * deactivate slots, replacing whatever they held, and OmenRemoved sets both to null. Activation
 * only acts when the player has a critical effect and the current action instance is a
 * DiceInstance. It then sets CriticalSafeDie for Safe or Hex dice, or for actions whose asset
 * names contain "RandomPurify" or "Confuse". Each criterion met raises amountOfCriteriaMatch,
 * which scales MultiplierIncreaseAmount until deactivation resets it.
 */
using Events;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CelestialDewOmenData", menuName = "Data/Battle/Omens System/Omen Data/Austra/CelestialDewOmenData")]
    public class CelestialDewOmenData : OmenData {

        [Header("SafeCrit Omen")]
        [SerializeField] private CriticalEffect criticalEffect;

        [Header("SafeCrit Modifiers")]
        [SerializeField] private int chanceIncreaseAmount;
        [SerializeField] private int multiplierIncreaseAmount;
        /// <summary>
        /// Recounted from zero on every activation and zeroed again on deactivation.
        /// MultiplierIncreaseAmount therefore only reflects the current action.
        /// </summary>
        private int amountOfCriteriaMatch = 0;
        public int ChanceIncreaseAmount => chanceIncreaseAmount;
        /// <summary>
        /// Example: with multiplierIncreaseAmount 2, a Safe-tier die whose first action is named
        /// "RandomConfuse" meets the tier, "Confuse" and "RandomConfuse" criteria. That gives 3
        /// matches and a value of 6.
        /// </summary>
        public int MultiplierIncreaseAmount => multiplierIncreaseAmount * amountOfCriteriaMatch;
    
        public override void Initialize(OmenInstance omenInstance) {
            ReferenceSingleton<AustraOmensHandler>.Instance.ActivateSafeCriticalOmenAction = () => {
                amountOfCriteriaMatch = 0;
                // This local shadows the serialized criticalEffect field, so the flag below is set
                // on the effect returned by PlayerEffects. The deactivate action instead clears
                // the flag on the serialized field.
                CriticalEffect criticalEffect = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerCriticalGetCriticalEffect();
                if (criticalEffect != null)
                {
                    ActionInstance actionInstance = ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance;
                    if (actionInstance != null && actionInstance is DiceInstance)
                    {
                        DiceInstance diceInstance = actionInstance as DiceInstance;

                        var battleAction = diceInstance.ActionFace.BattleAction;
                        // Matching uses substrings of the asset names, so any action whose name
                        // contains these words qualifies.
                        if (diceInstance.Dice.DiceTier == ReferenceSingleton<AssetsReference>.Instance.SafeDieTier || diceInstance.Dice.DiceTier == ReferenceSingleton<AssetsReference>.Instance.HexDieTier || battleAction.name.Contains("RandomPurify") || battleAction.name.Contains("Confuse"))
                        {
                            criticalEffect.CriticalSafeDie = true;
                        }
                        // The second action is only looked at when the face enables it.
                        if (diceInstance.ActionFace.EnableSecondAction)
                        {
                            var battleActionSecond = diceInstance.ActionFace.SecondBattleAction;
                            if (battleActionSecond.name.Contains("RandomPurify") || battleActionSecond.name.Contains("Confuse"))
                            {
                                criticalEffect.CriticalSafeDie = true;
                            }
                        }
                        // The two tier checks are independent, and each adds at most one match.
                        if (diceInstance.Dice.DiceTier == ReferenceSingleton<AssetsReference>.Instance.SafeDieTier)
                        {
                            amountOfCriteriaMatch++;
                        }
                        if (diceInstance.Dice.DiceTier == ReferenceSingleton<AssetsReference>.Instance.HexDieTier)
                        {
                            amountOfCriteriaMatch++;
                        }
                        bool isRandomPurify = false;

                        // Each name criterion counts at most once per activation, even when both
                        // actions match it. The second action is only checked when the first does
                        // not match.
                        if (battleAction.name.Contains("RandomPurify"))
                        {
                            isRandomPurify = true;
                        }
                        else if (!isRandomPurify && diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction.name.Contains("RandomPurify"))
                        {
                            isRandomPurify = true;
                        }

                        if (isRandomPurify)
                        {
                            amountOfCriteriaMatch++;
                        }

                        bool containsConfuse = false;

                        if (battleAction.name.Contains("Confuse"))
                        {
                            containsConfuse = true;
                        }
                        else if (!containsConfuse && diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction.name.Contains("Confuse"))
                        {
                            containsConfuse = true;
                        }

                        if (containsConfuse)
                        {
                            amountOfCriteriaMatch++;
                        }

                        bool isRandomConfuse = false;

                        // A name containing "RandomConfuse" also contains "Confuse", so such an
                        // action adds to both the Confuse count and this one.
                        if (battleAction.name.Contains("RandomConfuse"))
                        {
                            isRandomConfuse = true;
                        }
                        else if (!isRandomConfuse && diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction.name.Contains("RandomConfuse"))
                        {
                            isRandomConfuse = true;
                        }

                        if (isRandomConfuse)
                        {
                            amountOfCriteriaMatch++;
                        }
                    }
                }
            };

            // Resets the count so MultiplierIncreaseAmount returns 0, and clears the safe flag on
            // the serialized effect.
            ReferenceSingleton<AustraOmensHandler>.Instance.DeactivateSafeCriticalOmenAction = () => {
                amountOfCriteriaMatch= 0;
                criticalEffect.CriticalSafeDie = false;
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<AustraOmensHandler>.Instance.ActivateSafeCriticalOmenAction = null;
            ReferenceSingleton<AustraOmensHandler>.Instance.DeactivateSafeCriticalOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // The description shows the configured multiplierIncreaseAmount, not the count-scaled
            // value.
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(omenIDDescription), multiplierIncreaseAmount);
        }
    }
}
