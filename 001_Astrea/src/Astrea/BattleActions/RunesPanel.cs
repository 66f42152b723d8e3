/*
 * Drives the battle UI for runes: the corruption gauge animation and the enabling of rune buttons
 * and slot sprites. A corruption change enters through OnPlayerPurifiedCorrupted, which is ignored
 * in the death state, and PlayerPurifiedCorrupted then shifts the old and new values, plays shake
 * and blink feedback, animates the gauge fills, writes the value into PlayerCurrentRunes and runs
 * UpdateRunes. Rune 0 is handled separately by UpdateNoConditionRune, while runes 1 and up map to
 * runeSlots[i - 1]. This class reads and mutates the used, active and refreshed index lists owned
 * by PlayerCurrentRunes. Initialize must run before ToggleActionValueModifierCellarius, because it
 * creates the helper that method uses.
 */
namespace Astrea.BattleActions
{
    using System.Collections.Generic;
    using FMODUnity;
    using GalreNia.Variables;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class RunesPanel : MonoBehaviour
    {
        [Header("Virtues Using")]
        [SerializeField] bool virtuesMoreThanOneUsePerTurn;

        [Header("Fill Animation")]
        [SerializeField] float fillDuration;
        [SerializeField] AnimationCurve fillCurve;
        /// <summary>
        /// Each array is indexed by the corruption level cast to int, so it needs an entry for
        /// every level the gauge can reach; reaching 7 requires eight entries.
        /// </summary>
        [SerializeField] private float[] fillPositions;
        [SerializeField] private float[] fillPositionsShadow;
        [SerializeField] private float[] fillPositionsEffect;
        [SerializeField] private float[] fillPositionsPurifyEffect;

        [Header("Purify Corrupt Shake")]
        [SerializeField] private float corruptingShakeDuration;
        [SerializeField] private float corruptingShakePower;

        [SerializeField] private float puryfingShakeDuration;
        [SerializeField] private float purifyingShakePower;

        [Header("Blink")]

        [SerializeField] float blinkCycleDuration;
        [SerializeField] int cycles;
        [SerializeField] Color corruptBlinkColor = default;

        [SerializeField] float purifyBlinkCycleDuration;
        [SerializeField] int purifyBlinkCycles;
        [SerializeField] AnimationCurve purifyBlinkCurve;
        [SerializeField] Color purifyBlinkColor = default;

        [Header("Components")]
        [SerializeField] Transform corruptionGaugeTransform = default;
        [SerializeField] Image[] corruptionGaugeImages = default;
        [SerializeField] Image corruptionGaugeShadow = default;
        [SerializeField] Image corruptionGaugeEffect = default;
        [SerializeField] Image corruptionGaugeAdditive = default;

        [SerializeField] Image purifyGaugeEffect = default;
        [SerializeField] Image purifyGaugeAdditive = default;
        [SerializeField] Image purifyCorruptGaugeFrameAdditive = default;

        [SerializeField] GameObjectReference playerGameObjectReference = default;

        [SerializeField] RuneSlot[] runeSlots = default;
        [SerializeField] RunesPanelInitializer runesPanelInitializer = default;

        [Header("Assets")]
        [SerializeField] PlayerCurrentRunes playerCurrentRunes = default;
        [SerializeField] CurrentCorruptedAnimals currentCorruptedAnimals = default;

        [Header("SFX")]
        [SerializeField] private EventReference virtueActivatingDeactivatingSFX;

        [Header("Tutorial")]
        [SerializeField] bool disableUpdateRunes = false;
        [SerializeField] bool disableUpdateNoConditionRune = false;

        // Runtime
        float playerCurrentCorruption = 0;
        float playerOldCorruption = 0;
        /// <summary>
        /// Parallel to runes by index; entries can be null and every loop skips them.
        /// </summary>
        [System.NonSerialized] public List<RuneInstance> runeInstances = new List<RuneInstance>();

        //Cellarius
        RunesPanelCellarius runesPanelCellarius;

        public void SetDisableUpdateRunes(bool value)
        {
            disableUpdateRunes = value;
        }

        public void SetDisableUpdateNoConditionRune(bool value)
        {
            disableUpdateNoConditionRune = value;
        }

        /// <summary>
        /// The rune array comes from the panel initializer rather than straight from
        /// playerCurrentRunes.
        /// </summary>
        Rune[] runes => runesPanelInitializer.Runes;

        public void Initialize()
        {
            InitializeMaterials();
            runesPanelCellarius = new RunesPanelCellarius();
        }

        private void InitializeMaterials()
        {
            // All additive materials start fully transparent; the blink routines later take their
            // alpha from 0 up to 1.
            purifyGaugeAdditive.material.SetAlpha(0f);
            purifyCorruptGaugeFrameAdditive.material.SetAlpha(0f);

            corruptionGaugeAdditive.material.SetAlpha(0f);
        }

        public void OnPlayerPurifiedCorrupted(float playerCurrentCorruption)
        {
            if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.DeathState)
                return;

            PlayerPurifiedCorrupted(playerCurrentCorruption);
        }

