/*
 * Formats the raw description with the reef song effect's IncreaseVirtuesPurificationAmount from
 * the configured player effects list, followed by the amount taken from amountModified.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "ReefSongCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Cellarius/ReefSongCustomDescription", order = 0)]
	public class ReefSongCustomDescription : CustomBattleActionDescription
	{
		[SerializeField] private PlayerEffectsList playerEffectsList;
		public override string GetActionDescription(string amountModified, BattleActions.BattleAction battleAction)
		{
			return GetRawLocalizedDescription(battleAction).Smart(playerEffectsList.ReefSongEffect.IncreaseVirtuesPurificationAmount, GetAmountWithoutEquation(amountModified));
		}
	}
}
