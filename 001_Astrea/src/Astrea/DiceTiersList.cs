/*
 * Asset listing dice tiers, searchable by asset name.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenu(fileName = "DiceTiersList", menuName = "Data/Battle/Dice System/Dice Tier List")]
	public class DiceTiersList : ScriptableObject
	{
		[Header("Tiers")]
		public DiceTier[] diceTiers;

		public DiceTier GetDiceTier(string diceTierName)
		{
			for (int i = 0; i < diceTiers.Length; i++)
			{
				// Compares the Unity asset name, case-sensitive; the first match wins, and null
				// means no tier has that name.
				if (diceTiers[i].name == diceTierName)
				{
					return diceTiers[i];
				}
			}

			return null;
		}
	}
}
