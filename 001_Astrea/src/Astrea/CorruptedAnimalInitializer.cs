/*
 * Sets up a corrupted enemy prefab from its data when it spawns. Initialize sets up corruption
 * stats first, because sprite control is given those stats. It then sets up effects and
 * over-corruption, picks the die for the current difficulty tier and sets up activation with it.
 * Finally it shows a start-of-battle dialogue when the data enables one, and sets the tooltip
 * name. The data stored by Initialize is read later by the start-of-battle SFX checks, so
 * Initialize must run before them.
 */
using GalreNia;
using Spine;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// This class Is for initialization of component from corrupted animal prefab
    /// <para>OverCorruption, EnemyCorruptionStats, etc</para>
    /// </summary>
    public class CorruptedAnimalInitializer : MonoBehaviour
    {
        [Header("Components To Initialize")]
        [SerializeField] private CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats;
        [SerializeField] private CorruptedAnimalActivation corruptedAnimalActivation;
        [SerializeField] private CorruptedAnimalSpriteControl corruptedAnimalSpriteControl;
        [SerializeField] private CorruptedAnimalEffects corruptedAnimalEffects;
        [SerializeField] private CorruptedAnimalOverCorruption corruptedAnimalOverCorruption;
        [SerializeField] private UnitDialogue unitDialogue;
        [SerializeField] private TooltipNameInstance tooltipNameInstance;

        [Header("Difficulty Levels")]
        [SerializeField] private DifficultyLevels difficultyLevels;
        
        private CorruptedAnimalData corruptedAnimalData;
        public CorruptedAnimalOverCorruption CorruptedAnimalOverCorruption
        {
            get
            {
                return corruptedAnimalOverCorruption;
            }
        }

        public CorruptedAnimalData CorruptedAnimalData
        {
            get
            {
                return corruptedAnimalData;
            }
        }

        //Called on corruptedAnimalSpawning
        public void Initialize(CorruptedAnimalData corruptedAnimalData, bool startBattleInitialize, bool dontInitializeSpriteControl = false)
        {
            this.corruptedAnimalData = corruptedAnimalData;

            corruptedAnimalCorruptionStats.Initialize(corruptedAnimalData, startBattleInitialize);

            // dontInitializeSpriteControl skips sprite setup here;
            // CorruptedAnimalSpriteControlInitialize can run it later, always with
            // startBattleInitialize false.
            if (!dontInitializeSpriteControl)
            {
                corruptedAnimalSpriteControl.Initialize(corruptedAnimalData, corruptedAnimalCorruptionStats, startBattleInitialize);
            }
            corruptedAnimalEffects.Initialize(corruptedAnimalData, startBattleInitialize);
            corruptedAnimalOverCorruption.Initialize(corruptedAnimalData);
            Dice dice = null;
            // The die is chosen by difficulty index, falling back to the last entry when fewer
            // tiers are defined; for example, index 2 with a single die uses that die.
            int currentDifficultyLevelModifyEnemiesHighestIndex = difficultyLevels.GetCurrentDifficultyLevelModifyEnemiesHighestIndex();
            if (corruptedAnimalData.DiceList.Count > currentDifficultyLevelModifyEnemiesHighestIndex)
            {
                dice = corruptedAnimalData.DiceList[currentDifficultyLevelModifyEnemiesHighestIndex];
            }
            else
            {
                dice = corruptedAnimalData.DiceList.Last();
            }

            corruptedAnimalActivation.Initialize(dice);
            corruptedAnimalActivation.InitializeCorruptedAnimalData(corruptedAnimalData);

            // Dialogue needs both misc data and its dialogue flag, and a random start-of-battle
            // line is then shown.
            if (corruptedAnimalData.EnableUnitsMiscData && corruptedAnimalData.UnitsMiscData.EnableDialogueData)
            {
                unitDialogue.Initialize(corruptedAnimalData.UnitsMiscData.DialogueData);
                unitDialogue.HasDialogueTypeShowDialogueBoxRandomDialogue(DialogueTypeEnum.STARTOFBATTLE, true, false);
            }

            InitializeTooltipNameInstance(corruptedAnimalData);
        }

        public void InitializeTooltipNameInstance(CorruptedAnimalData corruptedAnimalData)
        {
            tooltipNameInstance.Initialize(corruptedAnimalData.GetLocalizedName());
        }

        public void CorruptedAnimalSpriteControlInitialize(CorruptedAnimalData corruptedAnimalData)
        {
            corruptedAnimalSpriteControl.Initialize(corruptedAnimalData, corruptedAnimalCorruptionStats, false);
        }

        /// <summary>
        /// Same check as EnemyHasStartOfBattleSFX, but it also plays the sound; the return value
        /// tells whether it did.
        /// </summary>
        public bool EnemyHasStartOfBattleSFXPlayIt()
        {
            EnemySFXData enemySFXData = corruptedAnimalData.EnemySFXData;

            // The truth test on the SFX data fails when none is assigned, so enemies without SFX
            // data report false.
            if (enemySFXData && enemySFXData.EnableStartOfBattle)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemySFXData.StartOfBattle);
                return true;
            }
            return false;
        }

        public bool EnemyHasStartOfBattleSFX()
        {
            EnemySFXData enemySFXData = corruptedAnimalData.EnemySFXData;

            if (enemySFXData && enemySFXData.EnableStartOfBattle)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets up only the stats, sprite control with startBattleInitialize true, and
        /// over-corruption; effects, dice, dialogue, tooltip and the stored data field are left
        /// untouched.
        /// </summary>
        public void InitializeForDebug(CorruptedAnimalData corruptedAnimalData)
        {
            corruptedAnimalCorruptionStats.Initialize(corruptedAnimalData, true);
            corruptedAnimalSpriteControl.Initialize(corruptedAnimalData, corruptedAnimalCorruptionStats, true);
            corruptedAnimalOverCorruption.Initialize(corruptedAnimalData);
        }
    }
}