        /// <summary>
        /// First re-enables one random used rune, then, without Fallen Star, clears every used
        /// index and enables runes 1 and up, marking them active and refreshed. Rune 0 is only
        /// marked refreshed here, and UpdateNoConditionRune later re-enables it because its used
        /// mark is gone.
        /// </summary>
        public void OnResetUsedRunes()
        {
            OnResetRandomUsedRunes();

            if (playerCurrentRunes.PlayerHaveFallenStar)
                return;

            playerCurrentRunes.usedRuneIndexes.Clear();
            playerCurrentRunes.refreshedRuneIndexes.AddIfNotAlreadyOnList(0);

            for (int i = 1; i < runes.Length; i++)
            {
                if (runeInstances[i] == null)
                    continue;

                runeInstances[i].OnToggleActionButton(true);
                playerCurrentRunes.activeRuneIndexes.AddIfNotAlreadyOnList(i);
                playerCurrentRunes.refreshedRuneIndexes.AddIfNotAlreadyOnList(i);
            }

            // After 0.1 seconds the stored corruption is replayed, so the gauge and rune states
            // are redrawn from the lists changed above; since old and new are then equal, no shake
            // plays unless the level is 7.
            this.Invoke(0.1f, () => {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(virtueActivatingDeactivatingSFX);

                OnPlayerPurifiedCorrupted(playerCurrentCorruption);
            });
        }

        /// <summary>
        /// Collects the indexes whose button is currently disabled, picks one at random, removes
        /// its used mark and adds it to active and refreshed. Nothing happens when every button is
        /// enabled or Fallen Star is held.
        /// </summary>
        public void OnResetRandomUsedRunes()
        {
            if (playerCurrentRunes.PlayerHaveFallenStar)
                return;

            List<int> usedRunesIndexes = new List<int>();
            for (int i = 0; i < runes.Length; i++)
            {
                if (runeInstances[i] == null)
                    continue;

                if (!runeInstances[i].ActionEnabled)
                    usedRunesIndexes.Add(i);
            }

            if (usedRunesIndexes.Count == 0)
                return;

            int randomUsedRuneToEnable = usedRunesIndexes.PickRandom(true);

            playerCurrentRunes.usedRuneIndexes.Remove(randomUsedRuneToEnable);
            runeInstances[randomUsedRuneToEnable].OnToggleActionButton(true);
            playerCurrentRunes.activeRuneIndexes.AddIfNotAlreadyOnList(randomUsedRuneToEnable);

            playerCurrentRunes.refreshedRuneIndexes.AddIfNotAlreadyOnList(randomUsedRuneToEnable);

            this.Invoke(0.1f, () => {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(virtueActivatingDeactivatingSFX);

                OnPlayerPurifiedCorrupted(playerCurrentCorruption);
            });
        }

