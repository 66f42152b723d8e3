/*
 * Fills one tooltip-style UI panel with an icon, a name and a description for battle action faces,
 * effects, tags, star abilities, button prompts, run modifiers, over-corruption actions and omens,
 * and then controls how the panel is shown. Each entry point sets whether the header and icon are
 * visible and writes the name. AdjustNameTextSize then reflows the name and, one frame later, sets
 * the name box height from its line count. The description is built by a chain of TintWordHandler
 * passes, and the purify/corrupt pass always runs last. Several initializers end with
 * SetAlphaToZero, so the panel starts invisible until SetAlphaToOne or Fade reveals it, and those
 * calls cascade to an optional nested extra-tags instance and a die-faces panel. Awake must run
 * before any ToggleActionSprite call, because that method uses the cached name RectTransform.
 */
using Astrea.BattleActions;
using Astrea.RunModifiers;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.UI;

namespace Astrea
{
    public class ActionDescriptionInstance : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private GameObject actionSpriteHolder;
        [SerializeField] private Image actionSprite;
        [SerializeField] private TextMeshProUGUI actionNameText;
        /// <summary>
        /// When true, ToggleActionSprite never changes the name width, and the inspector hides the
        /// icon-less width field.
        /// </summary>
        [SerializeField] bool tagDescriptionInstance;
        /// <summary>
        /// Name box width used when the icon is hidden, against 460 when it is shown; the 460 field
        /// is not serialized, so it can only change in code.
        /// </summary>
        [SerializeField, HideIf("tagDescriptionInstance")] float actionNameTextXSizeWithoutIcon = 545;
        float actionNameTextXSizeWithIcon = 460;
        /// <summary>
        /// Cached in Awake and read by ToggleActionSprite; it is null until Awake has run.
        /// </summary>
        private RectTransform actionNameRectTransform;
        [SerializeField] private TextMeshProUGUI actionDescriptionText;
        public TextMeshProUGUI ActionDescriptionText
        {
            get { return actionDescriptionText; }
        }

        /// <summary>
        /// Only controls inspector visibility. ToggleInstanceTypeText uses the header objects
        /// regardless of this flag, so they must be assigned on any panel where an initializer
        /// calls it.
        /// </summary>
        [SerializeField] bool enableInstanceTypeText;
        [SerializeField, ShowIf("enableInstanceTypeText")] private GameObject headerGameObject;
        [SerializeField, ShowIf("enableInstanceTypeText")] private GameObject instanceTypeTextHolderGameObject;
        [SerializeField, ShowIf("enableInstanceTypeText")] private TextMeshProUGUI instanceTypeText;


        /// <summary>
        /// SetAlphaToZero, SetAlphaToOne and Fade touch the canvas group only when this is true and
        /// noAnimation is false; with neither flag set, those methods do nothing.
        /// </summary>
        [SerializeField] bool enableCanvasGroup;
        [SerializeField, ShowIf("enableCanvasGroup")] private CanvasGroup canvasGroup;
        [SerializeField] bool enableActionDescriptionInstanceExtraTags;
        /// <summary>
        /// A nested panel of the same type whose alpha and fades mirror this one.
        /// </summary>
        [SerializeField, ShowIf("enableActionDescriptionInstanceExtraTags")] private ActionDescriptionInstance actionDescriptionInstanceExtraTags;
        [SerializeField] bool enableDieFacesPanel;
        [SerializeField, ShowIf("enableDieFacesPanel")] private RectTransform dieFacesPanel;
        [SerializeField] bool enableJoystickPrompt;
        /// <summary>
        /// The glyphs below are used only by InitializeButtonDescription.
        /// </summary>
        [SerializeField, ShowIf("enableJoystickPrompt")] private JoystickKeyboardGlyph joystickKeyboardGlyph;
        [SerializeField, ShowIf("enableJoystickPrompt")] private JoystickKeyboardGlyph secondJoystickKeyboardGlyph;
        [SerializeField, ShowIf("enableJoystickPrompt")] private RectTransform secondJoystickKeyboardGlyphText;
        public bool EnableJoystickPrompt
        {
            get { return enableJoystickPrompt; }
        }

