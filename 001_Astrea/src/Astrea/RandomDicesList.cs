/*
 * A DicesList asset variant that holds one serialized integer, maximunDissolveLifeAmount.
 */
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RandomDicesList", menuName = "Data/Battle/Dice System/RandomDices List")]
    public class RandomDicesList : DicesList
    {
        [SerializeField]
        private int maximunDissolveLifeAmount;
    }
}
