/*
 * A start-of-battle omen that does not run a battle action when it fires. It raises a void event
 * with no payload. It keeps a star ability array, and a read-only property exposes that array.
 */
using UnityEngine;
using UnityEngine.Localization;
using Astrea.BattleActions;
using GalreNia.Events;
using GalreNia.Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AquarianOrbsOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/AquarianOrbs Omen Data")]
    public class AquarianOrbsOmenData : OnStartOfBattleOmenData
    {
        [Header("Aquarian Orbs")]
        [SerializeField] VoidEvent OnInitializeOrionOrbs;
        [SerializeField] StarAbility[] starAbilities;
        public StarAbility[] StarAbilities { get => starAbilities; }

        public override void ActivateOmen(GameObject target = null)
        {
            OnInitializeOrionOrbs.Raise();
        }
    }
}