        private void PlayerPurifiedCorrupted(float playerCurrentCorruption)
        {
            playerOldCorruption = this.playerCurrentCorruption;
            this.playerCurrentCorruption = playerCurrentCorruption;

            // Level 7 always plays feedback, even when unchanged, while other levels play it only
            // on a change; so 3 to 3 is silent but 7 to 7 shakes again.
            if (playerCurrentCorruption == 7)
            {
                CorruptionGaugeFeedback(playerCurrentCorruption);
            }
            else if (playerOldCorruption != playerCurrentCorruption)
            {
                CorruptionGaugeFeedback(playerCurrentCorruption);
            }

            playerCurrentRunes.currentPlayerCorruption = playerCurrentCorruption;

            // Every gauge image starts from the first image's fill, so they move in lockstep even
            // if they drifted apart.
            float startingFill = corruptionGaugeImages[0].fillAmount;
            float targetFill = fillPositions[(int)playerCurrentCorruption];

            float corruptionGaugeShadowStartingFill = corruptionGaugeShadow.fillAmount;
            float targetFillShadow = fillPositionsShadow[(int)playerCurrentCorruption];

            float effectStartingFill = corruptionGaugeEffect.fillAmount;
            float targetFillEffect = fillPositionsEffect[(int)playerCurrentCorruption];

            float additiveStartingFill = corruptionGaugeAdditive.fillAmount;


            float purifyGaugeEffectStartingFill = purifyGaugeEffect.fillAmount;
            float targetFillPurifyEffect = fillPositionsPurifyEffect[(int)playerCurrentCorruption];

            // The callback receives the curve-evaluated value v, which drives every lerp from its
            // starting fill to its target.
            StartCoroutine(CoroutineUtility.CurveRoutine(fillDuration, fillCurve,
            (t, v) => {

                for (int i = 0; i < corruptionGaugeImages.Length; i++)
                {
                    corruptionGaugeImages[i].fillAmount = Mathf.Lerp(startingFill, targetFill, v);
                }

                corruptionGaugeShadow.fillAmount = Mathf.Lerp(corruptionGaugeShadowStartingFill, targetFillShadow, v);

                corruptionGaugeEffect.fillAmount = Mathf.Lerp(effectStartingFill, targetFillEffect, v);
                // The additive layer reuses the shadow target rather than a table of its own.
                corruptionGaugeAdditive.fillAmount = Mathf.Lerp(additiveStartingFill, targetFillShadow, v);

                purifyGaugeEffect.fillAmount = Mathf.Lerp(purifyGaugeEffectStartingFill, targetFillPurifyEffect, v);
            }));

            // The tutorial flag freezes the rune states while the gauge still animates.
            if (disableUpdateRunes)
                return;

            UpdateRunes(playerCurrentCorruption);
        }

        /// <summary>
        /// A drop in corruption uses the purify values; a rise, or an unchanged level 7, falls
        /// through to the corrupt values.
        /// </summary>
        private void CorruptionGaugeFeedback(float playerCurrentCorruption)
        {
            float shakeDuration = corruptingShakeDuration;
            float shakePower = corruptingShakePower;
            Color blinkColor = corruptBlinkColor;

            if (playerOldCorruption > playerCurrentCorruption)
            {
                shakeDuration = puryfingShakeDuration;
                shakePower = purifyingShakePower;
                blinkColor = purifyBlinkColor;

                StartCoroutine(purifyGaugeAdditive.material.BlinkMaterial(0f, 1f, purifyBlinkCycleDuration, purifyBlinkCycles, purifyBlinkCurve));

                // The frame material is shared by both directions, so its colour is set before
                // each blink.
                purifyCorruptGaugeFrameAdditive.material.SetColor("_Color", purifyBlinkColor);
                StartCoroutine(purifyCorruptGaugeFrameAdditive.material.BlinkMaterial(0f, 1f, purifyBlinkCycleDuration, purifyBlinkCycles, purifyBlinkCurve));
            }
            else
            {
                StartCoroutine(corruptionGaugeAdditive.material.BlinkMaterial(0f, 1f, blinkCycleDuration, cycles));

                purifyCorruptGaugeFrameAdditive.material.SetColor("_Color", corruptBlinkColor);
                StartCoroutine(purifyCorruptGaugeFrameAdditive.material.BlinkMaterial(0f, 1f, blinkCycleDuration, cycles));
            }

            // Shakes both the gauge and the whole panel with the same duration and power.
            CoroutineUtility.ShakeRoutine(this, corruptionGaugeTransform, shakeDuration, shakePower);
            CoroutineUtility.ShakeRoutine(this, transform, shakeDuration, shakePower);

        }

