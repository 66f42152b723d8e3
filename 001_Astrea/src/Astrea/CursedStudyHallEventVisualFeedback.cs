/*
 * Visual feedback for an event in which ghost canvas groups are tied to event actions. On
 * initialize every group is made fully visible. When a button is pressed, the groups whose action
 * matches the pressed action fade out.
 */
namespace Astrea
{
    using UnityEngine;

    public class CursedStudyHallEventVisualFeedback : EventVisualFeedback
    {
        [SerializeField]
        private GhostsFadeCanvasGroups[] ghostsFadeCanvasGroups;

        public override void Initialize(EventsPanel eventsPanel)
        {
            base.Initialize(eventsPanel);

            // Resets each ghost's canvas groups to alpha 1 after the base initialization.
            ghostsFadeCanvasGroups.InteractThroughItems((GhostsFadeCanvasGroups item) => {

                item.FadeCanvasGroups.InteractThroughItems((FadeCanvasGroup _item) => {

                    _item.CanvasGroup.alpha = 1.0f;
                });
            });
        }

        //  On Button Pressed
        protected override void OnEventButtonPressed(EventAction eventAction)
        {
            // Checks every entry, so several ghost sets tied to the same action all fade. Entries
            // with other actions stay visible.
            for (int i = 0; i < ghostsFadeCanvasGroups.Length; i++)
            {
                if (ghostsFadeCanvasGroups[i].EventAction == eventAction)
                {
                    ghostsFadeCanvasGroups[i].FadeCanvasGroups.InteractThroughItems((FadeCanvasGroup item) => {

                        item.Fade(false);
                    });
                }
            }
        }

        /// <summary>
        /// Pairs a set of canvas groups with the action whose button hides them.
        /// </summary>
        [System.Serializable]
        public struct GhostsFadeCanvasGroups
        {
            public FadeCanvasGroup[] FadeCanvasGroups;
            public EventAction EventAction;
        }
    }
}
