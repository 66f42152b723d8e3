/*
 * Drives the sentinel shop screen. It holds two sets of companion reward slots, one offering new
 * companions and one offering upgrades to companions already owned, and only one set is active at
 * a time. The first Initialize fills the new-companion slots from a saved random state, registers
 * a save step for leaving the last shop node, and starts the tutorial if it has not been seen.
 * Later calls only bring back the 3D dice, joystick input and fade. sentinelUpgrade tracks which
 * set is showing. sentinelUpgradeInitialized and newCompanionBought decide when upgrade slots are
 * reset and their descriptions rebuilt. Dice are stored whenever slots are hidden or the shop
 * closes, and respawned when shown.
 */
using System;
using System.Collections.Generic;
using Astrea;
using Astrea.RunModifiers;
using GalreNia.Events;
using GalreNia.TunerLibrary;
using GalreNia.Variables;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using UnityEngine.Localization;
using NaughtyAttributes;

namespace Astrea
{
    public class SentinelShopPanel : ShopPanel
    {
        #region SerializedFields

        [Header("Sentinel Shop")]
        [SerializeField]
        private CompanionRewardInstance[] newCompanionRewardInstances;
        [SerializeField]
        private CompanionRewardInstance[] companionUpgradeRewardInstances;
        [SerializeField]
        private CompanionReward companionReward;
        [SerializeField]
        private SwitchBetweenDiceCompanionButton switchBetweenDiceCompanionButton;
        [SerializeField]
        private SwitchBetweenSentinelUpgradeAndNewSentinelButton switchBetweenSentinelUpgradeAndNewSentinelButton;
        [SerializeField]
        private CompanionsListsList companionsListsList;

        [Header("Sentinel Upgrade")]
        [SerializeField]
        private CurrentCompanions currentCompanions;

        [Header("Sentinel Shop Tutorial")]
        [SerializeField]
        private GameObject sentinelShopTutorialHandlerPrefab;
        [SerializeField]
        private UnitDialogue saiphUnitDialogue;

        [Header("Events")]
        [SerializeField]
        private ActionEvent OnSetBuyingSentinelEvent;

        /// <summary>
        /// Cast of the shop given to Initialize; it supplies the two sentinel shop items and is
        /// null if that shop is not a SentinelShop.
        /// </summary>
        private SentinelShop sentinelShop;

        /// <summary>
        /// True while the upgrade slots are the active set; flipped only by
        /// OnSwitchBetweenSentinelUpgradeAndNewSentinelButtonPressed.
        /// </summary>
        private bool sentinelUpgrade;
        /// <summary>
        /// False until SwitchToSentinelUpgrade has run since the first Initialize or since the
        /// panel was last hidden. While it is false, the upgrade slots' picked flags are cleared
        /// and their descriptions rebuilt.
        /// </summary>
        private bool sentinelUpgradeInitialized;

        /// <summary>
        /// Set once a new-companion purchase completes and cleared by SwitchToSentinelUpgrade.
        /// While set, the next switch to upgrades rebuilds every offered slot's description.
        /// </summary>
        private bool newCompanionBought;

        #endregion SerializedFields


        #region Getters
        public CompanionRewardInstance[] NewCompanionRewardInstances => newCompanionRewardInstances;
        public CompanionRewardInstance[] CompanionUpgradeRewardInstances => companionUpgradeRewardInstances;
        public SwitchBetweenDiceCompanionButton SwitchBetweenDiceCompanionButton => switchBetweenDiceCompanionButton;
        public SwitchBetweenSentinelUpgradeAndNewSentinelButton SwitchBetweenSentinelUpgradeAndNewSentinelButton => switchBetweenSentinelUpgradeAndNewSentinelButton;
        /// <summary>
        /// Reads the switch button's own flag, not sentinelUpgrade; Toggle3DDiceSpawned uses this
        /// value to pick which set of slots to touch.
        /// </summary>
        public bool ShowingSentinelUpgrade => switchBetweenSentinelUpgradeAndNewSentinelButton.ShowingSentinelUpgrade;
        #endregion Getters

        /// <summary>
        /// With more than one owned companion, the action and the flag are wrapped in a callback
        /// raised through OnSetBuyingSentinelEvent, so they run only when a listener invokes it.
        /// With one or none they run at once.
        /// </summary>
        public void NewCompanionBought(Action afterCompanionBoughtAction)
        {
            if (currentCompanions.RuntimeCompanions.Count > 1)
            {
                OnSetBuyingSentinelEvent.Raise(() =>
                {
                    afterCompanionBoughtAction?.Invoke();
                    newCompanionBought = true;
                });
            }
            else
            {
                afterCompanionBoughtAction?.Invoke();
                newCompanionBought = true;
            }
        }