        /// <summary>
        /// For each rune from 1, the checks run in order: used disables, active enables, within
        /// corruption with an action and not used enables and marks it active, and anything left
        /// disables. Example: corruption 3, used {2}, active empty: runes 1 and 3 are enabled and
        /// marked active, rune 2 and runes 4 to 6 are disabled.
        /// </summary>
        private void UpdateRunes(float playerCurrentCorruption)
        {
            if (!disableUpdateNoConditionRune)
                UpdateNoConditionRune();

            // Silence, a used Codex of Burdens, a silencing aura and Fallen Star each block the
            // multiple-use refresh below.
            bool playerCantUseRunes = playerGameObjectReference.value.GetComponent<PlayerEffects>().IsPlayerSilenced();
            bool haveCodexOfBurden = playerCurrentRunes.CheckCodexOfBurdenOmen();
            bool haveCorruptedAnimalWithSilencingAura = currentCorruptedAnimals.IsCorruptedAnimalWithSilencingAura();

            for (int i = 1; i < runes.Length; i++)
            {

                if (runeInstances[i] == null)
                    continue;

                if (virtuesMoreThanOneUsePerTurn && !playerCantUseRunes && !haveCorruptedAnimalWithSilencingAura && !haveCodexOfBurden && !playerCurrentRunes.PlayerHaveFallenStar)
                {
                    // Example: old 2, new 4; runes 3 to 6 lose their used mark while runes 1 and 2
                    // keep theirs. The mark is removed by the rune's own index.
                    if ((i > playerCurrentCorruption) || (i > playerOldCorruption))
                    {
                        playerCurrentRunes.usedRuneIndexes.Remove(runeInstances[i].Rune.index);
                    }
                }

                //disabling
                if (playerCurrentRunes.usedRuneIndexes.Contains(i))
                {
                    runeSlots[i - 1].ToggleRuneSlotSprite(false);
                    runeInstances[i].OnToggleActionButton(false);
                    continue;
                }

                //enabling
                if (playerCurrentRunes.activeRuneIndexes.Contains(i))
                {
                    runeInstances[i].OnToggleActionButton(true);
                    runeSlots[i - 1].ToggleRuneSlotSprite(true);
                    continue;
                }

                // BattleAction is tested through Unity's object truthiness, so a missing or
                // destroyed action counts as absent.
                if (i <= playerCurrentCorruption && runes[i].BattleAction && !playerCurrentRunes.usedRuneIndexes.Contains(runeInstances[i].Rune.index))
                {
                    runeInstances[i].OnToggleActionButton(true);
                    runeSlots[i - 1].ToggleRuneSlotSprite(true);
                    playerCurrentRunes.activeRuneIndexes.AddIfNotAlreadyOnList(i);
                    continue;
                }

                //disabling
                if (!playerCurrentRunes.activeRuneIndexes.Contains(i))
                {
                    runeSlots[i - 1].ToggleRuneSlotSprite(false);
                    runeInstances[i].OnToggleActionButton(false);
                    continue;
                }
            }
        }

        /// <summary>
        /// Rune 0 ignores corruption: it is enabled whenever it has an action and is not marked
        /// used, and it has no slot sprite.
        /// </summary>
        public void UpdateNoConditionRune()
        {
            if (runes[0].BattleAction != null)
            {
                if (!playerCurrentRunes.usedRuneIndexes.Contains(0))
                {
                    runeInstances[0].OnToggleActionButton(true);
                    playerCurrentRunes.activeRuneIndexes.AddIfNotAlreadyOnList(0);
                }
                else
                {
                    runeInstances[0].OnToggleActionButton(false);
                    playerCurrentRunes.activeRuneIndexes.Remove(0);
                }
            }
        }

        /// <summary>
        /// Replays the stored corruption value so the gauge and runes can be redrawn after the
        /// lists change elsewhere.
        /// </summary>
        public void OnUpdatePlayerCorruption()
        {
            OnPlayerPurifiedCorrupted(playerCurrentCorruption);
        }

        public void OnToggleMultipleUseRune(bool value)
        {
            virtuesMoreThanOneUsePerTurn = value;
        }

        /// <summary>
        /// Rune 0 has no slot, so rune i maps to slot i - 1.
        /// </summary>
        public void ToggleRuneSlotSprite(bool toggle, int runeInstanceIndex)
        {
            if (runeInstanceIndex == 0)
                return;

            runeSlots[runeInstanceIndex - 1].ToggleRuneSlotSprite(toggle);
        }

        public void DisableRuneSlotSprite(int runeInstanceIndex)
        {
            if (runeInstanceIndex == 0)
                return;

            int runeSlotInstanceIndex = runeInstanceIndex - 1;

            // A rune index beyond the slot array is ignored instead of indexing past its end.
            if (runeSlotInstanceIndex >= runeSlots.Length)
                return;

            runeSlots[runeSlotInstanceIndex].DisableRuneSlotSprite();
        }

        public void ToggleActionValueModifierCellarius(ActionValueModifier actionValueModifier)
        {
            // Passes the current runes, instances and corruption so the helper works on the
            // panel's live state.
            runesPanelCellarius.ToggleActionValueModifier(actionValueModifier, runeInstances, this, runes, playerCurrentRunes, playerCurrentCorruption);
        }
    }
}
