/*
 * Animates the transmutation circle event panel. Initialize resets its look each time the panel is
 * set up. A pressed button animates it only when its action is a
 * ChangeCorruptOrPurifyToAnotherActionEventAction.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class TransmutationCircleEventVisualFeedback : EventVisualFeedback
    {
        [SerializeField] private Image transmutationCircleFinalDrawingImage;
        [SerializeField] private DOTweenAnimation[] transmutationCircleBaseZoomOutAnimations;
        [SerializeField] private DOTweenAnimation doTweenShake;

        public override void Initialize(EventsPanel eventsPanel)
        {
            base.Initialize(eventsPanel);

            // Hiding the drawing and rewinding the tweens gives every setup the same starting
            // state before a button plays them.
            transmutationCircleFinalDrawingImage.GetComponent<FadeCanvasGroup>().CanvasGroup.alpha = 0;
            transmutationCircleBaseZoomOutAnimations.InteractThroughItems(item => item.DORewind());
            doTweenShake.DORewind();
        }

        protected override void OnEventButtonPressed(EventAction eventAction)
        {
            if (eventAction is ChangeCorruptOrPurifyToAnotherActionEventAction)
            {
                ChangeCorruptOrPurifyToAnotherActionEventAction changeCorruptOrPurifyToAnotherActionEventAction = eventAction as ChangeCorruptOrPurifyToAnotherActionEventAction;
                // The final drawing comes from the chosen action, then fades in while the zoom-out
                // and shake tweens play from their rewound start.
                transmutationCircleFinalDrawingImage.sprite = changeCorruptOrPurifyToAnotherActionEventAction.TransmutationCircleFinalDrawing;

                transmutationCircleFinalDrawingImage.GetComponent<FadeCanvasGroup>().Fade(true, null, -1f);
                transmutationCircleBaseZoomOutAnimations.InteractThroughItems(item => item.DOPlay());
                doTweenShake.DOPlay();
            }
        }
    }
}
