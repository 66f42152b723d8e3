using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// This is the Corrupted Animal Dice data.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Battle/Dice System/Corrupted Animal Dice")]
    public class CorruptedAnimalDice : Dice
    {

    }
}
