/*
 * A DicesList asset that also serializes a character reference, eventChar.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "EventDiceList", menuName = "Data/Battle/Dice System/EventDiceList")]
    public class EventDiceList : DicesList
    {
        [SerializeField]
        private Character eventChar;
    }
}
