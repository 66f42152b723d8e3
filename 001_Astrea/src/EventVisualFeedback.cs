/*
 * Base component that subscribes to an EventsPanel's button-pressed callback in Initialize and
 * unsubscribes on disable; subclasses override OnEventButtonPressed to react.
 */
using UnityEngine;
using Astrea;

public class EventVisualFeedback : MonoBehaviour
{
    private EventsPanel eventsPanel;
    public virtual void Initialize(EventsPanel eventsPanel)
    {
        this.eventsPanel = eventsPanel;
        eventsPanel.onEventButtonPressed += OnEventButtonPressed;
    }
    void OnDisable()
    {
        eventsPanel.onEventButtonPressed -= OnEventButtonPressed;
    }
    protected virtual void OnEventButtonPressed(EventAction eventAction)
    {

    }
}
