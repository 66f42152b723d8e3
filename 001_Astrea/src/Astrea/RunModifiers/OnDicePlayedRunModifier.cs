/*
 * Registers a dice-tier omen action with RunModifiersManager and takes its displayed description
 * from the same omen data.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "OnDicePlayedRunModifier", menuName = "Data/RunModifiers/OnDicePlayedRunModifier", order = 0)]
    public class OnDicePlayedRunModifier : RunModifier
    {
        [Header("Specifics")]
        [SerializeField] private OnSpecificDiceTierOmenData onSpecificDiceTierOmenData;

        public override void Initialize()
        {
            // GetOmenAction is called with null, and the action it returns is added to the
            // manager's list rather than replacing earlier entries.
            ReferenceSingleton<RunModifiersManager>.Instance.OnDicePlayedRunModifierActions.Add(onSpecificDiceTierOmenData.GetOmenAction(null));
        }

        /// <summary>
        /// The text comes from the omen data's converted description.
        /// </summary>
        public override string GetLocalizedDescription()
        {
            return onSpecificDiceTierOmenData.OmenConvertedDescription();
        }
    }
}
