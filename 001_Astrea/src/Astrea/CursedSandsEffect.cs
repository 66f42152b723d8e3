/*
 * Enemy effect that may reroll a die passed to CheckCursedSands and later shrink its own stack.
 * Initialize casts the madness hex once. On a successful chance roll, CheckCursedSands schedules a
 * delayed stack decrease and plays the visual and skill animation. It also notifies the player's
 * reroll effects and the reroll omens, rerolls the die, shows the cursor, and returns true.
 * Otherwise it returns false and changes nothing.
 */
using Astrea.BattleActions;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CursedSandsEffect", menuName = "Data/Battle/Effects/Enemy/CursedSands Effect")]
    public class CursedSandsEffect : Effect
    {
        [Header("Lose Sands Of Time")]
        [SerializeField] private int loseCursedSandsOnActivationAmount;
        [SerializeField] private int minCursedSandsAmount;

        [SerializeField] private int madnessHexAmount;
        [SerializeField] private HexAction madnessHexAction;

        [Header("Events")]
        [SerializeField] private VoidEvent OnRollDices;

        [Header("Reroll Action")]
        [SerializeField] private IntReference diceToRerollAmountIntReference;
        [SerializeField] private ActionInstanceReference actionInstanceReference;

        [Header("Description")]
        [SerializeField] private SandsOfTimeEffect sandsOfTimeEffect;

        public int LoseCursedSandsOnActivationAmount { get => loseCursedSandsOnActivationAmount; }
        public int MinCursedSandsAmount { get => minCursedSandsAmount; }

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string madnessHex = localizationManager.GetLocalizedAtTheStartOfTheBattle(true) + StringExtensions.LowercaseFirst(madnessHexAction.GetActionDescription(madnessHexAmount)) + "\n";

            string amountAsString = amount.ToString();
            // NO_VALUE marks a description without a real stack. It shows X here and drops the
            // start-of-battle hex line at the end.
            if (amount == EffectsValues.NO_VALUE)
            {
                amountAsString = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedX();
            }
            string sandsOfMadness = Smart.Format(sandsOfTimeEffect.GetLocalizedDescriptionExternal(), amountAsString, localizationManager.GetLocalizedThenDecreaseEffect(this, loseCursedSandsOnActivationAmount, false), minCursedSandsAmount, 1);
            string value = Smart.Format(localizationManager.GetLocalizedWheneverYouPlayA(), localizationManager.GetLocalizedString("HexDie")) + localizationManager.GetLocalizedSpace() + sandsOfMadness;

            if (amount == EffectsValues.NO_VALUE)
            {
                return value;
            }

            return madnessHex + value;
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            madnessHexAction.CastAmount(madnessHexAmount, effectOwner);
        }

        public bool CheckCursedSands(DiceInstance diceInstance, int chanceAmount, UnitEffects unitEffects)
        {
            // Chance is a percentage capped at 100, so 150 behaves like 100.
            chanceAmount = Mathf.Min(chanceAmount, 100);

            if (RandomUtilities.RandomChance(chanceAmount))
            {
                // Runs 2 seconds later on the coroutine handler, so the stack is read at that
                // moment, not at the time of the roll.
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 2f, new UnityAction(() =>
                {
                    int remainingCursedSandsAmount = unitEffects.IsEffectActiveGetAmount(this, true);
                    int amountToLose = loseCursedSandsOnActivationAmount;
                    // Keeps the stack from falling below minCursedSandsAmount. With 5 left, a loss
                    // of 3 and a minimum of 3, it loses 2. With 3 left, the amount works out to 0
                    // and nothing is removed.
                    if (remainingCursedSandsAmount - loseCursedSandsOnActivationAmount < minCursedSandsAmount)
                    {
                        amountToLose = remainingCursedSandsAmount - minCursedSandsAmount;
                    }

                    if (amountToLose > 0)
                    {
                        unitEffects.IsEffectActiveAndDecreaseEffect(this, amountToLose, true, true);
                    }
                }));

                SpawnSecondVFX(GetVFXOwnerPosition(unitEffects.gameObject), 5f);
                unitEffects.GetComponent<SpriteControl>().PlayAnimationForced(AnimationType.Skill);
                // The player's reroll effects are told of one reroll before the die is rolled
                // again.
                ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().OnRerollEffects(1);
                List<DiceInstance> diceInstances = new List<DiceInstance> { diceInstance };
                ReferenceSingleton<MiscOmensHandler>.Instance.ActivateRerollOmens(diceInstances);
                RollDie(diceInstance);
                ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);

                // True tells the caller the die was rerolled.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Wraps the single die in a list for the rolling handler.
        /// </summary>
        private void RollDie(DiceInstance diceInstance)
        {
            DiceRollingHandler diceRollingHandler = ReferenceSingleton<DiceRollingHandler>.Instance;
            List<DiceInstance> diceInstances = new List<DiceInstance>();
            diceInstances.Add(diceInstance);
            diceRollingHandler.RollDieWithDieSetup(diceInstances, true);
        }
    }
}