        private void Awake()
        {
            actionNameRectTransform = actionNameText.GetComponent<RectTransform>();
        }

        [Header("Fade Animation")]
        [SerializeField] private float fadeDuration;
        [SerializeField] private AnimationCurve fadeCurve;
        [Header("No Animation")]
        [SerializeField] bool noAnimation;

        /// <summary>
        /// An empty type string hides the header, and any other string becomes the header text. No
        /// dice face is passed, and the difference between the modified and base values becomes the
        /// extra value shown. The panel ends hidden.
        /// </summary>
        public void InitializeFirstAction(ActionFace actionFace, string instanceTypeString, bool addTimelessTag, Dice dice, bool forgeDiceFace)
        {
            if (instanceTypeString != string.Empty)
            {
                ToggleInstanceTypeText(true, instanceTypeString);
            }
            else
            {
                ToggleInstanceTypeText(false);
            }
            InitializeActionDescription(actionFace.BattleAction, actionFace.ModifiedActionValue, actionFace.ActionValue, actionNameText, actionDescriptionText,addTimelessTag,null,dice, forgeDiceFace);

            SetAlphaToZero();
        }

        /// <summary>
        /// The text argument is used only when showing. The forced rebuild lets the header fit the
        /// new text in the same frame instead of waiting for the next layout pass.
        /// </summary>
        void ToggleInstanceTypeText(bool value, string text = "")
        {
            headerGameObject.SetActive(value);
            instanceTypeTextHolderGameObject.SetActive(value);
            if (value)
            {
                instanceTypeText.SetText(text);
                LayoutRebuilder.ForceRebuildLayoutImmediate(instanceTypeText.rectTransform);
            }
        }

        [Header("Description Tinting")]
        [SerializeField] TintWordHandler tintWordHandler;
        /// <summary>
        /// Shared by the first-action, second-action and over-corruption paths: it sets the icon,
        /// its tint and the name, then builds the description through the tint passes. It writes
        /// the description to descriptionText, but the visibility toggle at the start always
        /// targets actionDescriptionText.
        /// </summary>
        private void InitializeActionDescription(BattleAction battleAction, int modifiedActionAmount, int actionAmount, TextMeshProUGUI nameText,
            TextMeshProUGUI descriptionText, bool addTimelessTag, DiceFace diceFace, Dice dice, bool forgeDiceFace = false)
        {
            //Sprite
            if (!battleAction.BattleActionSprite)
            {
                // Falls back to the base data's sprite when the action has none of its own, the
                // same choice UpdateBattleActionDescriptionAsTag makes.
                actionSprite.sprite = battleAction.BaseBattleActionData.ActionSprite;
            }
            else
            {
                actionSprite.sprite = battleAction.BattleActionSprite;
            }
            ToggleActionSprite(true);
            // Re-enabled because InitializeOnlyNameActionDescriptionPanel and
            // DisableActionDescriptionPanelDescription turn it off on this reused panel.
            actionDescriptionText.gameObject.SetActive(true);

            //Color into sprite
            BaseBattleActionData baseBattleActionData = battleAction.BaseBattleActionData;
            // The icon is tinted only when the data asks for it, from the shared colour reference
            // or the data's own colour; otherwise it is reset to white so an earlier tint does not
            // carry over.
            if (baseBattleActionData.ApplyColorToActionIcon)
            {
                if (baseBattleActionData.EnableColorReference)
                {
                    actionSprite.color = baseBattleActionData.colorReference.Value;
                }
                else
                {
                    actionSprite.color = baseBattleActionData.ActionColor;
                }
            }
            else
            {
                actionSprite.color = Color.white;
            }

            nameText.SetText(GetTintedDescriptionPurifyCorrupt(battleAction.GetActionName()));
            AdjustNameTextSize(nameText);

            // For example, a modified value of 7 over a base of 5 gives an extra value of 2; equal
            // values give 0.
            int extraValue = modifiedActionAmount - actionAmount;
            string actionDescription = baseBattleActionData.GetActionDescription(actionAmount, extraValue, battleAction, addTimelessTag, dice, diceFace,false, forgeDiceFace);
            // The two tint passes are wrapped in delegates so the data flag below can choose their
            // order. Each pass rewrites the string produced by the one before it.
            Action ActionFaceForDescriptionsAction = new Action(() =>
            {
                // An empty array adds no pass, so the string is unchanged.
                if (baseBattleActionData.ActionFaceForDescriptions.Length != 0)
                {
                    for (int i = 0; i < baseBattleActionData.ActionFaceForDescriptions.Length; i++)
                    {
                        actionDescription = GetTintedDescriptionWithBattleActionAsTag(actionDescription, baseBattleActionData.ActionFaceForDescriptions[i].BattleAction);
                    }
                }
            });

            Action EffectsAndTagsAction = new Action(() =>
            {
                // Tints the data's effect words and the tags returned for this specific action.
                actionDescription = GetTintedDescriptionWithTags(actionDescription, baseBattleActionData.Effects, baseBattleActionData.GetTags(true, null, battleAction), false);
            });

            if (baseBattleActionData.TintEffectsAndTagsBeforeActionFaceForDescriptions)
            {
                EffectsAndTagsAction.Invoke();
                ActionFaceForDescriptionsAction.Invoke();
            }
            else
            {
                ActionFaceForDescriptionsAction.Invoke();
                EffectsAndTagsAction.Invoke();
            }
            

            // The purify/corrupt pass runs after every other pass, here and in every other entry
            // point.
            actionDescription = GetTintedDescriptionPurifyCorrupt(actionDescription);
            descriptionText.SetText(actionDescription);
        }

