/*
 * Omen action for the crimson vault choice. The serialized firstClick flag decides the step: the
 * first step plays the crimson vault animation and redraws the buttons at once. The second step
 * fades the panel through the inherited omen fade and redraws the buttons after it.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CrimsonVaultOmenDataEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/CrimsonVaultOmenDataEventAction")]
    public class CrimsonVaultOmenDataEventAction : OmenDataEventAction
    {
        [SerializeField]
        bool firstClick;
        [SerializeField]
        ReefRuinsButtonCustomEventSetup reefRuinsButtonCustomEventSetup;

        public override void ExecuteAction(EventButton eventButton)
        {
            EventsPanel eventsPanel = eventButton.EventsPanel;
            if (firstClick)
            {
                reefRuinsButtonCustomEventSetup.ChangeSkeletonAnimationCrimsonVault(eventButton);
                eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(eventButton.ButtonIndex, true, customEventButtonOnUpdate, "", false, false);
            }
            else
            {
                // This is registered before the fade starts, so the redraw is ready when the panel
                // comes back. The redraw uses the base per-button description from the reef ruins
                // setup.
                eventsPanel.SetComingBackFromFadeAction(() =>
                {
                    eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(eventButton.ButtonIndex, true, customEventButtonOnUpdate, reefRuinsButtonCustomEventSetup.GetBaseButtonPressedEventDescription(eventButton.ButtonIndex), false, false);
                });
                FadeEventsPanelWithAction(eventsPanel);
            }
        }
    }
}
