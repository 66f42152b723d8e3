/*
 * Hooks the omen effects of configured action faces into dice-pool shuffles. Initialize adds a
 * callback to the manager's shuffle action list, and the description is built from the first
 * configured face only.
 */
using GalreNia.ObjectManagement;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "OnDicePoolShuffleRunModifier", menuName = "Data/RunModifiers/OnDicePoolShuffleRunModifier", order = 0)]
    public class OnDicePoolShuffleRunModifier : RunModifier
    {
        [Header("Specifics")]
        [SerializeField] OmenLogicActionFace[] omenLogicActionFaces;
        public override void Initialize()
        {
            // Each time the callback runs, every entry activates its omen with that face's battle
            // action and value, no corruption or purify modifier, null for the two other
            // arguments, and false.
            ReferenceSingleton<RunModifiersManager>.Instance.OnShuffleDicePoolRunModifierActions.Add(() => {
                omenLogicActionFaces.InteractThroughItems(item => { item.OmenLogic.ActivateOmen(item.ActionFace.BattleAction, item.ActionFace.ActionValue, null, null, CorruptionPurifyModifierEnum.NONE, false);  });
            });
        }
        public override string GetLocalizedDescription()
        {
            // Only the first entry appears in the text, so an asset with several faces describes
            // just that one.
            ActionFace actionFace = omenLogicActionFaces.First().ActionFace;
            return Smart.Format(localizationManager.GetWheneverYouShuffleYourDicePool(), actionFace.BattleAction.GetActionDescription(actionFace.ActionValue).LowercaseFirst());
        }
    }
}