        /// <summary>
        /// Name-only mode with no header, no icon and no description, using the node's button name;
        /// it ends hidden.
        /// </summary>
        public void InitializeOnlyNameActionDescriptionPanel(NodeViewData nodeViewData)
        {
            ToggleInstanceTypeText(false);

            //Sprite
            ToggleActionSprite(false);

            actionNameText.SetText(nodeViewData.ButtonName);
            AdjustNameTextSize(actionNameText);

            actionDescriptionText.gameObject.SetActive(false);

            SetAlphaToZero();
        }

        /// <summary>
        /// Hides the description line; every initializer that shows a description turns it back on.
        /// </summary>
        public void DisableActionDescriptionPanelDescription()
        {
            actionDescriptionText.gameObject.SetActive(false);
        }

        /// <summary>
        /// Before measuring, it can move a single short trailing word so it stays on the last line
        /// with the word before it. For "Iron Wall Up", only "Up" is shorter than 3 characters and
        /// it is last, so the text becomes "Iron\nWall Up". Each earlier word goes on its own line.
        /// </summary>
        private void AdjustNameTextSize(TextMeshProUGUI nameText, bool ignoreNameLineBreakCheck = false)
        {
            // Auto-sizing stays off while the text and height change, and is turned back on in the
            // deferred step.
            nameText.enableAutoSizing = false;
            // Skipped when the caller asks or when the current language is flagged by
            // IsIgnoreLineBreakOnEffectFeedback.
            if (!ignoreNameLineBreakCheck && !LanguagesIndexes.IsIgnoreLineBreakOnEffectFeedback())
            {
                string[] wordsEnum = nameText.text.Split(' ');
                List<int> wordsEnumIndex = new List<int>();
                for (int i = 0; i < wordsEnum.Length; i++)
                {
                    if (wordsEnum[i].Length < 3)
                    {
                        wordsEnumIndex.Add(i);
                    }
                }
                // Reflow only happens when exactly one word is short and it is the last one. "Up
                // To Me" has two short words, so it is left as is.
                if (wordsEnumIndex.Count == 1 && wordsEnumIndex.First() == wordsEnum.Length - 1)
                {
                    string reflowedName = "";
                    // The joining space between the last two words comes from the localization
                    // manager, not from a literal space.
                    string spaceLocalized = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace();
                    for (int i = 0; i < wordsEnum.Length; i++)
                    {
                        if (i == wordsEnum.Length - 1)
                        {
                            reflowedName += wordsEnum[i];
                        }
                        else if (i == wordsEnum.Length - 2)
                        {
                            reflowedName += wordsEnum[i] + spaceLocalized;
                        }
                        else
                        {
                            reflowedName += wordsEnum[i] + "\n";
                        }
                    }

                    nameText.SetText(reflowedName);
                }
            }

            // Deferred by a frame so the line count read below comes from the text just set rather
            // than from the previous layout.
            InvokeAlternatives.InvokeAfterFrame(this, delegate
            {
                float boundriesY = 0;
                // The height follows the line count: 4 lines give 190, 3 give 150, 2 give 110, and
                // any other count, including 1 or more than 4, gives 80.
                if (nameText.textInfo.lineCount == 4)
                {
                    boundriesY = 190;
                }
                else if (nameText.textInfo.lineCount == 3)
                {
                    boundriesY = 150;
                }
                else if (nameText.textInfo.lineCount == 2)
                {
                    boundriesY = 110;
                }
                else
                {
                    boundriesY = 80;
                }
                nameText.rectTransform.sizeDelta = new Vector2(nameText.rectTransform.sizeDelta.x, boundriesY);
                nameText.enableAutoSizing = true;
                LayoutRebuilder.ForceRebuildLayoutImmediate(nameText.rectTransform);
            }
            );
        }

