/*
 * Drives one sentinel card prefab that can act as a run reward, a new-sentinel or upgrade shop
 * item, or a preview in the compendium or in an upgrade event, as chosen by the serialized
 * instance type. InitializeCompanionReward builds a level-specific copy of the runtime companion
 * and passes it to the companion initializer. It then spawns the 2D dice previews for that level
 * and, through FinishSetup, fills the name, description and owner text. The arrow buttons step
 * currentLevel and rebuild the card through PreviewOtherLevelsCompanion, while
 * ToggleDiceAndCompanion flips the card between its sentinel art and its 3D die. The shared flags
 * sentinelPicked and sentinelOnMaxLevel stop toggling and die spawning once a sentinel is bought
 * or cannot level further.
 */
using System.Collections.Generic;
using GalreNia.Events;
using Memoria.QOL;
using Memoria.QOL.Extension;
using NaughtyAttributes;
using TMPro;
using UI;
using UI.Spaghet;
using UI.SpaghetUi;
using UnityEngine;
using UnityEngine.UI;
using CompanionPreviewType = Astrea.CompanionPreviewType;

namespace Astrea
{
    /// <summary>
    /// This is the script responsible to control the main interactions of a CompanionReward prefab.
    /// </summary>
    public class CompanionRewardInstance : DicePreview
    {
        /// <summary>
        /// Selects the mode of this card. The private bool properties below compare against it, and
        /// the ShowIf attributes name those properties, so the inspector only shows the references
        /// the chosen mode uses.
        /// </summary>
        [Header("Companion Reward Instance")]
        [SerializeField] private CompanionRewardInstanceType companionRewardInstanceType;

        /// <summary>
        /// Raised by CompanionRewardChosen with the original runtime companion, not with the level
        /// copies built for display.
        /// </summary>
        [SerializeField, ShowIf("companionReward")] private RuntimeCompanionEvent OnRuntimeCompanionRewardChosen;
        [SerializeField, ShowIf("shop")] private VoidEvent OnHideSentinelShopPanel;
        [SerializeField, ShowIf("shop")] private ShopItemInstance shopItemInstance;
        [SerializeField, ShowIf("newCompanionShop")] private SentinelShopPanel sentinelShopPanel;
        [SerializeField, ShowIf("newCompanionShop")] private RuntimeCompanionEvent OnCompanionBought;
        [SerializeField, ShowIf("upgradeRelated")] private CurrentCompanions currentCompanions;
        [SerializeField, ShowIf("companionUpgradeShop")] private SentinelUpgradeShopItemInstance sentinelUpgradeShopItemInstance;
        [SerializeField, ShowIf("companionUpgradeShop")] private VoidEvent OnShowShopPanel;
        /// <summary>
        /// Turned on or off together by ToggleCompanionObjectsToHide.
        /// </summary>
        [SerializeField, ShowIf("companionPreview")] private GameObject[] noCompanionObjectsToHide;

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI descriptionText;
        /// <summary>
        /// Receives every level copy built here. Its CompanionSpriteControl is also reached when a
        /// modded animation hides the skeleton graphic.
        /// </summary>
        [SerializeField] private CompanionInitializer companionInitializer;
        /// <summary>
        /// diceGameObjects and companionGameObjects are the two sides of the card.
        /// ToggleDiceAndCompanion sets them opposite to each other, so one list is active while the
        /// other is hidden.
        /// </summary>
        [SerializeField] private GameObject[] diceGameObjects;
        [SerializeField] private GameObject[] companionGameObjects;

        [Header("Upgrade Sentinels Preview")]
        [SerializeField] private GameObject noCurrentLevelShadow;
        [SerializeField] private Button leftArrowButton;
        [SerializeField] private FadeCanvasGroup leftArrowButtonFadeCanvasGroup;
        [SerializeField] private Image leftJoystickImage;
        [SerializeField] private Button rightArrowButton;
        [SerializeField] private FadeCanvasGroup rightArrowButtonFadeCanvasGroup;
        [SerializeField] private Image rightJoystickImage;

        /// <summary>
        /// Once true, ToggleDiceAndCompanion and Spawn3DDice do nothing, which freezes the card. It
        /// is set by the purchase callback in CompanionBought and cleared by every full
        /// initialization that is not cut short by the max-level return.
        /// </summary>
        [ShowNonSerializedField] private bool sentinelPicked;
        /// <summary>
        /// Set when the level this card would show exceeds MAX_LEVEL. Together with the
        /// upgrade-event check, it blocks toggling and 3D spawns.
        /// </summary>
        [ShowNonSerializedField] private bool sentinelOnMaxLevel;