        public override void Initialize(GenericShop genericShop)
        {
            //make sure that it's not initializing only for the first time
            if (initialized)
            {
                // Re-entry path: the panel is already set up, so the slots keep their sentinels
                // and only the dice, joystick input and fade are brought back. The dice return one
                // frame later.
                this.InvokeAfterFrame(() => Toggle3DDiceSpawned(true));

                InitializeJoystick();

                fadeCanvasGroup.Fade(true);

                return;
            }

            // Both flags are reset on first setup so the first switch to upgrades starts from
            // cleared picked flags and rebuilt descriptions.
            newCompanionBought = false;
            sentinelUpgradeInitialized = false;

            sentinelShop = genericShop as SentinelShop;

            base.Initialize(genericShop);

            //add the function that will save the shop and reward visited quantity to last node exit
            mapHandler.AddOnLastShopNodeExit(() =>
            {
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.SentinelShopOrRewardVisited();
                saveSystem.SaveSentinelShopRewardTimesVisitedSaveString();

                companionReward.GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference(false);
            });

            // Emptied here; PopulateSentinels refills it one frame later.
            companionReward.JustShuffledCompanionData.Clear();

            PopulateSentinels();

            // If the panel was left on the upgrade set, this flips back to the new-companion set,
            // and the button is updated with initialize true so no hover refresh happens.
            if (sentinelUpgrade)
            {
                OnSwitchBetweenSentinelUpgradeAndNewSentinelButtonPressed();
                switchBetweenSentinelUpgradeAndNewSentinelButton.SwitchBetweenDiceCompanionButtonPressed(true);
            }

            // On the first visit the tutorial handler gets the dialogue and this panel. It sets up
            // joystick input itself when its last step ends, which is why the else branch is the
            // only other place that does so here.
            if (!ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.SentinelShopTutorialShowed)
            {
                var sentinelShopTutorialHandler = Instantiate(sentinelShopTutorialHandlerPrefab).GetComponent<SentinelShopTutorialHandler>();
                sentinelShopTutorialHandler.Initialize(saiphUnitDialogue, this);
            }
            else
            {
                InitializeJoystick();
            }
        }

        private void InitializeJoystick()
        {
            //invoke after frame for input actions in joystick for when they mess up 2 buttons
            this.InvokeAfterFrame(() => ReferenceSingleton<InputManager>.Instance.InitializeSentinelShopJoystickInput(this));
        }

        /// <summary>
        /// Restoring currentRandomState first and saving Random.state at the end makes each fill
        /// continue one random sequence. It does not start from wherever Unity's generator was last
        /// used.
        /// </summary>
        private void PopulateSentinels()
        {
            Random.state = currentRandomState;

            // One companion is requested per new-companion slot; the loop below reads sentinels[j]
            // for every slot, so the list must be at least that long.
            var sentinels = companionReward.GetRuntimeCompanions(newCompanionRewardInstances.Length, false);

            //update sentinels discovered to make the num of boxes opened keep getting updated 
            for (var i = 0; i < sentinels.Count; i++)
            {
                // Each undiscovered companion is reported on its own in a one-item list, so the
                // discovered count updates as soon as it is offered.
                if (sentinels[i].CompanionData.CompendiumItemState == CompendiumItemState.Undiscovered)
                {
                    var directorNewSentinelAvailableToBeRewardedThisRun = new List<CompanionData>();
                    directorNewSentinelAvailableToBeRewardedThisRun.Add(sentinels[i].CompanionData);
                    companionsListsList.SentinelsDiscovered(directorNewSentinelAvailableToBeRewardedThisRun);
                }
            }

            //wait for dice effect preview being instantiated
            this.InvokeAfterFrame(() =>
            {
                for (var i = 0; i < sentinels.Count; i++)
                {
                    // Added one frame later, after the dice effect previews exist.
                    companionReward.JustShuffledCompanionData.Add(sentinels[i].CompanionData);
                }
            });

            for (var j = 0; j < newCompanionRewardInstances.Length; j++)
            {
                // The slot's current 3D dice are stored before it is reinitialized with a new
                // companion.
                newCompanionRewardInstances[j].StoreDice3DSpawned();

                //initialize new sentinel reward
                var sentinelShopItemInstance = newCompanionRewardInstances[j].GetComponent<ShopItemInstance>();
                // Each slot's ShopItemInstance gets the shop's SentinelShopItem, so its price
                // comes from the sentinel cost table.
                sentinelShopItemInstance.Initialize(sentinelShop.SentinelShopItem);

                newCompanionRewardInstances[j].InitializeCompanionReward(sentinels[j],
                    false,
                    false,
                    CompendiumItemState.Discovered,
                    CompanionPreviewType.PREVIEW);

                //reset to dice when re-entering the shop
                newCompanionRewardInstances[j].ToggleDiceAndCompanion(false, CompendiumItemState.Discovered);
            }

            currentRandomState = Random.state;
        }