        /// <summary>
        /// Hiding the icon widens the name to the icon-less width and showing it narrows it to 460,
        /// except on tag instances.
        /// </summary>
        void ToggleActionSprite(bool value)
        {
            actionSpriteHolder.SetActive(value);
            if (!tagDescriptionInstance)
            {
                actionNameRectTransform.sizeDelta = new Vector2(value ? actionNameTextXSizeWithIcon : actionNameTextXSizeWithoutIcon, actionNameRectTransform.sizeDelta.y);
            }

        }

        /// <summary>
        /// Thin pass-throughs to the TintWordHandler, so every description path shares one tinting
        /// implementation.
        /// </summary>
        private string GetTintedDescriptionWithTags(string description, Effect[] effects, Tag[] tags, bool tintWholeWordOnlyGerman = false)
        {
            return tintWordHandler.GetTintedDescriptionWithTags(description, effects, tags, tintWholeWordOnlyGerman);
        }

        public string GetTintedDescriptionPurifyCorrupt(string description)
        {
            return tintWordHandler.GetTintedDescriptionPurifyCorrupt(description);
        }


        /// <summary>
        /// Tints occurrences of the given action's name inside the description.
        /// </summary>
        private string GetTintedDescriptionWithBattleActionAsTag(string description, BattleAction battleAction)
        {
            return tintWordHandler.GetTintedDescription(description, battleAction.GetActionName(),false);
        }



        /// <summary>
        /// Describes the face's second action. The timeless tag is suppressed only when the face is
        /// a DiceFace marked Timeless; any other face type always passes true. Unlike the
        /// first-action path, it leaves the header and alpha unchanged.
        /// </summary>
        public void InitializeSecondAction(ActionFace actionFace, Dice dice)
        {
            bool addTimelessTag = true;
            if(actionFace is DiceFace && (actionFace as DiceFace).Timeless)
            {
                addTimelessTag = false;
            }
            InitializeActionDescription(actionFace.SecondBattleAction, actionFace.SecondModifiedActionValue, actionFace.SecondActionValue,
                actionNameText, actionDescriptionText, addTimelessTag, actionFace as DiceFace, dice);
        }

        /// <summary>
        /// Uses the instance's live amount and owner. Tag tinting always comes before action-name
        /// tinting here, whereas action descriptions let the data pick the order. The panel ends
        /// hidden.
        /// </summary>
        public void UpdateEffectDescriptionText(EffectInstance effectInstance, GameObject effectOwner)
        {
            ToggleInstanceTypeText(false);
            Effect effect = effectInstance.Effect;
            actionSprite.sprite = effect.EffectSprite;
            ToggleActionSprite(true);

            actionNameText.SetText(GetTintedDescriptionPurifyCorrupt(effect.GetEffectName()));
            AdjustNameTextSize(actionNameText);
            string description = effect.GetEffectDescription(effectInstance.EffectAmount, effectOwner);
            description = GetTintedDescriptionWithTags(description, effect.ExtraEffects, effect.Tags);

            if (effect.ActionFaceForDescriptions.Length != 0)
            {
                for (int i = 0; i < effect.ActionFaceForDescriptions.Length; i++)
                {
                    description = GetTintedDescriptionWithBattleActionAsTag(description, effect.ActionFaceForDescriptions[i].BattleAction);
                }
            }
            description = GetTintedDescriptionPurifyCorrupt(description);
            actionDescriptionText.SetText(description);
            SetAlphaToZero();
        }