        // Preview Runtime Companion
        private RuntimeCompanion runtimeCompanion;
        /// <summary>
        /// Level used to build preview copies. InitializeCompanionReward adds it as an offset to
        /// the companion's level, the arrow methods overwrite it with currentLevel, and FinishSetup
        /// and purchases reset it to 0.
        /// </summary>
        public int CompanionUpgradedPreviewLevel = 0;
        public bool DisableToggleDiceAndCompanion;

        /// <summary>
        /// Level currently previewed. The arrow buttons move it, and it indexes GetCompanionLevels
        /// when a 3D die is spawned.
        /// </summary>
        public int currentLevel = 0;
        private bool isCompendium = false;
        private CompendiumItemState compendiumItemState;

        /// <summary>
        /// Mode checks referenced by name from the ShowIf attributes above, so renaming them breaks
        /// those inspector conditions.
        /// </summary>
        private bool companionReward => companionRewardInstanceType == CompanionRewardInstanceType.REWARD;
        private bool companionPreview => companionRewardInstanceType == CompanionRewardInstanceType.PREVIEW;
        private bool newCompanionShop => companionRewardInstanceType == CompanionRewardInstanceType.NEWCOMPANIONSHOP;
        /// <summary>
        /// Levels run from 0 to 4 inclusive, so GetCompanionLevels must hold an entry at index 4
        /// for the arrows to reach it.
        /// </summary>
        private const int MAX_LEVEL = 4;
        private const int MIN_LEVEL = 0;
        private bool companionUpgradeShop => companionRewardInstanceType == CompanionRewardInstanceType.COMPANIONUPGRADESHOP;
        private CompanionPreviewType companionPreviewType;
        /// <summary>
        /// True whenever the preview type is UPGRADE. GetCompanionLevel checks the upgrade-event
        /// case first, so this flag only decides the level for other card types.
        /// </summary>
        private bool companionMaxUpgradePreview => companionPreviewType == CompanionPreviewType.UPGRADE;
        private bool shop => companionUpgradeShop || newCompanionShop;

        /// <summary>
        /// currentCompanions is needed in both modes because it locates the sentinel's active
        /// in-game initializer.
        /// </summary>
        private bool upgradeRelated => companionUpgradeShop || companionPreview;

        private GameObject moddedImage; // Used for the Art Modder


        public ShopItemInstance ShopItemInstance => shopItemInstance;
        public SentinelUpgradeShopItemInstance SentinelUpgradeShopItemInstance => sentinelUpgradeShopItemInstance;
        public GameObject[] NoCompanionObjectsToHide => noCompanionObjectsToHide;
        public CompanionInitializer CompanionInitializer => companionInitializer;

        public bool SentinelPicked => sentinelPicked;
        public bool SentinelOnMaxLevel => sentinelOnMaxLevel;
        public RuntimeCompanion RuntimeCompanion => runtimeCompanion;

        /// <summary>
        /// Reads through runtimeCompanion, so a companion must already be assigned.
        /// </summary>
        private CompanionData companionData => runtimeCompanion.CompanionData;

        /// <summary>
        /// True while the sentinel art is shown and false while the die is shown.
        /// ToggleDiceAndCompanion stores the inverse of its argument here.
        /// </summary>
        private bool showingCompanion = true;
        public bool ShowingCompanion => showingCompanion;
        /// <summary>
        /// Tracks whether the no-current-level shadow is hidden. The shadow helpers flip it, so
        /// NoCurrentLevelShadowSetup only acts when the shown state has to change.
        /// </summary>
        private bool isOpaque = true;

        public int CurrentLevel => currentLevel;

        public int GetMaxLevel() => MAX_LEVEL;

        public void SetModdedImage(GameObject moddedImage) => this.moddedImage = moddedImage;

        /// <summary>
        /// Rebuilds the card only when a different companion is passed (compared with !=). For the
        /// same companion, resetState only sets the showingCompanion flag back to true and touches
        /// no object.
        /// </summary>
        public void InitializeCompanionRewardFirstInitialization(RuntimeCompanion runtimeCompanion, bool resetState)
        {
            if (this.runtimeCompanion != runtimeCompanion)
            {
                InitializeCompanionReward(runtimeCompanion);
            }
            else if (resetState)
            {
                showingCompanion = true;
            }
        }

