/*
 * Runs a one-shot tutorial step that highlights the soul-heat display, shows its tooltip and waits
 * for the player to dismiss it before battle starts. PlayHighlightAnimationAndShowTooltip animates
 * the threshold down, then hovers the tooltip and enables input half a second later. Dismissal
 * comes from Update for a joystick select or from OnMouseClicked otherwise, and both ignore input
 * while paused. Dismissing animates the threshold back, switches to InitializeBattleState and
 * destroys this object; until then the options and resume handlers hide and reshow the tooltip.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using GalreNia.Variables;

namespace Astrea
{
    public class SothisTutorialHandler : HighlightHandler
    {
        [SerializeField] private ZoomableInstanceReference soulHeatZoomableInstanceReference;

        private bool enableInput = false;
        private bool turnOffTutorialInputReceived = false;

        private void Start()
        {
            // Starts at the same value the dismissal animation returns to.
            highlightSpriteRenderer.SetRendererFloat(mpb, "_Threshold", 8f);
        }

        public void PlayHighlightAnimationAndShowTooltip()
        {
            HighLightAnimation("_Threshold", 0.02f, () =>
            {
                soulHeatZoomableInstanceReference.Value.OnMouseOver();
                StartCoroutine(TooltipShowedStartDelayToInput());
            });
        }

        private IEnumerator TooltipShowedStartDelayToInput()
        {
            yield return new WaitForSeconds(0.5f);
            enableInput = true;
        }

        private void Update()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsPaused) return;
            if (!enableInput) return;

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                if (ReferenceSingleton<InputManager>.Instance.GetSelectButtonUp())
                {
                    TurnOffHighlightAndTooltipAndInitializeBattle();
                }
            }
        }

        public void OnMouseClicked()
        {
            // Mouse clicks are ignored while a joystick is in use, so then only Update's
            // select-button path can dismiss.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) return;
            if (ReferenceSingleton<InputManager>.Instance.IsPaused) return;
            if (!enableInput) return;

            TurnOffHighlightAndTooltipAndInitializeBattle();
        }

        private void TurnOffHighlightAndTooltipAndInitializeBattle()
        {
            // Set first so the pause handlers stop reshowing the tooltip during the closing
            // animation.
            turnOffTutorialInputReceived = true;
            soulHeatZoomableInstanceReference.Value.OnMouseExit();
            HighLightAnimation("_Threshold", 8f, () =>
            {
                ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.InitializeBattleState);
                Destroy(gameObject);
            });
        }

        public void OnOptionsButtonPressedAlternative()
        {
            if (!turnOffTutorialInputReceived)
            {
                soulHeatZoomableInstanceReference.Value.OnMouseExit();
            }
        }

        public void OnResumeButtonPressed()
        {
            if (!turnOffTutorialInputReceived)
            {
                soulHeatZoomableInstanceReference.Value.OnMouseOver();
            }
        }
    }
}
