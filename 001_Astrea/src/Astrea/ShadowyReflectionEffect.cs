/*
 * Activation runs the omen logic with the referenced battle action and the amount, returning the
 * amount unchanged. The description joins the start-of-your-turn phrase with that action's
 * lowercased description.
 */
using Astrea.BattleActions;
using UnityEngine;
namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "ShadowyReflectionEffect", menuName = "Data/Battle/Effects/Sentinels/ShadowyReflection Effect")]
    public class ShadowyReflectionEffect : Effect
    {
        [SerializeField]
        private OmenLogic omenLogic;

        [SerializeField]
        private BattleAction battleAction;

        public override string GetEffectDescription(int amount, GameObject effectOwner)
        {
	        return localizationManager.GetLocalizedAtTheStartOfYourTurn(true) + battleAction.GetActionDescription(amount).LowercaseFirst();
        }

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            omenLogic.ActivateOmen(battleAction, amount);
            return amount;
        }
    }
}
