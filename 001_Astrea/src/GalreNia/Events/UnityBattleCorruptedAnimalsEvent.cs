/*
 * Serializable UnityEvent taking an Astrea.BattleCorruptedAnimals value, so responses are
 * Inspector-wired.
 */
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
	[Serializable]
	public class UnityBattleCorruptedAnimalsEvent : UnityEvent<Astrea.BattleCorruptedAnimals> { }
}
