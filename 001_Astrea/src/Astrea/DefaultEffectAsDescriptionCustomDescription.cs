/*
 * Uses the effect description of a DefaultEffectAction as the whole action text.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "DefaultEffectAsDescriptionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/DefaultEffectAsDescriptionCustomDescription", order = 0)]
	public class DefaultEffectAsDescriptionCustomDescription : CustomBattleActionDescription
	{
		/// <summary>
		/// When true, the effect is described with the final amount; when false, it gets
		/// EffectsValues.NO_VALUE and amountModified is ignored.
		/// </summary>
		[SerializeField] private bool useAmount;
		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			return (battleAction as BattleActions.DefaultEffectAction).Effect.GetEffectDescription((useAmount ? GetFinalAmountWithoutEquation(amountModified) : EffectsValues.NO_VALUE), null);
		}
	}
}