        /// <summary>
        /// Overload with no instance: it passes NO_VALUE and a null owner, and leaves the header
        /// and alpha unchanged.
        /// </summary>
        public void UpdateEffectDescriptionText(Effect effect)
        {
            actionSprite.sprite = effect.EffectSprite;
            ToggleActionSprite(true);

            actionNameText.SetText(GetTintedDescriptionPurifyCorrupt(effect.GetEffectName()));
            AdjustNameTextSize(actionNameText);
            string description = effect.GetEffectDescription(EffectsValues.NO_VALUE,null);
            string newDescription = GetTintedDescriptionWithTags(description, effect.ExtraEffects, effect.Tags);
            if (effect.ActionFaceForDescriptions.Length != 0)
            {
                for (int i = 0; i < effect.ActionFaceForDescriptions.Length; i++)
                {
                    newDescription = GetTintedDescriptionWithBattleActionAsTag(newDescription, effect.ActionFaceForDescriptions[i].BattleAction);
                }

            }
            actionDescriptionText.SetText(GetTintedDescriptionPurifyCorrupt(newDescription));
        }

        /// <summary>
        /// The icon is shown only when the tag has a sprite. Apart from the purify/corrupt pass, no
        /// tag tinting is applied.
        /// </summary>
        public void UpdateTagDescriptionText(Tag tag)
        {
            if (tag.TagSprite)
            {
                actionSprite.sprite = tag.TagSprite;
                ToggleActionSprite(true);
            }
            else
            {
                ToggleActionSprite(false);
            }
            actionNameText.SetText(GetTintedDescriptionPurifyCorrupt(tag.GetTagName()));
            AdjustNameTextSize(actionNameText);
            actionDescriptionText.SetText(GetTintedDescriptionPurifyCorrupt(tag.GetTagDescription()));
        }

        /// <summary>
        /// Sets the sprite but leaves the icon holder's visibility and the header unchanged. The
        /// name is placed into the localized "ActionTag" pattern.
        /// </summary>
        public void UpdateBattleActionDescriptionAsTag(BattleAction battleAction, int amount)
        {
            if (!battleAction.BattleActionSprite)
            {
                actionSprite.sprite = battleAction.BaseBattleActionData.ActionSprite;
            }
            else
            {
                actionSprite.sprite = battleAction.BattleActionSprite;
            }
            actionNameText.SetText(GetTintedDescriptionPurifyCorrupt(string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("ActionTag"),
                battleAction.GetActionName())));
            AdjustNameTextSize(actionNameText);

            string finalDescription = "";
            // A timeless action gets an extra line with the localized timeless text, formatted
            // through the localized dot-at-the-end pattern.
            if (battleAction.Timeless)
            {
                string timelessText = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDotAtTheEndFormat(), 
                    ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Timeless_N"));
                finalDescription += "\n" + timelessText;
            }

