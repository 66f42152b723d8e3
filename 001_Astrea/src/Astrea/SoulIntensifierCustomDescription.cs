/*
 * Description asset whose GetActionDescription always returns an empty string, whatever the amount
 * or action.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "SoulIntensifierCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/SoulIntensifierCustomDescription", order = 0)]
	public class SoulIntensifierCustomDescription : CustomBattleActionDescription
	{
		[SerializeField] private DoubleEffectsCustomDescription doubleEffectsCustomDescription;
		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			return "";
		}
	}

}
