/*
 * Runs a chest event that turns out to be either a golden chest or a hidden enemy battle, chosen
 * in Start by a roll seeded from the map handler. Start prepares the chosen case and then shows
 * the player's dialogue box with its buttons. OpenButtonPressed reveals the chest, either through
 * the battle animation or by opening the chest reward. LeaveButtonPressed hides the choices and
 * returns any unused enemy to the pool. isCorruptedChest, set once in Start, steers every later
 * step.
 */
using FMODUnity;
using GalreNia;
using NaughtyAttributes;
using Spine.Unity;
using UnityEngine;
using GalreNia.Events;

namespace Astrea
{
    public class CorruptedChestBattleHandler : MonoBehaviour
    {
        [Header("Corrupted Chest Event")]
        [SerializeField] private int corruptedChestChance;

        [Header("Animations")]
        [SerializeField] private float delayToShowDialogueBox = 0.4f;
        [SerializeField] private float delayToFadeInRedLight = 0.3f;

        [SerializeField] private float delayToRevealChest;

        [Header("Corrupted Chest Screaming Shake")]
        [SerializeField] private float delayToScreenShake = 0.25f;
        [SerializeField] private float shakePower = 0.2f;
        [SerializeField] private float shakeDuration = 1.3f;
        [SerializeField] private FloatFloatEvent OnScreenShake;

        [SerializeField] private float afterRevealDelayToStartBattle;

        [Header("Player Dialogue Box with Options")]
        [SerializeField] private DialogueBox dialogueBox;
        [SerializeField] private EventButton[] eventButtons;

        [Header("Corrupted Chest Enemy")]
        [SerializeField] private BattleCorruptedAnimals currentBattle;

        [SerializeField] private BattleCorruptedAnimals corruptedChestLevelOnePackage;
        [SerializeField] private BattleCorruptedAnimals corruptedChestLevelTwoPackage;
        [SerializeField] private BattleCorruptedAnimals corruptedChestLevelThreePackage;

        [SerializeField] private VoidEvent OnPopulateEnemies;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private VoidEvent OnPlayBattleBGM;

        [Header("Leave Button")]
        [SerializeField] private float delayToGoToMapLeaveButton = 0.35f;

        [Header("Epic Chest Reward")]
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private GameObject goldenChestRewardPropPrefab;
        [SerializeField] private SkeletonDataAsset goldenChestSkeletonDataAsset;
        [SerializeField] private VoidEvent OnPlayerVictory;

        [Header("SFX")]
        [SerializeField] private EventReference corruptedChestRevealSFX;

        /// <summary>
        /// Set only when the roll gives a golden chest, and read by OpenButtonPressed only in that
        /// same case.
        /// </summary>
        private ChestRewardProp chestRewardProp;

        public EventButton[] EventButtons { get { return eventButtons; } }

        private bool isCorruptedChest;
        private Transform corruptedChestTransform;
        /// <summary>
        /// Saved in Start before the enemy is moved away, and written back when the battle starts.
        /// </summary>
        private Vector3 corruptedChestOriginalPosition;

        private void Start()
        {
            // Seeding Unity's Random first means the same seed always gives the same chest outcome
            // below.
            RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTracker());
            isCorruptedChest = RandomUtilities.RandomChanceWithSeed(corruptedChestChance);

            if (isCorruptedChest)
            {
                // Area indices 0, 1 and 2 pick the level one, two and three packages. Any other
                // index leaves currentBattle's CorruptedAnimals as they were.
                if (mapHandler.CurrentAreaIndex == 0)
                    currentBattle.CorruptedAnimals = corruptedChestLevelOnePackage.CorruptedAnimals.Duplicate();
                else if (mapHandler.CurrentAreaIndex == 1)
                    currentBattle.CorruptedAnimals = corruptedChestLevelTwoPackage.CorruptedAnimals.Duplicate();
                else if (mapHandler.CurrentAreaIndex == 2)
                    currentBattle.CorruptedAnimals = corruptedChestLevelThreePackage.CorruptedAnimals.Duplicate();

                // The lines below read the first active corrupted animal, so they rely on this
                // event having filled currentCorruptedAnimals.
                OnPopulateEnemies.Raise();
                corruptedChestTransform = currentCorruptedAnimals.activeCorruptedAnimals.First().transform;
                corruptedChestOriginalPosition = currentCorruptedAnimals.activeCorruptedAnimals.First().transform.position;
                corruptedChestTransform.GetComponent<CorruptedAnimalSpriteControl>().DisableLight();

                // The enemy is parked at (10000, 10000, 10000) until StartBattleAnimation starts
                // the battle and restores corruptedChestOriginalPosition.
                InvokeAlternatives.InvokeAfterFrame(this, () => { corruptedChestTransform.position = Vector3.one * 10000; });
            }
            else
            {
                GameObject newObj = ReferenceSingleton<PoolHandler>.Instance.GetObject(goldenChestRewardPropPrefab.name);
                chestRewardProp = newObj.GetComponent<ChestRewardProp>();
                chestRewardProp.InitializeChest(goldenChestSkeletonDataAsset, true, true);
            }

