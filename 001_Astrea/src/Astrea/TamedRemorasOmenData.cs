/*
 * On each trigger, gives an area purify/corrupt effect to the unit that
 * GetEnemyWithLowestCorruption returns. The amount is the one the Cellarius handler passes in. The
 * delegate is stored in a field and assigned to the handler's slot, and OmenRemoved clears that
 * slot.
 */
using System;
using Events;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "TamedRemorasOmenData", menuName = "Data/Battle/Omens System/Omen Data/Cellarius/TamedRemoras Omen Data")]
    public class TamedRemorasOmenData : OmenData
    {
        [Header("Tamed Remoras")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private AreaPurifyCorruptEffect areaPurifyCorruptEffect;

        /// <summary>
        /// Not serialized, so it is rebuilt on every Initialize.
        /// </summary>
        [NonSerialized] Action<int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (effectAmount) =>
            {
                // Does nothing when there are no active corrupted animals.
                if (currentCorruptedAnimals.activeCorruptedAnimals.Count > 0)
                {
                    Debug.Log("TAMED REMORAS");
                    GameObject unitWithLowestPurification = currentCorruptedAnimals.GetEnemyWithLowestCorruption();

                    // Returns before adding the effect or playing feedback when no unit is found.
                    if(!unitWithLowestPurification) return;
                    Debug.Log(unitWithLowestPurification, unitWithLowestPurification);

                    // The effect is added with the amount the handler supplied.
                    unitWithLowestPurification.GetComponent<UnitEffects>().AddEffect(
                        areaPurifyCorruptEffect,
                        effectAmount
                    );
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                }
            };
            ReferenceSingleton<CellariusOmensHandler>.Instance.TamedRemorasOmenAction = omenAction;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<CellariusOmensHandler>.Instance.TamedRemorasOmenAction = null;
        }
    }
}
