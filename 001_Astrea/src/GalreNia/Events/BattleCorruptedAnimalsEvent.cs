/*
 * Event asset, creatable from the asset menu, whose payload is a BattleCorruptedAnimals value;
 * raising and listening come from GameEvent.
 */
using UnityEngine;
using Astrea;

namespace GalreNia.Events
{
    [CreateAssetMenu(
        fileName = "New BattleCorruptedAnimals Event",
        menuName = "Game Events/BattleCorruptedAnimals Event")]
    public class BattleCorruptedAnimalsEvent : GameEvent<BattleCorruptedAnimals>
    {

    }
}