        /// <summary>
        /// A shuffle draws new companions from the continued random sequence, sets the switch
        /// button back to showing dice, and lets every new-companion slot run its own shuffle
        /// handling.
        /// </summary>
        public override void OnShuffleShopItemTriggered()
        {
            PopulateSentinels();

            SwitchBetweenDiceCompanionButton.SetToShowDice();
            foreach (var newCompanionRewardInstance in newCompanionRewardInstances)
            {
                newCompanionRewardInstance.OnShuffleShopItemTriggered();
            }
        }

        /// <summary>
        /// Dice are stored from both sets, including the inactive one, before the base close runs.
        /// </summary>
        public override void OnCloseShopButtonPressed()
        {
            //store dice spawned 3D from every CompanionRewardInstance
            for (var i = 0; i < newCompanionRewardInstances.Length; i++)
            {
                newCompanionRewardInstances[i].StoreDice3DSpawned();
            }

            for (var i = 0; i < companionUpgradeRewardInstances.Length; i++)
            {
                companionUpgradeRewardInstances[i].StoreDice3DSpawned();
            }

            base.OnCloseShopButtonPressed();
        }

        /// <summary>
        /// Enables joystick input, fades the panel in and spawns dice for the slots that show them;
        /// also reached through OnCompanionUpgraded.
        /// </summary>
        public void OnShowShopPanel()
        {
            inputManager.EnableSentinelShopJoystickInput();

            fadeCanvasGroup.Fade(true);

            Toggle3DDiceSpawned(true);
        }

        /// <summary>
        /// Clearing sentinelUpgradeInitialized makes the next switch to upgrades clear picked flags
        /// and rebuild descriptions again.
        /// </summary>
        public void OnHideSentinelShopPanel()
        {
            Toggle3DDiceSpawned(false);

            fadeCanvasGroup.Fade(false);

            sentinelUpgradeInitialized = false;
        }

