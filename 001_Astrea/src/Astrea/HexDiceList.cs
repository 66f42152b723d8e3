/*
 * A DicesList asset that also serializes a DiceTier reference, hexDiceTier.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "HexDicesList", menuName = "Data/Battle/Dice System/Hex Dices List")]
	public class HexDiceList : DicesList
	{
		[SerializeField]
		private DiceTier hexDiceTier;
	}
}
