/*
 * Builds one debug card for a single enemy battle package and starts that battle when the card is
 * chosen. Initialize stores the package, fills the card's portrait slots with a shuffled selection
 * of its animals, and labels the card with the first area whose battle list contains the package.
 * BattlePackageDebugChosen writes the package into the shared currentBattleCorruptedAnimals asset
 * and sets up the run state, dice, save, map area and level in a fixed order before loading the
 * battle scene. The same area lookup runs in both methods, so a package found in no area leaves
 * both the label and CurrentAreaIndex untouched.
 */
using UnityEngine;
using TMPro;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

namespace Astrea
{
    public class BattlePackageDebugPanel : MonoBehaviour
    {
        /// <summary>
        /// Portrait slots for the card; their count, not the package size, sets how many animals
        /// can be shown.
        /// </summary>
        [Header("Corrupted Animals")]
        [SerializeField] private CorruptedAnimalDebug[] corruptedAnimals = null;

        /// <summary>
        /// Shared asset that the battle scene reads; BattlePackageDebugChosen overwrites its
        /// package and debug flags.
        /// </summary>
        [Header("Assets")]
        [SerializeField] private BattleCorruptedAnimals currentBattleCorruptedAnimals;

        [Header("Enviroment")]
        [SerializeField] private AreaEnumsList areaEnumsList;
        [SerializeField] private List<AreaEnviromentData> areaEnviromentData;
        [SerializeField] private TextMeshProUGUI scenarioText = null;

        /// <summary>
        /// The package this card stands for, set by Initialize and read later by
        /// BattlePackageDebugChosen, so Initialize must run first.
        /// </summary>
        private BattleCorruptedAnimals battleCorruptedAnimals;

        public void Initialize(BattleCorruptedAnimals battleCorruptedAnimals)
        {
            this.battleCorruptedAnimals = battleCorruptedAnimals;

            // Works on the list from DuplicateAsList, shuffled with addRandomness, so each card
            // shows the package's animals in a random order.
            List<CorruptedAnimalData> corruptedAnimalDataSuffled = (battleCorruptedAnimals.CorruptedAnimals).DuplicateAsList();
            corruptedAnimalDataSuffled.Shuffle(addRandomness: true);

            // Every slot is either filled or hidden: with 4 slots and 2 valid animals, slots 2 and
            // 3 are deactivated.
            for (int i = 0; i < corruptedAnimals.Length; i++)
            {
                bool canBeAdded = false;
                // A slot past the end of the package, or an animal without animation data or a
                // skeleton asset, leaves canBeAdded false and hides the slot.
                if (corruptedAnimalDataSuffled.Count > i)
                {
                    if (corruptedAnimalDataSuffled[i].AnimationData != null)
                    {
                        if (corruptedAnimalDataSuffled[i].AnimationData.SkeletonDataAsset != null)
                        {
                            canBeAdded = true;
                        }
                        else
                        {
                            Debug.Log(corruptedAnimalDataSuffled[i].name + ": SkeletonDatAsset null");
                        }
                    }
                    else
                    {
                        Debug.Log(corruptedAnimalDataSuffled[i].name + ": AnimationData null");
                    }
                }

                if (canBeAdded)
                {
                    corruptedAnimals[i].Initialize(corruptedAnimalDataSuffled[i]);
                }
                else
                {
                    corruptedAnimals[i].gameObject.SetActive(false);
                }
            }

            // Area
            for (int i = 0; i < areaEnumsList.AreaEnums.Length; i++)
            {
                // The first matching area wins because of the break; if no area matches,
                // scenarioText keeps its old text.
                if (areaEnumsList.AreaEnums[i].GetAllBattleCorruptedAnimals().Contains(battleCorruptedAnimals))
                {
                    scenarioText.text = "Scenario:\n" + areaEnumsList.AreaEnums[i].AreaEnviromentData.AreaName;
                    break;
                }
            }
        }