        /// <summary>
        /// Full setup. isCompendium builds a preview copy with no added starting effects.
        /// companionUpgraded skips the showingCompanion reset and FinishSetup. companionPreviewType
        /// changes how GetCompanionLevel counts.
        /// </summary>
        public void InitializeCompanionReward(RuntimeCompanion runtimeCompanion, bool isCompendium = false, bool companionUpgraded = false, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered, CompanionPreviewType companionPreviewType = CompanionPreviewType.PREVIEW)
        {
            this.isCompendium = isCompendium;
            this.compendiumItemState = compendiumItemState;
            this.runtimeCompanion = runtimeCompanion;
            this.companionPreviewType = companionPreviewType;
            // currentLevel starts at the level the card represents; for example, a level 2
            // sentinel in the upgrade shop starts at 3.
            currentLevel = GetCompanionLevel();
            // && binds before ||, so arrows are set up for any preview type other than UPGRADE, or
            // for the upgrade event while the next level is below 5. An UPGRADE preview outside
            // the event is fixed at MAX_LEVEL and gets no arrows.
            if (IsUpgradeOnForgottenWorkshopEvent() && currentLevel < 5 || this.companionPreviewType != CompanionPreviewType.UPGRADE)
            {
                ArrowButtonsSetup();
            }
            else
            {
                DisableArrowButtons();
            }

            // Hides the shadow, since the card opens on the sentinel's own level.
            EnableNoCurrentLevelShadow();
            DisableToggleDiceAndCompanion = false;

            // Captured now as the level whose die is spawned below. The compendium branch replaces
            // it with the clamped preview level.
            int runtimeCompanionCurrenLevel = GetCompanionLevel();

            CompanionDice diceToSpawn;
            if (isCompendium)
            {
                // Adds the stored offset to the companion's level and caps the sum at MAX_LEVEL;
                // for example, offset 3 on a level 2 companion gives min(5, 4) = 4.
                if (CompanionUpgradedPreviewLevel < MAX_LEVEL)
                {
                    CompanionUpgradedPreviewLevel = runtimeCompanion.CompanionLevel + CompanionUpgradedPreviewLevel;
                    CompanionUpgradedPreviewLevel = Mathf.Min(CompanionUpgradedPreviewLevel, MAX_LEVEL);
                }

                // The copy gets an empty list of added starting effects, so the compendium shows
                // only the level's own starting effects.
                var startingEffectsPreview = runtimeCompanion.GetStartingEffects(CompanionUpgradedPreviewLevel).Duplicate();
                var runtimeCompanionPreview = new RuntimeCompanion(runtimeCompanion.CompanionData, CompanionUpgradedPreviewLevel,
                    startingEffectsPreview, new List<StartingEffect>());

                companionInitializer.InitializeCompanionEntirely(runtimeCompanionPreview, false);

                // Any state other than Discovered keeps the sentinel art inactive, while the dice
                // and text still load.
                if (compendiumItemState == CompendiumItemState.Discovered)
                    companionInitializer.gameObject.SetActive(true);
                else
                    companionInitializer.gameObject.SetActive(false);


                runtimeCompanionCurrenLevel = CompanionUpgradedPreviewLevel;
            }
            else
            {
                // For example, a level 4 sentinel in the upgrade shop represents level 5, which is
                // past MAX_LEVEL, so the card is marked as maxed.
                if (GetCompanionLevel() > MAX_LEVEL)
                {
                    sentinelOnMaxLevel = true;

                    if (companionUpgradeShop)
                    {
                        ToggleGameObjectToHideWhenBought(false);
                    }

                    // Returns before sentinelPicked is reset, dice are spawned or text is filled,
                    // so a maxed card keeps whatever it showed before.
                    return;
                }

                // Unlike the compendium copy, this display copy keeps the companion's added
                // starting effects.
                var startingEffects = runtimeCompanion.GetStartingEffects(GetCompanionLevel()).Duplicate();
                var newRuntimeCompanion = new RuntimeCompanion(runtimeCompanion.CompanionData, GetCompanionLevel(),
                    startingEffects, runtimeCompanion.StartingEffectsAdded);

                // In the upgrade shop, this clears any max flag left by an earlier initialization
                // and passes true to the shop item's toggle, where the max branch above passes
                // false.
                if (companionUpgradeShop)
                {
                    sentinelOnMaxLevel = false;
                    ToggleGameObjectToHideWhenBought(true);
                }
                else
                {
                    // Same offset-and-clamp as the compendium branch. FinishSetup resets the
                    // result to 0 unless companionUpgraded is set.
                    CompanionUpgradedPreviewLevel = runtimeCompanion.CompanionLevel + CompanionUpgradedPreviewLevel;
                    CompanionUpgradedPreviewLevel = Mathf.Min(CompanionUpgradedPreviewLevel, MAX_LEVEL);
                }

                companionInitializer.InitializeCompanionEntirely(newRuntimeCompanion);
            }

            // Unpicks the card, so toggling works again after a purchase.
            sentinelPicked = false;

            // When the reward is a compendium type, we need to show always the companion.
            // Besides, during the preview of an upgrade there is already a force of ShowingCompanion = true,
            // while in the spawnDice method. So this condition is to not need to change two scripts.
            if (!companionUpgraded && !compendium)
                showingCompanion = true;

            // Takes the die for the shown level from the original companion's data, so that index
            // must exist in GetCompanionLevels.
            diceToSpawn = companionData.GetCompanionLevels()[runtimeCompanionCurrenLevel].CompanionDice;
            diceToSpawn.ResetActionValueModifiers();
            SpawnDiceInstances2DPreviews(diceToSpawn, compendiumItemState, false);

            // On the upgrade path, the card keeps its current labels and the preview level that
            // UpgradeCompanion set.
            if(!companionUpgraded)
                FinishSetup();
           
            // In the compendium, the old 3D die is stored and, if the card is on its dice side, a
            // die for the new level is spawned.
            if (compendium)
            {
                StoreDice3DSpawned();
                
                if(!showingCompanion)
                    Spawn3DDice(diceToSpawn, !companionPreview, CompendiumItemState.Discovered);

            }           
        }

