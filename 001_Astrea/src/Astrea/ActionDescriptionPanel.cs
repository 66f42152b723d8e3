/*
 * Builds a tooltip panel that describes a die face, effect, omen, button, star ability, run
 * modifier or over-corruption action. Each public Initialize entry first sets the alignment and
 * returns the previously shown pooled entries to the pool. It then fills the main description
 * instance and appends pooled tag, effect and battle-action entries under tagDescriptionHolder,
 * recording each one in tagDescriptionInstanceGOs. Most entries finish with a size check that
 * moves overflowing entries into a side extra-tags panel. SetPosition stores the camera that
 * OverridePositions later reuses, so it has to run first.
 */
using Febucci.UI;
using FMODUnity;
using GalreNia.Strings;
using GalreNia.Variables;
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using TacticalRPGCardPokerDice;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.UI;

namespace Astrea
{
    public class ActionDescriptionPanel : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private ActionDescriptionInstance actionDescriptionInstance;
        /// <summary>
        /// Shown only when the action face has a second action; every other entry path hides it.
        /// </summary>
        [SerializeField] private ActionDescriptionInstance secondActionDescriptionInstance;
        /// <summary>
        /// Receives the alignment flags and the position overrides, and adjusts the anchor when a
        /// fade-in starts.
        /// </summary>
        [SerializeField] private ActionDescriptionInstancePositioner actionDescriptionInstancePositioner;
        /// <summary>
        /// Side panel that receives entries moved out of the main instance when the main instance
        /// is taller than the allowed height.
        /// </summary>
        [SerializeField] private ActionDescriptionInstance actionDescriptionInstanceExtraTags;
        /// <summary>
        /// Its maxHeight is changed by the size check: it is set to the chosen height limit only
        /// when content overflows.
        /// </summary>
        [SerializeField] private ContentSizeFitterWithMaxMinSize contentSizeFitterWithMaxMinSize;
        /// <summary>
        /// Enabled only for die instances; it is disabled every time the previous entries are
        /// cleared.
        /// </summary>
        [SerializeField] private DieFacesPanel dieFacesPanel;

        [Header("Effects")]
        [SerializeField] private GameObject tagDescriptionPrefab;
        /// <summary>
        /// Parent for all pooled tag, effect and battle-action entries; the size check may reparent
        /// entries away from it.
        /// </summary>
        [SerializeField] private Transform tagDescriptionHolder;

        [Header("Reference")]
        [SerializeField] private CameraReference mainCameraReference;
        [SerializeField] private CameraReference diceTossingCameraReference;
        [SerializeField] private CameraReference dicePreviewCameraReference;
        [SerializeField] private CanvasReference tooltipCanvas;
        
        /// <summary>
        /// Tracks only fade-out coroutines, so a new fade-out can stop the previous one.
        /// </summary>
        private Coroutine fadeCoroutine;
        private RectTransform actionDescriptionInstanceRect;
        private RectTransform actionDescriptionInstanceExtraTagsRect;
        /// <summary>
        /// Set by SetPosition and read again by OverridePositions; it keeps its last value between
        /// calls.
        /// </summary>
        private Camera cameraToUseAsReferenceToPosition;
        
        /// <summary>
        /// Default height limit for the main instance, compared against its sizeDelta.y in the size
        /// check.
        /// </summary>
        private float actionDescriptionInstanceMaxHeight = 2260f;
        /// <summary>
        /// Limit used when the down alignment without vertical padding is active and there is no
        /// omen, or the omen sits at world y of at least 4.045.
        /// </summary>
        private float actionDescriptionInstanceMaxHeightDownAlignmentWithoutVerticalPadding = 2120f;
        /// <summary>
        /// Smaller limit for an omen below world y 4.045 when the down alignment without vertical
        /// padding is active.
        /// </summary>
        private float actionDescriptionInstanceMaxHeightDownAlignmentWithoutVerticalPaddingSecondLine = 2050;
        /// <summary>
        /// Horizontal offset of the extra-tags panel from the main instance: added on the right
        /// side, subtracted on the left.
        /// </summary>
        private float actionDescriptionInstanceExtraTagsXPosition = 692f;
        /// <summary>
        /// Font size the size check restores before measuring; it is captured once in Awake.
        /// </summary>
        private float fontSizeDefault;
        /// <summary>
        /// Every pooled entry currently shown, in the order it was added. The entries stay owned
        /// here until StoreAllPreviouslyEffectsPrefabsAndDisableDieFacesPanel hands them back to
        /// the pool.
        /// </summary>
        [NonSerialized] public List<GameObject> tagDescriptionInstanceGOs = new List<GameObject>();
        