            actionDescriptionText.SetText(GetTintedDescriptionPurifyCorrupt(battleAction.BaseBattleActionData.GetActionDescription(amount, battleAction,false) + finalDescription));
        }

        /// <summary>
        /// Unlike InitializeStarAbility, this shows the icon, leaves the name untinted, skips
        /// effect and tag tinting, and does not hide the panel.
        /// </summary>
        public void UpdateStarAbilityDescriptionText(StarAbility starAbility)
        {
            actionSprite.sprite = starAbility.StarAbilitySprite;
            ToggleActionSprite(true);

            actionNameText.SetText(starAbility.GetLocalizedName());
            AdjustNameTextSize(actionNameText);
            actionDescriptionText.SetText(GetTintedDescriptionPurifyCorrupt(starAbility.GetLocalizedDescription()));

        }

        /// <summary>
        /// Under joystick input, the glyphs of prompt-bearing buttons are hidden. Under keyboard
        /// input, the first glyph is shown when the data allows a prompt and does not hide it, and
        /// the second glyph is added only if configured. Buttons without the prompt flag never
        /// touch the glyphs.
        /// </summary>
        public void InitializeButtonDescription(ButtonDescriptionData buttonDescriptionData, int firstValue = -1)
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                if (buttonDescriptionData.ButtonWithJoystickKeyboardPrompt)
                {
                    joystickKeyboardGlyph.gameObject.SetActive(false);
                    secondJoystickKeyboardGlyph.gameObject.SetActive(false);
                }
            }
            else
            {
                if (buttonDescriptionData.CanShowButtonPrompt() && !buttonDescriptionData.HideJoystickKeyboardPrompt)
                {
                    if (buttonDescriptionData.ButtonWithJoystickKeyboardPrompt)
                    {
                        joystickKeyboardGlyph.gameObject.SetActive(true);
                        joystickKeyboardGlyph.InitializeExternal(buttonDescriptionData.ActionName);
                        if (buttonDescriptionData.SecondButtonWithJoystickKeyboardPrompt)
                        {
                            secondJoystickKeyboardGlyph.gameObject.SetActive(true);
                            LayoutRebuilder.ForceRebuildLayoutImmediate(secondJoystickKeyboardGlyphText);
                            secondJoystickKeyboardGlyph.InitializeExternal(buttonDescriptionData.SecondActionName);
                        }
                        else
                        {
                             secondJoystickKeyboardGlyph.gameObject.SetActive(false);
                        }
                        // Rebuilds the glyphs' parent layout so the newly shown glyphs are placed
                        // within this frame.
                        LayoutRebuilder.ForceRebuildLayoutImmediate(joystickKeyboardGlyph.transform.parent.GetComponent<RectTransform>());
                    }
                    
                }
                else
                {
                    if (buttonDescriptionData.ButtonWithJoystickKeyboardPrompt)
                    {
                        joystickKeyboardGlyph.gameObject.SetActive(false);
                        secondJoystickKeyboardGlyph.gameObject.SetActive(false);
                    }
                }
            }

            ToggleInstanceTypeText(false);
            ToggleActionSprite(false);
            actionDescriptionText.gameObject.SetActive(true);
            actionNameText.SetText(buttonDescriptionData.ButtonName);
            AdjustNameTextSize(actionNameText, buttonDescriptionData.IgnoreNameLineBreakCheck);

            // ForceMeshUpdate makes GetRenderedValues measure the text just set, and the name box
            // is then narrowed to that rendered width.
            if (buttonDescriptionData.ButtonWithJoystickKeyboardPrompt)
            {
                actionNameText.ForceMeshUpdate();
                RectTransform nameTextRT = actionNameText.GetComponent<RectTransform>();
                nameTextRT.sizeDelta = new Vector2((actionNameText.GetRenderedValues(true)).x, nameTextRT.sizeDelta.y);
            }


            string description = buttonDescriptionData.ButtonDescription;
            // A firstValue of -1 or lower means no value. For example, 3 fills the first
            // placeholder of the description via SmartFormat.
            if (firstValue > -1)
            {
                description = Smart.Format(description, firstValue);
            }
            description = GetTintedDescriptionWithTags(description, buttonDescriptionData.GetEffects(), buttonDescriptionData.Tags);
            // A data-specific localization step that runs after tag tinting but before the final
            // purify/corrupt pass.
            description = buttonDescriptionData.GetAfterTintingLocalizedDescription(description);
            actionDescriptionText.SetText(GetTintedDescriptionPurifyCorrupt(description));
            SetAlphaToZero();
        }

        /// <summary>
        /// Hides the header and icon, tints the modifier's effects and tags, then each listed
        /// action name, and ends hidden.
        /// </summary>
        public void InitializeRunModifier(RunModifier runModifier)
        {
            ToggleInstanceTypeText(false);
            ToggleActionSprite(false);
            actionDescriptionText.gameObject.SetActive(true);

            actionNameText.SetText(runModifier.GetLocalizedName());
            AdjustNameTextSize(actionNameText);
            string description = GetTintedDescriptionWithTags(runModifier.GetLocalizedDescription(), runModifier.Effects, runModifier.Tags);

            for (int i = 0; i < runModifier.ActionFaceForDescriptions.Length; i++)
            {
                description = GetTintedDescriptionWithBattleActionAsTag(description, runModifier.ActionFaceForDescriptions[i].BattleAction);
            }

            actionDescriptionText.SetText(GetTintedDescriptionPurifyCorrupt(description));
            SetAlphaToZero();
        }

        /// <summary>
        /// The same amount is passed as both modified and base value, so the extra value is 0. No
        /// dice or dice face is given, and the header shows the localized over-corruption label.
        /// </summary>
        public void InitializeOverCorruptedAction(OverCorruptionAction overCorruptionAction)
        {
            string instanceTypeString = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("OverCorruption");
            ToggleInstanceTypeText(true, instanceTypeString);

            InitializeActionDescription(overCorruptionAction.BattleAction,
                overCorruptionAction.ActionAmount,overCorruptionAction.ActionAmount, actionNameText, actionDescriptionText,false,null,null);

            SetAlphaToZero();
        }

        /// <summary>
        /// The name combines the omen's name with an owner: the event blessing name for event
        /// tiers, otherwise the neutral label or the character's name.
        /// </summary>
        public void InitializeOmenDescription(OmenData omenData, OmenInstance omenInstance)
        {
            actionDescriptionText.gameObject.SetActive(true);
            ToggleInstanceTypeText(false);
            ToggleActionSprite(false);

            string characterOwner = "";
            if (omenData.OmenTier.EventTier)
            {
                characterOwner = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(omenData.OmenTier.EventBlessingNameID);
            }
            else
            {
                // When Character.CharacterEnum tests true, the owner shown is the localized
                // neutral label instead of the character's name.
                if (omenData.Character.CharacterEnum)
                {
                    characterOwner = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedNeutral();
                }
                else
                {
                    characterOwner = omenData.Character.LocalizedCharacterName;
                }
            }
            //Name and Tier
            string actionNameTextFinal = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDiceTypeCharacterOwnerFormatt(), omenData.GetOmenName(),characterOwner);

            string chapterAppearanceText = omenData.GetChapterAppearanceText();
            // A non-empty chapter text wraps the already formatted name in the same owner format a
            // second time.
            if (chapterAppearanceText != "")
            {
                actionNameTextFinal = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDiceTypeCharacterOwnerFormatt(),
                    actionNameTextFinal, chapterAppearanceText);
            }
            actionNameText.SetText(actionNameTextFinal);

            // The muted suffix is added only when an instance is given, the omen is MuteForMod and
            // the instance is a Compendium one.
            if (omenInstance != null)
            {
                if (omenData.MuteForMod && omenInstance.Compendium)
                {
                    actionNameText.text += ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedMuted();
                }
            }



            AdjustNameTextSize(actionNameText);

            string description = omenData.OmenConvertedDescription();
            // The linked action's effects and tags are tinted only when a battle action is
            // enabled. Its name is also tinted when it is enabled as a tag, with the data choosing
            // whether that comes before or after.
            if (omenData.EnableBattleAction)
            {
                BaseBattleActionData baseBattleActionData = omenData.BattleAction.BaseBattleActionData;

                if (omenData.EnableBattleActionAsTag)
                {
                    if (omenData.TintBattleActionBeforeEffectsAndTags)
                    {
                        description = GetTintedDescriptionWithBattleActionAsTag(description, omenData.BattleAction);
                        description = GetTintedDescriptionWithTags(description, baseBattleActionData.Effects, baseBattleActionData.GetTags(), omenData.TintWholeWordOnlyGerman);
                    }
                    else
                    {
                        description = GetTintedDescriptionWithTags(description, baseBattleActionData.Effects, baseBattleActionData.GetTags(), omenData.TintWholeWordOnlyGerman);
                        description = GetTintedDescriptionWithBattleActionAsTag(description, omenData.BattleAction);
                    }

                }
                else
                {
                    description = GetTintedDescriptionWithTags(description, baseBattleActionData.Effects, baseBattleActionData.GetTags(), omenData.TintWholeWordOnlyGerman);
                }


            }
            // The omen's own effects and tags are always tinted, followed by each listed action
            // name.
            description = GetTintedDescriptionWithTags(description, omenData.Effects, omenData.Tags, omenData.TintWholeWordOnlyGerman);


            for (int i = 0; i < omenData.ActionFaceForDescriptions.Length; i++)
            {
                description = GetTintedDescriptionWithBattleActionAsTag(description, omenData.ActionFaceForDescriptions[i].BattleAction);
            }

            // Drawback omens also get tinting for both their good and bad actions' effects and
            // tags, good first.
            if (omenData is GainSomethingWithDrawBackOmenData)
            {
                GainSomethingWithDrawBackOmenData gainSomethingWithDrawBackOmenData = omenData as GainSomethingWithDrawBackOmenData;
                BaseBattleActionData goodBaseBattleActionData = gainSomethingWithDrawBackOmenData.GoodEffectAction.BaseBattleActionData;
                BaseBattleActionData badBaseBattleActionData = gainSomethingWithDrawBackOmenData.BadEffectAction.BaseBattleActionData;

                description = GetTintedDescriptionWithTags(description, goodBaseBattleActionData.Effects, goodBaseBattleActionData.GetTags(), omenData.TintWholeWordOnlyGerman);
                description = GetTintedDescriptionWithTags(description, badBaseBattleActionData.Effects, badBaseBattleActionData.GetTags(), omenData.TintWholeWordOnlyGerman);
            }


            actionDescriptionText.SetText(GetTintedDescriptionPurifyCorrupt(description));
            SetAlphaToZero();
        }

        public void InitializeStarAbility(StarAbility starAbility)
        {
            ToggleInstanceTypeText(false);
            ToggleActionSprite(false);

            actionNameText.SetText(starAbility.GetLocalizedName(true));
            AdjustNameTextSize(actionNameText);

            string description = GetTintedDescriptionWithTags(starAbility.GetLocalizedDescription(), starAbility.Effects, starAbility.Tags);

            actionDescriptionText.SetText(GetTintedDescriptionPurifyCorrupt(description));
            SetAlphaToZero();
        }

        [Button]
        public void SetAlphaToZero()
        {
            if (noAnimation)
            {
                gameObject.SetActive(false);
                return;
            }
            if (enableCanvasGroup)
            {
                canvasGroup.alpha = 0;
                gameObject.SetActive(true);
                if (enableActionDescriptionInstanceExtraTags)
                {
                    actionDescriptionInstanceExtraTags.SetAlphaToZero();
                }
                if (enableDieFacesPanel)
                {
                    dieFacesPanel.GetComponent<CanvasGroup>().alpha = 0;
                }
            }
        }

        [Button]
        public void SetAlphaToOne()
        {
            if (noAnimation)
            {
                gameObject.SetActive(true);
                return;
            }
            if (enableCanvasGroup)
            {
                canvasGroup.alpha = 1;
                gameObject.SetActive(true);
                if (enableActionDescriptionInstanceExtraTags)
                {
                    actionDescriptionInstanceExtraTags.SetAlphaToOne();
                }
                if (enableDieFacesPanel)
                {
                    dieFacesPanel.GetComponent<CanvasGroup>().alpha = 1;
                }
            }
        }

        /// <summary>
        /// Starts coroutines toward alpha 1 or 0 on this panel and the die-faces panel, and
        /// forwards the fade to the nested instance. If the object is inactive in the hierarchy,
        /// nothing happens, nested panels included. Fading out leaves the object active at alpha 0.
        /// </summary>
        public void Fade(bool fadeIn)
        {
            if (noAnimation)
            {
                gameObject.SetActive(fadeIn);
                return;
            }
            if (enableCanvasGroup)
            {
                if (gameObject.activeInHierarchy)
                {
                    int fadeValueEnd = fadeIn == true ? 1 : 0;
                    StartCoroutine(canvasGroup.FadeCanvasGroupCoroutine(fadeDuration, fadeValueEnd, fadeCurve));
                    if (enableActionDescriptionInstanceExtraTags)
                    {
                        actionDescriptionInstanceExtraTags.Fade(fadeIn);
                    }
                    if (enableDieFacesPanel)
                    {
                        StartCoroutine(dieFacesPanel.GetComponent<CanvasGroup>().FadeCanvasGroupCoroutine(fadeDuration, fadeValueEnd, fadeCurve));
                    }
                }
            }
        }
    }
}
