/*
 * Hides the idol object when any event button is pressed, whatever its action.
 */
using UnityEngine;

namespace Astrea
{
    public class TempleOfTheBlindGodEventVisualFeedback : EventVisualFeedback
    {
        [SerializeField] private GameObject idolObject;

        protected override void OnEventButtonPressed(EventAction eventAction)
        {
            idolObject.SetActive(false);
        }
    }
}
