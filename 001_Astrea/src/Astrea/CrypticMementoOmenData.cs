/*
 * Raises the maximum over-corruption of corrupted animals at the start of battle and exposes the
 * same bonus to StartBattleStartEndTurnOmensHandler. Initialize replaces omenAction with one that
 * first runs the base start-of-battle action and then, 0.6 seconds later, changes each active
 * corrupted animal's max over-corruption by additionalOverCorrupt. It also sets the
 * CrypticMementoOmenAction slot to a delegate that plays feedback and returns the amount. Only
 * then does it add omenAction to the start-of-battle list.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Any/CrypticMemento Omen Data", fileName = "CrypticMementoOmenData")]
    public class CrypticMementoOmenData : OnStartOfBattleOmenData
    {
        [HeaderAttribute("Cryptic Memento")]
        [SerializeField]
        private int additionalOverCorrupt;
        
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                // StartOfBattleOmenAction returns a delegate, which is called at once here.
                StartOfBattleOmenAction(omenInstance)();
                
                // The 0.6 second delay lets the base start-of-battle effect play before the
                // animals change. The list of active animals is read when the delay ends.
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.6f, () =>
                {
                    currentCorruptedAnimals.activeCorruptedAnimals.ForEach(corruptedAnimal => corruptedAnimal.GetComponent<CorruptedAnimalCorruptionStats>().ModifyMaxOverCorruption(additionalOverCorrupt));
                });
            };

            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.CrypticMementoOmenAction = () =>
            {
                omenInstance.ActivateOmenFeedback();
                return additionalOverCorrupt;
            };
            
            // Called directly instead of base.Initialize, so the omenAction set above is the one
            // that gets added.
            AddToStartOfBattleOmenActions();
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            // The base teardown runs first, then the slot is cleared.
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.CrypticMementoOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            return Smart.Format(GetOmenRawLocalizedDescription(), additionalOverCorrupt);
        }
    }
}
