/*
 * Keeps hornet dust on at most one corrupted animal, using the animal that CurrentCorruptedAnimals
 * reports as holding it. Both a new owner initializing and a call with a purified unit remove the
 * dust from any other animal. At end of battle the effect goes through the normal RemoveEffect
 * path.
 */
using UnityEngine;
using Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HornetDustEffect", menuName = "Data/Battle/Effects/Austra/HornetDust Effect")]
    public class HornetDustEffect : Effect
    {
        [Header("HornetDustEffect")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            GameObject unitWithHornetDust = currentCorruptedAnimals.IsCorruptedAnimalWithHornetDust();
            if (unitWithHornetDust && unitWithHornetDust != effectOwner)
            {
                unitWithHornetDust.GetComponent<UnitEffects>().RemoveEffect(this);
            }
        }

        /// <summary>
        /// The purified unit itself is excluded, so only a different animal loses the dust.
        /// </summary>
        public void CheckIfAnotherEnemyIsHornetDustAndRemoveIt(GameObject unitPurified)
        {
            GameObject unitWithHornetDust = currentCorruptedAnimals.IsCorruptedAnimalWithHornetDust();
            if(unitWithHornetDust && unitWithHornetDust != unitPurified)
            {
                unitWithHornetDust.GetComponent<UnitEffects>().RemoveEffect(this);
            }
        }

        public override void OnRemoveEffectEndOfBattle(int effectAmount, GameObject effectOwner)
        {
            RemoveEffect(effectAmount, effectOwner);
        }
    }
}
