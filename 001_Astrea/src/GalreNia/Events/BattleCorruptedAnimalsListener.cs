using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// Forwards BattleCorruptedAnimals values to responses set in the inspector.
    /// </summary>
    public class BattleCorruptedAnimalsListener : GameEventListener<Astrea.BattleCorruptedAnimals, BattleCorruptedAnimalsEvent, UnityBattleCorruptedAnimalsEvent>
    {
        // Inherits everything from base class.   
    }

}