            // Both paths show the dialogue box after delayToShowDialogueBox, 0.4 s by default.
            InvokeAlternatives.Invoke(this, delayToShowDialogueBox, () =>
            {
                ShowPlayerDialogueBox();
            });
        }

        private void ShowPlayerDialogueBox()
        {
            UnitDialogue playerUnitDialogue = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitDialogue>();
            Vector3 dialogueBoxPosition = playerUnitDialogue.DialogueBoxPosition.position;
            dialogueBox.transform.position = dialogueBoxPosition;
            dialogueBox.gameObject.SetActive(true);

            //popup dialogue box
            string dialog = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("CorruptedChest_D");
            dialogueBox.PopulateShowDialogueBox(dialog);
            playerUnitDialogue.PlayDialogueSFX();

            // This uses a fixed 0.4 s on the CoroutineHandler instance, so joystick control of the
            // buttons starts only after the box has begun to show.
            InvokeAlternatives.Invoke(ReferenceSingleton< CoroutineHandler>.Instance, 0.4f, () =>
            {
                ReferenceSingleton<InputManager>.Instance.InitializeCorruptedChestBattleHandlerJoystickInput(this);
            });
        }

        /// <summary>
        /// This is the first step of both buttons: it turns off every event button, then
        /// deactivates the box once its hide has finished.
        /// </summary>
        private void EventButtonPressed()
        {
            for (int i = 0; i < eventButtons.Length; i++)
            {
                eventButtons[i].ToggleButton(false);
            }

            dialogueBox.HideDialogueBox(() =>
            {
                dialogueBox.gameObject.SetActive(false);
            });
        }

        public void OpenButtonPressed()
        {
            EventButtonPressed();
            // The branch runs after delayToRevealChest. A golden chest moves the game to the
            // end-of-battle state and then opens the chest reward.
            InvokeAlternatives.Invoke(this, delayToRevealChest, () =>
            {
                if (isCorruptedChest)
                {
                    StartBattleAnimation();
                }
                else
                {
                    ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
                    chestRewardProp.StartChestRewardCoroutine(true);
                }
            });
        }

        /// <summary>
        /// With the default values, the red light fades in 0.3 s after the call, and the reveal
        /// sound and Skill animation start at once. In the animation's callback, the screen shakes
        /// 0.25 s later with power 0.2 for 1.3 s. After a further afterRevealDelayToStartBattle,
        /// the battle music plays, the battle starts and the enemy goes back to its saved spot.
        /// </summary>
        private void StartBattleAnimation()
        {
            CorruptedAnimalSpriteControl corruptedChestSpriteControl = corruptedChestTransform.GetComponent<CorruptedAnimalSpriteControl>();

            InvokeAlternatives.Invoke(this, delayToFadeInRedLight, () =>
            {
                corruptedChestSpriteControl.FadeInLight();
            });

            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(corruptedChestRevealSFX);
            corruptedChestSpriteControl.PlayAnimation(AnimationType.Skill, AnimationChangeType.ReturnToIdleAnimation, () =>
            {
                InvokeAlternatives.Invoke(this, delayToScreenShake, () =>
                {
                    OnScreenShake.Raise(shakePower, shakeDuration);
                    InvokeAlternatives.Invoke(this, afterRevealDelayToStartBattle, () =>
                    {
                        OnPlayBattleBGM.Raise();
                        ReferenceSingleton<BattleHandler>.Instance.InitializeBattle(false, true, true);
                        corruptedChestTransform.position = corruptedChestOriginalPosition;
                    });
                });
            });
        }

        public void LeaveButtonPressed()
        {
            EventButtonPressed();
            // The flag is set before the reward is cleared; the clearing waits
            // delayToGoToMapLeaveButton, 0.35 s by default.
            ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;

            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToGoToMapLeaveButton, () =>
            {
                mapHandler.SetClearingReward(null, true);
            });

            // A skipped battle's enemy is reactivated, and its effects and queued feedbacks are
            // cleared without their callbacks. It then goes back to the pool and is removed from
            // the active list.
            if (isCorruptedChest)
            {
                GameObject corruptedAnimalGameObject = currentCorruptedAnimals.activeCorruptedAnimals.First();
                corruptedAnimalGameObject.gameObject.SetActive(true);
                CorruptedAnimalEffects corruptedAnimalEffects = corruptedAnimalGameObject.GetComponent<CorruptedAnimalEffects>();
                corruptedAnimalEffects.RemoveAllEffectWithoutCallbacks();
                corruptedAnimalEffects.ClearFeedbacksActionList();
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(corruptedAnimalGameObject);
                currentCorruptedAnimals.ClearActiveCorruptedAnimals();
            }
        }

        public void OnCorruptedChestPurified()
        {
            ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.EventBattleVictory = true;
        }

        public void OnStartPlayerRewardState()
        {
            // Only the corrupted chest path raises OnPlayerVictory, since the golden chest gives
            // its reward without a battle.
            if (isCorruptedChest)
                OnPlayerVictory.Raise();
        }

        public void OnEnteredMap()
        {
            // Removes the instantiated handler once the map has been entered.
            Destroy(gameObject);
        }
    }
}