        /// <summary>
        /// Written by every SetAlignment call (false unless passed in), so only the omen-instance
        /// path can leave it true. It is read by the size check and by the fade-in anchor
        /// adjustment.
        /// </summary>
        private bool downAlignmentWithoutVerticalPadding;
        
        public ActionDescriptionInstancePositioner ActionDescriptionInstancePositioner => actionDescriptionInstancePositioner;
        public float ActionDescriptionInstanceExtraTagsXPosition => actionDescriptionInstanceExtraTagsXPosition;
        
        private void Awake()
        {
            actionDescriptionInstanceRect = actionDescriptionInstance.GetComponent<RectTransform>();
            actionDescriptionInstanceExtraTagsRect = actionDescriptionInstanceExtraTags.GetComponent<RectTransform>();
            // The default font size is taken from fontSizeMax, the upper bound of auto-sizing, so
            // that turning auto-sizing off later restores the largest size.
            fontSizeDefault = actionDescriptionInstance.ActionDescriptionText.fontSizeMax;
        }
        
        public void SetPosition(CameraEnum cameraEnum, Vector3 actionDescriptionPanelPosition)
        {
            // The panel is reparented under the tooltip canvas before the position is set, so the
            // screen-space point lands on that canvas.
            transform.SetParent(tooltipCanvas.Value.transform);
            
            // Any camera value not listed here leaves the previously stored camera in use.
            switch (cameraEnum)
            {
                case CameraEnum.MainCamera:
                    cameraToUseAsReferenceToPosition = mainCameraReference.value;
                    break;
                
                case CameraEnum.DiceTossing:
                    cameraToUseAsReferenceToPosition = diceTossingCameraReference.value;
                    break;
                case CameraEnum.DicePreview:
                    cameraToUseAsReferenceToPosition = dicePreviewCameraReference.value;
                    break;
            }
            
            // Z is zeroed before projecting, and the scale is reset because reparenting can change
            // the local scale.
            transform.position = cameraToUseAsReferenceToPosition.WorldToScreenPoint(actionDescriptionPanelPosition.ZeroZ());
            transform.localScale = Vector3.one;
        }
        
