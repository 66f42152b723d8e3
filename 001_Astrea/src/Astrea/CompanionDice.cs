/*
 * Dice asset that also records which Character the companion die belongs to.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(menuName = "Data/Battle/Dice System/Companion Dice")]
    public class CompanionDice : Dice
    {
        public Character Character;
    }
}
