/*
 * Runs the on-screen companion slots: it spawns pooled companion objects into holders and slides
 * them in or out along a curve. Rewards and shop purchases both go through NewCompanionChosen.
 * When there are fewer than two companions, it fills a free slot at once. With two, it stores the
 * newcomer and its callbacks and raises OnChangeCompanion, then waits for OnChangeCompanionChosen
 * to name the one to replace. currentState records whether the flow came from the shop or a
 * reward, so the preview back button can return to the right panel. The class also applies random
 * or all-companion upgrade rewards.
 */
using System;
using System.Collections;
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    public class CompanionPanel : MonoBehaviour
    {
        [Header("Companion Spawn Animation")]
        [SerializeField] private float companionSpawnOutsideScreenAdjustment;
        [SerializeField] private float movementDuration;
        [SerializeField] private AnimationCurve movementCurve;

        [Header("Components")]
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private GameObject companionPrefab;
        [SerializeField] private Transform[] companionHolders;
        public Transform[] CompanionHolders => companionHolders;

        [Header("Companion Positions")]
        [SerializeField] private Transform companionLeftTransform;
        [SerializeField] private Transform companionRightTransform;
        /// <summary>
        /// Filled in Start with the left and right slot positions, indexed 0 and 1. SpawnCompanion
        /// and PositioningAnimation need Start to have run first.
        /// </summary>
        private Vector3[] spawnPositions;

        [Header("Events")]
        [SerializeField] private VoidEvent OnChangeCompanion;
        [SerializeField] private VoidEvent OnShowShopPanel;
        [SerializeField] private VoidEvent OnNewCompanionRewardChosenPositioned;
        [SerializeField] private VoidEvent OnHideCompanionPreviewPanel;

        [Header("References")]
        [SerializeField] private GameObjectReference companionRewardPanelReference;

        [Header("Achievements")]
        [SerializeField] private AchievementData mechanicalBuddyAchievementData;
        [SerializeField] private AchievementData loyalPartnerAchievementData;

        [Header("SFX")]
        [SerializeField] private EventReference receivingNewSentinelSFX;

        [Header("Map Handler")]
        [SerializeField] private MapHandler mapHandler;

        /// <summary>
        /// Pending data kept while the player picks which of two companions to replace.
        /// OnChangeCompanionChosen consumes it.
        /// </summary>
        private RuntimeCompanion runtimeCompanionWaitingToBePlaced;
        private Action<CompanionInitializer> afterPositioningActionCompanionWaitingToBePlaced;
        private Action beforePositioningActionCompanionWaitingToBePlaced;

        private State currentState;

        private bool isChangingSentinels;

        /// <summary>
        /// Set by OnSetBuyingSentinel. It runs once the bought companion actually takes a slot, and
        /// is cleared on that run or on a back press.
        /// </summary>
        private Action afterBuyingAction;

        int companionUpgradeAmount = 1;

        //=========================================================

        public enum State { NONE, SHOP, REWARD }

        //=========================================================

        private void Start()
        {
            spawnPositions = new Vector3[] { companionLeftTransform.position, companionRightTransform.position };
        }

        /// <summary>
        /// Respawns every owned companion in list order, without the slide-in animation or effect
        /// feedback.
        /// </summary>
        public void OnInitializeCompanions()
        {
            for (int i = 0; i < currentCompanions.RuntimeCompanions.Count; i++)
                SpawnCompanion(currentCompanions.RuntimeCompanions[i], i, false, false);
        }

        /// <summary>
        /// The holder is picked by the companion's index in RuntimeCompanions, so the companion
        /// must already be in that list before this is called. The final position comes from its
        /// index in ActiveCompanions after the insert, which must be 0 or 1 because spawnPositions
        /// has two entries.
        /// </summary>
        public CompanionInitializer SpawnCompanion(RuntimeCompanion runtimeCompanion, int positioningIndex, bool spawnWithPositioningAnimation, bool effectFeedback)
        {
            mechanicalBuddyAchievementData.Unlock();
            if (runtimeCompanion.CompanionLevel == 4) loyalPartnerAchievementData.Unlock();

            GameObject companionGameObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(companionPrefab.name, companionHolders[currentCompanions.RuntimeCompanions.IndexOf(runtimeCompanion)]);
            CompanionInitializer companionInitializer = companionGameObject.GetComponentInChildren<CompanionInitializer>();
            currentCompanions.ActiveCompanions.Insert(positioningIndex, companionInitializer.gameObject);
            Vector3 finalPosition = spawnPositions[currentCompanions.ActiveCompanions.IndexOf(companionInitializer.gameObject)];

            if (spawnWithPositioningAnimation)
            {
                // Animated spawns start off to the left and get only a partial initialization.
                // Their effects are initialized later, in AfterPositioningActionCoroutine.
                companionGameObject.transform.position = finalPosition + Vector3.left * companionSpawnOutsideScreenAdjustment;
                companionInitializer.InitializeCompanionWithoutEffects(runtimeCompanion, positioningIndex);
            }
            else
            {
                companionGameObject.transform.position = finalPosition;
                companionInitializer.InitializeCompanionEntirely(runtimeCompanion, positioningIndex, effectFeedback);
            }

            return companionInitializer;
        }

        /// <summary>
        /// Reward path: after the slide-in and effect feedback finish, it resets the flow state and
        /// raises OnNewCompanionRewardChosenPositioned.
        /// </summary>
        public void OnRuntimeCompanionRewardChosen(RuntimeCompanion runtimeCompanion)
        {
            currentState = State.REWARD;
            NewCompanionChosen(runtimeCompanion, (companionToPositionInitializer) =>
            {
                GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
                StartCoroutine(AfterPositioningActionCoroutine(companionToPositionInitializer, () =>
                {
                    currentState = State.NONE;
                    isChangingSentinels = false;
                    OnNewCompanionRewardChosenPositioned.Raise();
                })
                );
            });
        }

        /// <summary>
        /// Uses the number of owned companions to choose between filling a slot now and deferring
        /// the choice to the replace-companion flow.
        /// </summary>
        private void NewCompanionChosen(RuntimeCompanion runtimeCompanion, Action<CompanionInitializer> afterPositioningAction, Action beforePositioningAction = null)
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            if (currentCompanions.RuntimeCompanions.Count == 0)
            {
                beforePositioningAction?.Invoke();
                isChangingSentinels = false;
                currentCompanions.AddCompanion(runtimeCompanion);
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterAchievement.NewCompanionAcquired(runtimeCompanion.CompanionData);

                var companionInitializer = SpawnCompanion(runtimeCompanion, 0, true, true);
                PositioningAnimation(afterPositioningAction, companionInitializer);

                // Runs after the companion is added, so the refresh sees the new companion count.
                currentCompanions.GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference();
            }
            else if (currentCompanions.RuntimeCompanions.Count == 1)
            {
                beforePositioningAction?.Invoke();
                isChangingSentinels = false;
                // Takes the slot the existing companion does not use. An existing companion at
                // index 0 sends the newcomer to 1, and any other index sends it to 0. Inserting at
                // that index keeps RuntimeCompanions ordered by slot, which SpawnCompanion relies
                // on to pick the holder.
                int positioningIndex = currentCompanions.ActiveCompanions.First().GetComponent<CompanionInitializer>().PositioningIndex == 0 ? 1 : 0;
                currentCompanions.RuntimeCompanions.Insert(positioningIndex, runtimeCompanion);
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterAchievement.NewCompanionAcquired(runtimeCompanion.CompanionData);
                var companionInitializer = SpawnCompanion(runtimeCompanion, positioningIndex, true, true);
                PositioningAnimation(afterPositioningAction, companionInitializer);

                currentCompanions.GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference();
            }
            else
            {
                // Both slots are full. beforePositioningAction is held rather than run, so a
                // purchase only finishes once a replacement is chosen.
                isChangingSentinels = true;
                OnChangeCompanion.Raise();
                runtimeCompanionWaitingToBePlaced = runtimeCompanion;
                afterPositioningActionCompanionWaitingToBePlaced = afterPositioningAction;
                beforePositioningActionCompanionWaitingToBePlaced = beforePositioningAction;
            }
        }

        /// <summary>
        /// Plays the arrival sound and snaps the parent to its slot. It then lerps the skeleton
        /// from its current position to the slot over movementDuration, with movementCurve shaping
        /// the progress v. Corruption stats are switched off during the move and back on before the
        /// callback runs.
        /// </summary>
        public void PositioningAnimation(Action<CompanionInitializer> afterPositioningAction, CompanionInitializer companionToPositionInitializer)
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(receivingNewSentinelSFX);

            Transform companionTransform = companionToPositionInitializer.GetComponent<SpriteControl>().SkeletonTransform;
            CompanionCorruptionStats companionCorruptionStats = companionToPositionInitializer.GetComponent<CompanionCorruptionStats>();
            companionCorruptionStats.ToggleAliveCompanion(false);

            companionToPositionInitializer.transform.parent.position = spawnPositions[companionToPositionInitializer.PositioningIndex];
            Vector3 startPosition = companionTransform.position;
            Vector3 finalPosition = spawnPositions[companionToPositionInitializer.PositioningIndex];
            StartCoroutine(CoroutineUtility.CurveRoutine(movementDuration, movementCurve, (t, v) =>
            {
                companionTransform.position = Vector3.Lerp(startPosition, finalPosition, v);
            }, () =>
            {
                companionCorruptionStats.ToggleAliveCompanion(true);
                afterPositioningAction?.Invoke(companionToPositionInitializer);
            }
            ));
        }

        /// <summary>
        /// Shop path: the before-action resets state and runs the pending purchase callback. The
        /// after-action waits for effect feedback and then reopens the shop panel.
        /// </summary>
        public void OnCompanionBought(RuntimeCompanion runtimeCompanion)
        {
            currentState = State.SHOP;
            NewCompanionChosen(runtimeCompanion, (companionToPositionInitializer) =>
            {
                StartCoroutine(AfterPositioningActionCoroutine(companionToPositionInitializer, () => OnShowShopPanel.Raise()));
            },
            () =>
            {
                currentState = State.NONE;
                isChangingSentinels = false;
                afterBuyingAction?.Invoke();
                afterBuyingAction = null;
            });
        }

        /// <summary>
        /// After a 0.1 s pause it initializes effects and waits three frames, so that any feedback
        /// they queued has started. If a feedback coroutine was running at that point, the power-up
        /// feedback is told to play the upgrade version. That happens only once the feedback
        /// coroutine has finished.
        /// </summary>
        IEnumerator AfterPositioningActionCoroutine(CompanionInitializer companionToPositionInitializer, Action afterCompanionEffectsFeedbackAction)
        {
            yield return new WaitForSeconds(0.1f);
            companionToPositionInitializer.InitializeCompanionEffects();

            var unitFeedbackHandler = companionToPositionInitializer.UnitFeedbackHandler;
            yield return InvokeAlternatives.WaitForFrames(3);
            bool playUpgradeFeedback = unitFeedbackHandler.SpawnFeedbackCoroutine != null;
            yield return new WaitUntil(() => unitFeedbackHandler.SpawnFeedbackCoroutine == null);
            yield return StartCoroutine(companionToPositionInitializer.PowerUpFeedbackCoroutine(playUpgradeFeedback));

            afterCompanionEffectsFeedbackAction.Invoke();
        }

        /// <summary>
        /// The chosen companion is removed from both lists before its exit animation. When the
        /// pending companion is passed back to NewCompanionChosen, the count is 1 and the newcomer
        /// takes the freed slot. The before-action has already run here, so it is not passed on.
        /// </summary>
        public void OnChangeCompanionChosen(GameObject go)
        {
            CompanionInitializer companionToBeRemovedInitializer = go.GetComponent<CompanionInitializer>();
            currentCompanions.RemoveCompanion(companionToBeRemovedInitializer.RuntimeCompanion);
            currentCompanions.ActiveCompanions.Remove(go);

            beforePositioningActionCompanionWaitingToBePlaced?.Invoke();
            beforePositioningActionCompanionWaitingToBePlaced = null;

            RemoveCompanionAnimation(go, () =>
            {
                NewCompanionChosen(runtimeCompanionWaitingToBePlaced, afterPositioningActionCompanionWaitingToBePlaced);
                runtimeCompanionWaitingToBePlaced = null;
                afterPositioningActionCompanionWaitingToBePlaced = null;

                currentCompanions.GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference();
            });
        }

        /// <summary>
        /// Stores the companion's dice and strips its effects first. It then slides the companion
        /// left by companionSpawnOutsideScreenAdjustment and returns the holder-level parent object
        /// to the pool.
        /// </summary>
        public void RemoveCompanionAnimation(GameObject go, Action afterRemoveAction = null)
        {
            var companionTransform = go.GetComponent<SpriteControl>().SkeletonTransform;

            Vector3 startPosition = companionTransform.position;
            Vector3 finalPosition = companionTransform.position + Vector3.left * companionSpawnOutsideScreenAdjustment;

            go.GetComponent<UnitsDiceActivation>().StoreDice();

            CompanionCorruptionStats companionCorruptionStats = go.GetComponent<CompanionCorruptionStats>();
            companionCorruptionStats.ToggleAliveCompanion(false);

            go.GetComponent<CompanionInitializer>().RemoveAllCompanionEffectsWithCallbacks();

            StartCoroutine(CoroutineUtility.CurveRoutine(movementDuration, movementCurve, (t, v) => 
                companionTransform.position = Vector3.Lerp(startPosition, finalPosition, v), 
                () =>
                {
                    companionCorruptionStats.ToggleAliveCompanion(true);
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(go.transform.parent.gameObject);
                    afterRemoveAction?.Invoke();
                }
                ));
        }

        /// <summary>
        /// The game state switches to player reward, then to end of battle, even when no companion
        /// qualifies.
        /// </summary>
        public void OnGainRandomCompanionUpgradeReward(int companionUpgradeAmount)
        {
            var gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            gameStateManager.SetPlayerRewardStateState();
            if (IsAnyCompanionAndCompanionNotMaxLevel())
            {
                // Only companions below the level cap, 4, are candidates for the pick.
                int eligibleCount = 0;
                for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
                    if (currentCompanions.ActiveCompanions[i].GetComponent<CompanionInitializer>().CompanionLevel < 4) eligibleCount++;
                ExtRandom.RandomizeSeed();
                // The int overload of Random.Range excludes the maximum, so pick lies in 0 to
                // eligibleCount - 1.
                int pick = UnityEngine.Random.Range(0, eligibleCount);
                for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
                {
                    CompanionInitializer companionInitializer = currentCompanions.ActiveCompanions[i].GetComponent<CompanionInitializer>();
                    // Ineligible companions fail the level test before pick-- runs, so only
                    // eligible ones count down. For levels [4, 2, 3] with pick 1, the first is
                    // skipped, the second turns pick from 1 to 0, and the third matches and is
                    // upgraded.
                    if (companionInitializer.CompanionLevel < 4 && pick-- == 0) { companionInitializer.UpgradeCompanionXTimes(companionUpgradeAmount); break; }
                }
            }

            gameStateManager.SetEndOfBattleStateWithQueueLockFalse();
        }

        /// <summary>
        /// Upgrades every companion below level 4 by the given amount. Companions already at 4 are
        /// left unchanged.
        /// </summary>
        public void OnGainAllCompanionUpgradeReward(int companionUpgradeAmount)
        {
            var gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            gameStateManager.SetPlayerRewardStateState();
            if (IsAnyCompanionAndCompanionNotMaxLevel())
            {
                for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
                {
                    CompanionInitializer companionInitializer = currentCompanions.ActiveCompanions[i].GetComponent<CompanionInitializer>();
                    if (companionInitializer.CompanionLevel < 4) companionInitializer.UpgradeCompanionXTimes(companionUpgradeAmount);
                }
            }
            gameStateManager.SetEndOfBattleStateWithQueueLockFalse();
        }

        /// <summary>
        /// Cancels the replace-companion choice. In the shop flow it reopens the shop and drops the
        /// pending purchase callback, so the purchase never completes. In the reward flow it hands
        /// control back to the reward panel.
        /// </summary>
        public void OnCompanionPreviewBackButtonPressed()
        {
            OnHideCompanionPreviewPanel.Raise();
            if (currentState == State.SHOP)
            {
                OnShowShopPanel.Raise();
                afterBuyingAction = null;
            }
            else if (currentState == State.REWARD)
            {
                companionRewardPanelReference.value.GetComponent<CompanionRewardPanel>().BackFromChooseSentinelToBeReplacedPanelPressed();
            }

            currentState = State.NONE;
        }

        public void OnSetBuyingSentinel(Action afterBuyingAction)
        {
            this.afterBuyingAction = afterBuyingAction;
        }

        /// <summary>
        /// Level + 1 &lt; 5 holds for levels 3 and below. It returns true as soon as one such
        /// companion is found, and false for an empty list.
        /// </summary>
        bool IsAnyCompanionAndCompanionNotMaxLevel()
        {
            if (currentCompanions.RuntimeCompanions.Count > 0)
            {
                for (int i = 0; i < currentCompanions.RuntimeCompanions.Count; i++)
                {
                    if (currentCompanions.RuntimeCompanions[i].CompanionLevel + 1 < 5) return true;
                }
            }
            return false;
        }

    }
}
