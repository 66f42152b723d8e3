/*
 * Moves the hidden anomaly level from its first boss to its second without leaving battle.
 * Initialize closes out the first fight: achievement, scores, stored animals, music and battle
 * cleanup. It then records the second boss on the map history, sets the flag marking the first
 * boss defeated, saves, and starts the fade coroutine. The coroutine resets the dice bag, restores
 * time scale, fades in, raises the purified event, picks new enemies, and fades out before
 * starting the next battle.
 */
using System.Collections;
using Astrea.GameStates;
using GalreNia;
using UnityEngine;

namespace Astrea
{
    public class HiddenAnomalyLevelTransitionBetweenBosses : MonoBehaviour
    {
        [SerializeField] private EndOfBattleState endOfBattleState;
        [SerializeField] private StellarHasteAchievementData stelllarHasteAchievementData;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private GalreNia.Events.VoidEvent OnStoreAllCorruptedAnimalsPurified;
        [SerializeField] private SaveSystem saveSystem;
        [SerializeField] private NodeViewFactory nodeViewFactory;
        [SerializeField] private MapHistory mapHistory;
        [SerializeField] private BattleCorruptedAnimalsList battleCorruptedAnimalsList;

        public void Initialize()
        {
            stelllarHasteAchievementData.Unlock(true);
            endOfBattleState.CalculateScoresXP();
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterAchievement
                .OnStartEndOfBattleState();
            currentCorruptedAnimals.StoreAllCorruptedAnimals();
            BackgroundMusic.instance.OnStopBattleBGM();
            ReferenceSingleton<BattleHandler>.Instance.EndOfBattleInitialize();
            // The first corrupted animal in the second boss's package decides which boss node view
            // name goes into the map history.
            CorruptedAnimalData corruptedAnimalData = battleCorruptedAnimalsList
                .GetEnemyPackage(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData
                    .HiddenAnomalyLevelSecondBossPackageName).CorruptedAnimals.First();
            mapHistory.SetVisitedNode(555, 555,
                nodeViewFactory.GetNodeViewBoss(corruptedAnimalData).name, true);
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss = true;
            saveSystem.HiddenAnomalyLevelFirstBossDefeatedSave();
            saveSystem.SaveDiceInventoryCompanionOmenPlayerRun();
            StartCoroutine(FirstBossToSecondBossFadeCoroutine());
        }

        public IEnumerator FirstBossToSecondBossFadeCoroutine()
        {
            // Waits for the dice bag reset, run on the shared coroutine handler, before time scale
            // is restored.
            yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(ReferenceSingleton<GameStateManager>.Instance
                .EndOfBattleState.ResetPlayerDiceBag(true));
            ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();

            yield return new WaitForSeconds(0.3f);

            // Nesting sets the order. The purified event fires only once the group reaches full
            // alpha. Enemies are picked 0.26 seconds later while it is still opaque, and the
            // battle starts only after the fade out completes.
            fadeCanvasGroup.Fade(true, () =>
            {
                OnStoreAllCorruptedAnimalsPurified.Raise();

                InvokeAlternatives.Invoke(this, 0.26f, () =>
                {
                    ReferenceSingleton<BattleHandler>.Instance.PickCorruptedAnimalsToBattle();
                    fadeCanvasGroup.Fade(false, () =>
                    {
                        ReferenceSingleton<BattleHandler>.Instance.InitializeBattle(false, false, true);
                    });
                });
            });
        }
    }
}
