/*
 * Drives the outline of one dice in battle by moving its whole transform hierarchy between four
 * outline layers and, in a low-quality mode, by fading sprite renderers. The choose-state handlers
 * decide by owner (player, companion or enemy) whether the outline goes on or off. Each of them
 * ends in ToggleOutline or PlayActionBrightnessAnimation. Colour follows mustUse throughout: the
 * red layer and must-use materials when it is set, and blue and player materials otherwise. The
 * transition methods raise events so that listeners can colour the transition layer, and they keep
 * the sprite materials in step.
 */
using GalreNia.Events;
using GalreNia.Variables;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using GalreNia.References;
using Astrea.BattleActions;

namespace Astrea
{
    public class DiceInstanceOutlineHandler : ActionInstanceOutlineHandler
    {
        #region Dice Outline Handler

        [Header("Dice Outline Handler")]

        [SerializeField]
        private BoolEvent OnPlayActionBrightnessAnimation;

        [SerializeField]
        private BoolEvent OnSetTransitionOutlineLayerColor;

        [SerializeField]
        private VoidEvent OnSetTransitionOutlineLayerNoColor;

        [SerializeField]
        private SpriteRenderer lowQualityOutline;
        [SerializeField]
        private SpriteRenderer lowQualityOutlineAdditive;

        #region Brightness Animation Dice Instance

        [Header("Brightness Animation Dice Instance")]

        [SerializeField]
        protected Material playerDiceOutlineBrightness;
        [SerializeField]
        protected Material mustUseOutlineBrightness;

        #endregion Brightness Animation Dice Instance

        #region Variables

        /// <summary>
        /// Cast with as, so this is null when the base actionInstance is not a DiceInstance; every
        /// method below that reads it assumes it is one.
        /// </summary>
        private DiceInstance diceInstance
        {
            get
            {
                return actionInstance as DiceInstance;
            }
        }

        /// <summary>
        /// Follows the dice's choose-dice reference down to its battle action. The cast yields null
        /// unless that action is a ChooseDiceAction, and OnChooseDiceState needs one before it
        /// calls CheckCondition.
        /// </summary>
        private ChooseDiceAction chooseDiceAction
        {
            get
            {
                return diceInstance.ChooseDiceActionInstanceReference.Value.ActionFace.BattleAction as ChooseDiceAction;
            }
        }

        /// <summary>
        /// Layer indices applied to the action instance and all its children by
        /// SetLayerAndChildLayers; an outline state is just which of these four the hierarchy sits
        /// on.
        /// </summary>
        private readonly int LAYER_NO_OUTLINE = 6;
        private readonly int LAYER_BLUE_OUTLINE = 7;
        private readonly int LAYER_RED_OUTLINE = 8;
        private readonly int LAYER_TRANSITION_OUTLINE = 9;

        /// <summary>
        /// Gates every low-quality sprite branch in this class. Start sets it false, and while it
        /// is false the fades, material swaps and brightness pulse are all skipped.
        /// </summary>
        private bool lowQualityOutlineEnabled = true;

        private Coroutine lowQualityCoroutine;

        /// <summary>
        /// While this is non-null, UpdateLowQualityOutlineMaterial leaves the additive sprite's
        /// alpha alone.
        /// </summary>
        private Coroutine lowQualityBrightnessCoroutine;

        #endregion Variables

        #region Unity Methods

        /// <summary>
        /// Hides both low-quality sprites and clears the gate, so from here on only the layer
        /// changes show an outline.
        /// </summary>
        private void Start()
        {
            lowQualityOutline.gameObject.SetActive(false);
            lowQualityOutlineAdditive.gameObject.SetActive(false);
            lowQualityOutlineEnabled = false;
        }

        #endregion Unity Methods

        #region Dice Choose States

        /// <summary>
        /// A dice that fails the choose condition, has its action disabled or sits on the cast
        /// space loses its outline, unless it is being dragged, in which case its layers are left
        /// as they are. A dice that passes gets the brightness pulse, which also turns the outline
        /// on, unless dragging is set.
        /// </summary>
        public void OnChooseDiceState()
        {
            if (!chooseDiceAction.CheckCondition(diceInstance) || !diceInstance.ActionEnabled || diceInstance.DiceState == DiceState.OnBattleActionCastSpace)
            {
                if (diceInstance.DiceState == DiceState.Dragged)
                {
                    return;
                }

                ToggleOutline(false);
            }
            else
            {
                if (!dragging)
                {
                    PlayActionBrightnessAnimation();
                }
            }
        }