        /// <summary>
        /// Order matters: the shared package asset and map overrides are set before the map is
        /// populated, and the level index is set only after PopulateMap, because it reads the
        /// populated Map.MapLevels.
        /// </summary>
        public void BattlePackageDebugChosen()
        {
            // Setup New Battle
            ReferenceSingleton<AssetsReference>.Instance.GameController.SetIsNewRun(false);
            // Marks the shared asset as a debug battle that takes its enemies from the chosen
            // package.
            currentBattleCorruptedAnimals.DebugBattle = true;
            currentBattleCorruptedAnimals.Package = true;
            currentBattleCorruptedAnimals.battleCorruptedAnimalsPackage = battleCorruptedAnimals;

            ReferenceSingleton<AssetsReference>.Instance.MapHandler.SetBattleSceneSetupToBattle();

            ReferenceSingleton<AssetsReference>.Instance.MapHandler.SetOverrideSetBattleScene(true);

            // The coroutine runs on this panel, so it stops if the panel's GameObject is disabled
            // or destroyed.
            StartCoroutine(ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.ResetPlayerDiceBag(false));

            // Pre Battle - Set Not Played Enemies
            ReferenceSingleton<BattleHandler>.Instance.EndOfBattleInitialize();

            // Clear Save
            ReferenceSingleton<AssetsReference>.Instance.SaveSystem.SaveOnBattle(true);

            // Give Dices - Player
            for (int i = 0; i < ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.Count; i++)
            {
                // Each die in the player's hand adds one copy to the dice pool.
                ReferenceSingleton<AssetsReference>.Instance.DicePool.IncreaseDiceAmount(ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices[i].Dice, 1, false, true, false, default(Vector2));
            }

            // Set CurrentMapIndex to Ensure Enemies Context in Room
            for (int i = 0; i < areaEnumsList.AreaEnums.Length; i++)
            {
                if (areaEnumsList.AreaEnums[i].GetAllBattleCorruptedAnimals().Contains(battleCorruptedAnimals))
                {
                    // IndexOf gives -1 when the area's environment data is not in
                    // areaEnviromentData.
                    ReferenceSingleton<AssetsReference>.Instance.MapHandler.MapPlayerTracker.CurrentAreaIndex = areaEnviromentData.IndexOf(areaEnumsList.AreaEnums[i].AreaEnviromentData);
                    break;
                }
            }

            // This name check runs after the area loop, so for these two animals area index 3
            // overrides whatever the loop found.
            if (currentBattleCorruptedAnimals.battleCorruptedAnimalsPackage.CorruptedAnimals.First().CorruptedAnimalName == "AstreaAvatar" ||
                currentBattleCorruptedAnimals.battleCorruptedAnimalsPackage.CorruptedAnimals.First().CorruptedAnimalName == "SolsticeAstrea")
            {
                ReferenceSingleton<AssetsReference>.Instance.MapHandler.MapPlayerTracker.CurrentAreaIndex = 3;
            }

            // True only when the package's first animal is SolsticeAstrea, so that battle starts
            // on the second phase.
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase = currentBattleCorruptedAnimals.battleCorruptedAnimalsPackage.CorruptedAnimals.First().CorruptedAnimalName == "SolsticeAstrea";

            ReferenceSingleton<AssetsReference>.Instance.MapHandler.PopulateMap();

            // Case-sensitive substring test on the asset name: a package named "ForestBoss" sets
            // the last level; with 5 map levels that is index 4, and any other name uses level 0.
            if (currentBattleCorruptedAnimals.battleCorruptedAnimalsPackage.name.Contains("Boss"))
            {
                ReferenceSingleton<AssetsReference>.Instance.MapHandler.MapPlayerTracker.CurrentAreaLevelIndex = ReferenceSingleton<AssetsReference>.Instance.MapHandler.Map.MapLevels.Count - 1;
            }
            else
            {
                ReferenceSingleton<AssetsReference>.Instance.MapHandler.MapPlayerTracker.CurrentAreaLevelIndex = 0;
            }

            // Battle effect Transition
            TransitionCanvas.Instance.FadeTransitionLoadSceneAsync(GameScenesUtils.BATTLE_SCENE);
        }
    }
}
