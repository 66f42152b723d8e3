/*
 * Omen event action that, when pressed, fades the events panel. When the panel returns, it
 * rewrites the description with a fixed localized text and the custom update button. Its result
 * text is just the omen's name.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
namespace Astrea
{
    [CreateAssetMenu(fileName = "DustyAmphitheaterOmenDataEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/DustyAmphitheaterOmenDataEventAction", order = 0)]
    public class DustyAmphitheaterOmenDataEventAction : OmenDataEventAction
    {
        private const string dustyAmphitheaterButtonPressedEventDescriptionID = "DustyAmphitheaterButtonPressedEventDescription";

        public override void ExecuteAction(EventButton eventButton)
        {
            EventsPanel eventsPanel = eventButton.EventsPanel;

            // The return action is registered before the fade is started, so it is already in
            // place when the panel comes back.
            eventsPanel.SetComingBackFromFadeAction(() =>
            {
                eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(-1, true, customEventButtonOnUpdate, GetLocalizedString(dustyAmphitheaterButtonPressedEventDescriptionID));

            });
            FadeEventsPanelWithAction(eventsPanel);
        }
        public override string GetEventButtonResultText(string resultTextID)
        {
            return omenData.GetOmenName();
        }
    }
}
