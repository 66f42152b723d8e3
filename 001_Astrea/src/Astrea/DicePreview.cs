/*
 * Renders one die as a card: a localized name, a tier line with owner and chapter text, a tier
 * icon, a background, an optional card-detail object, six 2D face widgets and a pooled 3D die.
 * Populate drives everything; the 3D die is spawned one frame later, and only if the slot has
 * none. StoreDice3DSpawned is its counterpart, returning the 3D die to the pool and clearing
 * dice3DSpawned so the next Populate can spawn again. Reward previews skip the background, the
 * card detail and the 3D die, and reset the die's action value modifiers instead.
 */
using GalreNia.Variables;
using NaughtyAttributes;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace Astrea
{
    public class DicePreview : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] protected TextMeshProUGUI nameText;
        [SerializeField] protected TextMeshProUGUI tierText;
        [SerializeField] protected Image diceTierImage;
        [SerializeField] protected Image background;

        [SerializeField] private bool enableCardDetailHolder;
        [SerializeField][ShowIf(nameof(enableCardDetailHolder))] protected Transform cardDetailHolder;
        [SerializeField] protected Transform diceFaceInstance2DPrefab;
        [SerializeField] protected Transform diceFaceInstance2DPrefabHolder;
        [SerializeField] protected Transform[] diceFaceInstance2DPositions;
        /// <summary>
        /// Reused when it already holds six entries; otherwise six faces are instantiated on first
        /// use.
        /// </summary>
        [SerializeField] protected DiceFaceInstance2D[] diceFaceInstance2Ds;
        [SerializeField] protected Transform dice3DSpawnPosition;
        [SerializeField] protected GameObject diceInstance3D;
        /// <summary>
        /// When set, the 3D die spawns at the spawn point with z dropped to 0.
        /// </summary>
        [SerializeField] protected bool use2DVectorSpawnPosition = true;
        [SerializeField] protected bool enableOffsetSpawnDicePosition = false;
        [SerializeField] [ShowIf(nameof(enableOffsetSpawnDicePosition))] protected Vector3Reference offsetSpawnDicePosition;

        [Header("Compendium")]
        [SerializeField] protected bool compendium;

        protected GameObject dice3DInstance;
        /// <summary>
        /// Guards against spawning a second 3D die and against storing one that does not exist.
        /// </summary>
        protected bool dice3DSpawned = false;

        private GameObject cardDetailInstance;

        protected RectTransform tierHolderRectTransform;

        public DiceFaceInstance2D[] DiceFaceInstance2Ds => diceFaceInstance2Ds;

        private void Awake()
        {
            // Caches the tier icon's parent so its layout can be rebuilt after the icon sprite
            // changes.
            tierHolderRectTransform = diceTierImage.transform.parent.GetComponent<RectTransform>();
        }

        public virtual void Populate(Dice dice, bool diceReward = false, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            // An empty tier ID marks a debug die, which gets placeholder text instead of localized
            // name and tier.
            if (dice.DiceTier.DiceTierID == "")
            {
                tierText.SetText("Debug");
                nameText.SetText("Debug");
            }
            else
            {
                SetDiceName(dice);
                SetTierText(dice);
            }

            // Dice of the Enemy tier show no tier icon.
            if (dice.DiceTier.name != "Enemy")
            {
                diceTierImage.gameObject.SetActive(true);
                diceTierImage.sprite = dice.DiceTier.TierIcon;
                LayoutRebuilder.ForceRebuildLayoutImmediate(tierHolderRectTransform);
            }
            else
            {
                diceTierImage.gameObject.SetActive(false);
            }

            if (!diceReward)
            {
                background.sprite = dice.DiceTier.BackgroundSprite;

                // Returns any card-detail object from an earlier Populate to the pool before the
                // new tier decides whether to spawn one.
                if (cardDetailInstance != null)
                {
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(cardDetailInstance);
                    cardDetailInstance = null;
                }

                if (dice.DiceTier.EnableCardDetailPrefab)
                {
                    cardDetailInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(dice.DiceTier.CardDetailPrefab.name, cardDetailHolder);
                }
            }
            else
            {
                // Reward previews reset the die's action value modifiers instead of setting a
                // background or card detail.
                dice.ResetActionValueModifiers();
            }

            SpawnDiceInstances2DPreviews(dice, compendiumItemState, diceReward);

            if (!diceReward)
            {
                // The spawn is deferred one frame and re-checks dice3DSpawned then, so a die
                // already spawned by that point is not spawned twice.
                InvokeAlternatives.InvokeAfterFrame(this, () => { if (!dice3DSpawned) { Spawn3DDice(dice); } }, false);
            }
        }

        /// <summary>
        /// Builds the tier line by wrapping the localized tier in the owner format, once with the
        /// owner name and, for player dice with chapter text, a second time with that text. Hex and
        /// Enemy tiers keep the bare tier text.
        /// </summary>
        private void SetTierText(Dice dice)
        {
            string tierText = dice.DiceTier.GetLocalizedDiceTier();

            if (dice.DiceTier.name != "Hex" && dice.DiceTier.name != "Enemy")
            {
                string playerString = "";

                if (dice is PlayerDice)
                {
                    PlayerDice playerDice = dice as PlayerDice;
                    if (playerDice.Character != null)
                    {
                        // Characters whose CharacterEnum evaluates true are shown as neutral
                        // rather than by name.
                        if (playerDice.Character.CharacterEnum)
                        {
                            playerString = GetNeutralStringLocalized();
                        }
                        else
                        {
                            playerString = playerDice.Character.LocalizedCharacterName;

                            // In the compendium, this one character's name is replaced by six
                            // question marks until that character is unlocked.
                            if (compendium && playerDice.Character.CharacterName == "Orion")
                            {
                                playerString = playerDice.Character.CharacterProgression.CharacterUnlocked ? playerDice.Character.LocalizedCharacterName : ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes();
                            }
                        }
                    }
                }
                else if (dice is CompanionDice)
                {
                    CompanionDice compaDice = dice as CompanionDice;

                    if (compaDice.Character.CharacterEnum)
                    {
                        playerString = GetNeutralStringLocalized();
                    }
                    else
                    {
                        playerString = compaDice.Character.LocalizedCharacterName;

                        if (compendium && compaDice.Character.CharacterName == "Orion")
                        {
                            playerString = compaDice.Character.CharacterProgression.CharacterUnlocked ? compaDice.Character.LocalizedCharacterName : ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes();
                        }
                    }
                } 

                // Without an owner string, the chapter text is also skipped.
                if (playerString != "")
                {
                    tierText = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDiceTypeCharacterOwnerFormatt(), tierText, playerString);

                    if (dice is PlayerDice)
                    {
                        string chapterAppearenceString = (dice as PlayerDice).GetChapterAppearanceText();
                        if (chapterAppearenceString != "")
                        {
                            // The already formatted tier line becomes the first argument, so the
                            // result nests owner and then chapter inside the same format.
                            tierText = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDiceTypeCharacterOwnerFormatt(), tierText, chapterAppearenceString);
                        }
                    }
                }                
            }

            this.tierText.SetText(tierText);
        }

        protected string GetNeutralStringLocalized()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedNeutral();
        }

        /// <summary>
        /// Builds the displayed name from the name ID, then adds suffixes in a fixed order:
        /// sentinel level, a Dice Of wrapper or tier stars, custom, muted and magnetized.
        /// </summary>
        private void SetDiceName(Dice dice)
        {
            if (compendium && dice is PlayerDice)
            {
                PlayerDice playerDice = dice as PlayerDice;

                // Outside daily runs, compendium player dice that are undiscovered or locked show
                // six question marks and skip every later step.
                if (!ReferenceSingleton<AssetsReference>.Instance.GameController.IsDailyRun)
                {
                    if (playerDice.CompendiumItemState == CompendiumItemState.Undiscovered || playerDice.CompendiumItemState == CompendiumItemState.Locked)
                    {
                        nameText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes());
                        return;
                    }
                }
            }

            string diceNameID = dice.GetNameID();

            string sentinelLevelString = "";
            if (dice.DiceTier.Sentinel)
            {
                // Checks Level1 to Level5 and stops at the first match. Example: an ID containing
                // Level3 has that text removed before lookup and gains a localized Level 3 suffix.
                for (int i = 1; i < 6; i++)
                {
                    string levelString = "Level" + i.ToString();
                    if (diceNameID.Contains(levelString))
                    {
                        sentinelLevelString = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Level");
                        sentinelLevelString = sentinelLevelString + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + i.ToString();
                        diceNameID = diceNameID.Replace(levelString, "");
                        break;
                    }
                }
            }

            string diceName = "";
            // Modded dice take their modded name and, further down, skip the sentinel level
            // suffix.
            if (dice.Mod)
            {
                diceName = dice.GetModdedName();
            }
            else if (dice.DiceTier.Sentinel)
            {
                // The two multiphase IDs share one base name and differ only in the appended phase
                // label.
                if (diceNameID == "MultiphaseGear_N")
                {
                    diceName = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(diceNameID) + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("PurifiedPhase");
                }
                else if (diceNameID == "MultiphaseGearTwo_N")
                {
                    diceName = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("MultiphaseGear_N") + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("CorruptedPhase");
                }
                else
                {
                    diceName = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(diceNameID);
                }
            }
            else
            {
                diceName = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(diceNameID);
            }

            if (dice.DiceTier.Sentinel && !dice.Mod)
            {
                diceName = diceName + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + sentinelLevelString;
            }

            // The tier chooses between wrapping the name in the DiceOf smart-format string and
            // decorating it with stars.
            if (dice.DiceTier.AddDiceStringToTheEndOfName)
            {
                diceName = UnityEngine.Localization.SmartFormat.Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("DiceOf"), diceName);
            }
            else
            {
                diceName = dice.DiceTier.GetDiceNameWithStars(diceName);
            }

            if (dice.IsModdedDie())
            {
                diceName = diceName + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedCustom();
            }

            if (compendium)
            {
                PlayerDice playerDice = dice as PlayerDice;
                if (playerDice != null && playerDice.MuteForMod)
                {
                    diceName = diceName + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedMuted();
                }
            }

            if (dice is PlayerDice && (dice as PlayerDice).Magnetized)
            {
                // This suffix is joined with a literal space, unlike the others, which use the
                // localized space.
                diceName = diceName + " " + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Magnetized");
            }

            nameText.SetText(diceName);
        }

        /// <summary>
        /// Binds the die's first six faces to six 2D widgets; GetDiceFaces must return at least six
        /// faces, and when instantiating, the positions array needs six entries.
        /// </summary>
        protected void SpawnDiceInstances2DPreviews(Dice dice, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered, bool diceReward = true)
        {
            if (diceFaceInstance2Ds.Length == 6)
            {
                for (int j = 0; j < 6; j++)
                {
                    diceFaceInstance2Ds[j].Initialize(dice, dice.GetDiceFaces()[j], compendiumItemState);
                }
            }
            else
            {
                diceFaceInstance2Ds = new DiceFaceInstance2D[6];
                for (int j = 0; j < 6; j++)
                {
                    Transform diceFace = Instantiate(diceFaceInstance2DPrefab, diceFaceInstance2DPrefabHolder);
                    if (!diceReward)
                    {
                        // Faces created for non-reward previews are put on layer 10.
                        diceFace.gameObject.layer = 10;
                    }

                    diceFace.transform.position = diceFaceInstance2DPositions[j].position;
                    var diceFaceInstance2D = diceFace.GetComponent<DiceFaceInstance2D>();
                    diceFaceInstance2D.Initialize(dice, dice.GetDiceFaces()[j], compendiumItemState);
                    diceFaceInstance2Ds[j] = diceFaceInstance2D;
                }
            }
        }

        protected void Spawn3DDice(Dice dice, bool mainCamera = false, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            if (use2DVectorSpawnPosition)
            {
                if (enableOffsetSpawnDicePosition)
                {
                    // The offset is added before the Vector2 cast, so the offset's z is dropped
                    // along with the spawn point's.
                    dice3DInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceInstance3D.name, (Vector3)(Vector2)(dice3DSpawnPosition.position + offsetSpawnDicePosition.Value));
                }
                else
                {
                    dice3DInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceInstance3D.name, (Vector3)(Vector2)(dice3DSpawnPosition.position));
                }
            }
            else
            {
                if (enableOffsetSpawnDicePosition)
                {
                    dice3DInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceInstance3D.name, (dice3DSpawnPosition.position) + offsetSpawnDicePosition.Value);
                }
                else
                {
                    dice3DInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceInstance3D.name, (dice3DSpawnPosition.position));
                }
            }

            // The pooled object must carry DiceVisuals; StoreDice3DSpawned later calls
            // StoreDicePreview on the same component.
            dice3DInstance.GetComponent<DiceVisuals>().InitializeAsDicePreview(dice, mainCamera, compendiumItemState);

            dice3DSpawned = true;
        }

        /// <summary>
        /// Does nothing when no 3D die is out, so it is safe to call repeatedly; clearing the flag
        /// lets the next Populate spawn again.
        /// </summary>
        public void StoreDice3DSpawned()
        {
            if (dice3DSpawned)
            {
                dice3DInstance.GetComponent<DiceVisuals>().StoreDicePreview();
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(dice3DInstance);

                dice3DSpawned = false;
            }
        }
    }
}