        /// <summary>
        /// Clears the old entries first, then fills in this order: the first action, then the first
        /// action's effects and tags and its description faces (the order chosen by the data), then
        /// the after-all tags, the second action, the timeless extras and the die faces, and
        /// finally the size check.
        /// </summary>
        public void Initialize(ActionFace actionFace, string instanceTypeString = "", Dice dice = null, bool upAlignment = true, bool forgeDiceFace = false, bool isDiceInstance = false, DiceOwnerEnum diceOwnerEnum = DiceOwnerEnum.PLAYER)
        {
            SetAlignment(upAlignment);
            StoreAllPreviouslyEffectsPrefabsAndDisableDieFacesPanel();
            // The secondary description is placed at the beginning only when there is no second
            // action.
            bool secondaryActionDescriptionAtTheBegining = !actionFace.EnableSecondAction;
            bool addTimelessTag = true;

            // For a timeless die the secondary description is not placed at the beginning. The
            // timeless tag is also left out of GetTags, because a dedicated timeless entry is
            // added further down.
            if (actionFace is DiceFace && (actionFace as DiceFace).Timeless) // exceptionally when we are facing a Timeless dice
            {
                secondaryActionDescriptionAtTheBegining = false;
                addTimelessTag = false;
            }
            
            actionDescriptionInstance.InitializeFirstAction(actionFace, instanceTypeString, secondaryActionDescriptionAtTheBegining, dice, forgeDiceFace);
            
            BaseBattleActionData baseBattleActionData = actionFace.BattleAction.BaseBattleActionData;
            
            // Decides whether the effects and tags are listed before or after the description-face
            // entries.
            if (baseBattleActionData.ShowEffectsAndTagsBeforeActionFaceForDescriptions)
            {
                InitializeActionEffectsAndTags(baseBattleActionData, dice, addTimelessTag, actionFace.BattleAction);
                InitializeSecondaryBattleActionDescription(baseBattleActionData.ActionFaceForDescriptions, actionFace.ActionValue);
            }
            else
            {
                InitializeSecondaryBattleActionDescription(baseBattleActionData.ActionFaceForDescriptions, actionFace.ActionValue);
                InitializeActionEffectsAndTags(baseBattleActionData, dice, addTimelessTag, actionFace.BattleAction);
            }
            
            // These tags always follow the first action's entries, whatever order was chosen
            // above.
            if (baseBattleActionData.AfterAllTagsTags != null)
            {
                for (int i = 0; i < baseBattleActionData.AfterAllTagsTags.Length; i++)
                {
                    GameObject tagDescriptionInstanceGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(tagDescriptionPrefab.name, tagDescriptionHolder);
                    tagDescriptionInstanceGOs.Add(tagDescriptionInstanceGO);
                    tagDescriptionInstanceGO.GetComponent<ActionDescriptionInstance>().UpdateTagDescriptionText(baseBattleActionData.AfterAllTagsTags[i]);
                }
            }
            
            // The second action gets its own text instance. Its effects, tags and description
            // faces are appended after all of the first action's entries and use
            // SecondActionValue.
            if (actionFace.EnableSecondAction)
            {
                secondActionDescriptionInstance.gameObject.SetActive(true);
                secondActionDescriptionInstance.InitializeSecondAction(actionFace, dice);
                InitializeActionEffectsAndTags(actionFace.SecondBattleAction.BaseBattleActionData, dice);
                InitializeSecondaryBattleActionDescription(actionFace.SecondBattleAction.BaseBattleActionData.ActionFaceForDescriptions, actionFace.SecondActionValue);
            }
            else
            {
                secondActionDescriptionInstance.gameObject.SetActive(false);
            }

            if (actionFace is DiceFace && (actionFace as DiceFace).Timeless) // exceptionally when we are facing a Timeless dice
            {
                // Builds the line from the localized end-of-sentence format applied to the
                // localized word, then prefixes two line breaks and wraps it in bold colour
                // markup.
                string timelessTagString = "\n\n" + Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDotAtTheEndFormat(), ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Timeless_N"));
                timelessTagString = "<b><color=#FFC600>" + timelessTagString + "</color></b>";
                
                // The timeless line goes on the last visible action text: the first text when
                // there is no second action, otherwise the second.
                if (!actionFace.EnableSecondAction)
                {
                    actionDescriptionInstance.ActionDescriptionText.text += timelessTagString;
                }
                else
                {
                    secondActionDescriptionInstance.ActionDescriptionText.text += timelessTagString;
                }
                
                GameObject tagDescriptionInstanceGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(tagDescriptionPrefab.name, tagDescriptionHolder);
                tagDescriptionInstanceGOs.Add(tagDescriptionInstanceGO);
                tagDescriptionInstanceGO.GetComponent<ActionDescriptionInstance>().UpdateTagDescriptionText(ReferenceSingleton<AssetsReference>.Instance.TimelessTag);
            }
            
            // Die faces are shown only for die instances and use the die passed in.
            if (isDiceInstance)
            {
                dieFacesPanel.gameObject.SetActive(true);
                dieFacesPanel.InitializeDieFaces(dice);

                // An upward tooltip pivots the faces panel at its bottom edge (y 0) and a downward
                // one at its top edge (y 1), so the panel grows away from the anchor.
                if (upAlignment)
                {
                    dieFacesPanel.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.0f);
                }
                else
                {
                    dieFacesPanel.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1.0f);
                }
                