        /// <summary>
        /// Resets the preview offset, then fills the labels. An undiscovered compendium entry gets
        /// masked name and description, hidden arrows and an early return.
        /// </summary>
        private void FinishSetup()
        {            
            CompanionUpgradedPreviewLevel = 0;

            // The masked entry's owner line still names the owning character, except for the one
            // character handled below.
            if (compendium && companionData.CompendiumItemState == CompendiumItemState.Undiscovered)
            {
                nameText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes());
                descriptionText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes());
                leftArrowButtonFadeCanvasGroup.gameObject.SetActive(false);
                rightArrowButtonFadeCanvasGroup.gameObject.SetActive(false);



                string characterName = "";
                if (companionData.Character.CharacterEnum)
                {
                    characterName = GetNeutralStringLocalized();
                }
                else
                {
                    characterName = companionData.Character.LocalizedCharacterName;
                    // Only this one character name stays masked until its progression reports it
                    // unlocked.
                    if (companionData.Character.CharacterName == "Orion")
                    {
                        characterName = companionData.Character.CharacterProgression.CharacterUnlocked ? characterName : ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes();
                    }
                }

                var text = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDiceTypeCharacterOwnerFormatt(),
                    ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Sentinel"), characterName);

                tierText.SetText(text);
                return;
            }

            string ownerCharacterName = "";
            if (companionData.Character.CharacterEnum)
            {
                ownerCharacterName = GetNeutralStringLocalized();
            }
            else
            {
                ownerCharacterName = companionData.Character.LocalizedCharacterName;
            }
            nameText.SetText(companionData.GetLocalizedCompanionName());

            // The custom suffix is added when the companion itself is modded or the die of any of
            // its levels is modded. The loop stops at the first modded die.
            var isCompanionModded = false;
            if(companionData.IsModdedCompanion())
            {
                isCompanionModded = true;
            }

            for (int i = 0; i < companionData.CompanionLevels.Length; i++)
            {
                if (companionData.CompanionLevels[i].CompanionDice.IsModdedDie())
                {
                    isCompanionModded = true;
                    break;
                }
            }

            if (isCompanionModded)
            {
                nameText.text += ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedCustom();
            }

