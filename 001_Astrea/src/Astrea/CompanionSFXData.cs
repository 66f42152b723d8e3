/*
 * Asset holding a companion's FMOD events for using dice, breaking and repairing, exposed only as
 * read-only properties so other code chooses when to play them.
 */
using FMODUnity;
using UnityEngine;

namespace Astrea {

    [CreateAssetMenu(fileName = "CompanionSFXData", menuName = "Data/SFX/CompanionSFXData")]
    public class CompanionSFXData : SFXData {
        [SerializeField] private EventReference usingDice;
        [SerializeField] private EventReference breaking;
        [SerializeField] private EventReference repairing;

        public EventReference UsingDice => usingDice;

        public EventReference Breaking => breaking;

        public EventReference Repairing => repairing;
    }
}