                // Companion dice put the faces panel at x +640 and every other owner at x -640.
                if (diceOwnerEnum == DiceOwnerEnum.COMPANION)
                {
                    dieFacesPanel.GetComponent<RectTransform>().SetAnchoredPositionX(640f);
                }
                else
                {
                    dieFacesPanel.GetComponent<RectTransform>().SetAnchoredPositionX(-640f);
                }
            }

            // Must run after every entry is added, because it measures the final height.
            CheckActionDescriptionSizeMakeAdjustments(upAlignment);
        }
        
        /// <summary>
        /// Each call overwrites downAlignmentWithoutVerticalPadding, so callers that omit it reset
        /// it to false.
        /// </summary>
        private void SetAlignment(bool upAlignment, bool centerAlignment = false, bool downAlignmentWithoutVerticalPadding = false)
        {
            this.downAlignmentWithoutVerticalPadding = downAlignmentWithoutVerticalPadding;
            
            actionDescriptionInstancePositioner.SetAlignment(upAlignment, centerAlignment);
        }
        
        /// <summary>
        /// Returns every shown entry to the pool and empties the list, so repeated Initialize calls
        /// do not pile up entries.
        /// </summary>
        private void StoreAllPreviouslyEffectsPrefabsAndDisableDieFacesPanel()
        {
            for (int i = 0; i < tagDescriptionInstanceGOs.Count; i++)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(tagDescriptionInstanceGOs[i]);
            }
            
            tagDescriptionInstanceGOs.Clear();
            dieFacesPanel.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Name-only view: no entries are added and no size check runs, and the extra-tags panel is
        /// simply hidden.
        /// </summary>
        public void InitializeOnlyNameActionDescriptionPanel(NodeViewData nodeViewData)
        {
            SetAlignment(true);
            StoreAllPreviouslyEffectsPrefabsAndDisableDieFacesPanel();
            
            secondActionDescriptionInstance.gameObject.SetActive(false);
            actionDescriptionInstance.InitializeOnlyNameActionDescriptionPanel(nodeViewData);
            actionDescriptionInstanceExtraTags.gameObject.SetActive(false);
        }
        
        public void DisableActionDescriptionPanelDescription()
        {
            actionDescriptionInstance.DisableActionDescriptionPanelDescription();
        }
        
        /// <summary>
        /// This is the only entry that can turn on the down alignment without vertical padding. The
        /// omen instance is passed along so the size check can use its world height.
        /// </summary>
        public void InitializeOmenInstance(OmenData omenData, bool upAlignment = true, bool downAlignmentWithoutVerticalPadding = false, OmenInstance omenInstance = null)
        {
            SetAlignment(upAlignment, false, downAlignmentWithoutVerticalPadding);
            InitializeOmenData(omenData, upAlignment, omenInstance);
        }
        
        public void InitializeOmenRewardInstance(OmenData omenData)
        {
            SetAlignment(true);
            InitializeOmenData(omenData, true);
        }

        /// <summary>
        /// Fill order: the omen text, then the battle action as tags if enabled, then the battle
        /// action's effects and tags (early or late depending on the flag), then the omen's own
        /// effects and tags, the drawback action's good and bad effects, the description faces and
        /// any star abilities, and finally the size check.
        /// </summary>
        private void InitializeOmenData(OmenData omenData, bool upAlignment, OmenInstance omenInstance = null)
        {
            StoreAllPreviouslyEffectsPrefabsAndDisableDieFacesPanel();
            actionDescriptionInstance.InitializeOmenDescription(omenData, omenInstance);
            
            // With EnableBattleActionAsTag on, two kinds of entry are added: one for the battle
            // action itself and one for each of its description faces, all using the omen's
            // ActionValue.
            if (omenData.EnableBattleAction)
            {
                if (omenData.EnableBattleActionAsTag)
                {
                    InitializeSecondaryBattleActionDescription(omenData.BattleAction, omenData.ActionValue);
                    InitializeSecondaryBattleActionDescription(omenData.BattleAction.BaseBattleActionData.ActionFaceForDescriptions, omenData.ActionValue);
                }
                
                // The same flag decides, at the check further down, whether the battle action's
                // effects and tags come after the omen's own entries instead.
                if (!omenData.ShowBattleActionTagsEffectsAfterOmenDataTagsEffects)
                {
                    InitializeActionEffectsAndTags(omenData.BattleAction.BaseBattleActionData);
                }
            }
            
            InitializeSecondaryEffectsAndTagsDescriptions(omenData.Effects, omenData.Tags, omenData.ShowTagsBeforeEffectsForDescriptions);

            // A drawback omen adds its good action's effects and tags first, then its bad
            // action's.
            if (omenData is GainSomethingWithDrawBackOmenData)
            {
                GainSomethingWithDrawBackOmenData gainSomethingWithDrawBackOmenData = omenData as GainSomethingWithDrawBackOmenData;
                InitializeActionEffectsAndTags(gainSomethingWithDrawBackOmenData.GoodEffectAction.BaseBattleActionData);
                InitializeActionEffectsAndTags(gainSomethingWithDrawBackOmenData.BadEffectAction.BaseBattleActionData);
            }
            
            InitializeSecondaryBattleActionDescription(omenData.ActionFaceForDescriptions, omenData.ActionValue);

            // Star abilities are listed after the description faces. The field instance is passed
            // in but not used by the helper.
            if (omenData is AquarianOrbsOmenData)
            {
                AquarianOrbsOmenData aquarianOrbsOmenData = omenData as AquarianOrbsOmenData;
                InitializeAquarianOrbsOmenDataTagsDescriptions(actionDescriptionInstance, aquarianOrbsOmenData.StarAbilities);
            }
            
            if (omenData.ShowBattleActionTagsEffectsAfterOmenDataTagsEffects)
            {
                InitializeActionEffectsAndTags(omenData.BattleAction.BaseBattleActionData);
            }

            // Omens never show the second action text.
            secondActionDescriptionInstance.gameObject.SetActive(false);
            // The omen instance is passed so that the height-limit choice can depend on its world
            // y.
            CheckActionDescriptionSizeMakeAdjustments(upAlignment, omenInstance);
        }
        
        /// <summary>
        /// Each star ability adds a header entry followed by one entry per effect. For example,
        /// abilities with 3 and 1 effects add 2 + 3 + 1 = 6 entries.
        /// </summary>
        private void InitializeAquarianOrbsOmenDataTagsDescriptions(ActionDescriptionInstance actionDescriptionInstance, StarAbility[] starAbilities)
        {
            for (int i = 0; i < starAbilities.Length; i++)
            {
                GameObject tagDescriptionInstanceHeaderGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(tagDescriptionPrefab.name, tagDescriptionHolder);
                tagDescriptionInstanceHeaderGO.GetComponent<ActionDescriptionInstance>().UpdateStarAbilityDescriptionText(starAbilities[i]);
                tagDescriptionInstanceGOs.Add(tagDescriptionInstanceHeaderGO);

                for (int j = 0; j < starAbilities[i].Effects.Length; j++)
                {
                    GameObject tagDescriptionInstanceEffectGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(tagDescriptionPrefab.name, tagDescriptionHolder);
                    tagDescriptionInstanceEffectGO.GetComponent<ActionDescriptionInstance>().UpdateEffectDescriptionText(starAbilities[i].Effects[j]);
                    tagDescriptionInstanceGOs.Add(tagDescriptionInstanceEffectGO);
                }
            }
        }
        
        /// <summary>
        /// Describes a live effect: the main text comes from the instance and its owner. The
        /// effect's extra effects and tags follow, then its description faces, which use
        /// EffectAmount unless they have a fixed value.
        /// </summary>
        public void Initialize(EffectInstance effectInstance, GameObject effectOwner, bool upAlignment = true)
        {
            SetAlignment(upAlignment);
            StoreAllPreviouslyEffectsPrefabsAndDisableDieFacesPanel();
            actionDescriptionInstance.UpdateEffectDescriptionText(effectInstance, effectOwner);
            InitializeEffectsExtraEffectsAndTags(effectInstance.Effect, effectInstance.EffectAmount);
            secondActionDescriptionInstance.gameObject.SetActive(false);
            CheckActionDescriptionSizeMakeAdjustments(upAlignment);
        }
        
        /// <summary>
        /// Over-corruption view: the main text, then the battle action's effects and tags, then the
        /// size check with the upward layout.
        /// </summary>
        public void Initialize(OverCorruptionAction overCorruptionAction)
        {
            SetAlignment(true);
            StoreAllPreviouslyEffectsPrefabsAndDisableDieFacesPanel();
            actionDescriptionInstance.InitializeOverCorruptedAction(overCorruptionAction);
            InitializeActionEffectsAndTags(overCorruptionAction.BattleAction.BaseBattleActionData);
            secondActionDescriptionInstance.gameObject.SetActive(false);
            CheckActionDescriptionSizeMakeAdjustments(true);
        }

        /// <summary>
        /// firstValue is forwarded to the main instance. The alignment and the size check both
        /// follow the data's tooltip flags.
        /// </summary>
        public void InitializeButtonDescription(ButtonDescriptionData buttonDescriptionData, int firstValue = -1)
        {
            SetAlignment(buttonDescriptionData.TooltipUpAlignment, buttonDescriptionData.TooltipCenterAlignment);
            StoreAllPreviouslyEffectsPrefabsAndDisableDieFacesPanel();            

            secondActionDescriptionInstance.gameObject.SetActive(false);

            actionDescriptionInstance.InitializeButtonDescription(buttonDescriptionData, firstValue);
            InitializeSecondaryEffectsAndTagsDescriptions(buttonDescriptionData.GetEffects(), buttonDescriptionData.Tags, buttonDescriptionData.ShowTagsBeforeEffectsForDescriptions);

            actionDescriptionInstance.ActionDescriptionText.enableAutoSizing = true;

            CheckActionDescriptionSizeMakeAdjustments(buttonDescriptionData.TooltipUpAlignment);
        }
        
        /// <summary>
        /// Star abilities are always laid out downward.
        /// </summary>
        public void InitializeStarAbility(StarAbility starAbility)
        {
            SetAlignment(false);
            StoreAllPreviouslyEffectsPrefabsAndDisableDieFacesPanel();            

            secondActionDescriptionInstance.gameObject.SetActive(false);

            actionDescriptionInstance.InitializeStarAbility(starAbility);
            InitializeSecondaryEffectsAndTagsDescriptions(starAbility.Effects, starAbility.Tags);
            
            CheckActionDescriptionSizeMakeAdjustments(false);
        }
        
        /// <summary>
        /// Description faces receive an amount of -2 unless an entry has its own fixed value.
        /// </summary>
        public void InitializeRunModifier(RunModifiers.RunModifier runModifier)
        {
            SetAlignment(true);
            StoreAllPreviouslyEffectsPrefabsAndDisableDieFacesPanel();            

            secondActionDescriptionInstance.gameObject.SetActive(false);

            actionDescriptionInstance.InitializeRunModifier(runModifier);
            InitializeSecondaryEffectsAndTagsDescriptions(runModifier.Effects, runModifier.Tags);
            InitializeSecondaryBattleActionDescription(runModifier.ActionFaceForDescriptions, -2);

            actionDescriptionInstance.ActionDescriptionText.enableAutoSizing = true;

            CheckActionDescriptionSizeMakeAdjustments(true);
        }

        /// <summary>
        /// Tags come from GetTags, which receives the timeless flag, the die and the die's battle
        /// action. Effects, tags and their order come from the same data.
        /// </summary>
        private void InitializeActionEffectsAndTags(BaseBattleActionData baseBattleActionData, Dice dice = null, bool addTimelessTag = false, BattleActions.BattleAction battleActionDiceAction = null)
        {
            InitializeSecondaryEffectsAndTagsDescriptions(baseBattleActionData.Effects, baseBattleActionData.GetTags(addTimelessTag, dice, battleActionDiceAction), baseBattleActionData.ShowTagsBeforeEffectsForDescriptions);
        }
        
        private void InitializeEffectsExtraEffectsAndTags(Effect effect, int amount)
        {
            InitializeSecondaryEffectsAndTagsDescriptions(effect.ExtraEffects, effect.Tags);
            InitializeSecondaryBattleActionDescription(effect.ActionFaceForDescriptions, amount);
        }
        
        /// <summary>
        /// Each half is wrapped in a delegate so the flag can swap the order of effects and tags. A
        /// null array adds nothing.
        /// </summary>
        private void InitializeSecondaryEffectsAndTagsDescriptions(Effect[] effects, Tag[] tags, bool showTagsBeforeEffectsForDescriptions = false)
        {
            Action initializeEffects = () =>
            {
                if (effects != null)
                {
                    for (int i = 0; i < effects.Length; i++)
                    {
                        GameObject tagDescriptionInstanceGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(tagDescriptionPrefab.name, tagDescriptionHolder);
                        tagDescriptionInstanceGO.GetComponent<ActionDescriptionInstance>().UpdateEffectDescriptionText(effects[i]);
                        tagDescriptionInstanceGOs.Add(tagDescriptionInstanceGO);
                    }
                }
            };
            
            Action initializeTags = () =>
            {
                if (tags != null)
                {
                    for (int i = 0; i < tags.Length; i++)
                    {
                        GameObject tagDescriptionInstanceGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(tagDescriptionPrefab.name, tagDescriptionHolder);
                        tagDescriptionInstanceGOs.Add(tagDescriptionInstanceGO);
                        tagDescriptionInstanceGO.GetComponent<ActionDescriptionInstance>().UpdateTagDescriptionText(tags[i]);
                    }
                }
            };

            if (showTagsBeforeEffectsForDescriptions)
            {
                initializeTags.Invoke();
                initializeEffects.Invoke();
            }
            else
            {
                initializeEffects.Invoke();
                initializeTags.Invoke();
            }
        }

        /// <summary>
        /// The array must not be null. Each entry adds one battle-action entry.
        /// </summary>
        private void InitializeSecondaryBattleActionDescription(ActionFaceForDescription[] actionFaceForDescriptions, int amount)
        {
            for (int i = 0; i < actionFaceForDescriptions.Length; i++)
            {
                var actionFaceForDescription = actionFaceForDescriptions[i];
                // A fixed value wins over the passed amount. For example, with amount 3 and an
                // entry with a fixed ActionValue of 5, the entry shows 5.
                int amountToUse = actionFaceForDescription.EnableFixedActionValue ? actionFaceForDescription.ActionValue : amount;
                InitializeSecondaryBattleActionDescription(actionFaceForDescription.BattleAction, amountToUse);
            }
        }

        /// <summary>
        /// Gets one pooled entry under the holder, renders the battle action as a tag with the
        /// amount, and records it for later return to the pool.
        /// </summary>
        private void InitializeSecondaryBattleActionDescription(BattleActions.BattleAction battleAction, int amount)
        {
            GameObject tagDescriptionInstanceGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(tagDescriptionPrefab.name, tagDescriptionHolder);
            tagDescriptionInstanceGO.GetComponent<ActionDescriptionInstance>().UpdateBattleActionDescriptionAsTag(battleAction, amount);
            tagDescriptionInstanceGOs.Add(tagDescriptionInstanceGO);
        }
        
        [Button]
        public void SetAlphaToZero()
        {
            actionDescriptionInstance.SetAlphaToZero();
        }
        
        [Button]
        public void SetAlphaToOne()
        {
            actionDescriptionInstance.SetAlphaToOne();
        }
        
        /// <summary>
        /// Fade-outs are tracked so that a new fade-out stops the previous one. Fade-ins are
        /// started untracked.
        /// </summary>
        public void Fade(bool fadeIn, Action afterFadeAction, float tooltipDelay)
        {
            if(!fadeIn)
            {
                if(fadeCoroutine != null)
                {
                    StopCoroutine(fadeCoroutine);
                }

                fadeCoroutine = StartCoroutine(FadeCoroutine(fadeIn, afterFadeAction, tooltipDelay));
                return;
            }

            StartCoroutine(FadeCoroutine(fadeIn, afterFadeAction, tooltipDelay));
        }

        /// <summary>
        /// On fade-in, the anchor is adjusted before fading, using the stored padding flag. The
        /// callback runs after the delay minus 0.05 s of real time; for example, a delay of 0.3
        /// waits 0.25 s.
        /// </summary>
        public IEnumerator FadeCoroutine(bool fadeIn, Action afterFadeAction, float tooltipDelay)
        {
            if (fadeIn)
            {
                actionDescriptionInstancePositioner.AdjustAnchor(downAlignmentWithoutVerticalPadding);
            }
            
            actionDescriptionInstance.Fade(fadeIn);
            yield return new WaitForSecondsRealtime(tooltipDelay - 0.05f);
            
            afterFadeAction?.Invoke();
        }
        
        /// <summary>
        /// Each override transform is projected with the camera stored by SetPosition, with z
        /// zeroed as in SetPosition, and keeps its override type.
        /// </summary>
        public void OverridePositions(TransformPositionOverride[] transformPositionOverrides)
        {
            PositionOverride[] positionsOverrides = new PositionOverride[transformPositionOverrides.Length];
            
            for (int i = 0; i < transformPositionOverrides.Length; i++)
            {
                Vector3 position = cameraToUseAsReferenceToPosition.WorldToScreenPoint(transformPositionOverrides[i].positionOverrideTransform.position.ZeroZ());
                positionsOverrides[i] = new PositionOverride(transformPositionOverrides[i].positionOverrideType, position);
            }
            
            actionDescriptionInstancePositioner.OverridePositions(positionsOverrides);
        }

        /// <summary>
        /// First undoes any auto-sizing and height cap left by an earlier call and measures the
        /// content at the default font size. If it is too tall, entries are moved out from the end
        /// of the list and the text is allowed to shrink.
        /// </summary>
        private void CheckActionDescriptionSizeMakeAdjustments(bool upAlignment, OmenInstance omenInstance = null)
        {
            actionDescriptionInstance.ActionDescriptionText.enableAutoSizing = false;
            actionDescriptionInstance.ActionDescriptionText.fontSize = fontSizeDefault;
            contentSizeFitterWithMaxMinSize.maxHeight = -1f;
            // The rebuild has to run now so that sizeDelta.y reflects the content just added.
            LayoutRebuilder.ForceRebuildLayoutImmediate(actionDescriptionInstanceRect);
            
            float actionDescriptionInstanceMaxHeightToUse = actionDescriptionInstanceMaxHeight;
            
            // The height limit is chosen from three values: 2260 by default; with the down
            // alignment without vertical padding, 2120, or 2050 for an omen below world y 4.045.
            if (downAlignmentWithoutVerticalPadding)
            {
                if (omenInstance != null)
                {
                    if (omenInstance.transform.position.y >= 4.045F)
                    {
                        actionDescriptionInstanceMaxHeightToUse = actionDescriptionInstanceMaxHeightDownAlignmentWithoutVerticalPadding;
                    }
                    else
                    {
                        actionDescriptionInstanceMaxHeightToUse = actionDescriptionInstanceMaxHeightDownAlignmentWithoutVerticalPaddingSecondLine;
                    }
                }
                else
                {
                    actionDescriptionInstanceMaxHeightToUse = actionDescriptionInstanceMaxHeightDownAlignmentWithoutVerticalPadding;
                }
            }

            if (actionDescriptionInstanceRect.sizeDelta.y > actionDescriptionInstanceMaxHeightToUse)
            {
                actionDescriptionInstanceExtraTags.gameObject.SetActive(true);
                
                // Walks the entries backwards and moves each one only while the main instance is
                // still too tall. For example, with a limit of 2260 and heights going 2500 → 2400
                // → 2300 → 2200, three entries move and the rest stay.
                for (int i = tagDescriptionInstanceGOs.Count - 1; i >= 0; i--)
                {
                    if (actionDescriptionInstanceRect.sizeDelta.y > actionDescriptionInstanceMaxHeightToUse)
                    {
                        tagDescriptionInstanceGOs[i].transform.SetParent(actionDescriptionInstanceExtraTags.transform);
                        // Each moved entry is put first, so the moved entries keep their original
                        // relative order in the side panel.
                        tagDescriptionInstanceGOs[i].transform.SetAsFirstSibling();
                        // The rebuild lets the next iteration's height check see the effect of
                        // this move.
                        LayoutRebuilder.ForceRebuildLayoutImmediate(actionDescriptionInstanceRect);
                    }
                }
                
                // After moving entries, the height is capped and TextMeshPro auto-sizing is
                // enabled so the text can shrink to fit.
                contentSizeFitterWithMaxMinSize.maxHeight = actionDescriptionInstanceMaxHeightToUse;
                actionDescriptionInstance.ActionDescriptionText.enableAutoSizing = true;
                LayoutRebuilder.ForceRebuildLayoutImmediate(actionDescriptionInstance.ActionDescriptionText.rectTransform);
                
                // Waits two frames so the layout has settled before reading the pivot and the rect
                // height. When called with a downward layout, the side panel's y is left
                // unchanged.
                InvokeAlternatives.InvokeAfterMultipleFrames(this, 2, () =>
                {
                    if (upAlignment)
                    {
                        // Re-derives the alignment from the current pivot: a pivot of (0.5, 0)
                        // means upward, (0.5, 0.5) means centred, and anything else is treated as
                        // downward.
                        upAlignment = actionDescriptionInstanceRect.pivot == new Vector2(0.5f, 0.0f);
                        bool centerAlignment = actionDescriptionInstanceRect.pivot == new Vector2(0.5f, 0.5f);
                        
                        if (upAlignment)
                        {
                            // An upward layout aligns the side panel with the main instance's top:
                            // anchored y plus the full height.
                            actionDescriptionInstanceExtraTagsRect.SetAnchoredPositionY(actionDescriptionInstanceRect.anchoredPosition.y + actionDescriptionInstanceRect.rect.height);
                        }
                        else if (centerAlignment)
                        {
                            // A centred layout offsets by half the height. For example, an
                            // anchored y of 100 and a height of 800 give 500.
                            actionDescriptionInstanceExtraTagsRect.SetAnchoredPositionY(actionDescriptionInstanceRect.anchoredPosition.y + (actionDescriptionInstanceRect.rect.height / 2f));
                        }
                        else
                        {
                            actionDescriptionInstanceExtraTagsRect.SetAnchoredPositionY(actionDescriptionInstanceRect.anchoredPosition.y);
                        }
                    }
                });
            }
            else
            {
                actionDescriptionInstanceExtraTags.gameObject.SetActive(false);
            }
        }
        
        public void SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(bool right)
        {
            if(actionDescriptionInstanceExtraTags.gameObject.activeInHierarchy)
            {
                // Runs only while the side panel is active. For example, a main x of 50 gives 742
                // on the right and -642 on the left.
                actionDescriptionInstanceExtraTagsRect.SetAnchoredPositionX(actionDescriptionInstanceRect.anchoredPosition.x + (actionDescriptionInstanceExtraTagsXPosition * (right ? 1 : -1)));
            }
        }
    }
}
