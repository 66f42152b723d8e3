/*
 * Sets a shared BoolReference to true when the omen starts and back to false when it is removed,
 * so any code reading that reference can tell whether the shuffle omen is active.
 */
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MultiverseCubeOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/MultiverseCube Omen Data")]
    public class MultiverseCubeOmenData : OmenData
    {
        [Header("Multiverse Cube")]
        [SerializeField] private BoolReference shuffleOmenActiveBoolReference;

        public override void Initialize(OmenInstance omenInstance) => shuffleOmenActiveBoolReference.SetValue(true);

        public override void OmenRemoved() => shuffleOmenActiveBoolReference.SetValue(false);
    }
}
