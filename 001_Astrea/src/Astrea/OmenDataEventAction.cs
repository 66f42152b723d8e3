/*
 * Base event action that grants an omen behind a panel fade. ExecuteAction registers a
 * return-from-fade redraw with an empty description and then calls FadeEventsPanelWithAction,
 * which CrimsonVaultOmenDataEventAction also uses. Inside the fade callback, the optional
 * omen-chosen event fires with this omen before the panel is cleaned.
 */
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OmenDataEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/OmenDataEventAction")]
    public class OmenDataEventAction : EventAction
    {
        [SerializeField]
        protected OmenData omenData;
        [SerializeField]
        protected BoolActionEvent OnFadeEventsPanelWithAction;
        [SerializeField]
        protected bool enableOnOmenRewardChosenEvent;
        /// <summary>
        /// ShowIf shows this field in the inspector only while the flag above is set. The flag, not
        /// the field, decides whether the event is raised.
        /// </summary>
        [SerializeField]
        [ShowIf("enableOnOmenRewardChosenEvent")]
        protected OmenDataEvent OnOmenRewardChosenEvent;

        public OmenData OmenData => omenData;

        public override void ExecuteAction(EventButton eventButton)
        {
            EventsPanel eventsPanel = eventButton.EventsPanel;
            // This is set before the fade, so the redraw is ready when the panel returns.
            eventsPanel.SetComingBackFromFadeAction(() =>
            {
                eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(eventButton.ButtonIndex, true, customEventButtonOnUpdate, "", false, false);
            });
            FadeEventsPanelWithAction(eventsPanel);
        }

        protected void FadeEventsPanelWithAction(EventsPanel eventsPanel)
        {
            OnFadeEventsPanelWithAction.Raise(false, () =>
            {
                if (enableOnOmenRewardChosenEvent)
                {
                    OnOmenRewardChosenEvent.Raise(omenData);
                }
                eventsPanel.CleanEventDescriptionAndButtons(false);
            });
        }

        public override void InitializeActionDescriptionPanel(ActionDescriptionPanel actionDescriptionPanel)
        {
            actionDescriptionPanel.InitializeOmenInstance(omenData);
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            // The given ID is ignored; the shared GainResource template is filled with the omen's
            // name.
            return Smart.Format(LocalizationManager.Instance.GetLocalizedString("GainResource"), omenData.GetOmenName());
        }
    }
}