        /// <summary>
        /// The button's flag picks the set: while it is false the upgrade slots are affected,
        /// otherwise the new-companion slots. Slots showing a companion are skipped. With value
        /// false the dice are stored; with true they are spawned.
        /// </summary>
        private void Toggle3DDiceSpawned(bool value)
        {
            //only spawn dice from one of the instances, not showing the companion one
            if (!ShowingSentinelUpgrade)
            {
                for (var i = 0; i < companionUpgradeRewardInstances.Length; i++)
                {
                    var companionRewardInstance = companionUpgradeRewardInstances[i];
                    if (!companionRewardInstance.ShowingCompanion)
                    {
                        if (!value)
                        {
                            companionRewardInstance.StoreDice3DSpawned();
                        }
                        else
                        {
                            companionRewardInstance.Spawn3DDice(CompendiumItemState.Discovered);
                        }
                    }
                }
            }
            else
            {
                for (var i = 0; i < newCompanionRewardInstances.Length; i++)
                {
                    var companionRewardInstance = newCompanionRewardInstances[i];
                    if (!companionRewardInstance.ShowingCompanion)
                    {
                        if (!value)
                        {
                            companionRewardInstance.StoreDice3DSpawned();
                        }
                        else
                        {
                            companionRewardInstance.Spawn3DDice(CompendiumItemState.Discovered);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The switch method is chosen from the current value, and the flag is flipped afterwards.
        /// </summary>
        public void OnSwitchBetweenSentinelUpgradeAndNewSentinelButtonPressed()
        {
            if (sentinelUpgrade)
            {
                SwitchToNewSentinel();
            }
            else
            {
                SwitchToSentinelUpgrade();
            }

            sentinelUpgrade = !sentinelUpgrade;
        }

        /// <summary>
        /// Hides the new-companion slots, storing their dice, and shows the upgrade slots. Slot i
        /// is paired with owned companion i by index. A slot is offered only if it is not yet
        /// picked and its companion is below the slot's max level. A slot whose companion is at max
        /// level shows that state with its content hidden. Slots beyond the companion count are
        /// hidden, locked and marked picked.
        /// </summary>
        private void SwitchToSentinelUpgrade()
        {
            for (var i = 0; i < newCompanionRewardInstances.Length; i++)
            {
                newCompanionRewardInstances[i].StoreDice3DSpawned();
                newCompanionRewardInstances[i].gameObject.SetActive(false);
            }

            for (var i = 0; i < companionUpgradeRewardInstances.Length; i++)
            {
                companionUpgradeRewardInstances[i].gameObject.SetActive(true);
            }

            var showDice = true;

            //get all the level1, 2 and 3 companions
            var runtimeCompanions = currentCompanions.RuntimeCompanions;

            for (var i = 0; i < companionUpgradeRewardInstances.Length; i++)
            {
                //this check is necessary to only show the previous companions sentinel is to show the sentinel picking
                if (!sentinelUpgradeInitialized)
                {
                    // Picked flags are cleared only on the first switch since Initialize or the
                    // last hide; later switches keep the slots already picked.
                    companionUpgradeRewardInstances[i].SetSentinelPicked(false);
                }

                if (i < runtimeCompanions.Count)
                {
                    // Exact equality with the slot's GetMaxLevel decides whether the companion can
                    // still be upgraded.
                    var companionOnMaxLevel = runtimeCompanions[i].CompanionLevel ==
                                              companionUpgradeRewardInstances[i].GetMaxLevel();
                    if (!companionUpgradeRewardInstances[i].SentinelPicked && !companionOnMaxLevel)
                    {
                        //show companion sentinel upgrade
                        companionUpgradeRewardInstances[i].ToggleGameObjectToHideWhenBought(true);

                        var sentinelUpgradeShopItemInstance = companionUpgradeRewardInstances[i].GetComponent<SentinelUpgradeShopItemInstance>();
                        // The upgrade item instance gets the companion, so its price follows that
                        // companion's level.
                        sentinelUpgradeShopItemInstance.Initialize(sentinelShop.SentinelUpgradeShopItem, runtimeCompanions[i]);

                        //initialize this way to make sure that the testimonies and keywords will be highlighted
                        //but only reupdate the description when switching from new to upgrade, because the description might have changed after upgrade
                        var reUpdateCompanionReward = newCompanionBought || !sentinelUpgradeInitialized;

                        companionUpgradeRewardInstances[i].InitializeCompanionRewardFirstInitialization(runtimeCompanions[i], reUpdateCompanionReward);

                        companionUpgradeRewardInstances[i].SwitchToSentinelUpgrade();

                        // Overwritten for each offered slot, so the button follows the last
                        // offered slot. If none is offered it stays true.
                        showDice = companionUpgradeRewardInstances[i].ShowingCompanion;
                    }
                    else
                    {
                        companionUpgradeRewardInstances[i].SetOnMaxLevel(companionOnMaxLevel);
                        companionUpgradeRewardInstances[i].ToggleGameObjectToHideWhenBought(false);
                        companionUpgradeRewardInstances[i].DisableToggleDiceAndCompanion = true;
                    }
                }
                else
                {
                    companionUpgradeRewardInstances[i].ToggleGameObjectToHideWhenBought(false);
                    companionUpgradeRewardInstances[i].DisableToggleDiceAndCompanion = true;
                    companionUpgradeRewardInstances[i].SetSentinelPicked(true);
                }
            }

            if (showDice)
            {
                switchBetweenDiceCompanionButton.SetToShowDice();
            }
            else
            {
                switchBetweenDiceCompanionButton.SetToShowSentinel();
            }

            // Marking the upgrade set as set up and consuming newCompanionBought means later
            // switches keep picked flags and descriptions until the panel is hidden or another
            // companion is bought.
            sentinelUpgradeInitialized = true;

            newCompanionBought = false;
        }

        /// <summary>
        /// Hides the upgrade slots, storing their dice, and shows the new-companion slots. Each
        /// slot's cost text is refreshed against the current gold, since gold may have changed
        /// while upgrades were shown.
        /// </summary>
        private void SwitchToNewSentinel()
        {
            for (var i = 0; i < companionUpgradeRewardInstances.Length; i++)
            {
                companionUpgradeRewardInstances[i].StoreDice3DSpawned();
                companionUpgradeRewardInstances[i].gameObject.SetActive(false);
            }

            var showDice = true;

            for (var i = 0; i < newCompanionRewardInstances.Length; i++)
            {
                var newCompanionRewardInstance = newCompanionRewardInstances[i];

                newCompanionRewardInstance.gameObject.SetActive(true);

                newCompanionRewardInstance.SwitchToNewSentinel();

                //update new sentinel cost text
                newCompanionRewardInstance.GetComponent<NewSentinelShopItemInstance>().SetShopItemCostText(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentGold);

                // Picked slots are ignored, so the button follows the last slot still on offer;
                // with none it defaults to showing dice.
                if (!newCompanionRewardInstance.SentinelPicked)
                {
                    showDice = newCompanionRewardInstance.ShowingCompanion;
                }
            }

            if (showDice)
            {
                switchBetweenDiceCompanionButton.SetToShowDice();
            }
            else
            {
                switchBetweenDiceCompanionButton.SetToShowSentinel();
            }
        }
        
        public void OnCompanionUpgraded()
        {
            OnShowShopPanel();
        }
    }
}
