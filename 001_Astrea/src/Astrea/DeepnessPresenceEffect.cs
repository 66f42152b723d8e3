/*
 * Enemy effect that, on initialization, places a rune with a configured action into the player's
 * first empty rune slot. Whenever it activates with the player's corruption at exactly 6, it gives
 * the player one corrupted bubble. OptionalActivateEffect takes the added rune back out.
 * Initialize records in runeToChange whether a slot was filled. OptionalActivateEffect acts only
 * when that is set, and then clears the last matching rune from both the current and non-shuffled
 * rune arrays.
 */
using Astrea.BattleActions;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DeepnessPresenceEffect", menuName = "Data/Battle/Effects/Enemy/DeepnessPresence Effect")]
    public class DeepnessPresenceEffect : Effect
    {
        /// <summary>
        /// Localization keys used to build the description text.
        /// </summary>
        private const string deepnessPresence_DCorruptionMeterID = "DeepnessPresence_DCorruptionMeter";
        private const string receiveVirtueEnemyEffectID = "ReceiveVirtueEnemyEffect";
        private const string leftmostID = "Leftmost";
        private const string rightmostID = "Rightmost";

        [Header("Action Specifics")]
        [SerializeField] private VortexBubbleEffect corruptedBubbleEffect;

        [Header("Rune Modifier")]
        [SerializeField] private GameObjectReference runesPanelGameObjectReference;
        [SerializeField] private BattleAction runeBattleAction;
        [SerializeField] private int runeActionValue;

        [Header("Description")]
        [SerializeField] private BattleAction onSixCorruptionAction;
        /// <summary>
        /// Only chooses which side word the description shows. Initialize fills the first empty
        /// slot regardless of this value.
        /// </summary>
        [SerializeField] private bool rightMost;

        /// <summary>
        /// Set in Initialize to the slot's rune before the new one is added. Later it is only
        /// checked for null, to know whether a rune was placed.
        /// </summary>
        [System.NonSerialized] private Rune runeToChange;

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            runeToChange = null;

            RunesPanelInitializer runesPanelInitializer = runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>();
            // Reset first, so slot indexes refer to the non-shuffled order.
            runesPanelInitializer.ResetRunesToNonShuffledRunes();

            int rightmostEmptyIndex = GetRuneRightmostEmptyIndex(runesPanelInitializer.Runes);

            // With no empty slot, no rune is added and runeToChange stays null, so
            // OptionalActivateEffect does nothing.
            if (rightmostEmptyIndex == -1)
            {
                return;
            }

            runeToChange = runesPanelInitializer.Runes[rightmostEmptyIndex];

            runesPanelInitializer.AddNewRune(runeBattleAction, runeActionValue, rightmostEmptyIndex);
        }

        /// <summary>
        /// Scans from index 0 and returns the first slot with no action, or -1 when all slots are
        /// filled. For actions [A, null, null] it returns 1.
        /// </summary>
        private int GetRuneRightmostEmptyIndex(Rune[] runes)
        {
            for (int i = 0; i < runes.Length; i++)
            {
                if (runes[i].BattleAction == null)
                {
                    return i;
                }
            }
            return -1;
        }

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return localizationManager.GetLocalizedAtTheStartOfTheBattle(true)
                + (Smart.Format(localizationManager.GetLocalizedString(receiveVirtueEnemyEffectID), runeBattleAction.GetActionName(), runeActionValue, localizationManager.GetLocalizedString(rightMost ? rightmostID : leftmostID)))
                + "\n"
                + GetLocalizedDescription() 
                + "\n" + localizationManager.GetLocalizedString(deepnessPresence_DCorruptionMeterID)
                + localizationManager.GetLocalizedSpace() 
                + StringExtensions.LowercaseFirst(onSixCorruptionAction.GetActionDescription(1));
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Exact comparison with 6, so any other corruption value, above or below, gives
            // nothing.
            if (ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerCorruptionStats>().CurrentCorruption == 6f)
            {
                UnitEffects playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>();
                playerEffects.AddEffect(corruptedBubbleEffect, 1, true, true);

                UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
                unitEffects.IsEffectActive(this, true, true);
            }

            return effectAmount;
        }

        public override int OptionalActivateEffect(int effectAmount, GameObject effectOwner) 
        {
            if (runeToChange != null)
            {
                RunesPanelInitializer runesPanelInitializer = runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>();

                int index = -1;
                Rune[] runes = runesPanelInitializer.Runes;

                // Searches from the end, so the last rune holding the added action is the one
                // cleared.
                for (int i = runes.Length - 1; i >= 0; i--)
                {
                    if (runes[i].BattleAction == runeBattleAction)
                    {
                        index = i;
                        break;
                    }
                }

                runesPanelInitializer.ReplaceRuneWithNewRune(null, 0, index, true);

                int shuffledRuneIndex = -1;
                // The same backward search is repeated on the non-shuffled array, so both arrays
                // lose the rune.
                Rune[] shuffledRunes = runesPanelInitializer.PlayerCurrentRunes.NonShuffledRunes;
                for (int i = shuffledRunes.Length - 1; i >= 0; i--)
                {
                    if (shuffledRunes[i].BattleAction == runeBattleAction)
                    {
                        shuffledRuneIndex = i;
                        break;
                    }
                }

                runesPanelInitializer.SetRuneNonShuffledRunes(null, 0, shuffledRuneIndex);
            }

            return effectAmount; 
        }
    }
}