        /// <summary>
        /// Enemy dice go dark. Companion dice light up only when their face's battle action gives
        /// dice logic for the modified value and the action is enabled. Every other owner lights
        /// up.
        /// </summary>
        public void OnEndChooseDiceState()
        {
            if (diceOwnerEnum == DiceOwnerEnum.ENEMY)
            {
                ToggleOutline(false);
            }
            else if (diceOwnerEnum == DiceOwnerEnum.COMPANION)
            {
                if (actionFace.BattleAction.GetDiceActionLogic(actionFace.ModifiedActionValue) != null && actionEnabled)
                {
                    ToggleOutline(true);
                }
                else
                {
                    ToggleOutline(false);
                }
            }
            else
            {
                ToggleOutline(true);
            }
        }

        /// <summary>
        /// Only player dice go through the full choose check; others are darkened unless being
        /// dragged.
        /// </summary>
        public void OnChoosePlayerDiceState()
        {
            if (diceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                OnChooseDiceState();
            }
            else
            {
                if (diceInstance.DiceState == DiceState.Dragged)
                {
                    return;
                }

                ToggleOutline(false);
            }
        }

        /// <summary>
        /// Unlike OnEndChooseDiceState, this has no branch for enemies or for companions without
        /// logic, so those dice keep whatever layer they already have.
        /// </summary>
        public void OnEndChoosePlayerDiceState()
        {
            if (diceOwnerEnum == DiceOwnerEnum.COMPANION)
            {
                if (actionFace.BattleAction.GetDiceActionLogic(actionFace.ModifiedActionValue) != null && actionEnabled)
                {
                    ToggleOutline(true);
                }
            }
            else if (diceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                ToggleOutline(true);
            }
        }

        public void OnChooseEnemyDiceState()
        {
            if (diceOwnerEnum == DiceOwnerEnum.ENEMY)
            {
                OnChooseDiceState();
            }
            else
            {
                if (diceInstance.DiceState == DiceState.Dragged)
                {
                    return;
                }

                ToggleOutline(false);
            }
        }

        public void OnEndChooseEnemyDiceState()
        {
            OnEndChooseDiceState();
        }

        #endregion Dice Choose States

        #region Events

        public void OnCancelActionButtonPressed()
        {
            OnEndChooseDiceState();
        }

        public void OnStartChooseActionState()
        {
            OnEndChooseDiceState();
        }

        /// <summary>
        /// Acts only in low-quality mode, and only on the dice that is the battle's current action
        /// instance, where it swaps in the highlight material. The null check stops a null
        /// actionInstance from matching.
        /// </summary>
        public void OnSetTransitionOutlineLayerYellowHighlightColor()
        {
            if (lowQualityOutlineEnabled && ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance != null)
            {
                if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance == this.actionInstance)
                {
                    lowQualityOutline.material = highlightOutline;
                }
            }
        }

        #endregion Events

        #region Functions

        /// <summary>
        /// Returns early on an inactive object, because Unity cannot start the fade coroutine
        /// there. Turning on picks red for mustUse and blue otherwise, then refreshes the
        /// materials. A companion with its action disabled instead goes to the no-outline layer and
        /// returns before any material change.
        /// </summary>
        public override void ToggleOutline(bool toggle, bool animation = true)
        {
            if (!base.gameObject.activeInHierarchy)
            {
                return;
            }

            if (toggle)
            {
                if (diceOwnerEnum == DiceOwnerEnum.COMPANION)
                {
                    if (!diceInstance.ActionEnabled)
                    {
                        actionInstance.transform.SetLayerAndChildLayers(LAYER_NO_OUTLINE);
                        ToggleLowQualityOutline(toggle);

                        return;
                    }
                }

                if (mustUse)
                {
                    actionInstance.transform.SetLayerAndChildLayers(LAYER_RED_OUTLINE);
                }
                else
                {
                    actionInstance.transform.SetLayerAndChildLayers(LAYER_BLUE_OUTLINE);
                }

                ToggleLowQualityOutline(toggle);

                UpdateLowQualityOutlineMaterial();
            }
            else
            {
                actionInstance.transform.SetLayerAndChildLayers(LAYER_NO_OUTLINE);
                ToggleLowQualityOutline(toggle);
            }
        }