            string rewardLocalizedDescription = "";
            // A non-empty modded description is shown as written. Otherwise, the stored
            // description is used as a localization key.
            if (companionData.CompanionDescriptionModded != "")
            {
                rewardLocalizedDescription = companionData.CompanionDescriptionModded;
            }
            else
            {
                rewardLocalizedDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(companionData.CompanionDescription);
            }

            descriptionText.SetText(rewardLocalizedDescription);
            string sentinelOwnerText = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDiceTypeCharacterOwnerFormatt(),
                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Sentinel"), ownerCharacterName);

            tierText.SetText(sentinelOwnerText);
        }

        /// <summary>
        /// Used by the new-sentinel flow. It does nothing while the card is maxed in the upgrade
        /// event or already picked; otherwise it flips the card to the side that is not shown.
        /// </summary>
        public void SwitchToNewSentinel()
        {
            if (sentinelOnMaxLevel && IsUpgradeOnForgottenWorkshopEvent()) return;

            if (!sentinelPicked)
            {
                if (showingCompanion)
                {
                    ToggleDiceAndCompanion(false);
                }
                else
                {
                    ToggleDiceAndCompanion(true, compendiumItemState);
                }
            }
        }

        /// <summary>
        /// Same flip, without the picked check here; ToggleDiceAndCompanion still applies its own
        /// guards.
        /// </summary>
        public void SwitchToSentinelUpgrade()
        {
            if (showingCompanion)
            {
                ToggleDiceAndCompanion(false);
            }
            else
            {
                ToggleDiceAndCompanion(true, compendiumItemState);
            }
        }

        /// <summary>
        /// Returns the level this card represents, which can differ from the companion's stored
        /// level. It is one higher in the upgrade event or upgrade shop, and MAX_LEVEL for other
        /// UPGRADE previews. For example, stored level 1 gives 2 in the shop and 1 as a reward.
        /// </summary>
        private int GetCompanionLevel()
        {
            if (IsUpgradeOnForgottenWorkshopEvent()) return runtimeCompanion.CompanionLevel + 1;

            if (companionMaxUpgradePreview) return GetMaxLevel();

            return runtimeCompanion.CompanionLevel + (companionUpgradeShop ? 1 : 0);
        }

        /// <summary>
        /// Raises the chosen event with the original companion, then stores the 3D die the card had
        /// spawned.
        /// </summary>
        public void CompanionRewardChosen()
        {
            OnRuntimeCompanionRewardChosen.Raise(runtimeCompanion);
            StoreDice3DSpawned();
        }

        /// <summary>
        /// Rebuilds the card for CompanionUpgradedPreviewLevel, which the arrow methods set to
        /// currentLevel just before calling.
        /// </summary>
        public void PreviewOtherLevelsCompanion(bool isCompendium = false)
        {
            StoreDice3DSpawned();
            NoCurrentLevelShadowSetup(isCompendium);

            RuntimeCompanion newRuntimeCompanion;
            // Outside the compendium, added starting effects are carried only at or above the
            // companion's own level; a lower level gets an empty list. For example, previewing
            // level 1 of a level 3 sentinel shows no added effects.
            if (!isCompendium)
            {
                if (currentLevel == GetCompanionLevel())
                {
                    var startingEffects = runtimeCompanion.GetStartingEffects(GetCompanionLevel()).Duplicate();
                    newRuntimeCompanion = new RuntimeCompanion(runtimeCompanion.CompanionData, GetCompanionLevel(),
                        startingEffects, runtimeCompanion.StartingEffectsAdded);
                }
                else
                {
                    var startingEffectsUntilCurent = new List<StartingEffect>();
                    if (currentLevel > GetCompanionLevel())
                    {
                        startingEffectsUntilCurent = runtimeCompanion.StartingEffectsAdded;
                    }

                    var startingEffects = runtimeCompanion.GetStartingEffects(CompanionUpgradedPreviewLevel).Duplicate();
                    newRuntimeCompanion = new RuntimeCompanion(runtimeCompanion.CompanionData, CompanionUpgradedPreviewLevel,
                        startingEffects, startingEffectsUntilCurent);
                }
            }
            else
            {
                var startingEffects = runtimeCompanion.GetStartingEffects(CompanionUpgradedPreviewLevel).Duplicate();
                newRuntimeCompanion = new RuntimeCompanion(runtimeCompanion.CompanionData, CompanionUpgradedPreviewLevel,
                    startingEffects, runtimeCompanion.StartingEffectsAdded);
            }            

            // Uses the initializer variant that leaves sprite control alone, unlike the initial
            // setup.
            companionInitializer.InitializeCompanionNoSpriteControl(newRuntimeCompanion);

            // The 2D previews are refreshed whichever side is shown; the 3D die is spawned only
            // while the dice side is visible.
            var runtimeCompanionCurrentLevel = CompanionUpgradedPreviewLevel;
            var companionLevel = companionData.GetCompanionLevels()[runtimeCompanionCurrentLevel];
            var diceToSpawn = companionLevel.CompanionDice;

            diceToSpawn.ResetActionValueModifiers();
            SpawnDiceInstances2DPreviews(diceToSpawn, CompendiumItemState.Discovered, false);

            // We don't reset since it is already displaying the value
            if (!showingCompanion)
                Spawn3DDice(diceToSpawn, !companionPreview, CompendiumItemState.Discovered);
        }

        /// <summary>
        /// Arrows are hidden when the represented level is past MAX_LEVEL. The left arrow fades out
        /// at level 0 and the right arrow at level 4.
        /// </summary>
        private void ArrowButtonsSetup()
        {
            if (GetCompanionLevel() > MAX_LEVEL)
            {
                DisableArrowButtons();
            }
            else
            {
                EnableArrowButtons();
            }

            FadeLeftArrowButtonCanvasGroup(GetCompanionLevel() != MIN_LEVEL);
            FadeRightArrowButtonCanvasGroup(GetCompanionLevel() != MAX_LEVEL);
        }

        private void EnableArrowButtons()
        {
            leftArrowButtonFadeCanvasGroup.gameObject.SetActive(true);
            rightArrowButtonFadeCanvasGroup.gameObject.SetActive(true);
        }

        private void DisableArrowButtons()
        {
            leftArrowButtonFadeCanvasGroup.gameObject.SetActive(false);
            rightArrowButtonFadeCanvasGroup.gameObject.SetActive(false);
        }

        public void SetShowingCompanion(bool value) => showingCompanion = value;

        /// <summary>
        /// A value of true shows the die side and spawns its 3D die; false stores the die and shows
        /// the sentinel art. Nothing changes when there is no companion, when the card is maxed in
        /// the upgrade event or upgrade shop, when it is picked, or while
        /// DisableToggleDiceAndCompanion is set.
        /// </summary>
        public void ToggleDiceAndCompanion(bool value, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            if (runtimeCompanion == null)
            {
                return;
            }

            if (sentinelOnMaxLevel && IsUpgradeOnForgottenWorkshopEvent()) return;
            if (companionRewardInstanceType == CompanionRewardInstanceType.COMPANIONUPGRADESHOP && GetCompanionLevel() > MAX_LEVEL) return;
            

            if (sentinelPicked || DisableToggleDiceAndCompanion) return;
            ToggleDiceGameObjects(value);

            if (value)
                Spawn3DDice(compendiumItemState);
            else
                StoreDice3DSpawned();

            ToggleCompanionGameObjects(!value);
            showingCompanion = !value;
        }

        public void ToggleDiceGameObjects(bool value)
        {
            for (int i = 0; i < diceGameObjects.Length; i++)
            {
                diceGameObjects[i].SetActive(value);
            }
        }

        /// <summary>
        /// When the art is shown, a modded animation hides the skeleton graphic and leaves the
        /// modded image on; otherwise the modded image is hidden, so only one of the two stays
        /// visible.
        /// </summary>
        public void ToggleCompanionGameObjects(bool value)
        {
            for (int i = 0; i < companionGameObjects.Length; i++)
            {
                companionGameObjects[i].SetActive(value);
            }
            if (moddedImage != null)
            {
                moddedImage.SetActive(value);
            }
            
            if (value)
            {
                if (companionData.AnimationData.Modded)
                {
                    companionInitializer.CompanionSpriteControl.SkeletonGraphicForReward.gameObject.SetActive(false);
                }
                else
                {
                    if (moddedImage != null)
                    {
                        moddedImage.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Spawns the die of currentLevel, not of the stored level, behind the same max and picked
        /// guards as the toggle.
        /// </summary>
        public void Spawn3DDice(CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            if (sentinelOnMaxLevel && IsUpgradeOnForgottenWorkshopEvent()) return;
            if (companionRewardInstanceType == CompanionRewardInstanceType.COMPANIONUPGRADESHOP && GetCompanionLevel() > MAX_LEVEL) return;

            if (!sentinelPicked)
            {
                // This spawns the die of the level currently being previewed.
                Spawn3DDice(companionData.GetCompanionLevels()[currentLevel].CompanionDice, !companionPreview, compendiumItemState);
            }
        }

        /// <summary>
        /// True only for a PREVIEW card opened with the UPGRADE preview type.
        /// </summary>
        private bool IsUpgradeOnForgottenWorkshopEvent() =>
            companionRewardInstanceType == CompanionRewardInstanceType.PREVIEW &&
                companionPreviewType == CompanionPreviewType.UPGRADE;

        /// <summary>
        /// Steps one level up with no bound check of its own, since the right arrow is made
        /// non-interactable at MAX_LEVEL. For example, moving from 3 to 4 fades the right arrow,
        /// and moving from 0 to 1 brings the left arrow back.
        /// </summary>
        public void NextLevelPreview()
        {            
            currentLevel++;
            Debug.Log("SETTING CURRENT LEVEL: " + currentLevel.ToString());
            if (currentLevel == MAX_LEVEL)
            {
                FadeRightArrowButtonCanvasGroup(false);
            }
            else if (!leftArrowButton.interactable)
            {
                FadeLeftArrowButtonCanvasGroup(true);
            }


            CompanionUpgradedPreviewLevel = currentLevel;
            PreviewOtherLevelsCompanion(isCompendium);
        }

        /// <summary>
        /// Mirror of NextLevelPreview: reaching 0 fades the left arrow, and leaving 4 brings the
        /// right arrow back.
        /// </summary>
        public void PreviousLevelPreview()
        {         
            currentLevel--;
            Debug.Log("SETTING CURRENT LEVEL: " + currentLevel.ToString());
            if (currentLevel == MIN_LEVEL)
            {
                FadeLeftArrowButtonCanvasGroup(false);                 
            }
            else if (!rightArrowButton.interactable)
            {
                FadeRightArrowButtonCanvasGroup(true);
            }


            CompanionUpgradedPreviewLevel = currentLevel;
            PreviewOtherLevelsCompanion(isCompendium);
        }

        /// <summary>
        /// Shows the shadow when the preview moves away from the companion's own level and hides it
        /// on return. Compendium previews never change it.
        /// </summary>
        private void NoCurrentLevelShadowSetup(bool isCompendium)
        {
            if (!isCompendium)
            {
                if (IsCurrentSentinel())
                {
                    DisableNoCurrentLevelShadow();
                }
                else if (IsPreviewSentinel())
                {
                    EnableNoCurrentLevelShadow();
                }
            }
        }

        private bool IsPreviewSentinel() => !isOpaque && (currentLevel == GetCompanionLevel());
        private bool IsCurrentSentinel() => isOpaque && (currentLevel != GetCompanionLevel());
        /// <summary>
        /// Hides the shadow object and records isOpaque as true; DisableNoCurrentLevelShadow below
        /// shows it and records false.
        /// </summary>
        private void EnableNoCurrentLevelShadow()
        {
            noCurrentLevelShadow.SetActive(false);
            isOpaque = true;
        }
        private void DisableNoCurrentLevelShadow()
        {
            noCurrentLevelShadow.SetActive(true);
            isOpaque = false;
        }

        /// <summary>
        /// Starts one fade coroutine per joystick glyph toward 1 or 0, passing 0.2f alongside.
        /// </summary>
        public void FadeArrowJoystickGlyphs(bool value)
        {
            StartCoroutine(leftJoystickImage.FadeSprite(value ? 1 : 0, 0.2f));
            StartCoroutine(rightJoystickImage.FadeSprite(value ? 1 : 0, 0.2f));
        }

        /// <summary>
        /// Animates only when both this card and the arrow are active in the hierarchy; otherwise
        /// it sets the CanvasGroup alpha to 1 or 0 at once. interactable is always set, and the
        /// arrow methods read it to decide whether to bring the other arrow back.
        /// </summary>
        public void FadeLeftArrowButtonCanvasGroup(bool value)
        {
            if (gameObject.activeInHierarchy && leftArrowButtonFadeCanvasGroup.gameObject.activeInHierarchy)
            {
                leftArrowButtonFadeCanvasGroup.Fade(value);
            }
            else
            {
                leftArrowButtonFadeCanvasGroup.GetComponent<CanvasGroup>().alpha = value ? 1 : 0;
            }

            leftArrowButton.interactable = value;
        }

        public void FadeRightArrowButtonCanvasGroup(bool value)
        {
            if (gameObject.activeInHierarchy && rightArrowButtonFadeCanvasGroup.gameObject.activeInHierarchy)
            {
                rightArrowButtonFadeCanvasGroup.Fade(value);
            }
            else
            {
                rightArrowButtonFadeCanvasGroup.GetComponent<CanvasGroup>().alpha = value ? 1 : 0;
            }

            rightArrowButton.interactable = value;
        }

        /// <summary>
        /// The callback handed to the shop panel clears the preview level, hides the arrows and
        /// marks the card picked before running the caller's action. The bought and hide-panel
        /// events are raised only after that callback is registered.
        /// </summary>
        public void CompanionBought(System.Action afterCompanionBoughtAction)
        {
            sentinelShopPanel.NewCompanionBought(() =>
            {
                CompanionUpgradedPreviewLevel = 0;
                DisableArrowButtons();

                // Only after InstantiateDice3D has finished executing can
                // sentinelPicked = true, otherwise the spawn process might
                // not have finished yet, leaving no sentinel on display.
                sentinelPicked = true;

                afterCompanionBoughtAction?.Invoke();
            });
            OnCompanionBought.Raise(runtimeCompanion);


            
            OnHideSentinelShopPanel.Raise();
        }

        /// <summary>
        /// Hides the shop, then asks the sentinel's active initializer to upgrade with a callback
        /// that shows the shop again. It then re-initializes this card as upgraded, so the labels
        /// are kept, and finally hides the side that is not showing.
        /// </summary>
        public void UpgradeCompanion()
        {
            CompanionUpgradedPreviewLevel = 0;
            OnHideSentinelShopPanel.Raise();           
            GetRuntimeCompanionInitializer().UpgradeCompanion(() =>
            {
                OnShowShopPanel.Raise();
            });
            InitializeCompanionReward(runtimeCompanion, false, true);
            sentinelUpgradeShopItemInstance.CompanionUpgradedUpdateValue();

            if (!showingCompanion)
            {
                ToggleCompanionGameObjects(false);
            }
            else
            {
                ToggleDiceGameObjects(false);
            }
        }

        /// <summary>
        /// Finds the active in-game object for this companion by its index in currentCompanions;
        /// that index must be valid for ActiveCompanions.
        /// </summary>
        private CompanionInitializer GetRuntimeCompanionInitializer()
        {
            var companionIndex = currentCompanions.GetCompanionIndex(runtimeCompanion);
            return currentCompanions.ActiveCompanions[companionIndex].GetComponent<CompanionInitializer>();
        }

        public void ToggleGameObjectToHideWhenBought(bool value)
        {
            sentinelUpgradeShopItemInstance.ToggleGameObjectToHideWhenBought(value);
        }

        public void SetSentinelPicked(bool value) => sentinelPicked = value;
        public void SetOnMaxLevel(bool value) => sentinelOnMaxLevel = value;

        /// <summary>
        /// Hiding also turns the dice objects off, while showing leaves them as they are.
        /// </summary>
        public void ToggleCompanionObjectsToHide(bool value)
        {
            if (!value)
            {
                for (int i = 0; i < diceGameObjects.Length; i++)
                {
                    diceGameObjects[i].SetActive(false);
                }
            }            

            for (int i = 0; i < noCompanionObjectsToHide.Length; i++)
            {
                noCompanionObjectsToHide[i].SetActive(value);
            }
        }

        /// <summary>
        /// Acts on the active in-game sentinel, not on this card's display copy.
        /// </summary>
        public void MaxUpgradeCompanion()
        {
            GetRuntimeCompanionInitializer().MaxUpgradeCompanion();
        }

        /// <summary>
        /// Switches the card back to the sentinel art, subject to the usual toggle guards.
        /// </summary>
        public void OnShuffleShopItemTriggered()
        {
            ToggleDiceAndCompanion(false);
        }

        /// <summary>
        /// Inspector button that flips sides: passing showingCompanion as the value moves a card
        /// showing art to its die, and the reverse.
        /// </summary>
        [Button]
        public void OnSwitchBetweenDiceCompanion()
        {
            ToggleDiceAndCompanion(showingCompanion, compendiumItemState);
        }
    }
}
