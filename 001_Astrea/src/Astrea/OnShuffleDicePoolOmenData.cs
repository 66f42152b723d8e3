/*
 * Plays the omen feedback and activates the omen each time the player shuffles the dice pool. It
 * does this through a callback registered in Initialize and unregistered in OmenRemoved.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnShuffleDicePoolOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnShuffleDicePoolOmenData")]
    public class OnShuffleDicePoolOmenData : OmenData
    {
        /// <summary>
        /// Runtime-only, and kept so that OmenRemoved removes the same delegate that Initialize
        /// added.
        /// </summary>
        [System.NonSerialized] private System.Action omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                omenInstance.ActivateOmenFeedback();
                ActivateOmen();
            };

            ReferenceSingleton<MiscOmensHandler>.Instance.OnShuffleDicePoolOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.OnShuffleDicePoolOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            // The template is filled with the battle action's description for ActionValue, with
            // its first letter lowercased.
            return Smart.Format(localizationManager.GetWheneverYouShuffleYourDicePool(), BattleAction.GetActionDescription(ActionValue).LowercaseFirst());
        }
    }
}