        /// <summary>
        /// Stops any running fade, then moves lowQualityOutline's alpha from its current value
        /// toward 1 or 0 over 0.2 s. Starting from the current alpha lets a reversal mid-fade
        /// continue smoothly: at alpha 0.6, toggling off runs from 0.6 to 0.
        /// </summary>
        private void ToggleLowQualityOutline(bool toggle)
        {
            if (lowQualityOutlineEnabled)
            {
                if (lowQualityCoroutine != null)
                {
                    StopCoroutine(lowQualityCoroutine);
                    lowQualityCoroutine = null;
                }

                float startValue = lowQualityOutline.Alpha();
                int targetValue = toggle ? 1 : 0;
                lowQualityCoroutine = StartCoroutine(CoroutineUtility.CurveRoutine(0.2f, (t, v) => { lowQualityOutline.SetAlpha(Mathf.Lerp(startValue, targetValue, v)); }, () => { lowQualityCoroutine = null; }));
            }
        }

        /// <summary>
        /// The colour event is raised with mustUse before the hierarchy moves to the transition
        /// layer.
        /// </summary>
        public void SetTransitionOutlineLayer()
        {
            OnSetTransitionOutlineLayerColor.Raise(mustUse);
            actionInstance.transform.SetLayerAndChildLayers(LAYER_TRANSITION_OUTLINE);

            UpdateLowQualityOutlineMaterial();
        }

        /// <summary>
        /// Same colour event and material sync as SetTransitionOutlineLayer, but the layer is left
        /// as it is.
        /// </summary>
        public void UpdateTransitionOutlineLayer()
        {
            OnSetTransitionOutlineLayerColor.Raise(mustUse);

            UpdateLowQualityOutlineMaterial();
        }

        /// <summary>
        /// Fades the low-quality sprite out instead of recolouring it.
        /// </summary>
        public void SetTransitionOutlineLayerNoColor()
        {
            OnSetTransitionOutlineLayerNoColor.Raise();
            actionInstance.transform.SetLayerAndChildLayers(LAYER_TRANSITION_OUTLINE);

            ToggleLowQualityOutline(false);
        }

        #endregion Functions

        #region Actions

        /// <summary>
        /// Skipped for a discarding or dragged dice. In low-quality mode the previous pulse is
        /// stopped before the new one starts, so two pulses never drive the additive alpha
        /// together.
        /// </summary>
        protected override void PlayActionBrightnessAnimation()
        {
            if (!actionInstance.Discarding && diceInstance.DiceState != DiceState.Dragged)
            {
                Shake();
                ToggleOutline(true);
                OnPlayActionBrightnessAnimation.Raise(mustUse);

                if (lowQualityOutlineEnabled)
                {
                    if (lowQualityBrightnessCoroutine != null)
                    {
                        StopCoroutine(lowQualityBrightnessCoroutine);
                    }

                    lowQualityBrightnessCoroutine = StartCoroutine(LowQualityActionBrightnessAnimation());
                }
            }
        }

        /// <summary>
        /// Both sprites take their material from the same flag. When no pulse is running, the
        /// additive alpha is reset to 0, so a material change never shows a leftover bright frame.
        /// </summary>
        private void UpdateLowQualityOutlineMaterial()
        {
            if (lowQualityOutlineEnabled)
            {
                lowQualityOutline.material = mustUse ? mustUseOutline : playerDiceOutline;
                lowQualityOutlineAdditive.material = mustUse ? mustUseOutlineBrightness : playerDiceOutlineBrightness;

                if (lowQualityBrightnessCoroutine == null)
                {
                    lowQualityOutlineAdditive.SetAlpha(0);
                }
            }
        }

        /// <summary>
        /// Alpha goes from 0 to 1 along the on curve, holds for the stay duration, then goes from 1
        /// to 0 along the off curve. The handle is cleared only at the end, so the material refresh
        /// skips its alpha reset for the whole pulse.
        /// </summary>
        private IEnumerator LowQualityActionBrightnessAnimation()
        {
            yield return StartCoroutine(CoroutineUtility.CurveRoutine(brightnessOnDurationReference.Value, brightnessOnCurveReference.Value, (t, v) => { lowQualityOutlineAdditive.SetAlpha(Mathf.Lerp(0, 1, v)); }));
            yield return new WaitForSeconds(brightnessStayBrightDurationReference.Value);
            yield return StartCoroutine(CoroutineUtility.CurveRoutine(brightnessOffDurationReference.Value, brightnessOffCurveReference.Value, (t, v) => { lowQualityOutlineAdditive.SetAlpha(Mathf.Lerp(1, 0, v)); }));
            //Fixes bug where Alpha goes back to 1 for no reason, if this turns out to be not necessary anymore it won't break anything as the coroutine is getting set to null semi immediately
            yield return InvokeAlternatives.WaitForFrames(3);

            lowQualityBrightnessCoroutine = null;
        }

        #endregion Actions

        #endregion Dice Outline Handler
    }
}
