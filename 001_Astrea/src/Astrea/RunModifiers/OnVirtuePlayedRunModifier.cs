/*
 * Registers a play-X-virtues omen action with RunModifiersManager and uses that omen data's
 * converted description as its text.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "OnVirtuePlayedRunModifier", menuName = "Data/RunModifiers/OnVirtuePlayedRunModifier", order = 0)]
    public class OnVirtuePlayedRunModifier : RunModifier
    {
        [Header("Specifics")]
        [SerializeField] private PlayXVirtuesOmenData playXVirtuesOmenData;

        public override void Initialize()
        {
            // OmenAction is called with null, and the result is added to the list rather than
            // assigned, so it sits alongside other registered actions.
            ReferenceSingleton<RunModifiersManager>.Instance.OnVirtuePlayedRunModifierActions.Add(playXVirtuesOmenData.OmenAction(null));
        }
        
        public override string GetLocalizedDescription()
        {
            return playXVirtuesOmenData.OmenConvertedDescription();
        }
    }
}
